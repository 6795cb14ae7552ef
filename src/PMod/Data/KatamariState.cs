using UnityEngine;
using PMod.Score;

namespace PMod.Data
{
    /// <summary>
    /// The katamari at one moment of an attempt: where it was, how it moved, and the game time.
    /// </summary>
    public class KatamariState
    {
        public Vector3 position;
        public Vector3 velocity;
        public GameTime time;

        public KatamariState(Vector3 position, Vector3 velocity, GameTime time)
        {
            this.position = position;
            this.velocity = velocity;
            this.time = time;
        }
    }
}
