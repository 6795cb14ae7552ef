/*
 * Asset that holds per-item radius and fvMinMax values. GetParam returns the first entry whose
 * monoID matches exactly, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonoRadius : ScriptableObject{

	public List<Param> list = new List<Param>();

	public Param GetParam(string monoID){
		Param para = list.Find ((p) => {
			return p.monoID == monoID;
		});
		return para;
	}

	[Serializable]
	public class Param{
		public string monoID;
		public float radius;
		public float fvMinMax;
	}
}
