/*
 * Evaluates a switch dataflow item at runtime. Each incoming record first passes through a
 * LayoutExpressionProcessor, then the cases are tested against it, and the chosen output is
 * written into the output field. OnInitialize must run before Process, because it sets OutputField
 * and SwitchField and builds the compiled Cases. Non-default cases are tried in list order, and
 * default cases come after them.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class SwitchCaseProcessor : SingleProcessorBase, IDetachedProcessor
    {
        protected readonly LayoutExpressionProcessor Processor;

        readonly DataflowItemDataSwitchCase Switch;
        readonly List<CaseRuntime> Cases = new();

        BaseField OutputField;
        BaseField SwitchField;

        public SwitchCaseProcessor(DataflowRuntimeContext context, DataflowItemDataSwitchCase map)
            : base(map.Name)
        {
            Context = context;
            Switch = map;
            // The expression processor gets this processor's function list, and its unhandled
            // exceptions are re-raised as this processor's own.
            Processor = new LayoutExpressionProcessor(context, map.Layout, FunctionList.GetFunctions(this).ToArray());
            Processor.UnhandledException += (_, info) => {
                RaiseUnhandledException(info);
            };
        }

        public void Process(IDataflowTask task)
            => Process(task.Mapped);

        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        /// <summary>
        /// Handles a named call: runs it through the inner processor, then evaluates the switch on
        /// the record it returns.
        /// </summary>
        public object Process(string name, object[] args)
        {
            var record = (RecordObject)Processor.Process(name, args);
            ProcessSwitch(record);
            return record;
        }

        void InitializeCases()
        {
            var interpreter = Switch.CreateInterpreter(Context);
            // One CaseRuntime is built per item, and all of them share one interpreter.
            Cases.AddRange(Switch.SwitchCaseItems.Select(item => Switch.CreateRuntime(interpreter, item, Context)));
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Processor.Initialize();
            OutputField = Switch.OutputField;
            SwitchField = Switch.SwitchField;
            InitializeCases();
        }

        protected override void OnTerminate()
        {
            Processor.Terminate();
            base.OnTerminate();
        }

        /// <summary>
        /// The mapped record is processed first, then the switch result is stored at
        /// OutputField.Index of that same record.
        /// </summary>
        public override object Process(RecordObject mapped)
        {
            var record = Processor.Process(mapped);
            var value = ProcessSwitch(record);
            record.SetValue(OutputField.Index, value);
            return record;
        }

        object ProcessSwitch(RecordObject obj)
        {
            // A new interpreter bound to this record is built on every call, so cases see the
            // current record's values.
            var interpreter = LayoutExpressions.BuildRuntimeInterpreter(obj, Switch.Layout, Context, true, true);

            // For example, Cases [Default, A, B] are tried as A, B, Default, so a default is
            // reached only after every other case fails.
            foreach (var caseR in Cases
                         .Where(item => !item.IsDefault)
                         .Concat(Cases.Where(item => item.IsDefault)))
            {
                if (caseR.IsDefault)
                {
                    return caseR.OutputExpression != null ? caseR.OutputExpression.Run(interpreter) : caseR.OutputValue;
                }

                // CaseValue takes priority over CaseExpression, as the verifier's warning states.
                var tester = caseR.CaseValue ?? caseR.CaseExpression;
                if (tester != null && (bool)tester.Run(interpreter))
                {
                    return caseR.OutputExpression != null ? caseR.OutputExpression.Run(interpreter) : caseR.OutputValue;
                }
            }

            // This is reached only when no case matches and there is no default case.
            return null;
        }
    }
}
