/*
 * Holds object rows indexed by MONO_ID and answers lookups either by that ID string or by position
 * in the list. OnEnable builds the string index used by most getters, while the int overload of
 * GetParam skips it and reads list directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_mononame : ScriptableObject
{
	[System.Serializable]
	public class Param {
		// 以下、項目の定義
		public string   MONO_ID                         ;
        public string	TEXT_ID1						;
    	public string	TEXT_ID2						;
    	public string	CATEGORY_ID						;
    	public string	SIZE							;
    	public string	SPOT_ID							;
        // shared
        public bool     RARE                            ;
        public string   UNIT_ID                         ;
        // it mono 
        public string[] ANIM_NAME                       ;
        public bool     IGNORE_HOLE                     ;
        // it furni
        public string   SIZE_ID                         ;
        public float[]  NICE_SETTING                    ;
        // flying mono
        public bool     ATTACH_PATCH                    ;

    	/// <summary>
    	/// ANIM_NAME starts with 6 slots and NICE_SETTING with 4, so readers must stay within those
    	/// lengths.
    	/// </summary>
    	public Param(){
    	    ANIM_NAME             = new string[6];
            NICE_SETTING          = new float[4];
    	}
    }

	public List<Param> list = new List<Param>();

    private Dictionary<string, Param> indexlist = new Dictionary<string, Param>(); 

    private void OnEnable()
    {
        foreach (Param p in list)
        {
            // A repeated MONO_ID makes Add throw, so the IDs must be unique.
            indexlist.Add(p.MONO_ID, p);
        }
    }

    /// <summary>
    /// TEXT_ID1 is parsed on every call; an unknown id throws KeyNotFoundException and a
    /// non-numeric value throws FormatException, as in GetMonoCategoryID.
    /// </summary>
    public int GetMonoNameID(string id){
        Param param = indexlist[id];

        int ret = int.Parse(param.TEXT_ID1);
        return ret;
    }

    public int GetMonoCategoryID(string id){
        Param param = indexlist[id];

        int ret = int.Parse(param.CATEGORY_ID);
        return ret;
    }

    public Param GetParam(string monoID) {
        Param param = indexlist[monoID];

        return param;
    }

    /// <summary>
    /// Treats the argument as a zero-based list position, not as a MONO_ID: GetParam(3) returns the
    /// fourth row even if that row's MONO_ID is "12".
    /// </summary>
    public Param GetParam(int monoId) {
        Param param = this.list[monoId];

        return param;
    }
}
