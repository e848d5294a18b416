/*
 * Base for SQL-running steps. It holds shared-connection settings, a CloudFile connection type and
 * a DatabaseInfo container, which derived steps run their SQL against.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Workflow;

public abstract class WorkflowItemDataRunSql : WorkflowItemDataBuiltIn, IHasDbInfo, IAppliesSharedConnectionInfo
{
	public bool SharingConnection { get; set; }

	/// <inheritdoc />
	[Parameterize(15,
		ValueType = ParameterValueType.PathByBrowse)]
	public string SharedConnectionName { get; set; }

	/// <inheritdoc />
	public ServerSharedConnectionType ConnectionType { get; } = ServerSharedConnectionType.CloudFile;

	/// <summary>
	/// Gets or sets the database connection information.
	/// </summary>
	[ParameterContainer((int)ParameterId.DBInfo_Root)]
	public DatabaseInfo DbInfo { get; set; } = new();

	/// <summary>
	/// Protected, so only derived SQL steps are created.
	/// </summary>
	protected WorkflowItemDataRunSql()
	{
	}
}
