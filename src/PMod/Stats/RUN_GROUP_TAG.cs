/*
 * Run group tags with explicit values 0 through 5, so reordering the members keeps their numbers.
 */
using PMod.Score;
using PMod.Save;
using PMod.Routes;
using PMod.Category;
using UnityEngine;

namespace PMod.Stats
{
    public enum RUN_GROUP_TAG
    {
        ANY = 0,
        ANY_NO_BOOST = 1,
        ANY_KEYBOARD = 2,
        RBA = 3,
        ANY_HIDDEN = 4,
        ANY_POV = 5,
    }
}
