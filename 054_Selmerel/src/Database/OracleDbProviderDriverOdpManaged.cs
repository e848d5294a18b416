/*
 * Registers a second Oracle driver over the same ODP.NET managed client, with the same data types,
 * factory and connection string builder. It has no command or parameter overrides, so commands and
 * parameters keep the base behaviour. Array-bind execution marks failed rows from Oracle's array
 * DML error.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Packaging;
using Oracle.ManagedDataAccess.Client;

namespace Selmerel.Database;

[DbProvider("Oracle", DataProviderType.OracleODPNetManaged, "Oracle - ODP.NET Managed")]
public class OracleDbProviderDriverOdpManaged : DbProviderDriverBase
{
	public OracleDbProviderDriverOdpManaged()
		 : base(new OracleDataTypesOdp(), OracleClientFactory.Instance)
	{
	}

	public override RowStatus[] ExecuteArrayBindCommand(IDbCommand command, int rowCount)
	{
		OracleCommand odpCommand = (OracleCommand)command;
		odpCommand.ArrayBindCount = rowCount;
		var rowStatus = new RowStatus[rowCount];
		try
		{
			Provider.ExecuteNonQuery(odpCommand);
		}
		catch (OracleException ex)
		{
			// Other Oracle error numbers leave every row at its default status.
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

	protected override IDbProvider CreateProviderImp()
	{
		return new OracleDbProviderOdpManaged(this);
	}
}
