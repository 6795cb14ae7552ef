/*
 * Keeps a running total per object index in the save file, stored as a list of index/count pairs
 * sorted by index. GetCount scans that list, and AddCounts merges a batch of increments into it
 * before rewriting the whole file. Both methods go through the shared XmlSaveFile instance's
 * saveData, so they see whatever list it currently holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PMod.Debug;

namespace PMod.Save {
    public class ObjectCountsSaveData {
        public List<ObjectCount> counts = new List<ObjectCount>();
    }

    class ObjectCountsSave : SingletonMonoBehaviour< ObjectCountsSave > {
        private XmlSaveFile saveFile = SingletonMonoBehaviour<XmlSaveFile>.Instance;

        /// <summary>
        /// Linear scan of the saved pairs; an index that was never recorded reads as 0.
        /// </summary>
        public int GetCount(int u16MonoNameIndex) {
            foreach (var objCount in GetSavedCounts()) {
                if (objCount.u16MonoNameIndex == u16MonoNameIndex) {
                    return objCount.count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds the list instead of editing it in place. For example, saved {3:5} plus added
        /// {3:2, 7:1} gives {3:7, 7:1}. Untouched saved entries are copied across, the result is
        /// sorted by index, and then the file is rewritten.
        /// </summary>
        public void AddCounts(Dictionary<int, int> addedCounts) {
            var dict = new Dictionary<int, int>();
            var objectCounts = GetSavedCounts();
            var newObjectCounts = new List<ObjectCount>();

            objectCounts.ForEach(objCount => {dict[objCount.u16MonoNameIndex] = objCount.count; });
            
            foreach (var pair in addedCounts) {
                int key = pair.Key;

                int newValue = pair.Value + (dict.ContainsKey(key) ? dict[key] : 0);
                // Removing the merged key keeps the second loop from adding a stale copy of it.
                dict.Remove(key);
                newObjectCounts.Add(new ObjectCount{u16MonoNameIndex = key, count = newValue});
            }
            foreach (var pair in dict) {
                newObjectCounts.Add(new ObjectCount{u16MonoNameIndex = pair.Key, count = pair.Value});
            }
            saveFile.saveData.objectCounts.counts = newObjectCounts.OrderBy(count => count.u16MonoNameIndex).ToList();
            saveFile.WriteSaveFile();
        }

        private List<ObjectCount> GetSavedCounts() {
            return saveFile.saveData.objectCounts.counts;
        }
    }
}
