/*
 * Resolve returns a service of reference type T from the container.
 */
namespace JaldaLin
{
    public interface ISelmerelContainer
    {
        T Resolve<T>() where T : class;
    }
}
