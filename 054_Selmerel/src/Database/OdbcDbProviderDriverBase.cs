/*
 * Supplies the ODBC type table and the common base for ODBC drivers. OdbcDataTypes maps native
 * type names to core types and OdbcType values. Several names share one core type; datetime, date,
 * time and smalldatetime all map to Date. OdbcDbProviderDriverBase wires in the generic ODBC
 * connection string builder and provider. It also decides where a connection's driver attributes
 * come from.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using Selmerel.Core;

namespace Selmerel.Database;

public class OdbcDataTypes : DbDataTypeList
{
	public OdbcDataTypes() : base(typeof(OdbcType))
	{
		// Each entry gives the native name as written, including the capitalised "Real", then the
		// core type and OdbcType, then further values for Add.
		Add("Real", CoreDbType.Decimal, OdbcType.Real, 0, true, 0);
		Add("bigint", CoreDbType.Int64, OdbcType.BigInt, 0, true, 0);
		Add("binary", CoreDbType.Binary, OdbcType.Binary, 8000, true, 0);
		Add("bit", CoreDbType.Boolean, OdbcType.Bit, 0, true, 0);
		Add("char", CoreDbType.Char, OdbcType.Char, 255, true, 0);
		Add("date", CoreDbType.Date, OdbcType.Date, 0, true, 0);
		Add("datetime", CoreDbType.Date, OdbcType.Date, 0, true, 0);
		Add("decimal", CoreDbType.Money, OdbcType.Decimal, 0, true, 0);
		Add("double", CoreDbType.Decimal, OdbcType.Double, 0, true, 0);
		Add("image", CoreDbType.Blob, OdbcType.Image, 0, true, 0);
		Add("int", CoreDbType.Int32, OdbcType.Int, 0, true, 0);
		Add("longvarchar", CoreDbType.VarChar, OdbcType.Text, 65536, true, 0);
		Add("nchar", CoreDbType.NChar, OdbcType.NChar, 255, true, 0);
		Add("ntext", CoreDbType.Clob, OdbcType.NText, 0, true, 0);
		Add("numeric", CoreDbType.Decimal, OdbcType.Real, 0, true, 0);
		Add("nvarchar", CoreDbType.NVarChar, OdbcType.NVarChar, 255, true, 0);
		Add("smalldatetime", CoreDbType.Date, OdbcType.SmallDateTime, 0, true, 0);
		Add("smallint", CoreDbType.Int16, OdbcType.SmallInt, 0, true, 0);
		Add("text", CoreDbType.Clob, OdbcType.Text, 0, true, 0);
		Add("time", CoreDbType.Date, OdbcType.Time, 0, true, 0);
		Add("timestamp", CoreDbType.DateTime2, OdbcType.Timestamp, 0, true, 0);
		Add("tinyint", CoreDbType.Int16, OdbcType.TinyInt, 0, true, 0);
		Add("uniqueidentifier", CoreDbType.Binary, OdbcType.UniqueIdentifier, 0, true, 0);
		Add("varbinary", CoreDbType.Binary, OdbcType.VarBinary, 8000, true, 0);
		Add("varchar", CoreDbType.VarChar, OdbcType.VarChar, 256, true, 0);
	}
}

public abstract class OdbcDbProviderDriverBase : DbProviderDriverBase
{
	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new GenericOdbcConnectionStringBuilder();
	}

	public OdbcDbProviderDriverBase(DbDataTypeList list, Type enumType, DbProviderFactory factory)
		 : base(list, factory)
	{
	}

	protected OdbcDbProviderDriverBase(DbDataTypeList dataTypes, DbProviderFactory factory)
		 : base(dataTypes, factory)
	{
	}

	protected override IDbProvider CreateProviderImp()
	{
		return new OdbcDbProviderGeneric(this);
	}

	/// <summary>
	/// The precedence is an explicit override stored on dbInfo first. Next, in connection-string
	/// mode, attributes come from dbInfo alone. In any other mode they come from the connected
	/// driver's name, which is the only path that uses the connection.
	/// </summary>
	public override OdbcDriverAttributes GetDriverAttributes(DatabaseInfo dbInfo, IDbConnection connection)
	{
		if (dbInfo.OverrideDefaultOdbcDriverAttributes)
		{
			return dbInfo.OdbcDriverAttributes;
		}
		if (dbInfo.OdbcConnectionInfoType == OdbcConnectionInfoType.ConnectionString)
		{
			return GetDriverAttributes(dbInfo);
		}
		return GetDriverAttributesByDriverName(connection);
	}
}
