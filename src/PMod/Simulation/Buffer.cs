/*
 * Two-member enum for push and pull, with PUSH as the zero default.
 */
using System;
namespace PMod.Simulation
{
    public enum Buffer
    {
        PUSH,
        PULL
    }
}
