/*
 * Compares objects by reference identity; hashing uses each object's own GetHashCode, and 0 for
 * null.
 */
using System.Collections.Generic;

namespace Selmerel.Core;

public class ReferenceEqualityComparer : EqualityComparer<object>
{
    public override bool Equals(object x, object y)
    {
        return ReferenceEquals(x, y);
    }

    public override int GetHashCode(object obj)
    {
        return obj is null ? 0 : obj.GetHashCode();
    }
}
