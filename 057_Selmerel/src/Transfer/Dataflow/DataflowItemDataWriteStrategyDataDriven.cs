/*
 * Stores the data-driven write strategy as an ordered list of conditions, each with a boolean
 * expression, a target write action, an active flag and an optional error message. Output ports
 * are derived from the action types in the list. The expressions are exposed for shared editing
 * and are renamed along with the node. Verify checks the conditions and that a database
 * destination follows, and CreateProcessor hands the list to a DataDrivenStrategyProcessor, which
 * picks the first active condition that evaluates to true.
 */
using System.Collections.Generic;
using System.Linq;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("DataDriven")]
    public class DataflowItemDataWriteStrategyDataDriven : DataflowItemDataWriteStrategyBase, IHasExpression
    {
        /// <summary>
        /// Order matters, because the processor tries conditions in this order and the first true
        /// one wins.
        /// </summary>
        public List<DataDrivenAction> Actions { get; } = new();

        public DataflowItemDataWriteStrategyDataDriven()
        {
            Layout = new RecordLayout();
            // With a single output port, a processed record passes through as is apart from its
            // write action tag.
            OutputPortType = WritePortType.Single;
        }

        /// <summary>
        /// Unions one port flag per action type in the list, active or not, and other action types
        /// such as Upsert add no port. Example: actions Insert, Insert and Error give Insert |
        /// Error.
        /// </summary>
        public override WritePorts OutputPorts
        {
            get
            {
                var result = WritePorts.None;

                foreach (var action in Actions)
                {
                    switch (action.ActionType)
                    {
                        case WriteStrategyAction.Insert: result |= WritePorts.Insert; break;
                        case WriteStrategyAction.Update: result |= WritePorts.Update; break;
                        case WriteStrategyAction.Delete: result |= WritePorts.Delete; break;
                        case WriteStrategyAction.Skip: result |= WritePorts.Skip; break;
                        case WriteStrategyAction.Error: result |= WritePorts.Error; break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Each action's text is exposed with a setter that writes back into that action, so edits
        /// made through Expressions land in Actions.
        /// </summary>
        public override IEnumerable<ExpressionWithSetter> Expressions => base.Expressions.Concat(Actions.Select(action => new ExpressionWithSetter(action.ExpressionText, value => action.ExpressionText = value)));

        /// <summary>
        /// Elements may be added on any path, unlike the base, which limits multi-port nodes to
        /// inbound paths.
        /// </summary>
        public override bool CanAddElement(string objectPath) => true;

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            foreach (var action in Actions)
            {
                // Rewrites references to the old node name inside each condition's expression.
                action.ExpressionText = RenameExpressionPaths(action.ExpressionText, oldName, newName);
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (Actions.Count == 0)
                verifier.AddMessage(Name, Localizable.Messages.NoConditionsSpecifiedForDataDrivenWriteStrategy.Text, MessageType.Information);

            // Only the first dependent action is checked, and anything other than a database
            // destination there is an error, while the other checks here are informational.
            if (verifier is DataflowVerifier dataflowVerifier)
            {
                var actions = dataflowVerifier.GetDependentSetActions(name);

                if (actions.Length > 0 && actions[0].ActionTemplateName != "DatabaseDest")
                {
                    verifier.AddError(name, Localizable.Messages.DataDrivenStrategyP0CannotBeFollowedByP1_OnlyDatabaseDestinationsAreAllowed.Text, name, actions[0].Name);
                }
            }

            // Only active conditions are counted, compiled and checked; inactive ones may hold any
            // text.
            int activeCount = 0;
            for (int i = 0; i < Actions.Count; i++)
            {
                if (Actions[i].IsActive)
                {
                    activeCount++;
                    VerifyAction(name, verifier, i);
                }
            }

            if (activeCount == 0)
                verifier.AddMessage(Name, Localizable.Messages.ThereMustBeAtLeastOneActiveConditionInDataDrivenStrategy.Text, MessageType.Information);
        }

        private void VerifyAction(string name, FlowDocumentVerifier verifier, int actionIndex)
        {
            var action = Actions[actionIndex];
            var interpreter = CreateInterpreter(verifier);
            // A blank expression ends the check for that action with an Information message.
            if (string.IsNullOrWhiteSpace(action.ExpressionText))
            {
                verifier.AddMessage(name, Localizable.Messages.ActionExpressionCannotBeNull.Text, MessageType.Information);
                return;
            }

            try
            {
                // A compile failure raises LangException and is reported with the action index.
                // The expression must also return bool, since the processor matches only a true
                // result.
                interpreter.Compile(action.ExpressionText, false);

                if (interpreter.GetReturnType(action.ExpressionText) != typeof(bool))
                    verifier.AddMessage(name, string.Format(Localizable.Messages.ExpressionForActionP0DoesNotEvaluateToABooleanValue.Text, actionIndex), MessageType.Information);
            }
            catch (LangException lex)
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.ErrorInExpressionForActionP0_P1.Text, actionIndex, lex.Message), MessageType.Information);
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new DataDrivenStrategyProcessor(context, this);
        }
    }

    /// <summary>
    /// One condition: when ExpressionText evaluates to true, ActionType becomes the record's write
    /// action, and MessageToAttach is used only for Error actions.
    /// </summary>
    public class DataDrivenAction : IExpressionText
    {
        public WriteStrategyAction ActionType { get; set; }

        public bool WhenRecordExists { get; set; }

        public string MessageToAttach { get; set; }

        public string Description { get; set; }

        public string ExpressionText { get; set; }

        public bool IsActive { get; set; }
    }
}
