/*
 * Shows a two-column HUD table of labelled debug readings and cycles through several preset sets
 * of readings. The constructor subscribes to the HUD-start and physics-tick events and builds the
 * presets before any HUD exists. On HUD start the table is created and the current preset is
 * applied. On each physics tick the shown rows are re-read and pushed to the table, and they can
 * also be appended to a log file. Rows draw on the shared debug-values component, the global work
 * object, or simulation memory, and a row whose read throws shows "null".
 */
using System;
using System.Linq;
using PMod.UI;
using UnityEngine;
using UnityEngine.UI;

using static PMod.Simulation.SimulationValues;

namespace PMod.Debug
{
    /// <summary>
    /// One table row: a label plus a getter whose boxed result is formatted by DebugOverlay. A null
    /// result shows as "null".
    /// </summary>
    internal abstract class OverlayValue {
        public string label;

        public abstract object GetValue();
    }

    /// <summary>
    /// A preset of rows. Its position is a pair of fractions that ui.GetHUDPosition turns into a
    /// HUD location.
    /// </summary>
    internal class OverlayConfig {
        public OverlayValue[] values;
        public Vector2 position;
    }

    internal class DebugOverlay : SingletonMonoBehaviour<DebugOverlay>
    {
        /// <summary>
        /// Row read from the global work object. Any exception from the getter becomes null, so one
        /// failing row cannot break the tick that renders the whole table.
        /// </summary>
        private class GWorkOverlayValue : OverlayValue {
            /// <summary>
            /// Copies the outer static reference when the row object is created, so later changes
            /// to DebugOverlay.gWork are not seen by existing rows.
            /// </summary>
            private GlobalWork gWork = DebugOverlay.gWork;
            private System.Func<GlobalWork, object> getValue;
            public GWorkOverlayValue(string label, System.Func<GlobalWork, object> getValue) {
                this.label = label;
                this.getValue = getValue;
            }
            public override object GetValue() {
                try {
                    return getValue(gWork);
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Row read from DebugValues. Its typed getters throw when a key is missing, so the catch
        /// turns an unset value into "null".
        /// </summary>
        private class DebugOverlayValue : OverlayValue {
            private DebugValues debugValues = DebugOverlay.debugValues;
            private System.Func<DebugValues, object> getValue;
            public DebugOverlayValue(string label, System.Func<DebugValues, object> getValue) {
                this.label = label;
                this.getValue = getValue;
            }
            public override object GetValue() {
                try {
                    return getValue(debugValues);
                }
                catch (Exception) {
                    return null;
                }
            }
        }

        /// <summary>
        /// Row read from simulation memory. The formatted string is cached so memory is read at
        /// most once per 15 ms, however often GetValue is called.
        /// </summary>
        private class SimulationOverlayValue : OverlayValue {
            private static Simulation.SimulationMemory simMemory = SingletonMonoBehaviour<Simulation.SimulationMemory>.Instance;
            /// <summary>
            /// Calls made within 15 ms of the last poll return the cached string unchanged.
            /// </summary>
            private static TimeSpan pollFreq = TimeSpan.FromMilliseconds(15);
            private Simulation.SimulationValue simValue;
            private DateTime lastPoll;
            private string cache;
            private Func<byte[], string> customPrinter = null;
            public SimulationOverlayValue(Simulation.SimulationValue simValue) {
                label = simValue.label;
                this.simValue = simValue;
            }
            public SimulationOverlayValue(Simulation.SimulationValue simValue, System.Func<byte[], string> customPrinter) {
                label = simValue.label;
                this.simValue = simValue;
                this.customPrinter = customPrinter;
            }
            public override object GetValue() {
                try {
                    // lastPoll starts at DateTime.MinValue, so the first call always polls.
                    // lastPoll is updated before the read, so if the read throws, null is returned
                    // now and the older cache is returned until the next poll.
                    if (DateTime.Now - lastPoll > pollFreq) {
                        lastPoll = DateTime.Now;
                        // Without a custom printer the memory component formats the value. With
                        // one, the raw bytes go to the printer instead.
                        cache = customPrinter == null ? simMemory.Print(simValue) : customPrinter(simMemory.Read(simValue));
                    }
                    return cache;
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Relative path, so it resolves against the process working directory.
        /// </summary>
        static string DEBUG_OVERLAY_LOG_PATH = "debug-overlay.log";
        /// <summary>
        /// These singletons are fetched once, when DebugOverlay's static fields are initialised,
        /// and are shared by every instance and nested row.
        /// </summary>
        static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        static UIHelper ui = SingletonMonoBehaviour<UIHelper>.Instance;
        static DebugValues debugValues = SingletonMonoBehaviour<DebugValues>.Instance;
        static Simulation.SimulationRng simulationRng = SingletonMonoBehaviour<Simulation.SimulationRng>.Instance;
        /// <summary>
        /// In the ratio rows, a zero kat speed gives float division by zero, which yields Infinity
        /// or NaN rather than throwing.
        /// </summary>
        static readonly OverlayValue[] speedValues = new OverlayValue[] {
            new DebugOverlayValue("real speed", v => v.GetObservedVelocity().magnitude),
            new DebugOverlayValue("kat speed", v => v.GetVelocity().magnitude),
            new DebugOverlayValue("real/kat", v => v.GetObservedVelocity().magnitude / v.GetVelocity().magnitude),
            new DebugOverlayValue("real xz", v => LengthXZ(v.GetObservedVelocity())),
            new DebugOverlayValue("kat xz", v => LengthXZ(v.GetVelocity())),
            new DebugOverlayValue("real/kat xz", v => LengthXZ(v.GetObservedVelocity()) / LengthXZ(v.GetVelocity()))
        };
        /// <summary>
        /// The dictionary indexer throws until UpdatePlayerValues has stored this key. The row's
        /// catch then shows "null".
        /// </summary>
        static readonly OverlayValue[] testingValues = new OverlayValue[] {
            new DebugOverlayValue("Player.u8SwChange", v => v.values[DEBUG_VALUE.PLAYER_SW_CHANGE]),
        };

        /// <summary>
        /// Horizontal length that ignores y: for example, (3, 9, 4) gives 5.
        /// </summary>
        private static float LengthXZ(Vector3 v) => (float)Math.Sqrt(v.x * v.x + v.z * v.z);

        /// <summary>
        /// Upper bound on rows. The table always has two columns, label and value.
        /// </summary>
        private const int MAX_TABLE_ROWS = 16;
        /// <summary>
        /// Flat label/value pairs: index 2i holds row i's label and index 2i+1 holds its formatted
        /// value.
        /// </summary>
        private string[] entries;
        /// <summary>
        /// Starts at 0, which is the null preset, so the table begins hidden.
        /// </summary>
        private int shownOverlayIndex = 0;
        private OverlayConfig[] overlayOrder;
        private OverlayValue[] shownValues = null;
        private bool shouldLog = false;

        private TextTable textTable = null;

        /// <summary>
        /// Registers both handlers under the type name as subscriber id, then builds the presets so
        /// AdvanceValueSet works even before the HUD starts.
        /// </summary>
        public DebugOverlay()
        {
            var id = this.GetType().ToString();
            eventBus.On(VOID_EVENT.GAME_HUD_START, id, 0, OnGameHUDStart);
            eventBus.On(VOID_EVENT.GAME_PHYSICS_TICK, id, -1, AfterPhysicsTick);
            InitOverlays();
        }

        private void InitOverlays() {
            // A null preset in the rotation hides the table; see SyncShownTable.
            var overlay0 = null as OverlayConfig;
            var overlay1 = new OverlayConfig { position = new Vector2(0.78f, -0.03f), values = new OverlayValue[] {
                new DebugOverlayValue("speed", v => v.GetObservedVelocity().magnitude),
                new SimulationOverlayValue(BOOST_GAUGE)}};
            var overlay2 = new OverlayConfig { position = new Vector2(0f, 0.5f), values = new OverlayValue[] {
                new DebugOverlayValue("speed", v => v.GetObservedVelocity().magnitude),
                new SimulationOverlayValue(BOOST_GAUGE),
                new SimulationOverlayValue(GACHA_COUNT),
                new SimulationOverlayValue(GACHA_WINDOW, (data) => {
                    // Reads the first two bytes as a frame count. ToInt16 throws on fewer than two
                    // bytes, and GetValue turns that into null.
                    var frames = BitConverter.ToInt16(data, 0);
                    // Divides by 30: for example, 45 frames gives 1.5, which is formatted as
                    // "1.50".
                    var seconds = frames / 30f;
                    var formatted = seconds.ToString("N2");
                    return formatted;
                })
            }};
            var overlay3 = new OverlayConfig { position = new Vector2(0f, 0.7f), values = new OverlayValue[] {
                new GWorkOverlayValue("stage id", g => $"{g.playMission} ({(int)g.playMission})"),
                new DebugOverlayValue("diam", v => v.GetDiamCm().ToString("F10")),
                new DebugOverlayValue("vol", v => v.GetVolume().ToString("F10")),
                new DebugOverlayValue("pos x", v => v.GetPosition().x),
                new DebugOverlayValue("pos z", v => v.GetPosition().z),
                new DebugOverlayValue("pos y", v => v.GetPosition().y),
                new DebugOverlayValue("real speed", v => v.GetObservedVelocity().magnitude),
                new DebugOverlayValue("kat speed", v => v.GetVelocity().magnitude),
                new DebugOverlayValue("real xz", v => LengthXZ(v.GetObservedVelocity())),
                new DebugOverlayValue("kat xz", v => LengthXZ(v.GetVelocity())),
                new DebugOverlayValue("ls x", v => v.GetAnalogInput().lsX),
                new DebugOverlayValue("ls y", v => v.GetAnalogInput().lsY),
                new DebugOverlayValue("rs x", v => v.GetAnalogInput().rsX),
                new DebugOverlayValue("rs y", v => v.GetAnalogInput().rsY),
                new DebugOverlayValue("rng", v => simulationRng.GetSimulationRngValues().ToString()),
                new DebugOverlayValue("cacheType", v => CollisionHelper.GetCacheType())
            }};
            // Order of the rotation: the hidden state, then the two presets.
            overlayOrder = new OverlayConfig[] { overlay0, overlay1, overlay2 };
        }

        /// <summary>
        /// Moves to the next preset and wraps around: with three presets, index 2 becomes 3, which
        /// wraps to 0.
        /// </summary>
        public void AdvanceValueSet() {
            shownOverlayIndex++;
            var didLoop = shownOverlayIndex == overlayOrder.Length;
            if (didLoop) {
                shownOverlayIndex = 0;
            }
            SyncShownTable();
        }

        /// <summary>
        /// Before HUD start there is no table, so only shownValues is updated, and OnGameHUDStart
        /// calls this again once the table exists.
        /// </summary>
        private void SyncShownTable() {
            var target = overlayOrder[shownOverlayIndex];
            shownValues = target?.values;
            if (textTable == null) {
                return;
            }
            if (shownValues == null) {
                textTable.SetVisibility(false);
                return;
            }
            // entries must be resized for the new preset before RenderEntries indexes into it with
            // shownValues' length.
            InitEntries();
            RenderEntries();
            // target is non-null here, because a null preset would have returned above.
            if (textTable != null && target != null) {
                var position = ui.GetHUDPosition(target.position.x, target.position.y);
                textTable.SetTablePosition(position);
                textTable.SetVisibility(true);
            }
        }

        /// <summary>
        /// The table must exist before SyncShownTable can position it and fill it.
        /// </summary>
        private void OnGameHUDStart()
        {
            InitTable();
            SyncShownTable();
        }

        /// <summary>
        /// Builds a table sized for MAX_TABLE_ROWS by 2. With font size 35 each row is 70 high, and
        /// each column is 8% of the HUD boundary width. The labels are right-aligned and the values
        /// left-aligned, so the two columns meet in the middle.
        /// </summary>
        private void InitTable() {
            var text = ui.CreateHUDText();
            text.fontSize = 35;
            text.fontStyle = FontStyle.BoldAndItalic;
            var boundaryRect = ui.GetHUDBoundaryRect();
            var boundaryDimens = boundaryRect.GetDimensions();
            var itemWidth = boundaryDimens.x * 0.08f;
            // Initial position, which the selected preset's position replaces in SyncShownTable.
            var position = ui.GetHUDPosition(0.78f, -0.03f);
            textTable = new TextTable(position, text, MAX_TABLE_ROWS, 2, rowHeight: text.fontSize * 2, colWidth: itemWidth);
            textTable.ForEachInColumn(0, t => t.alignment = TextAnchor.UpperRight);
            textTable.ForEachInColumn(1, t => t.alignment = TextAnchor.UpperLeft);
        }

        /// <summary>
        /// Value slots stay null until RenderEntries fills them.
        /// </summary>
        private void InitEntries() {
            if (shownValues == null) {
                return;
            }
            entries = new string[2 * shownValues.Length];
            for (int i = 0; i < shownValues.Length; i++) {
                entries[2 * i] = FormatLabel(shownValues[i].label);
                entries[2 * i + 1] = null;
            }
        }

        /// <summary>
        /// Does nothing while the table is hidden or not yet built. Otherwise it refreshes every
        /// value and pushes all pairs to the table.
        /// </summary>
        private void AfterPhysicsTick()
        {
            if (textTable == null || shownValues == null) {
                return;
            }
            RenderEntries();
            textTable.SetEntryValues(entries);
            if (shouldLog) {
                // Logs the raw values rather than the formatted strings, and calls GetValue a
                // second time this tick. Simulation rows return their cache if this falls within
                // 15 ms.
                DebugUtil.AppendRecord(DEBUG_OVERLAY_LOG_PATH, shownValues.Select(v => v.GetValue()).ToArray());
            }
        }

        /// <summary>
        /// Requires entries to have been sized by InitEntries for the current shownValues.
        /// </summary>
        private void RenderEntries() {
            for (int i = 0; i < shownValues.Length; i++) {
                entries[2 * i + 1] = FormatValue(shownValues[i].GetValue());
            }
        }

        private static string FormatLabel(string label) => PModStrings.AddColor("black", $"{label}:");

        private static string FormatValue(object value) => PModStrings.AddColor("black", value != null ? PreformatNonnullValue(value) : "null");

        /// <summary>
        /// Matches exact runtime types only, so a double, for example, falls through to ToString. A
        /// float smaller in size than 1e-6 becomes 0 and other floats are rounded to two places:
        /// for example, 12.3456 becomes 12.35. Vectors get five decimals, and int or float arrays
        /// are comma-joined.
        /// </summary>
        private static string PreformatNonnullValue(object obj) {
            var type = obj.GetType();
            if (type == typeof(float)) {
                var f = (float)obj;
                obj = Math.Abs(f) < 0.000001 ? 0d : Math.Round(f, 2);
            }
            else if (type == typeof(UnityEngine.Vector3)) {
                obj = ((Vector3)obj).ToString("F5");
            }
            else if (type == typeof(float[])) {
                var ff = (float[])obj;
                obj = string.Join(",", ff.Select(f => f.ToString()).ToArray());
            }
            else if (type == typeof(int[])) {
                var ff = (int[])obj;
                obj = string.Join(",", ff.Select(f => f.ToString()).ToArray());
            }
            return obj.ToString();
        }
    }
}
