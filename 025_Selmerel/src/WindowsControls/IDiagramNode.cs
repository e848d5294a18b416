/*
 * Diagram object with links that belongs to a diagram document.
 */
namespace Selmerel.WindowsControls
{
    public interface IDiagramNode : IHaveLinks, IDiagramObject
    {
        IDiagramDocument Document { get; }
    }
}
