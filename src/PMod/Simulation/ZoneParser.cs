/*
 * Holds an array of CollisionGroup values, which is null in a default instance.
 */
using UnityEngine;

namespace PMod.Simulation
{
    internal struct ZoneParser
    {
        public CollisionGroup[] collisionGroups;
    }
}
