/*
 * Test assertions that compare two database layouts field by field, in order.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow.Tests;

public static class DbLayoutAssert
{
    public static void AreEqual(DbLayout expected, DbLayout actual)
    {
        // The counts are checked first, so the loop below never indexes past the end of actual's
        // fields.
        Assert.AreEqual(expected.Fields.Count, actual.Fields.Count);
        
        for (var i = 0; i < expected.Fields.Count; i++)
        {
            // Fields are matched by position, so the same fields in a different order fail.
            var expectedField = (DbLayoutField)expected.Fields[i];
            var actualField = (DbLayoutField)actual.Fields[i];

            AreEqual(expectedField, actualField);
        }
    }

    /// <summary>
    /// Only these five properties are compared, and any other field properties are ignored.
    /// </summary>
    public static void AreEqual(DbLayoutField expected, DbLayoutField actual)
    {
        Assert.AreEqual(expected.Name, actual.Name);
        Assert.AreEqual(expected.ColumnName, actual.ColumnName);
        Assert.AreEqual(expected.AllowsNull, actual.AllowsNull);
        Assert.AreEqual(expected.DataType, actual.DataType);
        Assert.AreEqual(expected.ScdFieldType, actual.ScdFieldType);
    }
}
