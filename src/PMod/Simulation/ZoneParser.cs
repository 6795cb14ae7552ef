using pumpkin.events;
using pumpkin.physx;
using UnityEngine;
using pumpkin.physics;
using pumpkin.display;
using PMod.Main;

namespace PMod.Simulation
{
    /// <summary>
    /// Holds the collision groups read for a zone.
    /// </summary>
    internal struct ZoneParser
    {
        public CollisionGroup[] collisionGroups;
    }
}
