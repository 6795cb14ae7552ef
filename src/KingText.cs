/*
 * Holds id/text pairs in a ScriptableObject asset and looks up text by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KingText : ScriptableObject {
    [Serializable]
    public class kingTextData {
        public string id = string.Empty;
        public string data = string.Empty;

    }

    public List<kingTextData> data = new List<kingTextData>();

    public string GetTextData(string id) {
        foreach (var item in data) {
            if (item.id.Equals(id)) {
                return item.data;
            }
        }
        // The first matching entry wins, and a missing id yields the fixed string unknown rather
        // than null.
        return "unknown";
    }

}
