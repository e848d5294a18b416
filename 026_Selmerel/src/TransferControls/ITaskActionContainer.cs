/*
 * Holds a flow action and its diagram view; Close takes a flag telling whether changes are
 * applied.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public interface ITaskActionContainer
    {
        FlowDocumentItemAction TaskItem { get; set; }

        DiagramViewFlowBaseWpf DiagramView { get; set; }

        void Close(bool applyChanges);
    }
}
