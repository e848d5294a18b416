/*
 * Configuration entry kinds, implicitly numbered from ServerProfile at 0 to ClusterRepoInfo at 10.
 */
namespace Selmerel.Core
{
    public enum ConfigInfoType
    {
        ServerProfile,
        ClusterSettings,
        ConnectionInfo,
        ServerDatabaseInfo,
        MultiTenantDatabaseInfo,
        ServerConnectPropertiesGeneral,
        EventListener,
        EventSubscriber,
        License,
        GeneralConfigurations,
        ClusterRepoInfo
    }
}
