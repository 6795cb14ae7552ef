/*
 * Collects the latest katamari readings into a dictionary keyed by DEBUG_VALUE, which typed
 * getters read back for debug displays. Each physics tick refreshes the size, position, velocities
 * and orientation matrix from the global work object, native simulation calls and gameplay, then
 * updates the speed-toward-target figures. Stick input is stored whenever the stick-state event
 * fires. The player value is stored only when UpdatePlayerValues is called.
 */
using UnityEngine;
using PMod.Recording;
using System.Collections.Generic;
using PMod.Gameplay;

namespace PMod.Debug
{
    internal class DebugValues : SingletonMonoBehaviour<DebugValues>
    {
        private GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        private PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        /// <summary>
        /// Values are boxed, so getters cast them. Unboxing a missing entry to Vector3 or float
        /// throws, which the overlay rows turn into "null".
        /// </summary>
        public Dictionary<DEBUG_VALUE, object> values = new();

        // target for tracking speed
        private Data.SpeedCalc targetSpeedCalc = new(maxSnapshotFrames: 60);

        public DebugValues()
        {
            var id = this.GetType().ToString();
            eventBus.On(VOID_EVENT.GAME_PHYSICS_TICK, id, 50, OnGamePhysicsTick);
            eventBus.On(ANALOG_INPUT_EVENT.GAME_SET_STICK_STATE, id, 50, OnGameSetStickState);
            // Seeded so these getters work before the first tick. The matrix array is created once
            // here and refilled in place on every tick.
            values[DEBUG_VALUE.INTERNAL_VELOCITY] = default(Vector3);
            values[DEBUG_VALUE.TARGET_POSITION] = default(Vector3);
            values[DEBUG_VALUE.KATAMARI_MATRIX] = new float[9];
        }

        public object GetValue(DEBUG_VALUE key)
        {
            return values.ContainsKey(key) ? values[key] : null;
        }

        /// <summary>
        /// Returns 0 until the first physics tick stores a diameter.
        /// </summary>
        public float GetDiamCm()
        {
            return (float)(values.ContainsKey(DEBUG_VALUE.DIAM_CM) ?
                values[DEBUG_VALUE.DIAM_CM] :
                0f);
        }

        public float GetVolume()
        {
            return (float)(values.ContainsKey(DEBUG_VALUE.VOLUME) ?
                values[DEBUG_VALUE.VOLUME] :
                0f);
        }

        /// <summary>
        /// Throws until the first physics tick, because POSITION is not seeded.
        /// </summary>
        public Vector3 GetPosition()
        {
            return (Vector3)GetValue(DEBUG_VALUE.POSITION);
        }

        public Vector3 GetVelocity()
        {
            return (Vector3)GetValue(DEBUG_VALUE.INTERNAL_VELOCITY);
        }

        public Vector3 GetObservedVelocity() {
            return (Vector3)GetValue(DEBUG_VALUE.VELOCITY);
        }

        public AnalogInput GetAnalogInput()
        {
            return (AnalogInput)GetValue(DEBUG_VALUE.ANALOG_INPUT);
        }

        public Vector3 GetTargetPosition() {
            return (Vector3)GetValue(DEBUG_VALUE.TARGET_POSITION);
        }

        public float GetSpeedTowardsTarget() {
            return (float)GetValue(DEBUG_VALUE.SPEED_TOWARDS_TARGET);
        }

        public float GetAvgSpeedTowardsTarget() {
            return (float)GetValue(DEBUG_VALUE.AVG_SPEED_TOWARDS_TARGET);
        }
        
        public float[] GetKatamariMatrix()
        {
            return (float[])GetValue(DEBUG_VALUE.KATAMARI_MATRIX);
        }

        /// <summary>
        /// Freezes the current position as the reference point for the speed-toward-target values
        /// computed each tick.
        /// </summary>
        public void TargetCurrentPosition() {
            SetTargetPosition(GetPosition());
        }

        private void SetTargetPosition(Vector3 position) {
            values[DEBUG_VALUE.TARGET_POSITION] = position;
        }

        /// <summary>
        /// Order matters: position and internal velocity must be stored before RecordState reads
        /// them back through the getters.
        /// </summary>
        private void OnGamePhysicsTick()
        {
            values[DEBUG_VALUE.DIAM_CM] = gWork.katamariDiameter[0];
            values[DEBUG_VALUE.VOLUME] = gWork.katamariVolume[0];
            values[DEBUG_VALUE.POSITION] = gWork.katamariPosition;
            Vector3 iVelocity = default;
            // Writes the three components straight into the local vector's fields.
            SimulationNativeMethods.GetSpeed(0, out iVelocity.x, out iVelocity.y, out iVelocity.z);
            values[DEBUG_VALUE.INTERNAL_VELOCITY] = iVelocity;
            values[DEBUG_VALUE.VELOCITY] = gameplay.CurrentObservedVelocity();
            // Fills the existing 9-element array, so references returned earlier by
            // GetKatamariMatrix also see the new values.
            var kMat = (float[])values[DEBUG_VALUE.KATAMARI_MATRIX];
            SimulationNativeMethods.GetKatamariMatrix(0, out kMat[0], out kMat[1], out kMat[2], out kMat[3], out kMat[4], out kMat[5], out kMat[6], out kMat[7], out kMat[8]);

            // Records the internal velocity, not the observed one, along with game time in a
            // window of at most 60 snapshots.
            targetSpeedCalc.RecordState(new Data.KatamariState(GetPosition(), GetVelocity(), gameplay.CurrentGameTime()));
            values[DEBUG_VALUE.SPEED_TOWARDS_TARGET] = targetSpeedCalc.SpeedTowardsTarget(GetTargetPosition());
            values[DEBUG_VALUE.AVG_SPEED_TOWARDS_TARGET] = targetSpeedCalc.AvgSpeedTowardsTarget(GetTargetPosition());
        }

        private void OnGameSetStickState(AnalogInput gameInput)
        {
            values[DEBUG_VALUE.ANALOG_INPUT] = gameInput;
        }

        /// <summary>
        /// The only place PLAYER_SW_CHANGE is stored, so the overlay's testing row shows "null"
        /// until this is first called.
        /// </summary>
        public void UpdatePlayerValues(int u8SwChange) {
            values[DEBUG_VALUE.PLAYER_SW_CHANGE] = u8SwChange;
        }
    }
}
