/*
 * Marks a diagram that exposes a text node as its header.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public interface IDiagramHasHeader
    {
        IDiagramTextNode HeaderNode { get; }
    }
}
