/*
 * Sets the numeric index of the shared move properties for left, right and specified-index moves.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove
{
    public class AtlMoveIndexProperties : AtlMoveProperties
    {
        public AtlMoveIndexProperties(AtlMoveColumn command, List<AtlColumn> sourceColumns) : base(command, sourceColumns)
        {

        }

        protected override void InitializeMoveAttributes()
        {
            var destinationColumn = (CurrentMoveColumn.Column as AtlMoveToLeft)?.Displacement ??
                (CurrentMoveColumn.Column as AtlMoveToRight)?.Displacement ??
                (CurrentMoveColumn.Column as AtlMoveToSpecifiedIndex)?.SpecifiedIndex;

            // The token is parsed as an int: a displacement token "3" gives Index 3. With no
            // matching move type the default "0" gives 0, and a non-numeric token makes int.Parse
            // throw.
            MovePropertiesBase.Index = int.Parse(destinationColumn?.Token ?? "0");
        }
    }
}
