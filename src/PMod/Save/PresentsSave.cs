/*
 * Tracks up to two equipped presents as a set of indices, mirrored into the PRESENT_A and
 * PRESENT_B mod option fields. NO_PRESENT (-1) marks an empty slot. The set is loaded from those
 * fields at construction, changed by TogglePresent, and written back to both fields plus the file
 * after each successful change. StartingPresentIndex picks from the equipped set, or from the
 * whole range when none is equipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Debug;
using PMod.Stats;

namespace PMod.Save {
    public class PresentsSave : SingletonMonoBehaviour<PresentsSave> {
        private const int NO_PRESENT = -1;
        private const int MAX_PRESENTS = 2;
        private HashSet<int> presents;

        private XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

        /// <summary>
        /// If both slots hold the same index, the set collapses them to one. Removing NO_PRESENT
        /// leaves only real indices, so a save with both slots empty loads as an empty set.
        /// </summary>
        public PresentsSave() {
            var modOptions = saveFile.saveData.modOptions;
            presents = new HashSet<int> {
                modOptions.GetField(OPTION_TAG.PRESENT_A),
                modOptions.GetField(OPTION_TAG.PRESENT_B),
            };

            presents.Remove(NO_PRESENT);
        }

        /// <summary>
        /// Unequips if already equipped, otherwise equips if fewer than two are held. Returns false
        /// without writing only when two are held and the index is new.
        /// </summary>
        public bool TogglePresent(int index) {
            if (presents.Contains(index)) {
                presents.Remove(index);
            }
            else if (presents.Count < MAX_PRESENTS) {
                presents.Add(index);
            }
            else {
                return false;
            }

            WriteSaveFile();

            return true;
        }

        public List<int> equippedPresents() {
            return presents.ToList();
        }

        public bool IsPresentEquipped(int index) {
            return presents.Contains(index);
        }

        /// <summary>
        /// Orders the set by random keys and takes the first, which picks one equipped present at
        /// random. With none equipped, Unity's integer Range returns 0 through 13.
        /// </summary>
        public int StartingPresentIndex() {
            if (presents.Count > 0) {
                var r = new System.Random();
                return presents.OrderBy(i => r.Next()).First();
            }
            else {
                return UnityEngine.Random.Range(0, 14);
            }
        }

        /// <summary>
        /// Copies the set into the two option slots in list order and fills a missing slot with
        /// NO_PRESENT. For example, {5} is stored as A=5, B=-1.
        /// </summary>
        private void WriteSaveFile() {
            var modOptions = saveFile.saveData.modOptions;
            var presentsList = presents.ToList();

            modOptions.SetField(OPTION_TAG.PRESENT_A, presentsList.Count >= 1 ? presentsList[0] : NO_PRESENT);
            modOptions.SetField(OPTION_TAG.PRESENT_B, presentsList.Count >= 2 ? presentsList[1] : NO_PRESENT);

            saveFile.WriteSaveFile();
        }

        private string PresentString() {
            return String.Join(",", presents.ToList().Select(i => i.ToString()).ToArray());
        }
    }
}
