/*
 * Overworld UI contract that shows for a given RunID and hides.
 */
using PMod.Category;
using PMod.Routes;
using PMod.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.Overworld.UI
{
    interface OverworldUI
    {
        void Show(RunID runId);
        void Hide();
    }
}
