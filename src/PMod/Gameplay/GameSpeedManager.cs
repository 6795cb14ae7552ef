/*
 * Holds speed, freeze and frame-advance settings that other code reads and changes; it does no
 * timing itself. Queuing frame advances also switches freeze on, and freeze only counts as active
 * while the endless category is running.
 */
using Rewired;
using UnityEngine;

namespace PMod.Gameplay {
    class GameSpeedManager {
        static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

        float speedMultiplier = 1.0f;
        int queuedFrameAdvances = 0;
        bool freezeEnabled = false;

        public void SetPhysicsFreeze(bool freezeEnabled) {
            this.freezeEnabled = freezeEnabled;
        }

        public bool IsFreezeEnabled() {
            return freezeEnabled;
        }

        /// <summary>
        /// Enabled is the stored flag. Active also requires the endless category, so enabling
        /// freeze outside it leaves this false.
        /// </summary>
        public bool IsFreezeActive() {
            return IsFreezeEnabled() && gameplay.IsEndlessCategoryActive();
        }

        public float GetSpeedMultiplier() {
            return speedMultiplier;
        }

        public void SetSpeedMultiplier(float speedMultiplier) {
            this.speedMultiplier = speedMultiplier;
        }

        public void QueueFrameAdvances(int advances) {
            // Zero or negative requests are ignored, so this method never lowers the queue.
            if (advances <= 0) return;
            queuedFrameAdvances += advances;
            if (!freezeEnabled) SetPhysicsFreeze(true);
        }

        public bool IsFrameAdvanceQueued() {
            return queuedFrameAdvances > 0;
        }

        public void ConsumeFrameAdvance() {
            // Nothing stops the count going below zero, so check IsFrameAdvanceQueued before
            // calling.
            queuedFrameAdvances--;
        }
    }
}
