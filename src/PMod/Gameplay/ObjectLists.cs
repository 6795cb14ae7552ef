/*
 * Builds ScrollableListData for pause-menu object lists. One list follows attach order with
 * consecutive repeats merged, and one lists distinct types with counts. Two more cover a given
 * list of required name indices, either plain or coloured by whether each type is attached. Titles
 * start from the PMOD_038 localized string, and each list gets a LIST_TAG.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using TMPro;
using PMod.UI;

namespace PMod.Gameplay {
    public class ObjectLists : SingletonMonoBehaviour<ObjectLists> {
        PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        public ScrollableListData CollectedObjectListData() {
            // Attached control indices are mapped to name indices and then to localized names,
            // keeping attach order.
            List<string> AttachedObjectNamesInOrder =
                gameplay.AttachedObjectOrder()
                    .Select(PModUtil.ControlIndexToNameIndex)
                    .Select(PModStrings.GetLocalPropTrueName)
                    .ToList();            
            // Only neighbouring duplicates merge: A, A, B, A gives "A (x2)", "B", "A".
            string[] rows = ValueQuantity.CollapseDuplicates(AttachedObjectNamesInOrder)
                                    .Select(vq => vq.ToString())
                                    .ToArray();
            // Shown starting from the bottom, where the end of the attach order sits.
            var data = new ScrollableListData() {
                title = PModStrings.GetLocalString("PMOD_038"),
                rows = rows,
                startAtBottom = true,
                textAlignment = TextAnchor.MiddleLeft,
                tag = LIST_TAG.COLLECTED_OBJS,
            };
            return data;
        }

        public ScrollableListData CollectedTypesListData() {
            var attachedObjectCounts = gameplay.AttachedObjectsByType();

            // Distinct keeps first-seen order, so each type appears where it first occurs in
            // attach order.
            IEnumerable<int> collectedTypes = gameplay.AttachedObjectOrder()
                                    .Select(PModUtil.ControlIndexToNameIndex)
                                    .Distinct();
            string[] rows = collectedTypes.Select(idx => {
                                    string name = PModStrings.GetLocalPropUniqueName(idx);
                                    // Types missing from the count map show "?" instead of
                                    // failing.
                                    string count = attachedObjectCounts.ContainsKey(idx) ?
                                                        attachedObjectCounts[idx].ToString() : "?";
                                    string cString = PModStrings.AddColor(Colors.RED, $"(x{count})");
                                    return $"{name} {cString}";
                                }).ToArray();
            string title = PModStrings.GetLocalString("PMOD_038");
            // The title carries the number of distinct types; 12 types gives " (12):".
            title += PModStrings.AddColor(Colors.RED, $" ({rows.Length})") + ":";
            var data = new ScrollableListData() {
                title = title,
                rows = rows,
                textAlignment = TextAnchor.MiddleLeft,
                tag = LIST_TAG.COLLECTED_OBJ_TYPES,
            };
            return data;
        }

        struct ValueQuantity {
            public string value;
            public int quantity;

            public override string ToString() {
                // A quantity of 1 shows the name alone; any other quantity appends a red "(xN)".
                return value + (quantity == 1 ? "" : PModStrings.AddColor(Colors.RED, $" (x{quantity})"));
            }

            public static List<ValueQuantity> CollapseDuplicates(List<string> values) {
                List<ValueQuantity> result = new List<ValueQuantity>();
                // Empty input gives an empty list. Otherwise the last run is added after the loop,
                // since the loop only adds a run when the value changes.
                if (values.Count == 0) return result;
                
                string current = values[0];
                int quantity = 1;
                for (int i = 1; i < values.Count; i++) {
                    if (values[i] == current) {
                        quantity++;
                    } else {
                        result.Add(new ValueQuantity() {
                            value = current,
                            quantity = quantity,
                        });
                        current = values[i];
                        quantity = 1;
                    }
                }
                result.Add(new ValueQuantity() {
                    value = current,
                    quantity = quantity,
                });
                return result;
            }
        }
        
        /// <summary>
        /// The indices go straight to the unique-name lookup, in the caller's order.
        /// </summary>
        public ScrollableListData GetAbsoluteObjectListData(IEnumerable<int> requiredObjects) {
            var data = new ScrollableListData();
            data.title = PModStrings.GetLocalString("PMOD_038");
            data.tag = LIST_TAG.OBJS_BY_ROUTE;

            data.rows = requiredObjects
                      .Select(PModStrings.GetLocalPropUniqueName)
                      .ToArray();
            return data;
        }

        public ScrollableListData GetRelativeObjectListData(IEnumerable<int> requiredObjects, bool routeOrder=true) {
            var data = new ScrollableListData();
            string title = PModStrings.GetLocalString("PMOD_038");
            data.tag = routeOrder ? LIST_TAG.OBJS_BY_ROUTE : LIST_TAG.OBJS_BY_STATUS;
            if (!routeOrder) {
                // move all objects you don't have to the end of the list
                requiredObjects = requiredObjects.OrderBy(
                                        idx => gameplay.HasObjectTypeAttached(idx) ? 0 : 1
                                    );
            }

            data.rows = requiredObjects
                      .Select(FormatListObjectName)
                      .ToArray();
            int count = data.rows.Length;
            // requiredObjects is enumerated again here and above, so a lazy sequence is
            // re-evaluated each time. The fraction counts attached entries: 3 of 5 gives "(3/5)",
            // and duplicates count each time.
            int numAttached = requiredObjects.Count(gameplay.HasObjectTypeAttached);
            string fraction = $"{numAttached}/{count}";
            data.title = $"{title} ({fraction})";

            return data;
        }

        string FormatListObjectName(int u16MonoNameIdx) {
            // Green when that type is attached, red otherwise.
            return PModStrings.AddColor(
                gameplay.HasObjectTypeAttached(u16MonoNameIdx) ? Colors.GREEN : Colors.RED,
                PModStrings.GetLocalPropUniqueName(u16MonoNameIdx)
            );
        }
    }
}
