/*
 * Labels props in the world with their list index in hex and their move type number. It produces
 * text entries that WorldTextRenderer pulls through a source callback registered at construction.
 * Labels reuse a WorldText pool that is filled on the first draw, so no label objects are created
 * per frame, and nothing is drawn until the toggle is switched on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PMod.Renderer;

namespace PMod.Simulation {
    class PropInfoViewer : SingletonMonoBehaviour<PropInfoViewer> {
        private const float PROP_TEXT_DRAW_DISTANCE = 0.1f;
        private GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        private SimulationMemory simulationMemory = SingletonMonoBehaviour<SimulationMemory>.Instance;
        WorldTextRenderer textRenderer = SingletonMonoBehaviour<WorldTextRenderer>.Instance;
        /// <summary>
        /// Slot i of the pool always holds the label for gWork.listProp[i].
        /// </summary>
        WorldText[] worldTextBuffer = new WorldText[4000];
        List<WorldText> propTexts = new List<WorldText>();
        private bool worldTextsAllocated = false;
        private bool filterFarProps = false;
        private bool shouldDrawPropInfo = false;
        
        public PropInfoViewer() {
            textRenderer.AddSource(DrawPropInfo);
        }
        private void AllocateWorldTexts() {
            if (worldTextsAllocated) {
                return;
            }
            worldTextsAllocated = true;
            for (int ii = 0; ii < worldTextBuffer.Length; ii += 1) {
                worldTextBuffer[ii] = new WorldText();
            }
        }

        public void ToggleDrawPropInfo() {
            shouldDrawPropInfo = !shouldDrawPropInfo;
        }

        List<WorldText> DrawPropInfo() {
            if (!shouldDrawPropInfo) {
                return null;
            }
            if (!worldTextsAllocated) {
                AllocateWorldTexts();
            }

            // propTexts is reused between calls, so the renderer receives the same list instance
            // every time.
            propTexts.Clear();

            var allProps = gWork.listProp;
            for (int propIndex = 0; propIndex < allProps.Length; propIndex += 1) {

                AttachableProp prop = allProps[propIndex];

                if (prop == null || prop.monoControlIndex < 0) {
                    continue;
                }

                var propPosition = prop.transform.position;

                if (filterFarProps) {
                    float distToKatamari = (propPosition - gWork.katamariPosition).magnitude;
                    // When filtering is on, only props within a tenth of katamariDiameter[0] of
                    // katamariPosition get a label.
                    if (distToKatamari > PROP_TEXT_DRAW_DISTANCE*gWork.katamariDiameter[0]) {
                        continue;
                    }
                }
                
                if (prop.s16MonoMoveTypeNo < 0) {
                    continue;
                }

                // Formats the index as lowercase hex without leading zeros: index 300 gives
                // "012C", then "012c", then "12c", so move type 7 is labelled "0x12c/7"; index 0
                // trims to an empty string and is labelled "0x/…".
                string propAddrHexString = propIndex.ToString("X4").ToLower().TrimStart(new char[] { '0' });
                var propText = worldTextBuffer[propIndex];
                propText.text = string.Format("0x{0}/{1}", 
                    propAddrHexString, prop.s16MonoMoveTypeNo
                );

                propText.worldPosition = propPosition;
                propTexts.Add(propText);
            }
            return propTexts;
        }
    }
}
