/*
 * Declares a view type that inherits every DiagramViewRtFlowWpf behavior unchanged.
 */
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public class DiagramViewAiToolFlowWpf:DiagramViewRtFlowWpf
    {
    }
}
