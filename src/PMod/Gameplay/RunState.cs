/*
 * Tracks the outcome of one attempt. On each physics tick it asks the category whether the run is
 * still valid and whether it is complete, and once complete it keeps the best score seen. The dq
 * flag is latched; completion is latched unless the category re-enforces it. ForceDq only queues a
 * disqualification, which is applied on the next tick.
 */
using PMod.Category;
using PMod.Score;

namespace PMod.Gameplay
{
    public class RunState
    {
        private PModGameplay gameplay = PModGameplay.Instance;

        public AbstractCategory category;

        public bool dq = false;
        public bool completed = false;
        public GameTime dqTime = null;

        public AbstractScore score = null;
        private bool queuedForcedDq = false;

        public RunState(CATEGORY_TAG categoryTag)
        {
            category = CategoryHelper.GetCategoryInstance(categoryTag);
        }

        public void AfterPhysicsTick()
        {
            // Validity is checked before completion, so on the tick where a run first completes an
            // invalid check still disqualifies it.
            UpdateValidity(category.CheckValidity());
            UpdateCompleted(category.CheckCompleted());
            if (completed) 
            {
                UpdateScore(category.GetScore()); // only allow completed runs to update score
            }
        }

        public bool IsValidCompletion()
        {
            return completed && !dq;
        }

        public void ForceDq()
        {
            queuedForcedDq = true;
        }

        private void UpdateValidity(bool nextValidity)
        {
            // The queued flag is consumed every tick, even when a completed run ignores it.
            if (queuedForcedDq)
            {
                queuedForcedDq = false;
                nextValidity = false;
            }

            // Once dq or completed is set, no later failure changes dq, and dqTime keeps the time
            // of the first disqualification.
            if (!dq && !nextValidity && !completed) // can only be disqualified if not completed
            {
                dq = true;
                queuedForcedDq = false;
                dqTime = gameplay.CurrentGameTime();
            }
        }

        private void UpdateCompleted(bool nextCompleted)
        {
            if (nextCompleted && !completed) // completed = complete once
            {
                completed = true;
            }
            // Only categories that re-enforce completion can drop a completed run back to
            // incomplete.
            if (category.ReEnforceCompletion() && completed && !nextCompleted) // conditionally de-complete if was completed but is no longer
            {
                completed = false;
            }
        }

        private void UpdateScore(AbstractScore nextScore)
        {
            if (nextScore == null) { return; }
            // A null score is ignored; otherwise the new score replaces the held one only when it
            // compares greater.
            if (score == null || score.CompareTo(nextScore) < 0)
            {
                score = nextScore;
            }
        }
    }
}
