/*
 * Shows a run's localized name at the top-left of the overworld area; the Text is created once in
 * the constructor, and Show and Hide only change its content and enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;
using PMod.UI;

namespace PMod.Overworld.UI {
    internal class MissionTitleUI : OverworldUI {
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        Text titleText;
        
        public MissionTitleUI() {
            InitText();
        }

        void InitText() {
            titleText = ui.CreateOverworldText();
            titleText.alignment = TextAnchor.MiddleLeft;
            titleText.transform.position = ui.GetOverworldPosition(0, 1);
        }

        public void Show(RunID runId) {
            titleText.text = PModStrings.GetLocalRunIDName(runId);
            titleText.enabled = true;
        }

        public void Hide() {
            titleText.enabled = false;
        }
    }
}
