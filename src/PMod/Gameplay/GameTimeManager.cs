/*
 * Counts physics ticks and ticks of active katamari control, reads and writes the game's in-game
 * time frames, and emits GAME_TIMER_END once when the remaining time first reaches zero or below.
 * Reset runs at physics start, and AfterPhysicsTick is meant to run once per tick.
 */
using PMod.Score;

namespace PMod.Gameplay {
    class GameTimeManager {
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        EventBus eventBus = SingletonMonoBehaviour<EventBus>.Instance;

        int physicsTicks;
        int katamariControlFrames;

        bool gameTimerEnded;

        public void Reset() {
            physicsTicks = 0;
            katamariControlFrames = 0;
            gameTimerEnded = false;
        }

        public void OnPhysicsStart() {
            Reset();
        }

        public void AfterPhysicsTick() {
            physicsTicks++;
            // A tick counts as control time only when the clear, stop and freeze flags are all
            // zero and the in-game timer has started.
            bool physicsActive = gWork.u8SwMainTaskClr == 0
                                && gWork.u8SwMainTaskStop == 0
                                && CurrentIgtFrames() > 0
                                && gWork.u8SwFreeze == 0;
            if (physicsActive) katamariControlFrames++;

            // gameTimerEnded latches, so the event fires at most once until the next Reset.
            bool newGameTimerEnded = !gameTimerEnded && gWork.s32RemainTime <= 0;
            if (newGameTimerEnded) {
                eventBus.Emit(VOID_EVENT.GAME_TIMER_END);
                gameTimerEnded = true;
            }
        }

        public int CurrentPhysicsTicks() {
            return physicsTicks;
        }

        private int CurrentIgtFrames() {
            return gWork.u32GameTime;
        }

        public PMod.Score.GameTime CurrentGameTime() {
            // Pairs the game's own frame count with this class's control-frame count.
            PMod.Score.GameTime gameTime = new PMod.Score.GameTime(CurrentIgtFrames(), katamariControlFrames);
            return gameTime;
        }

        public void SetGameTime(int igtFrames) {
            gWork.u32GameTime = igtFrames;
        }
    }
}
