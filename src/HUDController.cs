/*
 * Holds inspector references to HUD objects, cameras and arrays for other game code to use. Awake
 * hides the EULA canvas. Start caches GlobalWork and, in tutorial mode, instantiates the tutorial
 * UI prefab under the UI canvas and keeps its TutorialUI component. Update polls every frame until
 * the game manager exists, then registers this controller with it and disables itself, so it
 * registers only once.
 */
using UnityEngine;

public class HUDController : MonoBehaviour
{
	[SerializeField] public GameObject   objHUDFade            ;
	[SerializeField] public GameObject   objEarth              ;
	[SerializeField] public GameObject   objLine               ;
	[SerializeField] public GameObject   objUICanvas           ;
	[SerializeField] public GameObject   objUIKatamari         ;
	[SerializeField] public RectTransform transKatamariScale    ;
	[SerializeField] public RectTransform  transUIGameTimer     ;
	[SerializeField] public GameObject   objFpsLabel           ;
	[SerializeField] public GameObject   objHUDTarget          ;
	[SerializeField] public GameObject   objMaxSizeText        ;
	[SerializeField] public GameObject   objHUDTarget2         ;
	[SerializeField] public GameObject   objHUDTarget3         ;
	[SerializeField] public GameObject   objSetSize            ;
	[SerializeField] public GameObject   objKira               ;
	[SerializeField] public GameObject   objKatamariMaxSizeText;
	[SerializeField] public GameObject   objKatamariMaxSizeText2;
	[SerializeField] public Camera       propCamera            ;
	[SerializeField] public Camera       hudCamera             ;
	[SerializeField] public Camera       topCamera             ;
	[SerializeField] public GameObject   []tutorialDisable              ;
	[SerializeField] public GameObject   []objVSEscape                ;
	[SerializeField] public GameObject   []objVSEscapeOn              ;
	[SerializeField] public GameObject   []objVSEscapeOff             ;
	[SerializeField] public GameObject   objContinue           ;
	[SerializeField] public GameObject   objVSPause            ;
	[SerializeField] public GameObject   []objMsgArrow                ;
	[SerializeField] public Animator       []animVSScale             ;
	[SerializeField] public GameObject   objMsgArrowResult     ;
	[SerializeField] public GameObject   objVSResult           ;
	[SerializeField] public GameObject   objVSMask             ;
	[SerializeField] public GameObject   objEulaCanvas         ;
	[SerializeField] public GameObject   objTired              ;
	[SerializeField] public GameObject[] objVsGuide;
	public GameObject objUITutorial;
	public TutorialUI tutorialUI;
	[SerializeField] public GameObject prefabUITutorial;

	GlobalWork gWork;
	public void Update()
	{
		// Start runs before the first Update, so gWork is already set here.
		if( gWork.manGame != null )
		{
			gWork.manGame.hudController = this;
			// Turning the component off stops further polling.
			enabled = false;
		}
	}

	private void Awake()
	{
		// An unassigned reference skips the hide.
		if( objEulaCanvas )
		{
			objEulaCanvas.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		// Outside tutorial mode, objUITutorial and tutorialUI keep whatever values were
		// serialized.
		if (gWork.u8GameMode == DefineEnum.GI_GMODE.GI_GMODE_TUTORIAL)
		{
			objUITutorial = Instantiate(prefabUITutorial);
			// Passing false keeps the prefab's local layout relative to the canvas instead of
			// preserving its world position.
			objUITutorial.transform.SetParent(objUICanvas.transform, false);
			tutorialUI = objUITutorial.GetComponent<TutorialUI>();
		}
	}
}
