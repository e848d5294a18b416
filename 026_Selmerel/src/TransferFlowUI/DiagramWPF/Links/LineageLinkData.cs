/*
 * Link data for lineage diagrams; it adds only a highlight flag.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.Diagram;

namespace Selmerel.TransferFlowUI.DiagramWPF.Links
{
    public class LineageLinkData : BaseLinkData
    {
        public bool IsHighlighted { get; set; }
    }
}
