/*
 * Data holder shared by the move property classes and the move editor, made up of public mutable
 * fields: the field list, moved field, move kind, numeric index and reference column.
 */
using Selmerel.Parsers.Atl;
using static Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.MoveCommandControlBaseWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepMove
{
    public class MovePropertiesBase
    {
        public List<AtlColumn> FieldsList;
        public AtlColumn SelectedField;
        public MoveCommandTypes Position;
        public int Index;
        public AtlColumn SelectedReferenceColumn;
    }
}
