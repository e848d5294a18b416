/*
 * Declares what a server component exposes to configuration UI code, with every member returning a
 * Response or Response<T> wrapper. Calls are grouped by area: server profiles and cluster
 * settings, two deployment models, virtual data models, entity cache details, tracing, users and
 * roles, certificates, an ETag cache and repository upgrade. Many writes take a UserInfo beside
 * the item being changed. Some do not, such as certificate changes and Deployment2 deletion.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Microsoft.CodeAnalysis;
using Newtonsoft.Json.Linq;

#nullable enable

namespace Selmerel.Transfer.Server
{
    [Migrating]
    public interface IServerComponentConfigUiSupport : IServerComponent
    {
        Response<bool> IsRepositoryConfigured();

        #region Server settings

        // server profile
        Response<ServerProfile> LoadServerProfile(string name);
        Response SaveServerProfile(ServerProfile profile, UserInfo userInfo);
        Response DeleteServerProfile(string name, UserInfo userInfo);
        Response<ServerProfile[]> GetServerProfiles();

        Response<ClusterSettings> LoadClusterSettings();
        Response SaveClusterSettings(ClusterSettings properties, UserInfo userInfo);

        /// <summary>
        /// Connection properties are read and written by file path, and the save hands the
        /// properties back instead of a bare status.
        /// </summary>
        Response<ServerConnectProperties> LoadServerConnectProperties(string filePath);
        Response<ServerConnectProperties> SaveServerConnectProperties(string filePath, ServerConnectProperties properties);

        #endregion

        #region Deployment
        Response<Deployment> LoadDeployment(string name);
        /// <summary>
        /// Saves return a long, while these Deployment lookups go by name; DeleteDeployment takes
        /// the whole object and no UserInfo.
        /// </summary>
        Response<long> SaveDeployment(Deployment deployment, UserInfo userInfo);
        Response DeleteDeployment(Deployment deployment);
        Response<Deployment[]> LoadDeployments();
        Response<ActiveDeps[]> LoadActiveDeps();
        Response<IEnumerable<RestApiEndpoints>> GetAllEndpointsForDeployment(string deployment);
        Response<RestApiEndpoints> GetEndpoint(EndpointsLoadDetails endpoint);
        Response<RestApiDepConfig[]> LoadRestApiDepConfigs();
        Response<string> LoadDeploymentConfigsDisplayObj(long id, string type);
        Response<Dictionary<string, string>> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes);

        #endregion

        #region New Deployment

        /// <summary>
        /// The second deployment model is loaded and deleted by long id, unlike the name-based
        /// Deployment calls.
        /// </summary>
        Response<long> SaveDeployment2(Deployment2 deployment, UserInfo userInfo);
        Response<Deployment2[]> LoadDeployments2();
        Response DeleteDeployment2(long id);
        Response<Deployment2> LoadDeployment2(long id);

        #endregion

        #region VDM
        Response<VirtualDataModelInfo> LoadVirtualDataModelInfo(string name);
        Response<long> SaveVirtualDataModelInfo(VirtualDataModelInfo model, UserInfo userInfo);
        /// <summary>
        /// With nullable annotations on, userInfo may be null here, whereas the other data model
        /// calls take a non-null UserInfo.
        /// </summary>
        Response<VirtualDataModelInfo[]> LoadVirtualDataModelInfos(UserInfo? userInfo);
        Response DeleteVirtualDataModelInfo(string modelName, UserInfo userInfo);

        #endregion

        #region EntityInfo

        /// <summary>
        /// Only this lookup lets databaseName be null; the two calls after it require a database
        /// name.
        /// </summary>
        Response<EntityCacheInfoDetailed> GetEntityCacheInfoDetailed(string? databaseName, string entityName);
        Response<VirtualDbInfo> GetVirtualDatabaseInfo(string databaseName);
        Response<EntityCacheInfo[]> GetEntityCacheInfos(string databaseName);

        #endregion

        #region Trace Response

        /// <summary>
        /// Session creation returns a long, and WriteTrace sends one TraceItem per call.
        /// </summary>
        Response<long> CreateNewTraceSession(TraceSession traceSession);
        Response WriteTrace(TraceItem traceItem);

        #endregion

        #region User & Role Management

        #region Users
        /// <summary>
        /// GetAllUsers takes no filter, while LoadUsers narrows the set with a UserQueryFilter.
        /// </summary>
        Response<User[]> GetAllUsers();
        Response<User[]> LoadUsers(UserQueryFilter filter);
        Response<User> LoadUser(long id);
        Response<long> SaveUser(User user, UserInfo userInfo);
        Response DeleteUser(long id, UserInfo userInfo);
        #endregion

        #region Roles
        Response<Role[]> LoadRoles();
        Response<Role> LoadRole(long id);
        Response<long> SaveRole(Role role, UserInfo userInfo);
        Response DeleteRole(long id, UserInfo userInfo);
        #endregion

        #endregion

        #region Migrated Methods
        /// <summary>
        /// There are two overloads: one with no arguments and one tied to a deployment id.
        /// </summary>
        Response<string> LoadEndPointsFromCarFile();
        Response<string> LoadEndPointsFromCarFile(long deploymentID);
        Response<ServerBrowserResource> LoadDisplayObectServerBrowserTree( bool returnLast);
        Response RemoveAllDeployments();
        /// <summary>
        /// Both return endpoint flow details but are selected by different configuration types.
        /// </summary>
        Response<EndpointsFlowGenerationDetail[]> LoadActiveEndpointForTestFlowGeneration(EndpointsLoadDetails configuration);
        Response<EndpointsFlowGenerationDetail[]> LoadActiveDepsByConfig(ActiveDepLoadConfiguration configuration);
        #endregion

        #region Certificates
        /// <summary>
        /// Certificates are added and removed by passing the ClientCertificate itself, without a
        /// UserInfo.
        /// </summary>
        Response SaveClientCertificate(ClientCertificate clientCertificate);
        Response<ClientCertificateList> GetCertificates();
        Response RemoveCertificate(ClientCertificate clientCertificate);
        #endregion

        #region Etag Cache
        Response ClearEtagsCache();
        #endregion

        #region Server Profile Upgrade
        
        /// <summary>
        /// Each upgrade query names its database through a DatabaseInfo, and the upgrade itself
        /// takes a ServerProfileUpgradeRequest.
        /// </summary>
        Response<bool> IsUpgradedRepository(DatabaseInfo dbInfo);
        Response<List<LegacyServerProfile>> GetLegacyServerProfiles(DatabaseInfo dbInfo);
        Response UpgradeServerProfile(ServerProfileUpgradeRequest request);
    
        #endregion
    }
}
