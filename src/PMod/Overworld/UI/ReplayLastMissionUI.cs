/*
 * Reuses the game's existing Text_moon label near the title instead of creating new text. It turns
 * off that label's localizer, shifts it right by earthBottomTextDx, and writes the last played
 * mission's name into it. During a PB import it shows a confirm prompt instead, and confirm or
 * cancel restore the mission name. Hide does nothing, so the label stays visible.
 */
using UnityEngine;
using UnityEngine.UI;
using static PMod.Category.CategoryHelper;

namespace PMod.Overworld.UI {
    /*
     * A UI that displays: replay MISSION_NAME                         
     * Or if you've pressed the 'import' button: 'press A to confirm import'
     */
    internal class ReplayLastMissionUI : OverworldUI, ImportPbUI {
        PModOverworld overworld = SingletonMonoBehaviour<PModOverworld>.Instance;
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        
        /// <summary>
        /// String id looked up through PModStrings.GetLocalString for the import prompt.
        /// </summary>
        const string CONFIRM_IMPORT_STRINGID = "PMOD_044";
        Text textComponent;
        
        public ReplayLastMissionUI(StartsMover startsMover) {    
            // All setup runs in the constructor, so OverworldUIManager.earthBottomTextDx must
            // already be set.
            OnOverworldStart(startsMover);
        }

        public void CancelPbImport(RunID runId) {
            ShowLastPlayedMission();
        }

        public void ConfirmPbImport(RunID runId) {
            ShowLastPlayedMission();
        }

        /// <summary>
        /// Typed import values do not change this label.
        /// </summary>
        public void PbImportValueChange(StringEventData value) {
        }

        public void StartPbImport(RunID runId) {
            ShowConfirmPbImport();
        }
        
        void OnOverworldStart(StartsMover startsMover) {
            float earthBottomTextDx = OverworldUIManager.earthBottomTextDx;
            var earchUI = startsMover._uiCommon._text_title.transform.parent;
            // Transform.Find returns null for a path it cannot resolve, and the next line would
            // then throw.
            var textObject = earchUI.Find("go_earchUI/GO_moonMode/Text_moon");

            // Disable localized name in file
            textObject.GetComponent<UITextLocalizer>().SetEnabled(false);

            // Shift the string a lot to the right
            textObject.Translate(earthBottomTextDx, 0, 0);
            
            // Extract the Text component
            textComponent = textObject.GetComponent<Text>();
            ShowLastPlayedMission();
        }

        void ShowLastPlayedMission() {
            // Shows gWork.playMission, not the RunID passed to Show or the import methods.
            textComponent.text = PModStrings.GetLocalMissionName(gWork.playMission);
        }

        void ShowConfirmPbImport() {
            textComponent.text = PModStrings.GetLocalString(CONFIRM_IMPORT_STRINGID);
        }

        public void Show(RunID runId) {
            ShowLastPlayedMission();
        }

        /// <summary>
        /// Left empty, so the label is not hidden along with the other panels.
        /// </summary>
        public void Hide() {
        }
    }
}
