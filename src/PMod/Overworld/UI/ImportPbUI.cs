/*
 * Methods for a Pb import keyed by RunID; value changes arrive as StringEventData.
 */
using PMod.Routes;
using PMod.Save;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.Overworld.UI
{
    interface ImportPbUI
    {
        void StartPbImport(RunID runId);
        void PbImportValueChange(StringEventData value);
        void CancelPbImport(RunID runId);
        void ConfirmPbImport(RunID runId);
    }
}
