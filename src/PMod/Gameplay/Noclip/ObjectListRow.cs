/*
 * Pairs an AttachableProp with an array of string entries for one row.
 */
using PMod.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.Gameplay.Noclip
{
    internal struct ObjectListRow
    {
        public AttachableProp prop;
        public string[] entries;
    }
}
