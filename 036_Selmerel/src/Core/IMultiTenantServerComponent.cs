/*
 * A server component that also reports whether it is an infrastructure component.
 */
namespace Selmerel.Core
{
    public interface IMultiTenantServerComponent : IServerComponent 
    {
        bool IsInfraComponent { get; }
    }
}
