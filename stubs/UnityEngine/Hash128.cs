// Stand-in for the Unity engine's Hash128: a 128-bit version hash written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Keeps four 32-bit words, compared word by word; Parse pads a short string with zeros on the
    /// right, so "ab" gives a first word of ab000000, and it ignores digits past the 32nd.
    /// </summary>
    public struct Hash128
    {
        private readonly uint _u0;
        private readonly uint _u1;
        private readonly uint _u2;
        private readonly uint _u3;

        public Hash128(uint u0, uint u1, uint u2, uint u3)
        {
            _u0 = u0;
            _u1 = u1;
            _u2 = u2;
            _u3 = u3;
        }

        /// <summary>
        /// Reads up to 32 hex digits; missing or unreadable parts count as zero.
        /// </summary>
        public static Hash128 Parse(string hashString)
        {
            string hex = (hashString ?? string.Empty).PadRight(32, '0');
            return new Hash128(Part(hex, 0), Part(hex, 1), Part(hex, 2), Part(hex, 3));
        }

        private static uint Part(string hex, int index)
        {
            uint value;
            uint.TryParse(hex.Substring(index * 8, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public override string ToString()
        {
            return _u0.ToString("x8") + _u1.ToString("x8") + _u2.ToString("x8") + _u3.ToString("x8");
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && this == (Hash128)obj;
        }

        public override int GetHashCode()
        {
            return (int)(_u0 ^ _u1 ^ _u2 ^ _u3);
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a._u0 == b._u0 && a._u1 == b._u1 && a._u2 == b._u2 && a._u3 == b._u3;
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !(a == b);
        }
    }
}
