/*
 * Shows a configured message when the scene starts: Awake finds the MsgSys and King, and Start
 * resets the message system's request state, queues the message and, for an area change, also
 * calls sRequest_AreaChange with it.
 */
using UnityEngine;

public class GameMessage : MonoBehaviour
{
    [SerializeField] public string message = string.Empty;
    [SerializeField] bool isAreaChange = false;

    MsgSys sMsgSys;
    King sKing;

    void Awake(){
        sMsgSys = FindObjectOfType<MsgSys>();
        sKing = FindObjectOfType<King>();
    }

    void Start()
    {
        sMsgSys.u8SwSystemDisable = 0;
        sMsgSys.u8SwReq = 1;
        sMsgSys.u8DelMsg = 0;
        sMsgSys.u8ReqCount = 0;
        sMsgSys.u8ReqQuePoint = 0;
        sMsgSys.gYm_MessageRequest(this.message);

        if (this.isAreaChange)
        {
            sMsgSys.sRequest_AreaChange(this.message);
        }
    }

    void Update()
    {
        // Runs once, after the queued message job reports 0; clearing the flag stops it from
        // repeating on later frames.
        if(this.isAreaChange && sMsgSys.gYm_MessageCheckJob() == 0 )
        {
            sKing.gYm_KingOpenMouth();
            this.sMsgSys.gYm_SeGameReq_Rainbow();
            this.isAreaChange = false;
        }
    }
}
