/*
 * Builds a DatabaseSource action that reads a table from the in-flow cache named by the command's
 * connection. The layout comes from the cache layout provider, and the action is added to the
 * dataflow and returned.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class AtlReadFromCacheBuilder : AtlCommandFlowBuilder
    {
        public AtlReadFromCacheBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlReadFromCache) Command;
            // The same TableInfo is set on both DbInfo and the source, and it is also used to
            // fetch the layout.
            var tableInfo = new TableInfo(command.Table.Name.Token);
            var action = context.CreateAction("DatabaseSource",
                context.GetUniqueActionNameFromActionNameProvider(command));

            var source = (DataflowItemDataSourceDatabase) action.ItemData;
            source.DbInfo = new DatabaseInfo
            {
                TableInfo = tableInfo,
                DataProvider = DataProviderType.InFlowCache,
                Database = command.Connection.Token
            };
            source.TableInfo = tableInfo;
            var layout = (DbLayout) context.LayoutProvider.GetCacheLayoutByAbsoluteConnection(
                command.Connection.Token, source.TableInfo);
            // The reader options of the action's existing layout are carried over before that
            // layout is replaced below.
            layout.ReaderOptions = source.DbLayout.ReaderOptions;

            source.Layout = layout;
            context.Dataflow.Actions.Add(action);
            return action;
        }
    }
}
