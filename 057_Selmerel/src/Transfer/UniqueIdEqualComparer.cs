/*
 * Compares items by runtime type and UniqueId: two nulls are equal, null never equals non-null,
 * and different types never match even with the same id.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class UniqueIdEqualComparer : IEqualityComparer<IHasUniqueId>
{
    public bool Equals(IHasUniqueId x, IHasUniqueId y)
    {
        if (ReferenceEquals(x, null))
        {
            return ReferenceEquals(y, null);
        }

        if (ReferenceEquals(y, null))
        {
            return false;
        }

        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x.GetType() != y.GetType())
        {
            return false;
        }

        return x.UniqueId == y.UniqueId;
    }

    /// <summary>
    /// Hashes only the id, which matches Equals; obj must not be null.
    /// </summary>
    public int GetHashCode(IHasUniqueId obj)
    {
        return obj.UniqueId.GetHashCode();
    }
}
