/*
 * Filters dataflow records by an expression built from the request's query string. OnStarting
 * parses the filter text once and compiles it into an ExpressionTransformation. Process then
 * evaluates that expression against each record and passes on only the records that evaluate to
 * true. When the runtime context cannot build, the text is blank, or parsing fails, no expression
 * exists and every record passes through unchanged.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    class QueryStringFilterProcessor : AsyncSetProcessorBase, IRequiresStartofInputNotification
    {
        private readonly DataflowItemDataApplyQueryParams ItemData;
        private ExpressionTransformation ExpressionProcessor;

        public QueryStringFilterProcessor(DataflowItemDataApplyQueryParams itemData, DataflowRuntimeContext context) : base(itemData.Name)
        {
            ItemData = itemData;
            Context = context;
            ExpressionProcessor = null;
        }

        public void OnStarting(ApiRuntimeContext runtimeContext)
        {
            if (ExpressionProcessor == null)
            {
                InitializeExpressionProcessor(runtimeContext);
            }
        }

        public override void Process(IDataflowTask task)
        {
            if (ExpressionProcessor == null)
            {
                // With no filter the record passes here. MeetsFilter then returns false, so the
                // record is not emitted a second time.
                RaiseTaskCompleted(task.Mapped);
            }

            var interpreter = ItemData.CreateRuntimeInterpreter(Context, task.Mapped);
            if (MeetsFilter(interpreter))
            {
                RaiseTaskCompleted(task.Mapped);
            }
        }

        private void InitializeExpressionProcessor(ApiRuntimeContext runtimeContext)
        {
            // A null context is not treated as unable to build: the comparison is false, so
            // building continues.
            if(runtimeContext?.CanBuild() == false)
            {
                return;
            }
            var expression = GetExpression(runtimeContext);
            if (string.IsNullOrWhiteSpace(expression))
            {
                return;
            }

            var interpreter = ItemData.CreateInterpreter(Context);
            CreateExpressionProcessor(expression, interpreter);
        }

        private void CreateExpressionProcessor(string expression, Selmerel.RulesEngine.NetInterpreter interpreter)
        {
            try
            {
                ExpressionProcessor = new ExpressionTransformation(string.Empty, expression, Context);  
                ExpressionProcessor.Initialize(interpreter);
            }
            catch (Exception ex)
            {
                // Compile errors are reported through the unhandled-exception event instead of
                // being thrown.
                RaiseUnhandledException(new ApiExceptionErrorInfo(ex.Message, "https://docs.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html"));
            }
        }

        private string GetExpression(ApiRuntimeContext runtimeContext)
        {
            try
            {
                // Context is cast to DataflowRuntimeContext to get the parameter infos registered
                // under this processor's name.
                var expressionBuilderConfiguration = new ExpressionBuilderConfiguration(Name, ((DataflowRuntimeContext)Context).GetExpressionParamInfos(Name), runtimeContext);
                var textParser = new QueryStringFilterExpressionParser(expressionBuilderConfiguration);
                var parsedExpression = textParser.ExpressionText.ToString();
                return parsedExpression;
            }
            catch (ApiExceptionBase ex)
            {
                RaiseUnhandledException(new ApiExceptionErrorInfo(ex.Message, "https://docs.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html"));
            }

            // After a parse error, the empty string disables filtering for this run.
            return string.Empty;
        }

        private bool MeetsFilter(Selmerel.RulesEngine.RuntimeInterpreter interpreter)
        {
            var result = ExpressionProcessor?.Run(interpreter);

            // A null result, including when no filter exists, counts as not matching.
            return ((bool?)result).GetValueOrDefault();
        }
    }
}
