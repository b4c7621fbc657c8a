using System.Collections.Generic;

namespace Albenor
{
    /// <summary>
    /// A plain int comparer for dictionaries, so no default comparer has to be made at run time.
    /// </summary>
    public class IntEqualityComparer : IEqualityComparer<int>
    {
        public bool Equals(int x, int y)
        {
            return x == y;
        }

        public int GetHashCode(int obj)
        {
            return obj;
        }
    }
}
