/*
 * Runs the result flow after EventKingManager.Start calls StartResult, which fetches MsgSys and
 * King and enables Update. On the first frame, Update requests the king's result message. While
 * the king appears and the manager's alpha is below 1, it advances the fade. Once the message
 * check returns 0, it starts OujiHandWave a single time. That coroutine clears the king and the
 * message, shows the stage with the waving animation for 10 seconds, and then reloads EventKing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class EventKingResult : MonoBehaviour
{
	[SerializeField]
	private GameObject _go_katamari;
	[SerializeField]
	private GameObject _go_oujiAndKatamari;
	[SerializeField]
	private Animator _animator_ouji;
	[SerializeField]
	private EventKingManager _eventKingManager;
	[SerializeField]
	private GameObject _go_kingBackImage;
	[SerializeField]
	private RawImage _rImage_stage;
	[SerializeField]
	private BlurOptimized _blur;
	[SerializeField]
	private Text _text_bye;

	private GlobalWork gWork;

	private MsgSys sMsgSys;

	private King sKing;

	private Coroutine _coroutine;

	private bool isStartResult;

	private bool isStartMessage;

	private void Start()
	{
		isStartResult = false;
		isStartMessage = false;
	}

	private void Update()
	{
		if (isStartResult)
		{
			if (!isStartMessage)
			{
				_eventKingManager.SpeakKing("@SEL_RES_EVENT_01");
				isStartMessage = true;
			}
			else if (sKing.gYm_KingCheckAppear() == 1 && _eventKingManager.kingAlphaRatio < 1f)
			{
				_eventKingManager.CheckKingAlpha(Time.deltaTime);
				return;
			}
			// The _coroutine check lets OujiHandWave start only once.
			if (sMsgSys != null && sMsgSys.gYm_MessageCheckJob() == 0 && _coroutine == null)
			{
				_coroutine = StartCoroutine(OujiHandWave());
			}
		}
	}

	public void StartResult()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		sMsgSys = gWork.objMessage.GetComponent<MsgSys>();
		sKing = gWork.objMessage.GetComponent<King>();
		isStartResult = true;
		SingletonMonoBehaviour<GlobalManager>.Instance.gYm_FadeStop();
	}

	private IEnumerator OujiHandWave()
	{
		sKing.gYm_KingAllKill();
		sMsgSys.gYm_MessageForceEnd();
		sMsgSys.gYm_MessageDisableReq();
		SingletonMonoBehaviour<GlobalManager>.Instance.gYm_SoundBgmStop();
		_rImage_stage.gameObject.SetActive(true);
		_blur.enabled = false;
		_go_kingBackImage.SetActive(false);
		if (_go_katamari != null)
		{
			_go_katamari.SetActive(false);
		}
		_go_oujiAndKatamari.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		_animator_ouji.Play("bye", 0, 0f);
		_text_bye.gameObject.SetActive(true);
		yield return new WaitForSeconds(10f);
		_eventKingManager.gameObject.SetActive(false);
		// Cleared before the reload so that the reloaded scene runs the title flow.
		EventKingManager._resultMode = false;
		SceneManager.LoadScene("EventKing");
	}
}
