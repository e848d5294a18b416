/*
 * Merges a second DbLayout into the first in place. Fields present in both keep the larger length
 * and decimal length and become nullable if either allows nulls. Fields only in the second are
 * appended.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

public static class DbLayoutExtensionMethods
{
    public static void Union(this DbLayout first, DbLayout second)
    {
        first.DbFields.ForEach(item => UnionField(item, second));
        // Runs after the widening pass, so appended fields are added as they stand, matched by
        // name only.
        second.DbFields.Where(item => !first.Fields.Contains(item.Name)).ForEach(item => first.Fields.Add(item));
    }

    private static void UnionField(DbLayoutField first, DbLayout secondLayout)
    {
        BaseField matchingField;
        if (!secondLayout.Fields.TryGet(first.Name, out matchingField))
        {
            return;
        }

        // Assumes the same-named field in the second layout is a DbLayoutField; the cast throws
        // otherwise.
        var second = (DbLayoutField)matchingField;
        if (second.Length > first.Length)
        {
            first.Length = second.Length;
        }

        if (second.DecimalLength > first.DecimalLength)
        {
            first.DecimalLength = second.DecimalLength;
        }

        if (second.AllowsNull && !first.AllowsNull)
        {
            first.AllowsNull = true;
        }
    }
}
