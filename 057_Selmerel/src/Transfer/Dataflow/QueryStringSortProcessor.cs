/*
 * Sorts dataflow records by keys taken from the request's query string. OnStarting parses the sort
 * keys once and builds a SortProcessor with a comparer from the item. Process adds each record to
 * that sorter, and EndOfInput emits the sorted records once input is complete. When the runtime
 * context cannot build, no sorter exists and records are passed on immediately in arrival order.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    public class QueryStringSortProcessor : AsyncSetProcessorBase, IRequiresStartofInputNotification
    {
        private KeyComparer Comparer;
        private readonly DataflowItemDataApplyQueryParams ItemData;
        private SortProcessor Sorter;

        public QueryStringSortProcessor(DataflowItemDataApplyQueryParams itemData, DataflowRuntimeContext context) : base(itemData.Name)
        {
            ItemData = itemData;
            Context = context;
            Sorter = null;
            Comparer = null;
        }

        public void OnStarting(ApiRuntimeContext runtimeContext)
        {
            if (Sorter == null)
            {
                InitalizeSorter(runtimeContext);
            }
        }

        public override void Process(IDataflowTask task)
        {
            if (Sorter == null)
            {
                RaiseTaskCompleted(task.Mapped);
                return;
            }
            Sorter?.Add(task.Mapped);
        }

        private void InitalizeSorter(ApiRuntimeContext runtimeContext)
        {
            // A null context does not count as unable to build, so the sorter is still created.
            if (runtimeContext?.CanBuild() == false)
            {
                return;
            }

            BuildComparer(runtimeContext);
            // The comparer is built first because SortProcessor takes it at construction.
            Sorter = new SortProcessor(ItemData.Layout, Comparer)
            {
                Context = Context
            };
            // Sorter errors are re-raised as this processor's own unhandled exceptions.
            Sorter.UnhandledException += (_, info) => RaiseUnhandledException(info);
            Sorter.Initialize();
        }

        private void BuildComparer(ApiRuntimeContext runtimeContext)
        {
            try
            {
                var expressionBuilderConfiguration = new ExpressionBuilderConfiguration(Name, ((DataflowRuntimeContext)Context).GetExpressionParamInfos(Name), runtimeContext);
                var textParser = new QueryStringSortExpressionParser(expressionBuilderConfiguration);

                // The item turns the parsed key list into the comparer used for ordering.
                Comparer = ItemData.BuildComparer(textParser.Keys);
            }
            catch (ApiExceptionBase ex)
            {
                RaiseUnhandledException(new ApiExceptionErrorInfo(ex.Message, "https://docs.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html"));
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Partial end-of-input notices are ignored. Records are released only when the final
            // notice arrives and a sorter exists.
            if (endOfInputComplete && Sorter != null)
            {
                IEnumerable<RecordObject> recordObjects = Sorter.GetRecords();
                recordObjects.ForEach(output => RaiseTaskCompleted(output, false));
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            // The base closes before the inner sorter.
            Sorter?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            base.Dispose(disposing);
            Sorter?.Dispose();
        }
    }
}
