/*
 * Draws text labels on screen at the projected positions of world points supplied by registered
 * sources. OnGUI draws only while physics run with a nonzero frame count, or when a rerender was
 * requested or a freeze is active. Sources are called and their points projected through player
 * 0's follow camera only when the frame count changes or a rerender is forced; otherwise the
 * cached screen rectangles are drawn again. Points behind the camera are dropped when the cache is
 * built.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using BytesRW = System.Tuple<byte[], int>;
using PMod.Routes;
using PMod.Gameplay;

namespace PMod.Renderer
{
    class CachedSimulationText
    {
        /// <summary>
        /// Screen position in GUI coordinates, with a fixed 10 by 10 size.
        /// </summary>
        public Rect rect;
        public string text;
    }

    class WorldText
    {
        public Vector3 worldPosition;
        public string text;
    }

    class WorldTextRenderer : SingletonMonoBehaviour<WorldTextRenderer>
    {

        static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        /// <summary>
        /// Frame count at the last cache rebuild.
        /// </summary>
        int igtOnLastDraw = -1;

        bool forceRerender = false;

        List<CachedSimulationText> textCache = new List<CachedSimulationText>();

        /// <summary>
        /// A set, so a delegate is held once, and removal needs an equal delegate.
        /// </summary>
        HashSet<Func<IEnumerable<WorldText>>> sources = new HashSet<Func<IEnumerable<WorldText>>>();

        public void AddSource(Func<IEnumerable<WorldText>> source)
        {
            this.sources.Add(source);
        }

        public void RemoveSource(Func<IEnumerable<WorldText>> source)
        {
            this.sources.Remove(source);
        }

        /// <summary>
        /// Default style shared by every label.
        /// </summary>
        readonly GUIStyle textStyle = new GUIStyle();

        public void RequestRerender()
        {
            forceRerender = true;
        }

        /// <summary>
        /// Unity can call OnGUI several times per frame, once per GUI event; the cache keeps the
        /// sources from running on each of those calls within one game frame.
        /// </summary>
        public void OnGUI()
        {

            // If we have game time freeze, we want to re-render consistently.
            if (gameplay.IsFreezeActive())
            {
                // So every call while frozen rebuilds the cache, even though the frame count does
                // not change.
                forceRerender = true;
            }

            int igt = gameplay.CurrentGameTime().katamariControlFrames;

            // A frame count of 0 counts as physics not running, so nothing draws then unless
            // forced.
            bool physicsRunning = gameplay.ArePhysicsActive() && (igt != 0);

            if (!forceRerender && !physicsRunning)
            {
                return;
            }

            if (forceRerender || igt != igtOnLastDraw)
            {
                forceRerender = false;
                igtOnLastDraw = igt;
                this.textCache.Clear();
                this.RebuildTextCache();
            }

            DrawTextCache();
        }

        private void RebuildTextCache()
        {

            foreach (Func<IEnumerable<WorldText>> func in this.sources)
            {
                IEnumerable<WorldText> textSource = func();
                // A null result from a source is skipped.
                if (textSource == null)
                {
                    continue;
                }
                foreach (WorldText text in textSource)
                {

                    // Projection uses player 0's follow camera, looked up again for each text.
                    Camera cam = gWork.player[0].mFollowCamera.GetComponent<Camera>();
                    var pos = cam.WorldToScreenPoint(text.worldPosition);

                    // Positive when the point lies behind the camera. For example, a camera at z=0
                    // facing +z and a point at z=5 gives a dot of -5, so the point is kept.
                    float dot = Vector3.Dot(cam.transform.forward, (cam.transform.position - text.worldPosition));
                    bool insideCam = dot > 0;

                    if (insideCam)
                    {
                        continue;
                    }

                    this.textCache.Add(
                            new CachedSimulationText()
                            {
                                text = text.text,
                                rect = new Rect(pos.x, Screen.height - pos.y, 10f, 10f)
                            }
                    ); 
                }
            }
        }

        private void DrawTextCache()
        {
            foreach (CachedSimulationText t in this.textCache)
            {
                GUI.Label(t.rect, t.text, this.textStyle);
            }
        }

    }


}
