/*
 * Link between two diagram nodes that knows its document, both endpoints and its starting port;
 * Unlink detaches it.
 */
namespace Selmerel.WindowsControls
{
    public interface IDiagramLink : IDiagramObject
    {
        IDiagramDocument Document { get; }
        IDiagramNode FromNode { get; }
        IDiagramNode ToNode { get; }
        IDiagramPort FromPort { get; }

        void Unlink();
    }
}
