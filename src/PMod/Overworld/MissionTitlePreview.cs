/*
 * Shows a two-line mission and category title near the bottom of the overworld screen after a
 * mission is confirmed, then fades it out. Event handlers set up the style and text, and OnGUI
 * runs a small state machine from hidden to shown to fading and back to hidden. OnOverworldStart
 * must run before the first confirm, because the confirm handler writes into the style it creates.
 */
using DefineEnum;
using PMod.UI;
using System;
using UnityEngine;

namespace PMod.Overworld
{
    class MissionTitlePreview : SingletonMonoBehaviour<MissionTitlePreview>
    {
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;

        Font font;
        GUIStyle guiStyle;

        Rect position;
        string text;

        /// <summary>
        /// Holds the last confirmed RunID, so confirming the same mission and category again does
        /// not replay the title.
        /// </summary>
        RunID lastRunId = null;

        RENDER_STATE renderState = RENDER_STATE.HIDDEN;
        const float FADEOUT_DURATION = 0.44f;
        /// <summary>
        /// Set on the frame the fade begins and read with UtcNow to work out how far the fade has
        /// gone.
        /// </summary>
        DateTime fadeoutStartTime;

        enum RENDER_STATE
        {
            HIDDEN,
            SHOWN,
            FADEOUT,
        }

        /// <summary>
        /// Both handlers are registered under this type's name as the key.
        /// </summary>
        public MissionTitlePreview ()
        {
            string key = GetType().ToString();
            eventBus.On(STARTS_MOVER_EVENT.OVERWORLD_START, key, 0, OnOverworldStart);
            eventBus.On(RUN_ID_EVENT.OVERWORLD_MISSION_CONFIRM, key, 0, OnOverworldMissionConfirm);
        }

        void OnOverworldStart(StartsMover startsMover)
        {
            font = ui.GetOverworldTextFont();
            guiStyle = new GUIStyle();
            guiStyle.font = font;
            guiStyle.fontSize = 30;
            guiStyle.normal.textColor = Color.white;
            guiStyle.alignment = TextAnchor.MiddleCenter;

            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            // Zero-size rect at the horizontal centre, four fifths of the way down. On a
            // 1080-pixel-high screen, y is 1080 - 216 = 864.
            position = new Rect(screenWidth / 2, Screen.height - screenHeight / 5, 0, 0);
        }

        void OnOverworldMissionConfirm(RunID runId)
        {
            // don't show results from previous menu selection on month title screen
            if (runId.mission == GAMEINFO_MIS.ENDING) return;

            // lastRunId is updated before the early return, so a repeated confirm still counts as
            // the latest one.
            var isNewRunId = lastRunId == null || !lastRunId.Equals(runId);
            lastRunId = runId;
            if (!isNewRunId) return;

            renderState = RENDER_STATE.SHOWN;
            // Restores full opacity, because an earlier fade leaves the shared style's alpha at
            // zero or below.
            guiStyle.normal.textColor = Color.white;
            var missionName = PModStrings.GetLocalMissionName(runId.mission);
            var categoryName = PModStrings.GetLocalCategoryName(runId);
            text = $"{missionName}\n{categoryName}";
        }

        /// <summary>
        /// Without a game manager the title stays shown; it fades only once the demo step reaches
        /// the wait step.
        /// </summary>
        bool ShouldStartFadeout ()
        {
            if (gWork.manGame == null) return false;
            return gWork.manGame.GetDemoStep() == GameManager._DEMO_STEP._DEMO_STEP_WAIT;
        }

        public void OnGUI()
        {
            switch (renderState) {
                case RENDER_STATE.HIDDEN:
                    return;

                case RENDER_STATE.SHOWN:
                    GUI.Label(position, text, guiStyle);
                    if (ShouldStartFadeout()) {
                        fadeoutStartTime = DateTime.UtcNow;
                        renderState = RENDER_STATE.FADEOUT;
                    }
                    break;

                case RENDER_STATE.FADEOUT:
                    {
                        var elapsed = (float)(DateTime.UtcNow - fadeoutStartTime).TotalSeconds;
                        var c = guiStyle.normal.textColor;
                        // Alpha falls linearly over 0.44 seconds: after 0.22 s it is 1 - 0.5 =
                        // 0.5, and at 0.44 s or later it is zero or negative.
                        c.a = 1 - elapsed / FADEOUT_DURATION;
                        guiStyle.normal.textColor = c;

                        GUI.Label(position, text, guiStyle);

                        // The label is still drawn on the frame that reaches zero alpha, and the
                        // state turns hidden only after that.
                        if (c.a <= 0) {
                            renderState = RENDER_STATE.HIDDEN;
                        }
                    }
                    break;
            }
        }
    }
}
