/*
 * Declares a public CurrentMoveColumn field and a constructor that accepts an AtlMoveColumn.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove;

public class AtlStartEndProperties
{
    public AtlMoveColumn CurrentMoveColumn;
    
    public AtlStartEndProperties(AtlMoveColumn atlMoveColumn)
    {
            
    }

    
}
