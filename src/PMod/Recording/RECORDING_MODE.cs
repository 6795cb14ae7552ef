/*
 * Three recording states: inactive, record or playback. INACTIVE is the zero default.
 */
using PMod.Score;
using Rewired;
using PMod.Recording;
using PMod.Save;
using UnityEngine;
using PMod.Overworld;
using PMod.UI;

namespace PMod.Recording
{
    public enum RECORDING_MODE
    {
        INACTIVE,
        RECORD,
        PLAYBACK
    }
}
