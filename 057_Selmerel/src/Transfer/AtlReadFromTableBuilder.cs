/*
 * Builds a database table source from a read-from-table command. It creates the action, binds it
 * to the shared connection, and sets the table name with its optional schema. It then replaces the
 * layout with the table layout fetched through the connection token.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlReadFromTableBuilder : AtlCommandFlowBuilder
{
	public AtlReadFromTableBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlReadFromTable)Command;
		TableInfo table = new TableInfo(command.Table.Name.Token, command.Table.Schema?.Token);
		FlowDocumentItemAction action = context.CreateAction("DatabaseSource", context.GetUniqueActionNameFromActionNameProvider(command));
		DataflowItemDataSourceDatabase dataflowItemDataSourceDatabase = (DataflowItemDataSourceDatabase)action.ItemData;
		context.SetSharedConnection(dataflowItemDataSourceDatabase, command.Connection);
		dataflowItemDataSourceDatabase.TableInfo = table;
		DbLayout item = (DbLayout)context.LayoutProvider.GetDbTableLayoutByRelativePath(command.Connection.Token, dataflowItemDataSourceDatabase.TableInfo);
		// Carries the reader options of the action's starting layout over to the fetched table
		// layout before that layout replaces it.
		item.ReaderOptions = dataflowItemDataSourceDatabase.DbLayout.ReaderOptions;
		dataflowItemDataSourceDatabase.Layout = item;
		context.Dataflow.Actions.Add(action);
		return action;
	}
}
