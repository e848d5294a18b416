/*
 * Provides the OLE DB driver. OleDbDataTypes maps native names to core types and OleDbType values.
 * OleConnectionStringBuilder turns DatabaseInfo into an OLE DB connection string in either
 * full-string or DSN mode. In doing so, Verify checks the field each mode needs and BuildString
 * assembles the result. OleDbProviderDriver registers the driver with OleDbFactory.Instance. It
 * also connects the builder and the OleDbDataProvider to the shared base.
 */
using System;
using System.Data.OleDb;
using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database;

public class OleDbDataTypes : DbDataTypeList
{
	public OleDbDataTypes() : base(typeof(OleDbType))
	{
		Add("bit", CoreDbType.Boolean, OleDbType.Boolean, 0, true, 0);
		Add("numeric", CoreDbType.Money, OleDbType.Decimal, 0, true, 0);
		Add("datetime", CoreDbType.Date, OleDbType.Date, 0, true, 0);
		Add("Real", CoreDbType.Decimal, OleDbType.Double, 0, true, 0);
		Add("double", CoreDbType.Decimal, OleDbType.Double, 0, true, 0);
		Add("smallint", CoreDbType.Int16, OleDbType.SmallInt, 0, true, 0);
		// Only this entry uses the longer Add overload, whose last argument is the extra name
		// "integer".
		Add("int", CoreDbType.Int32, OleDbType.Integer, 0, true, 0, 0, null, null, null, null, "integer");
		Add("bigint", CoreDbType.Int64, OleDbType.BigInt, 0, true, 0);
		Add("char", CoreDbType.Char, OleDbType.Char, 255, true, 0);
		Add("varchar", CoreDbType.VarChar, OleDbType.VarChar, 256, true, 0);
		Add("longvarchar", CoreDbType.VarChar, OleDbType.LongVarChar, 0, true, 0);
		Add("binary", CoreDbType.Binary, OleDbType.Binary, 8000, true, 0);
		Add("nchar", CoreDbType.NChar, OleDbType.BSTR, 255, true, 0);
		Add("timestamp", CoreDbType.DateTime2, OleDbType.DBTimeStamp, 0, true, 0);
		Add("tinyint", CoreDbType.Int16, OleDbType.TinyInt, 0, true, 0);
		Add("varbinary", CoreDbType.Binary, OleDbType.VarBinary, 8000, true, 0);
		Add("date", CoreDbType.Date, OleDbType.DBDate, 0, true, 0);
		Add("time", CoreDbType.Date, OleDbType.DBTime, 0, true, 0);
		Add("decimal", CoreDbType.Money, OleDbType.Decimal, 0, true, 0);
	}
}

/// <summary>
/// Builds an OLE DB connection string either from a full connection string or, in DSN mode, from
/// the data source name, user and password.
/// </summary>
public class OleConnectionStringBuilder : ConnectionStringBuilder
{
	protected override string BuildString(DatabaseInfo info)
	{
		try
		{
			var settings = new OleDbConnectionStringBuilder();
			// Every mode other than DSN hands the whole stored string to the builder to parse. A
			// malformed string throws there and is wrapped below.
			if (info.OdbcConnectionInfoType != OdbcConnectionInfoType.DSN)
			{
				settings.ConnectionString = info.ConnectionString;
			}
			else
			{
				// Uid and Pwd are added only when non-empty. With DSN "Sales", user "u" and no
				// password, the result has Data Source and Uid but no Pwd key.
				settings.DataSource = info.OdbcDataSource;
				if (!string.IsNullOrEmpty(info.User))
				{
					settings["Uid"] = info.User;
				}
				if (!string.IsNullOrEmpty(info.Password))
				{
					settings["Pwd"] = info.Password;
				}
			}
			return settings.ConnectionString;
		}
		catch (Exception ex)
		{
			throw new DbProviderException(ex.Message, ex);
		}
	}

	/// <summary>
	/// DSN mode requires a data source name, and every other mode requires a connection string. The
	/// message tells which one is missing.
	/// </summary>
	protected override void Verify(DatabaseInfo info)
	{
		if (info.OdbcConnectionInfoType != OdbcConnectionInfoType.DSN && string.IsNullOrEmpty(info.ConnectionString))
		{
			throw new DbProviderException(Selmerel.Localization.Localizable.Messages.ConnectionInformationMustHaveAConnectionString.Text);
		}
		if (info.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN && string.IsNullOrEmpty(info.OdbcDataSource))
		{
			throw new DbProviderException(Selmerel.Localization.Localizable.Messages.ConnectionInformationMustHaveADSN.Text);
		}
	}
}

[DbProvider("OLEDB", DataProviderType.Oledb, "OLE DB", FactoryLocationType = DbProviderFactoryLocationType.Default, FactoryClassName = "System.Data.OleDb.OleDbFactory")]
public class OleDbProviderDriver : DbProviderDriverBase
{
	public OleDbProviderDriver()
		: base(new OleDbDataTypes(), OleDbFactory.Instance)
	{
	}

	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new OleConnectionStringBuilder();
	}

	protected override IDbProvider CreateProviderImp()
	{
		return new OleDbDataProvider(this);
	}
}
