/*
 * Decides whether one of five first-time king messages may be shown, allowing each at most once
 * per mission. OnPhysicsStart rebuilds the table. It has to run before TryTriggerKing1stMessage,
 * which otherwise reads a null dictionary.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using PMod.Save;

namespace PMod.Gameplay {
    public class King1stMsgManager {
        PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

        Dictionary<DefineEnum.GAMEMSG_1ST, bool> shownInCurrentMission;

        public void OnPhysicsStart() {
            shownInCurrentMission = new Dictionary<DefineEnum.GAMEMSG_1ST, bool>() {
                { DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MAKIKOMI, false },
                { DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_KUZURE, false },
                { DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_FAILURE, false },
                { DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_SUCCESS, false },
                { DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_WATER, false },
            };
        }

        public bool TryTriggerKing1stMessage(DefineEnum.GAMEMSG_1ST msg) {
            // Any message outside the five tracked keys is refused, and every message is refused
            // while the save option is off.
            if (!MessagesEnabled() || !shownInCurrentMission.ContainsKey(msg) || shownInCurrentMission[msg]) {
                return false;
            }

            // The water message is further limited to the MAS1 mission.
            if (msg == DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_WATER && gameplay.ActiveMission() != DefineEnum.GAMEINFO_MIS.MAS1) {
                return false;
            }

            // Marked as shown only when returning true, so a refused message can still succeed on
            // a later call.
            shownInCurrentMission[msg] = true;
            return true;
        }

        bool MessagesEnabled() {
            return saveFile.saveData.modOptions.showKing1stMessages;
        }
    }
}
