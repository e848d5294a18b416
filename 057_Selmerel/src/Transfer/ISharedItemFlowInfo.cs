/*
 * Shared item info that yields its document action, its shared action, and a dataprep document
 * built with a dependency tracker.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface ISharedItemFlowInfo : ISharedItemInfo
    {
        FlowDocumentItemAction GetDocumentAction(IFileContext fileContext = null);

        FlowDocumentItemAction GetSharedAction();

        DataprepDocument GetDataprepDocument(DependencyTracker tracker);
    }
}
