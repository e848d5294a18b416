/*
 * Implements the config UI support interface with a component that does no storage or server work.
 * Most members return whatever the base class's GetResponse helpers produce. Several build a
 * response whose ErrorInfo comes from GetNotStartedErrorInfo, WriteEventToServer reports false,
 * and a large group throws NotImplementedException. Callers must read the returned ErrorInfo
 * rather than rely on a result, and calling a throwing member raises the exception at the call
 * site.
 */
using Selmerel.Core;
using Selmerel.Events;

namespace Selmerel.Transfer.Server;

internal class NullServerComponentConfigUiSupport : NullServerComponent, IServerComponentConfigUiSupport
{
    /// <summary>
    /// The optional errorInfo, null by default, is passed unchanged to the NullServerComponent base
    /// together with the host.
    /// </summary>
    public NullServerComponentConfigUiSupport(IServerComponentHost host, ErrorInfo errorInfo = null)
        : base(host, errorInfo)
    { }

    /// <summary>
    /// The error response is built directly from GetNotStartedErrorInfo here, not through
    /// GetResponse as the other profile members do.
    /// </summary>
    public Response<ServerProfile> LoadServerProfile(string name)
    {
        return new Response<ServerProfile> { ErrorInfo = GetNotStartedErrorInfo() };
    }

    /// <summary>
    /// The profile and userInfo are ignored, and nothing is saved or raised as an event.
    /// </summary>
    public Response SaveServerProfile(ServerProfile profile, UserInfo userInfo)
    {
        return GetResponse();
    }

    public Response DeleteServerProfile(string name, UserInfo userInfo)
    {
        return GetResponse();
    }

    public Response<ServerProfile[]> GetServerProfiles()
    {
        return GetResponse<ServerProfile[]>();
    }

    public Response<ClusterSettings> LoadClusterSettings()
    {
        return GetResponse<ClusterSettings>();
    }

    public Response SaveClusterSettings(ClusterSettings properties, UserInfo userInfo)
    {
        return GetResponse();
    }

    /// <summary>
    /// Unlike SaveClusterSettings, which answers with a response, the event-less variant throws
    /// NotImplementedException.
    /// </summary>
    public Response SaveClusterSettingsEventLess(ClusterSettings properties, UserInfo userInfo)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The server database info and general connect property members from here down to 342 all
    /// throw NotImplementedException.
    /// </summary>
    public Response<DatabaseInfo> LoadServerDatabaseInfo(string filePath)
    {
        throw new NotImplementedException();
    }

    public Response SaveServerDatabaseInfo(string filePath, DatabaseInfo databaseInfo)
    {
        throw new NotImplementedException();
    }

    public Response<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneral()
    {
        throw new NotImplementedException();
    }

    public Response<ServerConnectPropertiesGeneral> SaveServerConnectPropertiesGeneral(
        ServerConnectPropertiesGeneral properties)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// This file-path overload answers through GetResponse, while the parameterless overload below
    /// throws.
    /// </summary>
    public Response<ServerConnectProperties> LoadServerConnectProperties(string filePath)
    {
        return GetResponse<ServerConnectProperties>();
    }

    public Response<ServerConnectProperties> LoadServerConnectProperties()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The file path and properties are ignored, and the same kind of response as the load overload
    /// is returned.
    /// </summary>
    public Response<ServerConnectProperties> SaveServerConnectProperties(string filePath,
        ServerConnectProperties properties)
    {
        return GetResponse<ServerConnectProperties>();
    }

    public Response<ServerConnectProperties> SaveServerConnectPropertiesForTenant(ServerConnectProperties properties)
    {
        return GetResponse<ServerConnectProperties>();
    }

    /// <summary>
    /// This override identifies the component to its base class as ConfigUiSupport.
    /// </summary>
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ConfigUiSupport;

    public Response<Deployment> LoadDeployment(string name)
    {
        return GetResponse<Deployment>();
    }

