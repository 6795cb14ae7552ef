/*
 * Serialized list of rows pairing a PERSON_ID with a MONO_ID, with no lookup of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_person : ScriptableObject
{
	[System.Serializable]
	public class Param {
		// 以下、項目の定義
        public string PERSON_ID         ;
        public string MONO_ID           ;
	}

	public List<Param> list = new List<Param>();
}
