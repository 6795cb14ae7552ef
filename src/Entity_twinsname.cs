/*
 * Holds rows mapping an integer TWINS_ID to a TEXT_ID and indexes them by that ID when the asset
 * is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_twinsname : ScriptableObject
{
	[System.Serializable]
	public class Param {
        // 以下、項目の定義
        public int      TWINS_ID                     ;
        public string   TEXT_ID						;

	}

	public List<Param> list = new List<Param>();

    private Dictionary<int, Param> indexlist = new Dictionary<int, Param>();

    private void OnEnable()
    {
        foreach (Param p in list)
        {
            // Add throws if two rows share a TWINS_ID, so the IDs must be unique.
            indexlist.Add(p.TWINS_ID, p);
        }
    }
}
