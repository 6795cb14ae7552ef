using System;
using System.Linq;
using System.Runtime.InteropServices;
using PMod.Category;
using PMod.Console;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class PropPlacementTests
    {
        // The props of the mission's prop scene go to the physics library as placed; with
        // randomlevel on, they trade places among themselves first.
        [Fact]
        public void Props_GoToThePhysicsLibraryAsPlaced_OrRearrangedWithRandomLevel()
        {
            float[] placed = Enumerable.Range(1, 8).Select(i => (float)i).ToArray();
            Assert.Equal(placed, HandedOnX(placed));

            SingletonMonoBehaviour<PModConsole>.Instance.ExecuteString("randomlevel");
            try
            {
                float[] randomized = HandedOnX(placed);
                Assert.NotEqual(placed, randomized);
                Assert.Equal(placed, randomized.OrderBy(x => x));
            }
            finally
            {
                SingletonMonoBehaviour<PModConsole>.Instance.ExecuteString("randomlevel");
            }
        }

        /// <summary>Starts a mission whose prop scene holds props at the given x, and reads back the x of each prop the physics library got.</summary>
        static float[] HandedOnX(float[] xs)
        {
            World.Begin();
            var builder = Engine.SceneBuilder;
            Engine.SceneBuilder = name => name == "props_1" ? new[] { Props(xs) } : builder(name);
            try { PhysicsTests.StartMission(CATEGORY_TAG.ANY); }
            finally { Engine.SceneBuilder = builder; }

            IntPtr matrices = Marshal.AllocHGlobal(4000 * 16 * sizeof(float));
            try
            {
                int count = SimulationNativeMethods.GetPropMatrices(matrices);
                var floats = new float[count * 16];
                Marshal.Copy(matrices, floats, 0, floats.Length);
                return Enumerable.Range(0, count).Select(i => floats[i * 16 + 12]).ToArray();
            }
            finally { Marshal.FreeHGlobal(matrices); }
        }

        static GameObject Props(float[] xs)
        {
            var root = new GameObject("props");
            foreach (float x in xs)
            {
                var prop = new GameObject("prop").AddComponent<AttachableProp>();
                prop.transform.SetParent(root.transform);
                prop.transform.position = new Vector3(x, 0f, 0f);
            }
            return root;
        }
    }
}
