/*
 * Holds rows that tie a stage, area and mission to a list of strings, and returns the list that
 * fits a given combination.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_stage : ScriptableObject
{
    [System.Serializable]
    public class Param {
        public int stageNo;
        public int areaNo;
        public int missionNo;
        public List<string> listNode;

        public Param (){
            listNode = new List<string>();
        }

    }

    public List<Param> list = new List<Param>();

    /// <summary>
    /// A row with missionNo -1 matches any mission, and the first match in list order wins, so a -1
    /// row placed earlier hides a specific one; returns null when no row fits.
    /// </summary>
    public List<string> GetStageParam(int stageNo, int areaNo, int missionNo){
        foreach(Param p in list){
            if(p.stageNo == stageNo && p.areaNo == areaNo && (p.missionNo == missionNo || p.missionNo == -1))return p.listNode;
        }
        return null;
    }

}
