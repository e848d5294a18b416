/*
 * Maps each insert option to the table writer kind. ArrayInsert and SingleInsert both give Array,
 * BulkInsert gives Bulk and SQLLoader gives SQLLoader. Any other value, such as an undefined cast
 * number, throws ArgumentOutOfRangeException.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public static class InsertOptionsExtensionMethods
    {
        public static TableWriteType GetTableWriteType(this InsertOptions options)
        {
            switch (options)
            {
                case InsertOptions.ArrayInsert:
                case InsertOptions.SingleInsert:
                    return TableWriteType.Array;
                case InsertOptions.BulkInsert:
                    return TableWriteType.Bulk;
                case InsertOptions.SQLLoader:
                    return TableWriteType.SQLLoader;
                default:
                    throw new ArgumentOutOfRangeException(nameof(options), options, null);
            }
        }
    }
}
