/*
 * Shows one of three pad illustrations for one player: padMotion when that player's move type is
 * Motion, else padHalf in Half pad mode, else padDefault. Start reads both settings and applies
 * them; Update re-reads them each frame and calls Set only when either has changed.
 */
using UnityEngine;
using MyGame;


public class PadTypeEnable : MonoBehaviour
{
    [SerializeField]
    private GameObject padDefault;
    [SerializeField]
    private GameObject padHalf;
    [SerializeField]
    private GameObject padMotion;
    [SerializeField]
    private int playerNo;

    private GlobalWork.eMoveType moveType;

    private InputStatus.PadMode padMode;
    // Start is called before the first frame update
    void Start()
    {
        // GlobalWork stores the move type as an int per player, hence the casts here and the int
        // comparison in Update.
        moveType = (GlobalWork.eMoveType)SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerNo];

        padMode = SingletonMonoBehaviour<InputController>.Instance.Pad(playerNo).PadMode;
        Set();
    }

    // Update is called once per frame
    void Update()
    {
        // Both cached values are refreshed before Set, which reads only the cached copies.
        if ((int)moveType != SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerNo] ||
            padMode != SingletonMonoBehaviour<InputController>.Instance.Pad(playerNo).PadMode)
        {
            moveType = (GlobalWork.eMoveType)SingletonMonoBehaviour<GlobalWork>.Instance.moveType[playerNo];
            padMode = SingletonMonoBehaviour<InputController>.Instance.Pad(playerNo).PadMode;
            Set();
        }
    }

    /// <summary>
    /// Motion takes priority over pad mode, so Motion with a Half pad still shows padMotion. Null
    /// slots are skipped, so any of the three may be left unassigned, and activeSelf checks avoid
    /// redundant SetActive calls.
    /// </summary>
    void Set()
    {
        GlobalWork.eMoveType move = moveType;
        InputStatus.PadMode pad = padMode;

        if (move == GlobalWork.eMoveType.Motion)
        {
            if (padDefault != null && padDefault.activeSelf)
            {
                padDefault.SetActive(false);
            }
            if (padHalf != null && padHalf.activeSelf)
            {
                padHalf.SetActive(false);
            }
            if (padMotion != null && !padMotion.activeSelf)
            {
                padMotion.SetActive(true);
            }
        }
        else
        {
            if (pad == InputStatus.PadMode.Half)
            {
                if (padDefault != null && padDefault.activeSelf)
                {
                    padDefault.SetActive(false);
                }
                if (padHalf != null && !padHalf.activeSelf)
                {
                    padHalf.SetActive(true);
                }
                if (padMotion != null && padMotion.activeSelf)
                {
                    padMotion.SetActive(false);
                }
            }
            else
            {
                if (padDefault != null && !padDefault.activeSelf)
                {
                    padDefault.SetActive(true);
                }
                if (padHalf != null && padHalf.activeSelf)
                {
                    padHalf.SetActive(false);
                }
                if (padMotion != null && padMotion.activeSelf)
                {
                    padMotion.SetActive(false);
                }
            }
        }
    }
}
