/*
 * Text node with left and right ports for attaching links.
 */
namespace Selmerel.WindowsControls
{
    public interface IDiagramTextNode : IDiagramNode, IHaveLinks, IDiagramObject
    {
        IDiagramPort RightPort { get; }
        IDiagramPort LeftPort { get; }
    }
}
