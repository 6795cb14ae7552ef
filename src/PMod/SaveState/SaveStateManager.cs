using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PMod.Gameplay;
using PMod.Simulation;

namespace PMod.SaveState
{
    /// <summary>
    /// The initial pose of a prop, recorded when its mission first loads in an Endless category so
    /// that a later load places it there again.
    /// </summary>
    public struct PropSaveState
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    /// <summary>
    /// One save state: the simulation's data segment, saved with savestate and loaded with
    /// loadstate (each load is a rerecord of the attempt). A read-only state can't be overwritten.
    /// </summary>
    public class SaveStateManager : SingletonMonoBehaviour<SaveStateManager>
    {
        private static SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        private static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;

        private byte[] activeState;
        private bool readOnly;
        private int attemptRerecords;
        private readonly Dictionary<int, PropSaveState> initialPropData = new Dictionary<int, PropSaveState>();

        public SaveStateManager()
        {
            eventBus.On(VOID_EVENT.GAME_PHYSICS_START, GetType().ToString(), 0, () => attemptRerecords = 0);
        }

        /// <summary>
        /// False when the state is read-only or the simulation's memory can't be read.
        /// </summary>
        public bool SaveActiveState()
        {
            if (readOnly)
            {
                return false;
            }
            var state = simulationMemory.Read(SimulationValues.DATA_SEGMENT);
            if (state == null)
            {
                return false;
            }
            activeState = state;
            return true;
        }

        /// <summary>
        /// Loads the saved state, then holds the physics frozen for the given seconds. False when no
        /// state is saved.
        /// </summary>
        public bool LoadActiveState(float freezeSeconds)
        {
            if (activeState == null)
            {
                return false;
            }
            simulationMemory.Write(SimulationValues.DATA_SEGMENT, activeState);
            attemptRerecords++;
            if (freezeSeconds > 0f)
            {
                gameplay.SetPhysicsFreeze(true);
                StartCoroutine(UnfreezeAfter(freezeSeconds));
            }
            return true;
        }

        private IEnumerator UnfreezeAfter(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            gameplay.SetPhysicsFreeze(false);
        }

        /// <summary>
        /// Returns the new setting: true when the state is now read-only.
        /// </summary>
        public bool ToggleActiveStateReadOnly()
        {
            readOnly = !readOnly;
            return readOnly;
        }

        public int GetAttemptRerecords()
        {
            return attemptRerecords;
        }

        /// <summary>
        /// Null when the prop's pose has not been recorded.
        /// </summary>
        public PropSaveState? GetInitialPropData(int monoControlIndex)
        {
            PropSaveState data;
            return initialPropData.TryGetValue(monoControlIndex, out data) ? data : (PropSaveState?)null;
        }

        /// <summary>
        /// Keeps the first pose recorded for a prop.
        /// </summary>
        public void RecordInitialPropData(int monoControlIndex, Transform transform)
        {
            if (!initialPropData.ContainsKey(monoControlIndex))
            {
                initialPropData[monoControlIndex] = new PropSaveState { position = transform.position, rotation = transform.rotation };
            }
        }
    }
}
