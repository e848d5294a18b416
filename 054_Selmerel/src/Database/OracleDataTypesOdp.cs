using Selmerel.Core;
using Oracle.ManagedDataAccess.Client;

namespace Selmerel.Database;

/// <summary>
/// Oracle column types for the ODP.NET drivers, each mapped to a core type and the OracleDbType
/// used for parameters. Lengths are the Oracle maximums (bytes or characters, precision for
/// NUMBER, fractional seconds for TIMESTAMP).
/// </summary>
public class OracleDataTypesOdp : DbDataTypeList
{
	public OracleDataTypesOdp() : base(typeof(OracleDbType))
	{
		Add("BFILE", CoreDbType.Blob, OracleDbType.BFile, 0, false);
		Add("BINARY_DOUBLE", CoreDbType.Double, OracleDbType.BinaryDouble, 0, true);
		Add("BINARY_FLOAT", CoreDbType.Single, OracleDbType.BinaryFloat, 0, true);
		Add("BLOB", CoreDbType.Blob, OracleDbType.Blob, 0, true);
		Add("CHAR", CoreDbType.Char, OracleDbType.Char, 2000, true, isLengthOrPrecisionSupported: true);
		Add("CLOB", CoreDbType.Clob, OracleDbType.Clob, 0, true);
		Add("DATE", CoreDbType.Date, OracleDbType.Date, 0, true);
		Add("FLOAT", CoreDbType.Double, OracleDbType.Double, 126, true, isLengthOrPrecisionSupported: true);
		Add("INTERVAL DAY TO SECOND", CoreDbType.TimeSpan, OracleDbType.IntervalDS, 0, true);
		Add("LONG", CoreDbType.LongText, OracleDbType.Long, 0, false);
		Add("LONG RAW", CoreDbType.LongBlob, OracleDbType.LongRaw, 0, false);
		Add("NCHAR", CoreDbType.NChar, OracleDbType.NChar, 2000, true, isLengthOrPrecisionSupported: true);
		Add("NCLOB", CoreDbType.NClob, OracleDbType.NClob, 0, true);
		// NUMBER takes an optional precision up to 38 and an optional scale.
		var number = Add("NUMBER", CoreDbType.Decimal, OracleDbType.Decimal, 38, true, 0, 0, null, true, true, false)[0];
		number.IsLengthOrPrecisionRequired = false;
		Add("NUMBER(10)", CoreDbType.Int32, OracleDbType.Int32, 10, true, 10, 0, null, false, false, false);
		Add("NUMBER(19)", CoreDbType.Int64, OracleDbType.Int64, 19, true, 19, 0, null, false, false, false);
		Add("NUMBER(5)", CoreDbType.Int16, OracleDbType.Int16, 5, true, 5, 0, null, false, false, false);
		// Oracle has no boolean column type; a one-digit number holds 0 or 1.
		Add("NUMBER(1)", CoreDbType.Boolean, OracleDbType.Int32, 1, true, 1, 0, null, false, false, false);
		Add("NVARCHAR2", CoreDbType.NVarChar, OracleDbType.NVarchar2, 2000, true, isLengthOrPrecisionSupported: true, isLengthRequired: true);
		Add("RAW", CoreDbType.VarBinary, OracleDbType.Raw, 2000, true, isLengthOrPrecisionSupported: true, isLengthRequired: true);
		Add("ROWID", CoreDbType.RowId, OracleDbType.Varchar2, 18, false);
		Add("TIMESTAMP", CoreDbType.DateTime, OracleDbType.TimeStamp, 9, true, isLengthOrPrecisionSupported: true);
		Add("TIMESTAMP WITH LOCAL TIME ZONE", CoreDbType.DateTime, OracleDbType.TimeStampLTZ, 9, false, isLengthOrPrecisionSupported: true);
		Add("TIMESTAMP WITH TIME ZONE", CoreDbType.DateTimeOffset, OracleDbType.TimeStampTZ, 9, true, isLengthOrPrecisionSupported: true);
		Add("VARCHAR2", CoreDbType.VarChar, OracleDbType.Varchar2, 4000, true, isLengthOrPrecisionSupported: true, isLengthRequired: true);
		Add("XMLTYPE", CoreDbType.Xml, OracleDbType.XmlType, 0, true);
	}
}
