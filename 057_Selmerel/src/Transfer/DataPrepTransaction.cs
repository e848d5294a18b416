/*
 * An undoable change to a data-prep script's commands, holding its action type plus the command
 * info before and after the change. ToggleForUndo turns the transaction into its own inverse in
 * place, and BuildText gives its display text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
    using Selmerel.Parsers.Atl;

    public class DataPrepTransaction : DocumentTransactionBase
    {

        public DataPrepActionType ActionType;
        /// <summary>
        /// These initializers keep Before and Current non-null for the constructors that do not
        /// assign them.
        /// </summary>
        public DataPrepUICommandInfo Before = new DataPrepUICommandInfo();
        public DataPrepUICommandInfo Current = new DataPrepUICommandInfo();

        public DataPrepTransaction()
        { }

        public DataPrepTransaction(
            string description, DataPrepUICommandInfo before, DataPrepUICommandInfo current, DataPrepActionType actionType)
        {
            Description = description;
            Before = before;
            Current = current;
            ActionType = actionType;
        }

        public DataPrepTransaction(string description, DataPrepActionType actionType)
        {
            Description = description;
            ActionType = actionType;
        }

        public DataPrepTransaction(string description, DataPrepUICommandInfo current, DataPrepActionType actionType)
        {
            Description = description;

            Current = current;

            ActionType = actionType;
        }

        /// <summary>
        /// Calling this twice restores the original state; action types not listed in the switch
        /// are left unchanged.
        /// </summary>
        public override void ToggleForUndo()
        {
            switch (ActionType)
            {
                case DataPrepActionType.AddCommand:
                    ActionType = DataPrepActionType.DeleteCommand;
                    break;

                case DataPrepActionType.DeleteCommand:
                    ActionType = DataPrepActionType.AddCommand;
                    break;

                case DataPrepActionType.ModifyCommand:
                    // Only the command texts are swapped, inside the existing objects, so any
                    // other holder of these instances sees the change. E.g. Before "A" and Current
                    // "B" become Before "B" and Current "A".
                    SwapCommandsText(Before, Current);
                    break;

                case DataPrepActionType.CommandSelected:
                    // For a selection change the references themselves are exchanged, not their
                    // contents.
                    var commandCopy = Current;
                    Current = Before;
                    Before = commandCopy;
                    break;
            }
        }

        private void SwapCommandsText(DataPrepUICommandInfo before, DataPrepUICommandInfo current)
        {
            var actualBeforeText = before.CommandText;
            var actualCurrentText = current.CommandText;
            before.CommandText = actualCurrentText;
            current.CommandText = actualBeforeText;
        }

        public override string BuildText()
        {
            // An explicit Description wins; otherwise the text is built from the localized format
            // with the action type's description and the current command text.
            var result = string.IsNullOrEmpty(Description)
                ? string.Format(Localizable.Strings.ActionTypeP0_NameP1, ActionType.GetDescription(ActionType), Current.CommandText)
                : Description;

            return result;
        }

        public override string ToString()
        {
            return $"DataPrepTransaction: Description='{Description}', ActionType={ActionType}, Before={Before}, " +
                   $"Current={Current}";
        }
    }
}
