/*
 * Insert methods with fixed values 0 to 3, each with a display description.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum InsertOptions
    {
        [EnumDescription("Single Insert")]
        SingleInsert = 0,

        [EnumDescription("Array Insert")]
        ArrayInsert = 1,

        [EnumDescription("Bulk Insert")]
        BulkInsert = 2,

        [EnumDescription("SQL Loader")]
        SQLLoader = 3,
    }
}
