/*
 * Chains a query-string filter and a query-string sort into one processor. Each incoming record
 * goes to the filter. Records the filter passes are wrapped in a new task and fed to the sorter,
 * whose output is raised as this processor's output. Completion and unhandled-exception events
 * from both children are forwarded, and start, end-of-input, close and dispose calls fan out to
 * them.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class QueryStringFilterSortProcessor : AsyncSetProcessorBase, IRequiresStartofInputNotification
    {
        private readonly QueryStringFilterProcessor FilterProcessor;

        private readonly QueryStringSortProcessor Sorter;

        public QueryStringFilterSortProcessor(DataflowItemDataApplyQueryParams itemData, DataflowRuntimeContext context) : base(itemData.Name)
        {
            Context = context;
            Sorter = new QueryStringSortProcessor(itemData, context) ;
            FilterProcessor = new QueryStringFilterProcessor(itemData, context);
            // Events must be wired here, before any record arrives, or filter output would never
            // reach the sorter.
            InitializeEvents();
        }

        public void OnStarting(ApiRuntimeContext runtimeContext)
        {
            FilterProcessor?.OnStarting(runtimeContext);
            Sorter?.OnStarting(runtimeContext);
        }

        private void InitializeEvents()
        {
            FilterProcessor.TaskCompleted += FilterProcessor_TaskCompleted;
            Sorter.TaskCompleted += QueryStringFilterSortProcessor_TaskCompleted;
            FilterProcessor.Completed += (_,_) => RaiseCompleted();
            Sorter.Completed += (_,_) => RaiseCompleted();
            FilterProcessor.UnhandledException += (_, exArgs) => RaiseUnhandledException(exArgs);
            Sorter.UnhandledException += (_, exArgs) => RaiseUnhandledException(exArgs);
        }

        private void QueryStringFilterSortProcessor_TaskCompleted(object sender, ProcessorEventArgs e)
        {
            RaiseTaskCompleted(e.Value, false);
        }

        private void FilterProcessor_TaskCompleted(object sender, ProcessorEventArgs e)
        {
            Sorter?.Process(new DataflowTask
            {
                Mapped = (RecordObject)e.Value
            });
        }

        public override void Process(IDataflowTask task)
        {
            FilterProcessor?.Process(task);
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Only the sorter is told that input has ended, since it holds records until then and
            // releases them sorted.
            Sorter?.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void OnClose()
        {
            // The outer processor closes first, then the filter, then the sorter.
            base.OnClose();
            FilterProcessor?.Close();
            Sorter?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            base.Dispose(disposing);
            FilterProcessor?.Dispose();
            Sorter?.Dispose();
        }
    }
}
