/*
 * Translates an AtlMoveColumn command into a MovePropertiesBase object for the move editor. The
 * constructor copies the field list, the moved column and the move kind into that object. It then
 * calls the virtual InitializeMoveAttributes so that subclasses can fill in the index or the
 * reference column.
 */
using Selmerel.Parsers.Atl;
using static Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.MoveCommandControlBaseWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove
{
    public class AtlMoveProperties
    {
        protected readonly AtlMoveColumn CurrentMoveColumn;
        public readonly MovePropertiesBase MovePropertiesBase = new MovePropertiesBase();

        public AtlMoveProperties(AtlMoveColumn command, List<AtlColumn> sourceColumns)
        {
            CurrentMoveColumn = command;
            MovePropertiesBase.FieldsList = sourceColumns;
            MovePropertiesBase.SelectedField = CurrentMoveColumn.Column.Column;
            MovePropertiesBase.Position = GetPropertiesName(CurrentMoveColumn.Column);
            // Called last, so overrides already see FieldsList, SelectedField and Position set; it
            // runs before any subclass constructor body.
            InitializeMoveAttributes();
        }

        private MoveCommandTypes GetPropertiesName(AtlMoveKeyBase column)
        {
            // The switch has no default arm, so a move type not listed here throws a
            // SwitchExpressionException during construction.
            return column switch
            {
                AtlMoveToStart => MoveCommandTypes.Start,
                AtlMoveToEnd => MoveCommandTypes.End,
                AtlMoveToRight => MoveCommandTypes.RightDisplacement,
                AtlMoveToLeft => MoveCommandTypes.LeftDisplacement,
                AtlMoveToSpecifiedIndex => MoveCommandTypes.Index,
                AtlMoveBeforeColumn => MoveCommandTypes.MoveBefore,
                AtlMoveAfterColumn => MoveCommandTypes.MoveAfter,
            };
        }

        /// <summary>
        /// Empty here, so moves that need no index or reference column leave those fields at their
        /// defaults.
        /// </summary>
        protected virtual void InitializeMoveAttributes()
        {
        }
    }
}
