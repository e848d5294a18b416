/*
 * Builds the SAP HANA type table by registering entries in the DbDataTypeList base, one Add call
 * each. Each entry joins a type name with a CoreDbType, a HanaDbType from the Sap.Data.Hana
 * provider, a number and a flag. The base receives typeof(HanaDbType), so the native enum is fixed
 * when the object is built. All the work happens in the constructor, and the class keeps no state
 * of its own.
 */
using Selmerel.Core;
using Sap.Data.Hana;

namespace Selmerel.Database.Drivers;

public class SapHanaDataTypes : DbDataTypeList
{
    public SapHanaDataTypes() : base(typeof(HanaDbType))
    {
        Add("NVarChar", CoreDbType.NVarChar, HanaDbType.NVarChar, 5000, true);
        Add("Real", CoreDbType.Single, HanaDbType.Real, 0, true);
        // alphanum gets the same CoreDbType, HanaDbType and value 5000 as the NVarChar entry above
        // it.
        Add("alphanum", CoreDbType.NVarChar, HanaDbType.NVarChar, 5000, true);
        Add("bigint", CoreDbType.Int64, HanaDbType.BigInt, 0, true);
        Add("blob", CoreDbType.Blob, HanaDbType.Blob, 0, true);
        Add("boolean", CoreDbType.Boolean, HanaDbType.Boolean, 0, true);
        // char is registered with the native VarChar type and the value 255, not a fixed-width
        // native type.
        Add("char", CoreDbType.Char, HanaDbType.VarChar, 255, true);
        Add("clob", CoreDbType.VarChar, HanaDbType.Clob, 0, true);
        Add("date", CoreDbType.Date, HanaDbType.Date, 0, true);
        Add("decimal", CoreDbType.Decimal, HanaDbType.Decimal, 0, true);
        Add("double", CoreDbType.Double, HanaDbType.Double, 0, true);
        Add("integer", CoreDbType.Int32, HanaDbType.Integer, 0, true);
        Add("nclob", CoreDbType.NClob, HanaDbType.NClob, 0, true);
        Add("seconddate", CoreDbType.DateTime, HanaDbType.SecondDate, 0, true);
        Add("seconddate", CoreDbType.DateTime, HanaDbType.SecondDate, 0, true);
        Add("shorttext", CoreDbType.VarChar, HanaDbType.Text, 0, true);
        Add("smalldecimal", CoreDbType.Double, HanaDbType.SmallDecimal, 0, true);
        Add("smallint", CoreDbType.Int16, HanaDbType.SmallInt, 0, true);
        // text and shorttext share the same core and native types.
        Add("text", CoreDbType.VarChar, HanaDbType.Text, 0, true);
        Add("time", CoreDbType.Time, HanaDbType.Time, 0, true);
        Add("timestamp", CoreDbType.Timestamp, HanaDbType.TimeStamp, 0, true);
        Add("tinyint", CoreDbType.UByte, HanaDbType.TinyInt, 0, true);
        Add("varbinary", CoreDbType.VarBinary, HanaDbType.VarBinary, 5000, true);
        Add("varchar", CoreDbType.VarChar, HanaDbType.VarChar, 65535, true);
    }
}
