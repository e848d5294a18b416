/*
 * Exposes the underlying object that a diagram element wraps.
 */
namespace Selmerel.WindowsControls
{
    public interface IDiagramWrapperObject
    {
        object WrappedObject { get; }
    }
}
