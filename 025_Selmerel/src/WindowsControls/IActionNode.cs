/*
 * Diagram node that carries a flow action item along with its links.
 */
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public interface IActionNode : IDiagramNode, IHaveLinks, IDiagramObject
    {
        FlowDocumentItemAction Item { get; set; }
    }
}
