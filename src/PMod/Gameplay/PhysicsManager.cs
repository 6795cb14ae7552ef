/*
 * Tracks whether physics is running, along with the katamari's last position and an estimated
 * velocity. OnPhysicsStart records the starting position, so the first tick's estimate is not
 * measured from the zero vector.
 */
using PMod.Simulation;
using UnityEngine;

namespace PMod.Gameplay {
    class PhysicsManager {
        GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        public bool arePhysicsActive = false;
        public Vector3 lastPosition = Vector3.zero;
        public Vector3 lastVelocity = Vector3.zero;

        public PhysicsManager() {
        }

        public void OnPhysicsStart() {
            arePhysicsActive = true;

            lastPosition = gWork.katamariPosition;
        }

        public void AfterPhysicsTick() {
            Vector3 currentPosition = gWork.katamariPosition;
            // Displacement over one tick scaled by 100; moving 0.02 units in a tick gives 2.
            Vector3 estimatedVelocity = (currentPosition - lastPosition) * 100;
            lastPosition = currentPosition;
            lastVelocity = estimatedVelocity;
        }

        public void OnPhysicsStop() {
            arePhysicsActive = false;
        }
    }
}
