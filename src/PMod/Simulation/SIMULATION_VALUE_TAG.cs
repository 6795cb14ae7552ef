/*
 * Kinds of simulation value: integer, hexadecimal, decimal, or a simulation pointer.
 */
using System;
using System.Collections.Generic;
using PMod.Routes;
using UnityEngine;

using StringPair = System.Collections.Generic.KeyValuePair<string, System.Nullable<uint>>;

namespace PMod.Simulation {
    public enum SIMULATION_VALUE_TAG {
        INT,
        HEX,
        DECIMAL,
        SIMULATION_PTR
    }
}
