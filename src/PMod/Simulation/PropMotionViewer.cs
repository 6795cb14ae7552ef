/*
 * Supplies line-segment vertex lists, grouped by colour, to GLRenderer for two debug overlays. One
 * overlay shows the motion paths of props that currently follow a path; the other shows three axis
 * vectors read from memory for one fixed prop. Each overlay registers a compute callback at
 * construction and returns null while its toggle is off, and the toggles force a rerender so that
 * a change shows at once. The vertex lists belong to this object and are cleared and refilled on
 * every call.
 */
using System.Collections.Generic;
using UnityEngine;
using PMod.Gameplay;
using PMod.Renderer;

namespace PMod.Simulation {
    class PropMotionViewer : SingletonMonoBehaviour<PropMotionViewer> {
        private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private static SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;
        private static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        private static GLRenderer glRenderer = SingletonMonoBehaviour<GLRenderer>.Instance;
        private static WorldTextRenderer textRenderer = SingletonMonoBehaviour<WorldTextRenderer>.Instance;
        private static MonoDataReader monoDataReader = SingletonMonoBehaviour<MonoDataReader>.Instance;
        private static PropMotion propMotion = SingletonMonoBehaviour<PropMotion>.Instance;

        readonly Color ACTIVE_PATH_STEP = Color.green;
        readonly Color INACTIVE_PATH_STEP = Color.blue;

        /// <summary>
        /// Each list holds vertex pairs, one pair per line segment, and is keyed by its draw
        /// colour.
        /// </summary>
        Dictionary<Color, List<Vector3>> activePropPathsVertexMap = null;
        bool shouldDrawPaths = false;

        bool shouldDrawZones = false;
        
        Dictionary<Color, List<Vector3>> randomRoamVertexMap = null;

        public PropMotionViewer()
        {
            randomRoamVertexMap = new Dictionary<Color, List<Vector3>>{
                {Color.red,  new List<Vector3>()},
                {Color.blue,  new List<Vector3>()},
                {Color.green,  new List<Vector3>()},
            };
            activePropPathsVertexMap = new Dictionary<Color, List<Vector3>>{
                {ACTIVE_PATH_STEP, new List<Vector3>()},
                {INACTIVE_PATH_STEP, new List<Vector3>()},
            };
            glRenderer.AddSource(ComputeActivePropPaths);
            glRenderer.AddSource(ComputeRoamingPropZones);
        }
        
        public void ToggleDrawPropPaths() {
            shouldDrawPaths = !shouldDrawPaths;
            glRenderer.ForceRerender();
        }
        public void ToggleDrawRoamMotion() {
            shouldDrawZones = !shouldDrawZones;
            glRenderer.ForceRerender();
        }

        public Dictionary<Color, List<Vector3>> ComputeRoamingPropZones() {
            if (!shouldDrawZones) {
                return null;
            }
            var xs = randomRoamVertexMap[Color.red];
            xs.Clear();
            var ys = randomRoamVertexMap[Color.blue];
            ys.Clear();
            var zs = randomRoamVertexMap[Color.green];
            zs.Clear();
            // The prop at list slot 300 supplies the start point, while the three 16-byte vectors
            // are read at +48, +64 and +80 from the fixed offset held in propIndex.
            var activeProp = gWork.listProp[300];
            int propIndex = 2591704;
            var randomRoamVecXAxis = simulationMemory.ReadVector(new SimulationValue {offset=propIndex+48, bytes=16});
            var randomRoamVecYAxis = simulationMemory.ReadVector(new SimulationValue {offset=propIndex+64, bytes=16});
            var randomRoamVecZAxis = simulationMemory.ReadVector(new SimulationValue {offset=propIndex+80, bytes=16});
            
            xs.Add(activeProp.transform.position);
            // Each axis becomes one segment from the prop position, shortened to an eighth of the
            // vector, so a vector of (8,0,0) ends one unit away.
            xs.Add(activeProp.transform.position + randomRoamVecXAxis/8);
            
            ys.Add(activeProp.transform.position);
            ys.Add(activeProp.transform.position + randomRoamVecYAxis/8);

            zs.Add(activeProp.transform.position);
            zs.Add(activeProp.transform.position + randomRoamVecZAxis/8);
            
            return randomRoamVertexMap;
        }

        public Dictionary<Color, List<Vector3>> ComputeActivePropPaths() {
            if (!shouldDrawPaths) {
                return null;
            }
            var activeSteps = activePropPathsVertexMap[ACTIVE_PATH_STEP];
            activeSteps.Clear();
            var inactiveSteps = activePropPathsVertexMap[INACTIVE_PATH_STEP];
            inactiveSteps.Clear();

            // All active paths are read from memory again on every call.
            var activePropPaths = propMotion.ActivePropPaths();
            foreach (var activeMovePath in activePropPaths) {
                var propPath = activeMovePath.Value;
                var points = propPath.points;
                // Every consecutive point pair becomes one segment, and all segments are drawn in
                // the inactive colour.
                for (int ii = 0; ii < points.Length - 1; ii += 1) {
                    inactiveSteps.Add(points[ii]);
                    inactiveSteps.Add(points[ii + 1]);
                }
                // Closes the loop: for points a, b and c the segments are a-b, b-c and then a-c.
                inactiveSteps.Add(points[0]);inactiveSteps.Add(points[points.Length-1]);
            }

            return activePropPathsVertexMap;
        }
    }
}
