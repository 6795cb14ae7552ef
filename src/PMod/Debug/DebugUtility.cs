/*
 * Defines an enumeration of inspectable debug values, a settings struct of overrides and logging
 * switches, and a field-name/value pair.
 */
using System.Runtime.Serialization.Formatters;
using UnityEngine;
using PMod.UI;
using PMod.Routes;
using PMod.Score;
using PMod.Simulation;
using PMod.Recording;

namespace PMod.Debug
{
    public enum DEBUG_VALUE
    {
        GAME_TIME,
        DIAM_CM,
        VOLUME,
        POSITION,
        INTERNAL_VELOCITY,
        ANALOG_INPUT,
        TARGET_POSITION,
        SPEED_TOWARDS_TARGET,
        AVG_SPEED_TOWARDS_TARGET,
        VELOCITY,
        KATAMARI_MATRIX,
        PLAYER_SW_CHANGE
    }

    public struct DebugSettings
    {
        /// <summary>
        /// In a default-constructed value, every flag is false, both overrides are zero and the log
        /// path is null.
        /// </summary>
        public string debugLogPath;
        public bool forceJapanese;
        public float overrideInitialSizeCm;
        public int overrideMissionTimer;
        public bool openConsole;
        public bool logModEvents;
        public bool logSimulationVfxEvents;
        public bool logSimulationSfxEvents;
        public bool logSimulationHitEvents;
    }

    public struct EnvEventData
    {
        public string fieldName;
        /// <summary>
        /// This field is typed as object, so a value-type value stored here is boxed.
        /// </summary>
        public object value;
    }
}
