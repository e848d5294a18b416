/*
 * Flow link that also carries a mapping item from the flow document.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public interface IMapLink : IFlowLink, IDiagramLink, IDiagramObject
    {
        FlowDocumentItemMap Map { get; set; }
    }
}
