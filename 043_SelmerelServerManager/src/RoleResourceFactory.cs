/*
 * Creates the RoleResourceProvider on first request and returns that same instance afterwards, so
 * every caller shares one resource list.
 */
namespace Selmerel.ServerManager
{
    internal static class RoleResourceFactory
    {
        private static RoleResourceProvider _CurrentRoleResourceProvider;
        private static RoleResourceProvider CurrentRoleResourceProvider => _CurrentRoleResourceProvider ??= new RoleResourceProvider();

        internal static RoleResourceProvider CreateInstance()
        {
            return CurrentRoleResourceProvider;
        }
    }
}
