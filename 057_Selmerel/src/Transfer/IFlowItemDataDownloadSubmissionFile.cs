/*
 * Portal submission action that carries a settable file path.
 */
namespace Selmerel.Transfer
{
    public interface  IFlowItemDataDownloadSubmissionFile : IFlowItemDataSubmissionBase, IFlowItemDataPortalConnection
    {
        string FilePath { get; set; }
    }
}
