/*
 * Draws colored line segments in world space on the player's follow camera, using line sources
 * that other code registers. Each source is a function returning a map from color to vertices. On
 * a render pass where drawing is allowed, the maps of all sources are merged into one cache, but
 * only when the in-game frame count has changed or a rerender was requested. Between those changes
 * the cached vertices are drawn again without calling the sources, and the material is created on
 * the first render call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Gameplay;

namespace PMod.Renderer
{
    class GLRenderer : SingletonMonoBehaviour<GLRenderer>
    {

        static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        Material lineMaterial = null;

        /// <summary>
        /// Merged vertices per color; lists are cleared between rebuilds rather than removed, so a
        /// color once seen keeps its entry, possibly empty.
        /// </summary>
        Dictionary<Color, List<Vector3>> vertexCache = new Dictionary<Color, List<Vector3>>();

        /// <summary>
        /// Frame count at the last rebuild, compared on each draw to decide whether the sources are
        /// called again.
        /// </summary>
        int igtOnLastDraw = -1;

        bool forceRerender = false;

        /// <summary>
        /// A set, so adding the same delegate twice keeps one entry, and RemoveSource needs an
        /// equal delegate to take it out.
        /// </summary>
        HashSet<Func<Dictionary<Color, List<Vector3>>>> sources = new HashSet<Func<Dictionary<Color, List<Vector3>>>>();
        public void ForceRerender()
        {
            // Reset only on a render pass for the follow camera, so it stays set until that camera
            // draws.
            forceRerender = true;
        }

        public void AddSource(Func<Dictionary<Color, List<Vector3>>> source)
        {
            this.sources.Add(source);
        }

        public void RemoveSource(Func<Dictionary<Color, List<Vector3>>> source)
        {
            this.sources.Remove(source);
        }

        private void InitLineMaterial()
        {
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            this.lineMaterial = new Material(shader);
            this.lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            // Alpha blending, no culling, no depth writes and a depth test that always passes, so
            // lines draw over scene geometry whatever its depth.
            this.lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            this.lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            this.lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            this.lineMaterial.SetInt("_ZWrite", 0);
            this.lineMaterial.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
        }


        public void OnRenderObject()
        {

            if (this.lineMaterial == null)
            {
                this.InitLineMaterial();
            }

            int igt = gameplay.CurrentGameTime().katamariControlFrames;

            // A frame count of 0 counts as physics not running, so nothing draws then unless a
            // rerender is forced.
            bool physicsRunning = gameplay.ArePhysicsActive() && (igt != 0);

            if (!forceRerender && !physicsRunning)
            {
                return;
            }

            // This method runs for every camera; only the one named like player 0's follow camera
            // gets lines, and a null anywhere in that chain returns here.
            if (Camera.current.name != gWork.player?[0]?.mFollowCamera?.name)
            {
                return;
            }

            this.lineMaterial.SetPass(0);
            GL.PushMatrix();

            // Sources are called at most once per game frame: if two render passes both see igt
            // 120, the second draws the cache as it is.
            if (forceRerender || igt != igtOnLastDraw)
            {
                forceRerender = false;
                igtOnLastDraw = igt;
                this.ClearVertexCache();
                this.RebuildVertexCache();
            }


            DrawVertexCache();
            GL.PopMatrix();
        }

        private void ClearVertexCache()
        {
            foreach (KeyValuePair<Color, List<Vector3>> entry in vertexCache)
            {
                entry.Value.Clear();
            }
        }

        private void RebuildVertexCache()
        {

            foreach (Func<Dictionary<Color, List<Vector3>>> func in this.sources)
            {
                // A source returning null adds nothing.
                this.RecordVertexMap(func());
            }


        }

        private void RecordVertexMap(Dictionary<Color, List<Vector3>> vertexMap)
        {
            if (vertexMap == null)
            {
            }
            else
            {
               
                foreach (KeyValuePair<Color, List<Vector3>> entry in vertexMap)
                {
                    if (vertexCache.TryGetValue(entry.Key, out List<Vector3> cache))
                    {
                        // Vertices of the same color from different sources go into one shared
                        // list.
                        cache.AddRange(entry.Value);
                    }
                    else
                    {
                        // Copied, so later AddRange calls grow the cache's list and not the
                        // source's own list.
                        vertexCache[entry.Key] = entry.Value.ToList();
                    }
                }
            }
        }


        private void DrawVertexCache()
        {
            foreach (KeyValuePair<Color, List<Vector3>> entry in this.vertexCache)
            {
                // GL.LINES joins vertices in pairs, so each list holds segment endpoints: vertices
                // 0 and 1 form one line, 2 and 3 the next.
                GL.Begin(GL.LINES);
                GL.Color(entry.Key);
                for (int i = 0; i < entry.Value.Count; ++i)
                {
                    GL.Vertex(entry.Value[i]);
                }
                GL.End();
            }
        }

    }


}
