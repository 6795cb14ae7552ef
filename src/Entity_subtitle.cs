/*
 * Serialized list of timed subtitle rows, each tying a MOVIE_ID and TEXT_ID to a start and end
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_subtitle : ScriptableObject
{
	[System.Serializable]
	public class Param {
		// 以下、項目の定義
        public string MOVIE_ID;
        public string TEXT_ID;
        public float timeStart;
        public float timeEnd;
	}

	public List<Param> list = new List<Param>();
}
