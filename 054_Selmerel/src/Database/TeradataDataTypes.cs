/*
 * Registers the Teradata column types held by a DbDataTypeList, pairing each SQL name with a core
 * type and a TdType from the Teradata provider. Entries are added once in the constructor, with no
 * later adjustments.
 */
using Selmerel.Core;
using Teradata.Client.Provider;

namespace Selmerel.Database;

public class TeradataDataTypes : DbDataTypeList
{
    /// <summary>
    /// Calls the parameterless base constructor, so unlike the PostgreSQL list no provider enum
    /// type is passed.
    /// </summary>
    public TeradataDataTypes()
    {
        // numeric and decimal both use TdType.Decimal but differ in core type (VariableNumeric
        // versus Decimal) and in the fourth argument (0 versus 15).
        Add("numeric",          CoreDbType.VariableNumeric,   TdType.Decimal,   0L,     true, 0, 0, null, null, null, null);
        Add("date",             CoreDbType.Date,              TdType.Date,      0L,     true, 0, 0, null, null, null, null);
        // Real and Double Precision both map to Double and TdType.Double, so two names share one
        // core type.
        Add("Real",             CoreDbType.Double,            TdType.Double,    0L,     true, 0, 0, null, null, null, null);
        Add("Double Precision", CoreDbType.Double,            TdType.Double,    0L,     true, 0, 0, null, null, null, null);
        Add("Smallint",         CoreDbType.Int16,             TdType.SmallInt,  0L,     true, 0, 0, null, null, null, null);
        Add("integer",          CoreDbType.Int32,             TdType.Integer,   0L,     true, 0, 0, null, null, null, null);
        Add("bigint",           CoreDbType.Int64,             TdType.BigInt,    0L,     true, 0, 0, null, null, null, null);
        // char passes 255 and varchar 256 as the fourth argument; varchar maps to
        // CoreDbType.NChar.
        Add("char",             CoreDbType.CharString,        TdType.Char,      255L,   true, 0, 0, null, null, null, null);
        Add("varchar",          CoreDbType.NChar, TdType.VarChar,   256L,   true, 0, 0, null, null, null, null);
        // Byte and varbyte both pass 64000 and map to Binary and VarBinary respectively.
        Add("Byte",             CoreDbType.Binary,            TdType.Byte,      64000L, true, 0, 0, null, null, null, null);
        Add("timestamp",        CoreDbType.Timestamp,         TdType.Timestamp, 0L,     true, 0, 0, null, null, null, null);
        Add("varbyte",          CoreDbType.VarBinary,         TdType.VarByte,   64000L, true, 0, 0, null, null, null, null);
        Add("time",             CoreDbType.DateTime,          TdType.Time,      0L,     true, 0, 0, null, null, null, null);
        Add("decimal",          CoreDbType.Decimal,           TdType.Decimal,   15L,    true, 0, 0, null, null, null, null);
        Add("Graphic",          CoreDbType.BlobString,        TdType.Graphic,   0L,     true, 0, 0, null, null, null, null);
    }
}
