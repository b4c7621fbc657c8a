using System.Collections.Generic;

namespace Albenor
{
    /// <summary>
    /// A plain short comparer for dictionaries, so no default comparer has to be made at run time.
    /// </summary>
    public class ShortEqualityComparer : IEqualityComparer<short>
    {
        public bool Equals(short x, short y)
        {
            return x == y;
        }

        public int GetHashCode(short obj)
        {
            return obj;
        }
    }
}
