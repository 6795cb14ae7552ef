/*
 * Data holding a list of macros and a font size defaulting to 22.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PMod.Save
{
    public class HotkeyMacrosSaveData
    {
        public List<MacroData> macros = new List<MacroData>();

        public int fontSize = 22;
    }
}
