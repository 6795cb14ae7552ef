/*
 * Serialized asset holding two separate lists of single-string rows, one under list_jpn and one
 * under list_eng.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_endRoll : ScriptableObject
{
    [System.Serializable]
    public class Param {
        // 以下、項目の定義
        public string CONTENT;

    }

    public List<Param> list_jpn = new List<Param>();
    public List<Param> list_eng = new List<Param>();

}
