/*
 * Exposes the diagram wrapper object around an item.
 */
namespace Selmerel.WindowsControls
{
    public interface IHaveWrapperObject
    {
        IDiagramWrapperObject WrapperObject { get; }
    }
}
