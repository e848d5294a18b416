/*
 * Reads the result set of a database query for a dataflow. CreateReader builds a SqlQueryReader
 * from the task's parameters and the item's layout, and keeps it so that close, terminate and
 * dispose can reach it.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class SqlReaderSetProcessor : DbReaderSetProcessor
    {
        private SqlQueryReader Reader;

        public SqlReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData) : base(context, itemData)
        {
        }

        protected override void OnClose()
        {
            // The reader is told that the set processor is closing before it is closed itself.
            Reader?.ReaderSetProcessorClosing();
            Reader?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            Reader?.Dispose();
        }

        protected override void OnTerminate()
        {
            // Termination uses the same steps as a normal close.
            OnClose();
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            // Referenced item 1 of the mapped task supplies the parameters. A non-empty connection
            // string among them is applied to the item's DbInfo.
            var tp = ProcessParameterElement(task.Mapped.GetReferenced(1));

            if (!string.IsNullOrEmpty(tp.ConnectionString))
            {
                // ItemData must implement IHasDbInfo here, or the as-cast yields null.
                ResolveConnectionString((ItemData as IHasDbInfo).DbInfo, tp.ConnectionString);
            }

            var layout = (DbLayout)ItemData.Layout;

            // Each call replaces the stored Reader, so only the most recent reader is closed or
            // disposed.
            Reader = new SqlQueryReader(layout, Context, ItemData, tp);
            return Reader;
        }

        private void ResolveConnectionString(DatabaseInfo dbInfo, string connectionString)
        {
            dbInfo.PopulateDetailsWithConnectionString(connectionString);
        }
    }
}
