/*
 * Keeps a serialized list of rows, each pairing a stage number with a list of strings, and looks
 * up a row's strings by stage number.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_aoignore : ScriptableObject
{
    [System.Serializable]
    public class Param {
        public int stageNo;
        public List<string> listNode;

        public Param (){
            listNode = new List<string>();
        }
    }

    public List<Param> list = new List<Param>();

    /// <summary>
    /// Returns the first row whose stageNo matches, so any later row with the same number is never
    /// reached; returns null when nothing matches.
    /// </summary>
    public List<string> GetStageParam(int stageNo){
        foreach(Param p in list){
            if(p.stageNo == stageNo)return p.listNode;
        }
        return null;
    }

}
