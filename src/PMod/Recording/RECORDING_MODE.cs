using PMod.Score;
using Rewired;
using pumpkin.events;
using pumpkin.input;
using PMod.Recording;
using pumpkin.compatibility;
using PMod.Save;
using PMod.Time;
using UnityEngine;
using PMod.Overworld;
using PMod.Main;
using Include;
using PMod.UI;
using PMod.Richpresence;

namespace PMod.Recording
{
    /// <summary>
    /// Input recorder state: off, recording or playing back.
    /// </summary>
    public enum RECORDING_MODE
    {
        INACTIVE,
        RECORD,
        PLAYBACK
    }
}
