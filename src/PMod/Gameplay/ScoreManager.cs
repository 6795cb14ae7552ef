/*
 * Keeps the six score records for the current attempt. OnPhysicsStart clears them, and they are
 * refreshed on each tick while the run state reports completion: the first refreshing tick creates
 * them and later ticks update them.
 */
using PMod.Score;
using System.Collections.Generic;

namespace PMod.Gameplay
{
    class ScoreManager
    {
        private PModGameplay gameplay = PModGameplay.Instance;

        public CountScore maxObjCount;
        public CountScore minObjCount;
        public CountScore maxObjTypes;
        public CountScore minObjTypes;
        public SizeScore size;
        public TimeScore time;

        public void OnPhysicsStart()
        {
            maxObjCount = null;
            minObjCount = null;
            maxObjTypes = null;
            minObjTypes = null;
            size = null;
            time = null;
        }

        public void AfterPhysicsTick()
        {
            // This runs before RunState's own tick update, so it reads the completed flag from the
            // previous tick. If completion is later withdrawn, updates stop but the values stay.
            if (gameplay.CurrentRunState().completed)
            {
                UpdateScores();
            }
        }

        private void UpdateScores()
        {
            int igtFrames = gameplay.CurrentGameTime().igtFrames;
            int attachedObjects = gameplay.AttachedObjectCount();
            int attachedObjTypes = gameplay.AttachedObjectTypeCount();
            List<int> attachedObjectsTypes = gameplay.AttachedObjectTypes();
            float diameterCm = gameplay.CurrentDiameterCm();

            // size serves as the sentinel because all six records are assigned together and
            // cleared together.
            if (!ScoresInitialized())
            {
                maxObjCount = new CountScore(attachedObjects, igtFrames, true);
                minObjCount = new CountScore(attachedObjects, igtFrames, false);
                maxObjTypes = new CountScore(attachedObjTypes, igtFrames, true);
                minObjTypes = new CountScore(attachedObjTypes, igtFrames, false, attachedObjectsTypes);
                size = new SizeScore(diameterCm, igtFrames, igtFrames);
                // time is created once and never updated, so it keeps the frame count of the first
                // scoring tick.
                time = new TimeScore(igtFrames);
            }
            else
            {
                maxObjCount.Update(attachedObjects, igtFrames);
                minObjCount.Update(attachedObjects, igtFrames);
                maxObjTypes.Update(attachedObjTypes, igtFrames);
                minObjTypes.Update(attachedObjTypes, igtFrames, attachedObjectsTypes);
                size.Update(diameterCm, igtFrames);
            }
        }

        private bool ScoresInitialized()
        {
            return size != null;
        }
    }
}
