/*
 * Builds an SQL query source action from a read-from-query command. It creates the action, binds
 * it to the shared connection named by the command's connection token, and stores the SQL
 * statement. It then loads a database layout for that statement and attaches it, applies
 * parameters, and adds the action to the dataflow.
 */
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlReadFromQueryBuilder : AtlCommandFlowBuilder
{
	public AtlReadFromQueryBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlReadFromQuery)Command;
		FlowDocumentItemAction action = context.CreateAction("SQLQuerySource", context.GetUniqueActionNameFromActionNameProvider(command));
		DataflowItemDataSourceSqlQuery dataflowItemDataSourceSqlQuery = (DataflowItemDataSourceSqlQuery)action.ItemData;
		dataflowItemDataSourceSqlQuery.DbInfo = context.SharedItemsManager.GetSharedConnectionActionByRelativePath(command.Connection.Token, command.Connection.TextRange).GetDbInfo();
		dataflowItemDataSourceSqlQuery.SharingConnection = true;
		dataflowItemDataSourceSqlQuery.SharedConnectionName = command.Connection.Token;
		dataflowItemDataSourceSqlQuery.SqlStatement = command.Query.GetSqlStatement();
		IAtlSourceLayoutProvider atlSourceLayoutProvider = context.SharedItemsManager.AtlSourceLayoutProvider;
		// AQL queries and plain SQL queries get their layout from different provider methods. Both
		// methods receive the statement already stored on the item data.
		DbLayout dbLayout = ((command.Query.QueryType == AtlQueryType.Aql) ? ((DbLayout)atlSourceLayoutProvider.GetAqlQueryLayoutByRelativePath(command.Connection.Token, dataflowItemDataSourceSqlQuery.SqlStatement)) : ((DbLayout)atlSourceLayoutProvider.GetSqlQueryLayoutByRelativePath(command.Connection.Token, dataflowItemDataSourceSqlQuery.SqlStatement)));
		// The fetched layout takes over the reader options of the layout the action was created
		// with, so those settings survive when the layout is replaced on the next line.
		dbLayout.ReaderOptions = dataflowItemDataSourceSqlQuery.DbLayout.ReaderOptions;
		dataflowItemDataSourceSqlQuery.Layout = dbLayout;
		if (action.ItemData is ISupportsParameters2 supportsParameters)
		{
			context.SetParameterValues(supportsParameters, command);
		}

		context.Dataflow.Actions.Add(action);
		return action;
	}
}
