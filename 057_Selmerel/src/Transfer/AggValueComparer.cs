/*
 * Compares aggregate values for equality. Strings are compared and hashed with the supplied string
 * comparer, so case rules follow that comparer. Other values must have the same runtime type and
 * compare equal through IComparable.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    internal class AggValueComparer : EqualityComparer<object>
    {
        private readonly StringComparer StringComparer;

        public AggValueComparer(StringComparer comparer)
        {
            StringComparer = comparer;
        }

        public override bool Equals(object x, object y)
        {
            // Strings are checked first, so "abc" and "ABC" match when the supplied comparer
            // ignores case.
            if (x is string sx && y is string sy)
                return StringComparer.Compare(sx, sy) == 0;
            if (x == null && y == null)
                return true;
            if (x == null)
                return false;
            if (y == null)
                return false;
            if (x.GetType() != y.GetType())
                return false;

            return ((IComparable)x).CompareTo(y) == 0;
        }

        public override int GetHashCode(object obj)
        {
            if (!(obj is string sx))
                return obj.GetHashCode();

            return StringComparer.GetHashCode(sx);
        }
    }
}
