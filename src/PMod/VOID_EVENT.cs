/*
 * Names for events that carry no data: init; physics start, tick and stop; timer end; HUD start;
 * unpause; area change; key skip; quit from pause; start boost; and player flip, spin, huff and
 * brake.
 */
using UnityEngine;
using PMod.Routes;
using PMod.Save;
using UnityEngine.Events;
using PMod.Score;

namespace PMod
{
    public enum VOID_EVENT
    {
        INIT,
        GAME_PHYSICS_START,
        GAME_PHYSICS_TICK,
        GAME_PHYSICS_STOP,
        GAME_TIMER_END,
        GAME_HUD_START,
        GAME_UNPAUSED,
        GAME_AREA_CHANGED,
        GAME_IS_KEY_SKIP,
        GAME_QUIT_FROM_PAUSE,
        GAME_START_BOOST,
        GAME_PLAYER_FLIP,
        GAME_PLAYER_SPIN,
        GAME_PLAYER_HUFF,
        GAME_PLAYER_BRAKE
    }
}
