/*
 * Keeps a time-ordered window of katamari states and measures how fast the katamari closes
 * distance to a target point, over the last two states or across the whole window. A positive
 * maxSnapshotFrames caps the window's span in in-game frames by dropping the oldest states after
 * each RecordState. Zero or negative, which the parameterless constructor sets, keeps every state.
 */
using System;
using System.Collections.Generic;
using PMod.Debug;
using UnityEngine;

namespace PMod.Data {
    public class SpeedCalc {
        DebugValues debugValues = DebugValues.Instance;

        private int maxSnapshotFrames;

        LinkedList<KatamariState> states;

        public SpeedCalc(int maxSnapshotFrames) {
            this.maxSnapshotFrames = maxSnapshotFrames;
            Reset(); 
        }

        public SpeedCalc() : this(-1) {
        }

        public void Reset() {
            states = new LinkedList<KatamariState>();
        }

        public void RecordState(KatamariState state) {
            states.AddLast(state);
            PurgeOldStates();
        }

        /// <summary>
        /// Needs at least one recorded state, since First is null on an empty list.
        /// </summary>
        public KatamariState Oldest() {
            return states.First.Value;
        }

        public KatamariState Newest() {
            return states.Last.Value;
        }

        public int SnapshotDuration() {
            return Newest().time.igtFrames - Oldest().time.igtFrames;
        }

        public float SpeedTowardsTarget(Vector3 target) {
            if(states.Count < 2) return 0;

            return SpeedTowardsTarget(target, states.Last.Value, states.Last.Previous.Value);
        }

        public float AvgSpeedTowardsTarget(Vector3 target) {
            if(states.Count < 2) return 0;

            return SpeedTowardsTarget(target, states.Last.Value, states.First.Value);
        }

        private void PurgeOldStates() {
            if(maxSnapshotFrames <= 0) return;

            // With a limit of 60 and states at frames 0, 30 and 70, the span of 70 is over, so
            // frame 0 is dropped, leaving a span of 40. The newest state always stays, because one
            // state spans 0.
            while(SnapshotDuration() > maxSnapshotFrames) {
                states.RemoveFirst();
            }
        }

        private float SpeedTowardsTarget(Vector3 target, KatamariState start, KatamariState end) {
            if (start == null || end == null) {
                return 0;
            }

            var igtControlFramesDiff = end.time.katamariControlFrames - start.time.katamariControlFrames;
            var startDistance = (target - start.position).magnitude;
            var endDistance = (target - end.position).magnitude;

            // Result is distance gained per control frame. It is positive when the later-timed
            // state is nearer the target, whichever argument order is used, because swapping flips
            // both the numerator and the denominator.
            return (startDistance - endDistance) / igtControlFramesDiff;
        }
    }
}
