/*
 * Diagram link bound to a flow document connector, with refresh and decorate operations.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public interface IFlowLink : IDiagramLink, IDiagramObject
    {
        FlowDocumentItemLink Connector { get; set; }

        void Refresh();

        void Decorate();
    }
}
