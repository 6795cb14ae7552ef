/*
 * Draws a boost-energy HUD. Each physics tick it reads the boost gauge, recharge progress and huff
 * state from simulation memory and updates two stacked GuiGauge bars, which OnGUI draws when
 * gameplay allows. While huffing, the main bar turns black and fills as the huff frames run out.
 * Otherwise the bar shows the gauge level: reddish while the value drops, bluish once it stops,
 * with a label counting consecutive draining ticks. The constructor builds the gauges and
 * subscribes to physics start and tick events, and the drain-tracking fields carry state between
 * ticks.
 */
using System;
using UnityEngine;
using PMod.Simulation;

namespace PMod.Gameplay {
    class BoostEnergyDisplay : SingletonMonoBehaviour<BoostEnergyDisplay> {
        readonly Color INDICATOR_COLOR = new Color(0.9f, 0.4f, 0.4f, 1f);
        readonly Color BOOST_DRAIN_COLOR = new Color(1.0f, 0.6f, 0.6f, 1f);
        readonly Color BOOST_NODRAIN_COLOR = new Color(0.6f, 0.6f, 1.0f, 1f);
        readonly Color HUFF_COLOR = new Color(0f, 0f, 0f, 1f);
        readonly Color BOOST_RECHARGE_COLOR = new Color(0.1f, 1.0f, 0.1f, 1f);

        /// <summary>
        /// Full-scale values that turn raw simulation readings into 0–1 fill ratios; for example, a
        /// gauge reading of 120 fills 120/240 = half the bar.
        /// </summary>
        const float MAX_BOOST_GAUGE = 240f;
        const float MAX_BOOST_RECHARGE = 100f;
        const float MAX_HUFF_FRAMES = 240f;

        GuiGauge boostGuiGauge;
        GuiGauge boostRechargeGauge;

        /// <summary>
        /// Gauge value from the previous non-huff tick; a lower current value marks a draining
        /// tick.
        /// </summary>
        float lastBoostGauge = MAX_BOOST_GAUGE;
        /// <summary>
        /// Counts non-draining ticks since the last drop; zero means the previous tick was
        /// draining.
        /// </summary>
        int framesSinceBoostDrain = 0;
        /// <summary>
        /// Consecutive draining ticks, shown as "(-n)" after the value in the label.
        /// </summary>
        int lastDrainLength = 0;

        static EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;
        static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        static SimulationMemory simMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;

        public BoostEnergyDisplay() {
            InitGauges();

            string id = this.GetType().ToString();
            eventBus.On(VOID_EVENT.GAME_PHYSICS_START, id, 0, OnPhysicsStart);
            eventBus.On(VOID_EVENT.GAME_PHYSICS_TICK, id, 0, OnPhysicsTick);
        }

        private void InitGauges() {
            // Sizes come from the screen at construction time: the bar is a quarter of the screen
            // wide and 5% tall, centred horizontally at 80% down, with the recharge bar half as
            // tall directly below it.
            float gaugeWidth = Screen.width * 0.25f;
            float gaugeHeight = Screen.height * 0.05f;
            float xPos = Screen.width * 0.5f - gaugeWidth / 2;
            float yPos = Screen.height * 0.8f;
            Rect boostGuiBgRect = new Rect(xPos, yPos, gaugeWidth, gaugeHeight);
            Rect boostRechargeGuiBgRect = new Rect(xPos, yPos + gaugeHeight, gaugeWidth, gaugeHeight/2);

            boostGuiGauge = new GuiGauge(boostGuiBgRect, BOOST_DRAIN_COLOR);
            boostRechargeGauge = new GuiGauge(boostRechargeGuiBgRect, BOOST_RECHARGE_COLOR);
            boostGuiGauge.fontSize = Screen.height / 25;            
        }

        private void OnPhysicsStart() {
            // Clears the drain count so a new physics session starts without a stale "(-n)"
            // suffix.
            lastDrainLength = 0;
        }

        private void OnPhysicsTick() {
            // BOOST_GAUGE: 240~
            float boostGauge = BitConverter.ToInt16(simMemory.Read(SimulationValues.BOOST_GAUGE), 0);
            float boostRechargeProgress = BitConverter.ToInt16(simMemory.Read(SimulationValues.BOOST_RECHARGE_PROGRESS), 0);
            // IS_HUFFING: 0 or >0
            int isHuffing = BitConverter.ToInt16(simMemory.Read(SimulationValues.IS_HUFFING), 0);

            bool huffing = isHuffing > 0;
            if (huffing) {
                float huffFramesRemaining = BitConverter.ToInt16(simMemory.Read(SimulationValues.HUFF_FRAMES_REMAINING), 0);
                // A huff is taken to start on the tick the remaining count equals the full 240.
                // Only then are the colour and label reset, so the texture is not rebuilt every
                // tick.
                bool startOfHuff = huffFramesRemaining == MAX_HUFF_FRAMES;
                if (startOfHuff) {
                    boostGuiGauge.SetGaugeColor(HUFF_COLOR);
                    boostGuiGauge.text = "";
                    lastDrainLength = 0;
                }
                // Fill grows as the huff runs down: 180 frames remaining gives 1 - 180/240 = 0.25.
                boostGuiGauge.SetGaugeRatio(1 - huffFramesRemaining/MAX_HUFF_FRAMES);
            } else {
                bool boostStarted = boostGauge < lastBoostGauge;
                if (boostStarted) {
                    // A positive count means the previous tick was not draining, so this begins a
                    // new drain: recolour the bar and restart the drain length.
                    if (framesSinceBoostDrain > 0) {
                        boostGuiGauge.SetGaugeColor(BOOST_DRAIN_COLOR);
                        lastDrainLength = 0;
                    }
                    framesSinceBoostDrain = 0;
                    lastDrainLength++;
                } else {
                    // Recolours only on the first non-draining tick, because SetGaugeColor creates
                    // a new texture on each call.
                    if (framesSinceBoostDrain == 0) boostGuiGauge.SetGaugeColor(BOOST_NODRAIN_COLOR);
                    framesSinceBoostDrain++;
                }

                string gaugeText = string.Format("<color=black>{0}</color>", (int)lastBoostGauge);
                if (lastDrainLength > 0) gaugeText += string.Format(" <color=black>(-{0})</color>", lastDrainLength);
                boostGuiGauge.text = gaugeText;
                
                boostGuiGauge.SetGaugeRatio(boostGauge / MAX_BOOST_GAUGE);

                // Below full, a recharge reading of 50 gives 50/100 = 0.5.
                float rechargeRatio = boostGauge == MAX_BOOST_GAUGE ? 0 : boostRechargeProgress / MAX_BOOST_RECHARGE;

                // if boost gauge is full, display as empty (no reason to have data in both gauges at same time)
                boostRechargeGauge.SetGaugeRatio(rechargeRatio);

                // Updated only outside huffs, so the first comparison after a huff is made against
                // the value recorded before it.
                lastBoostGauge = boostGauge;
            }
        }

        public void OnGUI() {
            if (!gameplay.ShouldShowBoostGauge()) return;
            boostGuiGauge.OnGUI();
            boostRechargeGauge.OnGUI();
        }
    }
}
