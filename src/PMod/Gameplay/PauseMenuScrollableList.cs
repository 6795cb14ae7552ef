/*
 * Shows a scrolling list on the pause menu, filled from the active category's list data for the
 * current mission. The table and title texts are created lazily on the first pause of a physics
 * session and dropped when physics starts, so they are rebuilt every session. The list tag picked
 * by advancing is kept and passed back when rendering, so that list can come up again on the next
 * pause.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PMod.UI;

namespace PMod.Gameplay {
    class PauseMenuScrollableList : SingletonMonoBehaviour<PauseMenuScrollableList> {
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        Text title;
        MultiTextTable table;
        LIST_TAG? lastListTag = null;

        public PauseMenuScrollableList() {
            string PTM = this.GetType().ToString();
            eventBus.On(PAUSE_MENU_EVENT.GAME_PAUSED, PTM, 0, OnGamePaused);
            // Bound to physics start, whatever its name says; clearing the table makes the next
            // pause rebuild it.
            eventBus.On(VOID_EVENT.GAME_PHYSICS_START, PTM, 0, OnPhysicsStop);
        }

        public void OnGamePaused(PauseMenu pauseMenu) {
            if (table == null) InitTable();
            RenderList();
        }

        private void RenderList() {
            RunID activeRunID = gameplay.ActiveRunID();
            PMod.Category.AbstractCategory category = gameplay.ActiveCategory();

            var data = category.GetPauseMenuListData(activeRunID.mission);
            // Null or empty data leaves the table and title as they were.
            if (data == null || data.Count() == 0) return;

            table.RenderDataList(data, lastListTag);
            // Falls back to an empty title when the rendered list has none.
            title.text = table.RenderedData().title ?? "";
        }

        public void OnPhysicsStop() {
            table = null;
        }

        /// <summary>
        /// Like Scroll, this uses table directly, so a pause has to have built it first.
        /// </summary>
        public void AdvanceListIndex() {
            table.Advance();
            lastListTag = table.RenderedData().tag;
            title.text = table.RenderedData().title ?? "";
        }

        public void Scroll(float stickY) {
            table.StickScroll(stickY);
        }

        private void InitTable() {
            Text text = ui.CreatePauseMenuText();
            text.gameObject.SetActive(true);
            text.fontSize = 25;

            Vector3 textPos = text.transform.position;
            // Screen height is estimated as twice the text's distance from the origin on y. A row
            // is a thirtieth of that, so 1080 gives 36.
            float screenHeight = 2 * Math.Abs(textPos.y);
            float fontHeight = screenHeight / 30; // magic number
            // The title sits 20 units right of the text and 90% of the screen height up; the rows
            // start one and a half rows below it.
            Vector3 tablePosition = new Vector3(
                            textPos.x + 20f,
                            textPos.y + screenHeight * 0.9f, 
                            textPos.z);
            Vector3 dataPosition = tablePosition + new Vector3(
                            0,
                            -fontHeight * 1.5f, // magic number
                            0);
            // Up to 24 rows in a single column.
            int maxShown = 24;

            table = new MultiTextTable(
                    rootPosition: dataPosition,
                    entryPrototype: text,
                    rows: maxShown,
                    cols: 1,
                    rowHeight: fontHeight,
                    colWidth: 0,
                    forcedTextAlignment: TextAnchor.MiddleLeft
            );

            title = ui.CreatePauseMenuText();
            title.transform.position = tablePosition;
            title.fontSize = 32;
            title.text = PModStrings.GetLocalString("PMOD_038") + ":";
        }
    }
}