    public Response<Deployment> LoadDeploymentByPrefix(string prefix)
    {
        return GetResponse<Deployment>();
    }

    /// <summary>
    /// No deployment is stored, so the returned response holds no identifier that this class
    /// assigned.
    /// </summary>
    public Response<long> SaveDeployment(Deployment deployment, UserInfo userInfo)
    {
        return GetResponse<long>();
    }

    public Response DeleteDeployment(Deployment deployment)
    {
        return GetResponse();
    }

    public Response<Deployment[]> LoadDeployments()
    {
        return GetResponse<Deployment[]>();
    }

    /// <summary>
    /// The deployment id and file types are ignored, and the response comes from GetResponse.
    /// </summary>
    public Response<Dictionary<string, string>> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes)
    {
        return GetResponse<Dictionary<string, string>>();
    }

    public Response<VirtualDataModelInfo> LoadVirtualDataModelInfo(string name)
    {
        return GetResponse<VirtualDataModelInfo>();
    }

    public Response<long> SaveVirtualDataModelInfo(VirtualDataModelInfo model, UserInfo user)
    {
        return GetResponse<long>();
    }

    public Response<VirtualDataModelInfo[]> LoadVirtualDataModelInfos(UserInfo user)
    {
        return GetResponse<VirtualDataModelInfo[]>();
    }

    /// <summary>
    /// Reports false without writing or keeping any of the given events.
    /// </summary>
    public bool WriteEventToServer(List<BaseEvent> @event)
    {
        return false;
    }

    /// <summary>
    /// This member and the three after it answer with a new response whose ErrorInfo comes from
    /// GetNotStartedErrorInfo, as LoadServerProfile does.
    /// </summary>
    public Response<long> CreateNewTraceSession(TraceSession traceSession)
    {
        return new() { ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response<EntityCacheInfoDetailed> GetEntityCacheInfoDetailed(string databaseName, string entityName)
    {
        return new() { ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response<VirtualDbInfo> GetVirtualDatabaseInfo(string databaseName)
    {
        return new() { ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response<EntityCacheInfo[]> GetEntityCacheInfos(string databaseName)
    {
        return new() { ErrorInfo = GetNotStartedErrorInfo() };
    }

    public Response WriteTrace(TraceItem traceItem)
    {
        return GetResponse();
    }

    /// <summary>
    /// The user and role members from here to DeleteRole all answer through GetResponse and change
    /// nothing.
    /// </summary>
    public Response<User[]> GetAllUsers()
    {
        return GetResponse<User[]>();
    }

    public Response DeleteVirtualDataModelInfo(string name, UserInfo userInfo)
    {
        return GetResponse();
    }

    public Response<User[]> LoadUsers(UserQueryFilter filter)
    {
        return GetResponse<User[]>();
    }

    public Response<User> LoadUser(long id)
    {
        return GetResponse<User>();
    }

    public Response<long> SaveUser(User user, UserInfo userInfo)
    {
        return GetResponse<long>();
    }

    public Response DeleteUser(long id, UserInfo userInfo)
    {
        return GetResponse();
    }

    public Response<Role[]> LoadRoles()
    {
        return GetResponse<Role[]>();
    }

    public Response<Role> LoadRole(long id)
    {
        return GetResponse<Role>();
    }

    public Response<long> SaveRole(Role role, UserInfo userInfo)
    {
        return GetResponse<long>();
    }

    public Response DeleteRole(long id, UserInfo userInfo)
    {
        return GetResponse();
    }

    /// <summary>
    /// From here the endpoint, swagger, certificate, repository, token and upgrade members mostly
    /// throw NotImplementedException.
    /// </summary>
    public Response<IEnumerable<DataContracts.Endpoint>> GetAllEndpointsForDeployment(string deployment)
    {
        throw new NotImplementedException();
    }

    public Response<DataContracts.Endpoint> GetEndpoint(DataContracts.EndpointsLoadDetails endpoint)
    {
        throw new NotImplementedException();
    }

    public Response<string> LoadDeploymentConfigsDisplayObj(long id, string type)
    {
        throw new NotImplementedException();
    }

    public Response<string> GenerateSwaggerDefinition(long deploymentID)
    {
        throw new NotImplementedException();
    }

    public Response<DataContracts.ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnLast,
        string userName = null)
    {
        throw new NotImplementedException();
    }

    public Response RemoveAllDeployments()
    {
        throw new NotImplementedException();
    }

    public Response<DataContracts.Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths)
    {
        throw new NotImplementedException();
    }

    public Response SaveClientCertificate(ClientCertificate clientCertificate)
    {
        throw new NotImplementedException();
    }

    public Response SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2)
    {
        throw new NotImplementedException();
    }

    public Response<ClientCertificateList> GetCertificates()
    {
        throw new NotImplementedException();
    }

    public Response<AS2CertificateList> GetAS2Certificates()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The repository configuration check throws, so no configuration state can be read through
    /// this component.
    /// </summary>
    public Response<(bool, ErrorInfo)> IsRepositoryConfigured()
    {
        throw new NotImplementedException();
    }

    public Response RemoveCertificate(CertificateDTO certificateDTO)
    {
        throw new NotImplementedException();
    }

    public Response ClearEtagsCache()
    {
        throw new NotImplementedException();
    }

    public Response<bool> GenerateNewCertificate(CertificateDetails CertificateDetails)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The long overload throws just like the string overload of GetAllEndpointsForDeployment.
    /// </summary>
    public Response<IEnumerable<DataContracts.Endpoint>> GetAllEndpointsForDeployment(long deploymentId)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// This overload without a user answers the same way as the DeleteVirtualDataModelInfo overload
    /// that takes userInfo.
    /// </summary>
    public Response DeleteVirtualDataModelInfo(string name)
    {
        return GetResponse();
    }

    public Response<bool> IsUpgradedRepository(DatabaseInfo dbInfo)
    {
        throw new NotImplementedException();
    }

    public Response<List<LegacyServerProfile>> GetLegacyServerProfiles(DatabaseInfo dbInfo)
    {
        throw new NotImplementedException();
    }

    public Response UpgradeServerProfile(ServerProfileUpgradeRequest request)
    {
        throw new NotImplementedException();
    }

    public Response<string> GenerateSwaggerDefinitionForAPIProduct(long id, string resource)
    {
        throw new NotImplementedException();
    }

    public Response<bool> GenerateTestFlowFromDeployment(string deploymentName, string destinationFolder,
        UserInfo userInfo)
    {
        throw new NotImplementedException();
    }

    public Response<AccessToken[]> GetAccessTokens(string id)
    {
        throw new NotImplementedException();
    }

    public Response<long> SaveAccessToken(AccessToken accessToken)
    {
        throw new NotImplementedException();
    }

    public Response DeleteAccessToken(long id)
    {
        throw new NotImplementedException();
    }

    public Response<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Unlike LoadNonAPIDeploymentsAsync just above, this member answers through GetResponse
    /// instead of throwing.
    /// </summary>
    public Response<IReadOnlyList<DeploymentFileDetails>> LoadStartItemsInDeployments(FileType[] fileTypes)
    {
        return GetResponse<IReadOnlyList<DeploymentFileDetails>>();
    }

    public Response<int> GetCountOfTablesInDb(DatabaseInfo dbInfo)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// General configurations are neither read nor written here. Both members answer through
    /// GetResponse without reaching GeneralConfigurationsHelper.
    /// </summary>
    public Response<GeneralConfigurations> LoadGeneralConfigurations() => GetResponse<GeneralConfigurations>();

    public Response SaveGeneralConfigurations(
        GeneralConfigurations properties,
        UserInfo userInfo
    ) => GetResponse();
}
