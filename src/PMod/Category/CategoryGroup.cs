/*
 * Enumerations name category groups and single categories, and a struct groups several name
 * indexes under one string id. No member has an explicit number, so each takes its place in the
 * list, starting at zero.
 */
using UnityEngine.Events;
using PMod.Routes;
using PMod.Save;
using UnityEngine;

namespace PMod.Category
{
    public enum CATEGORY_GROUP_TAG
    {
        SPEED_ANYPCT,
        SPEED_1438,
        SPEED_RBA,
        COW_BEAR_OBJS,
        CHALLENGE,
        GUIDED
    }

    public enum CATEGORY_TAG
    {
        ANY,
        NO_BOOST,
        KEYBOARD,
        ANY_HIDDEN,
        ANY_POV,
        GUIDED_ANY,
        ANY_URSA_KINTARO,
        ANY_URSA_BIG,
        ANY_URSA_POLAR,
        ANY_URSA_MAN,
        ANY_URSA_CUB_STATUE,
        ANY_URSA_BEWARE,
        ANY_URSA_CUB,
        ANY_URSA_CARVING,
        ANY_URSA_TEDDY,
        ANY_URSA_CUBBY,
        ANY_TAURUS_HOLY,
        ANY_TAURUS_CUTE,
        ANY_TAURUS_LARGE_MILK,
        ANY_TAURUS_CALF,
        ANY_TAURUS_DAIRY,
        ANY_TAURUS_OX,
        ANY_TAURUS_NO_STEALING,
        ANY_TAURUS_PYLON,
        ANY_TAURUS_VENDING,
        ANY_TAURUS_MAN,
        ANY_TAURUS_UMBRELLA,
        THEME_OBJECTS_GOAL,
        THEME_OBJECTS_ALL,
        NORTH_STAR_ANY,
        NORTH_STAR_10M,
        NORTH_STAR_MAX,
        MAX_SIZE,
        MAX_OBJECTS,
        MIN_OBJECT_TYPES,
        ALL_COUNTRIES,
        ETERNAL2_RING,
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot begin with a digit.
        /// </summary>
        _1438_FIRST_RUN,
        _1438_SECOND_RUN,
        _1438_URSA_KINTARO,
        _1438_TAURUS_HOLY,
        RBA_ANY,
        RBA_NORTH_STAR_ANY,
        RBA_FIRST_RUN,
        RBA_SECOND_RUN,
        RBA_URSA_KINTARO,
        RBA_TAURUS_HOLY,
        RBA_TAURUS_UMBRELLA,
        ENDLESS,
        ENDLESS_OTHER
    }

    /// <summary>
    /// In a default-constructed value, nameIndexMembers and nameId are null and monoNameIndex is
    /// zero.
    /// </summary>
    public struct UnionObjectType
    {
        public int monoNameIndex;
        public int[] nameIndexMembers;
        public string nameId;
    }
}
