/*
 * Fills the reference column of the shared move properties for moves placed before or after
 * another column.
 */
using Selmerel.Parsers.Atl;
using static Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.MoveCommandControlBaseWPF;
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove
{
    public class AtlMoveBeforeAfterProperties : AtlMoveProperties
    {
        public AtlMoveBeforeAfterProperties(AtlMoveColumn command, List<AtlColumn> sourceFields) : base(command, sourceFields)
        {

        }

        protected override void InitializeMoveAttributes()
        {
            // At most one of the two casts can succeed; for any other move type both give null.
            var destinationColumn = (CurrentMoveColumn.Column as AtlMoveBeforeColumn)?.DestinationColumn ??
                (CurrentMoveColumn.Column as AtlMoveAfterColumn)?.DestinationColumn;

            // An empty AtlColumn is used when no destination column is found, so this step never
            // leaves SelectedReferenceColumn null.
            MovePropertiesBase.SelectedReferenceColumn = destinationColumn ?? new AtlColumn();
        }
    }
}
