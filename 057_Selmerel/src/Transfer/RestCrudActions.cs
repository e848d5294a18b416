/*
 * Builds the action items of a generated REST CRUD dataflow. CrudActionsGenerator holds one
 * generator per step: request, source database, destination database, query and response. Run adds
 * each applicable generator's action to the document in that order. CrudDestinationDbAction adds
 * the database write step, choosing key fields and write ports from the operation type.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public abstract class CrudActionBase : IAddActionToCrudFlow
{
	public abstract void AddAction(RDataflowDocument document);

	protected DbEndpointCrudInfo CrudEndpointInfo { get; }

	public virtual bool IsApplicable => true;

	protected CrudActionBase(DbEndpointCrudInfo info)
	{
		CrudEndpointInfo = info;
	}
}
internal class CrudActionsGenerator : List<IAddActionToCrudFlow>
{
	public CrudActionsGenerator(DbEndpointCrudInfo crudEpInfo)
	{
		Add(new CrudRequestAction(crudEpInfo));
		Add(new CrudSourceDbAction(crudEpInfo));
		Add(new CrudDestinationDbAction(crudEpInfo));
		Add(new CrudQueryAction(crudEpInfo));
		Add(new CrudResponseAction(crudEpInfo));
	}

	public void Run(RDataflowDocument document)
	{
		foreach (IAddActionToCrudFlow item in this.Where((IAddActionToCrudFlow x) => x.IsApplicable))
		{
			item.AddAction(document);
		}
	}
}
internal class CrudDestinationDbAction : CrudActionBase
{
	public CrudDestinationDbAction(DbEndpointCrudInfo endpoindInfo)
		: base(endpoindInfo)
	{
	}

	/// <summary>
	/// Every operation other than GetAll and GetById gets a destination action.
	/// </summary>
	public override bool IsApplicable
	{
		get
		{
			CrudOperationType crudtype = CrudEndpointInfo.Crudtype;
			if (crudtype != CrudOperationType.GetAll)
			{
				return crudtype != CrudOperationType.GetById;
			}
			return false;
		}
	}

	public override void AddAction(RDataflowDocument document)
	{
		DataflowItemDataDestinationDatabase dataflowItemDataDestinationDatabase = new DataflowItemDataDestinationDatabase();
		// The item data and the action share the DatabaseDest prefix, which
		// GetPreSortFilterActionName also returns for non-Get operations.
		dataflowItemDataDestinationDatabase.Name = Localizable.FlowTemplates.DatabaseDest.Prefix;
		dataflowItemDataDestinationDatabase.DbInfo = CrudEndpointInfo.DbInfo;
		dataflowItemDataDestinationDatabase.TableInfo = CrudEndpointInfo.TableInfo;
		// The table info is also set on DbInfo itself, alongside the item's own TableInfo.
		dataflowItemDataDestinationDatabase.DbInfo.TableInfo = CrudEndpointInfo.TableInfo;
		// Key fields and write ports are set before BuildLayout is called.
		AddKeyFields(dataflowItemDataDestinationDatabase);
		dataflowItemDataDestinationDatabase.BuildLayout(null);
		FlowDocumentItemAction item = new FlowDocumentItemAction("DatabaseDest", Localizable.FlowTemplates.DatabaseDest.Prefix)
		{
			ItemData = dataflowItemDataDestinationDatabase
		};
		document.Actions.Add(item);
	}

	/// <summary>
	/// Insert needs no key; Update and Delete match rows on KeyColumn, or on the first column
	/// when none is set, like the request parameter.
	/// </summary>
	private void AddKeyFields(DataflowItemDataDestinationDatabase dbDestination)
	{
		if (!CrudEndpointInfo.IsPost())
		{
			// If KeyColumn is null and the table has no columns, First throws
			// InvalidOperationException.
			var keyName = CrudEndpointInfo.KeyColumn?.Name ?? CrudEndpointInfo.Table.Columns.First().Name;
			dbDestination.KeyFields.Add(keyName);
			// The key goes into both the item's KeyFields and its writer options.
			dbDestination.DbWriterOptions.KeyFields.Add(keyName);
			if (CrudEndpointInfo.IsDelete())
			{
				dbDestination.WritePorts = WritePorts.Delete;
			}
			else
			{
				dbDestination.WritePorts = WritePorts.Update;
			}
		}
	}
}
