namespace Selmerel.Core
{
    public interface IHasMultiTenantServerComponents
    {
        /// <summary>
        /// Get Multitenant Component using Type
        /// </summary>
        T GetServerComponent<T>() where T : IMultiTenantServerComponent;
    }
}
