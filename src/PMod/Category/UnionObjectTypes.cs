/*
 * Registry of object groups that are treated as one type, keyed by index. It holds only the rings
 * union, whose member indices are 50 to 53.
 */
using System.Collections.Generic;
using System.Linq;

namespace PMod.Category
{
    public static class UnionObjectTypes
    {
        public static UnionObjectType RINGS = new UnionObjectType { monoNameIndex = -1, nameIndexMembers = new int[] { 50, 51, 52, 53 }, nameId = "PMOD_041" };

        public static readonly UnionObjectType[] UNIONS = new UnionObjectType[]
        {
            RINGS
        };

        public static Dictionary<int, UnionObjectType> UNIONS_BY_NAMEIDX = UNIONS.ToDictionary(union => union.monoNameIndex);

        public static UnionObjectType? GetUnion(int monoNameIndex)
        {
            // Returns a copy of the stored struct, or null when no union has that index.
            return UNIONS_BY_NAMEIDX.ContainsKey(monoNameIndex) ? new UnionObjectType?(UNIONS_BY_NAMEIDX[monoNameIndex]) : null;
        }
    }
}
