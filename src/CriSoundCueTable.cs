/*
 * ScriptableObject asset storing a serializable list pairing string ids with cue IDs and numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CriSoundCueTable : ScriptableObject
{
    [Serializable]
    public class Table
    {
        public string id;
        public int cueID;
        public int idNum;
    }

    public List<Table> cueTable = new List<Table>();
}
