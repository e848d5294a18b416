/*
 * Adapts the shared driver base to Oracle's managed ODP.NET client. The constructor hands
 * OracleDataTypesOdp and OracleClientFactory.Instance to the base, and the factory overrides
 * supply the Oracle provider and connection string builder. Commands are switched to name binding
 * and full LOB fetching. Parameters get a precise OracleDbType. Array-bound commands report which
 * rows failed. Bulk insert goes through OracleBulkCopy, turning a data reader into a DataTable
 * when no table is given.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Packaging;
using Oracle.ManagedDataAccess.Client;

namespace Selmerel.Database;

[DbProvider("Oracle", DataProviderType.OracleODPNet, "Oracle - ODP", FactoryLocationType = DbProviderFactoryLocationType.Default, FactoryClassName = "Oracle.ManagedDataAccess.Client.OracleClientFactory")]
public class DbProviderDriverOracleOdp : DbProviderDriverBase
{
	public DbProviderDriverOracleOdp()
		: base(new OracleDataTypesOdp(), OracleClientFactory.Instance)
	{
	}

	public override DbCommand CreateCommand()
	{
		OracleCommand odpCommand = (OracleCommand)base.CreateCommand();
		// A null from the base passes through the cast and is returned unchanged.
		if (odpCommand != null)
		{
			// ODP.NET binds parameters by position unless BindByName is set, so named parameters
			// could be bound in the wrong order without this.
			odpCommand.BindByName = true;
			// -1 makes ODP.NET fetch the whole LOB value with the row instead of a prefix.
			odpCommand.InitialLOBFetchSize = -1;
		}
		return odpCommand;
	}

	protected override IDbProvider CreateProviderImp()
	{
		return new DbProviderOracleOdp(this);
	}

	public override DbParameter CreateParameter(string parameterName, CoreDbType type)
	{
		CoreDbType coreDbType = type;
		if (type == CoreDbType.DateTimeOffset || type == CoreDbType.DateTime2 || type == CoreDbType.DateTime)
		{
			coreDbType = CoreDbType.Date;
		}
		else if (type == CoreDbType.SByte || type == CoreDbType.UByte)
		{
			coreDbType = CoreDbType.Int32;
		}
		OracleParameter odpParameter = (OracleParameter)base.CreateParameter(parameterName, coreDbType);
		OracleDbType oracleDbType = GetOracleDbType(type);
		// Zero is what GetOracleDbType returns for unmapped types, which keeps the type the base
		// chose.
		if (oracleDbType != 0)
		{
			odpParameter.OracleDbType = oracleDbType;
		}
		return odpParameter;
	}

	public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
	{
		OracleCommand odpCommand = (OracleCommand)command;
		// One execution sends rowCount values from every array-bound parameter, and each row
		// starts with the default RowStatus.
		odpCommand.ArrayBindCount = rowCount;
		var rowStatus = new RowStatus[rowCount];
		try
		{
			Provider.ExecuteNonQuery(odpCommand);
		}
		catch (OracleException ex)
		{
			// Oracle error 24381 is the array DML error. Its Errors entries carry the
			// ArrayBindIndex of each failing row, which is marked Failed.
			if (ex.Number == 24381)
			{
				for (int i = 0; i < ex.Errors.Count; i++)
				{
					rowStatus[ex.Errors[i].ArrayBindIndex] = RowStatus.Failed;
				}
			}
		}
		return rowStatus;
	}

	protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
	{
		return new OracleConnectionStringBuilderOdpManaged();
	}

	private static OracleDbType GetOracleDbType(CoreDbType type)
	{
		// Booleans and both byte types travel as Int32, and Money travels as Decimal.
		return type switch
		{
			CoreDbType.Clob => OracleDbType.Clob,
			CoreDbType.NClob => OracleDbType.NClob,
			CoreDbType.Int32 => OracleDbType.Int32,
			CoreDbType.Int64 => OracleDbType.Int64,
			CoreDbType.Int16 => OracleDbType.Int16,
			CoreDbType.UByte or CoreDbType.SByte => OracleDbType.Int32,
			CoreDbType.DateTime2 or CoreDbType.DateTime => OracleDbType.TimeStamp,
			CoreDbType.Decimal => OracleDbType.Decimal,
			CoreDbType.Single => OracleDbType.Single,
			CoreDbType.Money => OracleDbType.Decimal,
			CoreDbType.SmallDateTime or CoreDbType.Date => OracleDbType.Date,
			CoreDbType.DateTimeOffset => OracleDbType.TimeStampTZ,
			CoreDbType.Boolean => OracleDbType.Int32,
			_ => default,
		};
	}

	public override void ExecuteBulkCopyCommand(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
	{
		try
		{
			using (var oracleBulkCopy = new OracleBulkCopy((OracleConnection)connection))
			{
				oracleBulkCopy.DestinationTableName = options.TableName;
				oracleBulkCopy.BatchSize = options.itemCount;
				// The DataTable is made case-sensitive only when rows go into an existing table,
				// that is, when no new table is created.
				bool tableExists = !options.DbInfo.CreateNewTable;
				if (options.DataTable != null)
				{
					options.DataTable.CaseSensitive = tableExists;
					oracleBulkCopy.WriteToServer(options.DataTable);
					// Returning inside the using still disposes the bulk copy object.
					return;
				}
				using IDataReader reader = GetDataReader(options);
				var dataTable = LoadDataTableFromDataReader(reader);
				dataTable.CaseSensitive = tableExists;
				oracleBulkCopy.WriteToServer(dataTable);
			}
		}
		catch (Exception ex)
		{
			// Any failure, including failures from opening the reader, is rethrown as a
			// DbProviderException with a localized message, keeping the cause as the inner
			// exception.
			throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorExecutingBulkInsert_P0.Text, ex.Message), ex);
		}
	}

	/// <summary>
	/// A null reader yields an empty table named "Data". Otherwise the first two fields of each
	/// schema row are used as column name and type name, the type being resolved with Type.GetType.
	/// </summary>
	private static DataTable LoadDataTableFromDataReader(IDataReader reader)
	{
		DataTable datatable = new DataTable("Data");
		if (reader != null)
		{
			foreach (DataRow column in reader.GetSchemaTable().Rows)
			{
				datatable.Columns.Add(column.ItemArray[0].ToString(), Type.GetType(column.ItemArray[1].ToString()));
			}
			while (reader.Read())
			{
				var data = new object[reader.FieldCount];
				for (int i = 0; i < reader.FieldCount; i++)
				{
					if (reader[i] != null)
					{
						data[i] = reader[i];
					}
					// Null boolean fields are stored as 0 rather than DBNull.
					if (reader.GetFieldType(i) == typeof(bool) && reader.IsDBNull(i))
					{
						data[i] = 0;
					}
				}
				datatable.LoadDataRow(data, fAcceptChanges: true);
			}
		}
		return datatable;
	}
}
