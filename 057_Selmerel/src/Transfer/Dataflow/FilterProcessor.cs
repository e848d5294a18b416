/*
 * Runs a Filter step at runtime. Each record is transformed and has its expressions run, and then
 * the condition is evaluated against it. Only records for which the condition yields true are
 * passed on. The condition is compiled once during initialization.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	internal class FilterProcessor : ExpressionListSetProcessor
    {
        private readonly DataflowRouteCondition Condition;
        private ExpressionTransformation Expression;

        public FilterProcessor(DataflowRuntimeContext context, DataflowItemDataFilter filter)
            : base(context, filter)
        {
            this.Context = context;
            this.Filter = filter;
            Condition = filter.Condition;
        }

        /// <summary>
        /// This constructor sets only Filter, and Context and Condition are not assigned.
        /// </summary>
        public FilterProcessor(DataflowItemDataFilter filter)
            : base(filter.Name)
        {
            Filter = filter;
        }

        private DataflowItemDataFilter Filter { get; }

		public override void Process(IDataflowTask task)
        {
            // The condition sees the record after the transformation and expressions have run, not
            // the raw input.
            var record1 = TransformAndRunExpressions(task.Mapped);

            var runtimeInterpreter = Filter.CreateRuntimeInterpreter(Context, record1);

            // A record that fails the condition is neither forwarded nor reported.
            if (MeetsFilter(runtimeInterpreter))
            {
                RaiseTaskCompleted(record1);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Compilation happens on the first initialization only.
            if (EverInitialized)
            {
                return;
            }
            // With empty condition text, Expression stays null and MeetsFilter passes every
            // record.
            if (string.IsNullOrWhiteSpace(Condition.ExpressionText) || Expression is not null)
            {
                return;
            }

            var interpreter = Filter.CreateInterpreter(Context);
            Expression = new ExpressionTransformation(Condition.Description, Condition.ExpressionText, Context);
            Expression.Initialize(interpreter);
        }

        protected override void OnTerminate()
        {
            // Close runs before the base terminate logic.
            Close();
            base.OnTerminate();
        }

        private bool MeetsFilter(RuntimeInterpreter interpreter)
        {
            if (Expression is null)
            {
                return true;
            }
            // A null or false result drops the record. For example, a null result compares as not
            // equal to true.
            bool? value = (bool?)Expression.Run(interpreter);
            return value == true;
        }
    }
}
