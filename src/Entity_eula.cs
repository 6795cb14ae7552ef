/*
 * Stores text rows grouped into named sheets, each row holding several string columns, and serves
 * one row by its TEXT_ID. OnEnable records where each TEXT_ID sits as a sheet and row position,
 * and getParam uses that position to copy the row's columns into a string dictionary keyed by
 * column name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_eula : ScriptableObject, IJalriviaXlsx
{
    [System.Serializable]
    public class Sheet {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    } // class

    [System.Serializable]
    public class Param {
        // 以下、項目の定義
        public string TEXT_ID;
        public string jp;
        public string en;
        public string fr;
        public string de;
        public string it;
        public string es;
        public string tc_tw;

    } // class

    [System.Serializable]
    public class Location {
        public int sheet;
        public int list;

        public Location (int s, int l) {
            sheet = s;
            list = l;
        }
    } // class

    public List<Sheet> sheets = new List<Sheet>();

    private Dictionary<string, Location> indexlist = new Dictionary<string, Location>();

    /// <summary>
    /// Rows added to sheets after this runs are not indexed; a repeated TEXT_ID overwrites the
    /// earlier position because the indexer assigns instead of adding, so the last occurrence wins.
    /// </summary>
    private void OnEnable() {
        for (int s = 0; s < sheets.Count; s++) {
            for (int l = 0; l < sheets[s].list.Count; l++) {
                Location p = new Location(s, l);
                indexlist[sheets[s].list[l].TEXT_ID] = p;
            } // for
        } // for
    }

    /// <summary>
    /// Searches across all sheets through the index; an unknown textid gives an empty dictionary
    /// rather than null, so callers must check for keys before reading them.
    /// </summary>
    public Dictionary<string, string> getParam (string textid, string sheetid = "") {
        Dictionary<string, string> buff = new Dictionary<string, string>();
        if (this.indexlist.ContainsKey(textid)) {
            Param param = sheets[indexlist[textid].sheet].list[indexlist[textid].list];
            buff["TEXT_ID"] = param.TEXT_ID;
            buff["jp"] = param.jp;
            buff["en"] = param.en;
            buff["fr"] = param.fr;
            buff["de"] = param.de;
            buff["it"] = param.it;
            buff["es"] = param.es;
            buff["tc_tw"] = param.tc_tw;
        } // if
        return buff;
    }
}
