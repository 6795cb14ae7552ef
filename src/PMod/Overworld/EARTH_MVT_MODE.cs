/*
 * Four Earth movement states: inactive, flying before the timer, timer running, and timer
 * completed.
 */
using UnityEngine;
using PMod.Overworld.UI;
using PMod.Routes;
using PMod.Save;
using PMod.Score;
using TMPro;
using PMod.Category;
using UnityEngine.Events;

namespace PMod.Overworld
{
    public enum EARTH_MVT_MODE
    {
        INACTIVE,
        FLYING_BEFORE_TIMER,
        TIMER_ON,
        TIMER_COMPLETED
    }
}
