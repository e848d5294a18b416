/*
 * Applies data quality rules to each record and limits how much error tracing it writes.
 * OnInitialize prepares each rule's attached field once and then initializes the rule list.
 * Process evaluates the rules against every mapped record. For records with errors, it traces the
 * first error of the first five such records and writes one summary note on the sixth.
 */
using System;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    class RulesProcessor : ExpressionListProcessor
    {
        private int errorsFound;

        private DataflowItemDataRules Rules { get; }

        public RulesProcessor(DataflowRuntimeContext context, DataflowItemDataRules rules)
            : base(context, rules)
        {
            Context = context;
            Rules = rules;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (EverInitialized)
                return;

            var interpreter = Rules.CreateInterpreter(Context);

            foreach (var rule in Rules.RulesList)
            {
                //If a rule has an anchor object and field name, verify the field name and make it relative.
                if (rule.AnchorObject != null && !String.IsNullOrWhiteSpace(rule.FieldName))
                {
                    rule.MakePathRelative(interpreter, Name);
                    rule.ValidateAttachedFieldName(interpreter, Name);
                }

                // Only rules not yet validated get a field name taken from their expression.
                if (rule.RuleStatus == RuleStatus.Invalid)
                    GetFieldName(rule, interpreter);
            }

            // Runs after the loop, so the list is initialized with the relative paths and field
            // names set above.
            Rules.RulesList.Initialize(interpreter, Name);
        }

        /// <summary>
        /// Extracts attached field name from the dependency list.
        /// Example: If expression is "not( IsNull( Won.Product.ProductID ) )", Won.Product.ProductID becomes the attached field.
        /// </summary>
        private void GetFieldName(ValidationRule rule, NetInterpreter interpreter)
        {
            try
            {
                var dependencies = DependencyGenerator.GetDependencies(rule.ExpressionText, interpreter);
                if (dependencies.Count > 0)
                {
                    // Only the last node name of the first dependency is kept, and the field index
                    // is looked up in the outbound meta by that bare name; with no dependencies
                    // the rule keeps its field name.
                    rule.FieldName = dependencies[0].LastNode.Name;
                    rule.FieldIndex = Rules.OutboundMeta.GetElementIndex(rule.FieldName);
                }
            }
            catch (LangException ex)
            {
                throw new TransferException(ex.Message, ex, this.Name);
            }
        }

        public override object Process(RecordObject mapped)
        {
            var runtime = Rules.CreateRuntimeInterpreter(Context, Processor.Process(mapped));

            const bool keepErroredElements = false;

            Rules.RulesList.RunRules(mapped, runtime, keepErroredElements, Name, Name);

            // Records without errors, and every record once the counter reaches 6, are returned
            // without tracing.
            if (!mapped.HasErrors || errorsFound >= 6)
                return mapped;

            var error = mapped.Messages.Errors.First();

            // The first errored record raises the counter from 0 to 1 and traces its error, as do
            // records two to five; the sixth raises it to 6 and writes only the summary with 5,
            // after which the check above stops all tracing.
            Interlocked.Increment(ref errorsFound);

            if (errorsFound < 6)
            {
                var information = error.ErrorInfo;
                // A structured ErrorInfo is traced as is; otherwise a localized line with the
                // action name and the first error's message is written at error severity.
                if (information is not null)
                    TraceWriter.WriteJobTrace(information);
                else
                    TraceWriter.WriteJobTrace(string.Format(Localizable.Strings.ErrorInRecordP0P1, Rules.Name, mapped.Messages.Errors.FirstOrDefault()?.Message), TraceSeverity.Error);
            }
            else
            {
                TraceWriter.WriteJobTrace(string.Format(Localizable.Strings.ErrorsWereWrittenToTraceP0p1, Rules.Name, 5), TraceSeverity.Info);
            }

            return mapped;
        }
    }
}
