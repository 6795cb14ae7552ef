/*
 * Holds colour strings, either colour names or hex codes; TRANSPARENT uses the eight-digit form
 * with a zero alpha. The fields are static but not readonly, so any code can reassign them.
 */
using UnityEngine;

namespace PMod
{
    public static class Colors
    {
        public static string DARK_GREY = "#2b2d2f";
        public static string BLACK = "black";
        public static string GREEN = "#00cc36";
        public static string LIGHT_GREEN = "#52cc73";
        public static string RED = "#cc1200";
        public static string LIGHT_RED = "#cc5c52";
        public static string WHITE = "white";
        public static string GREY = "grey";
        public static string TRANSPARENT = "#00000000";
    }
}
