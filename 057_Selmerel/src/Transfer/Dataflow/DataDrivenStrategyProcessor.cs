/*
 * Routes each record to the write action of the first active condition, in list order, whose
 * expression returns true, using one expression compiled per active condition in OnInitialize.
 * Records that match no condition are dropped rather than released. A matched record gets the
 * action's type and, for Error actions, an optional attached message.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    internal class DataDrivenStrategyProcessor : WriteStrategyProcessorBase
    {
        private readonly int DefaultIndex = -1;

        private readonly DataflowItemDataWriteStrategyDataDriven DataDriven;

        /// <summary>
        /// Parallel to DataDriven.Actions; entries for inactive actions stay null and are never
        /// run.
        /// </summary>
        private ExpressionTransformation[] Expressions;

        public DataDrivenStrategyProcessor(DataflowRuntimeContext context, DataflowItemDataWriteStrategyDataDriven strategy) : base(context, strategy)
        {
            DataDriven = strategy;
        }

        protected override void ProcessRecord(RecordObject record)
        {
            // A null route means no condition matched, so nothing is released for this record.
            var outRecord = SetRoute(record);
            if (outRecord is not null)
                Release(outRecord);
        }

        private RecordObject SetRoute(RecordObject record)
        {
            // A fresh runtime interpreter per record lets the expressions evaluate against this
            // record's values.
            var interpreter = Strategy.CreateRuntimeInterpreter(Context, record);

            int index = GetMatchingIndex(interpreter);

            if (index < 0)
                return null;

            // The incoming record itself is tagged and returned.
            var outRecord = record;

            var action = DataDriven.Actions[index];

            outRecord.WriteStrategyAction = action.ActionType;

            // A message is attached only for an Error action with non-blank text, and it is tagged
            // with this processor's name.
            if (action.ActionType == WriteStrategyAction.Error && !string.IsNullOrWhiteSpace(action.MessageToAttach))
                outRecord.Messages!.Add(new LogMessageInfo(-1, string.Empty, action.MessageToAttach, Name));

            return outRecord;
        }

        private int GetMatchingIndex(Selmerel.RulesEngine.RuntimeInterpreter interpreter)
        {
            for (var i = 0; i < Expressions.Length; i++)
            {
                if (i == DefaultIndex || !DataDriven.Actions[i].IsActive)
                    continue;

                var condition = Expressions[i].Run(interpreter);

                // Only a boolean true matches; any other result, null included, falls through to
                // the next condition.
                if (condition is true)
                    return i;
            }

            return -1;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var interpreter = Strategy.CreateInterpreter(Context);
            // Sized to all actions so that indexes line up with DataDriven.Actions.
            Expressions = new ExpressionTransformation[DataDriven.Actions.Count];

            for (int i = 0; i < DataDriven.Actions.Count; i++)
            {
                var action = DataDriven.Actions[i];

                if (!action.IsActive)
                    continue;

                // Each expression is named from the processor name plus the action index; for
                // example, a processor named Route yields Route0, Route1, and so on.
                var expression = new ExpressionTransformation(Name + i, action.ExpressionText, Context);
                Expressions[i] = expression;
                expression.Initialize(interpreter);
            }
        }

        protected override void OnTerminate()
        {
            // Close runs before the base termination.
            Close();
            base.OnTerminate();
        }
    }
}
