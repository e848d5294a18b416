/*
 * Returns a new list of the eight listed ScdFieldType values in a fixed order. The receiver is
 * never read, so every value gives the same list.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core;

public static class ScdFieldTypeExtensions
{
    public static IEnumerable<ScdFieldType> GetAllScdFieldTypes(this ScdFieldType fieldType)
    {
        return new List<ScdFieldType>
        {
            ScdFieldType.NotUsed,
            ScdFieldType.Scd1,
            ScdFieldType.Scd1Current,
            ScdFieldType.Scd2,
            ScdFieldType.Scd3Current,
            ScdFieldType.Scd3Original,
            ScdFieldType.Scd6Current,
            ScdFieldType.Scd6Previous
        };
    }
}
