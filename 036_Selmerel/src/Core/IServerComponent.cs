using System.Collections.Generic;
using System.Net;
using Selmerel.Core;
using Selmerel.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Selmerel.Core
{
	/// <summary>
	/// Interface for server component.
	/// </summary>
	public interface IServerComponent : IProcessor
	{
		/// <summary>
		/// Gets the status for a server component.
		/// </summary>
		ServerComponentStatus Status { get; }

        /// <summary>
        /// Gets whether it is ok to shutdown.
        /// </summary>
        bool OkToShutdown { get; }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        ErrorInfo ErrorInfo { get; }
        
        /// <summary>
        /// Gets if the component needs repository for running or not
        /// </summary>
        bool NeedsRepository { get; }
        
		/// <summary>
		/// Gets the status info for a server component.
		/// </summary>
		/// <returns>Server component status info.</returns>
		ServerComponentStatusInfo GetStatusInfo();

		/// <summary>
		/// Notify server component an shutdown of the server has been requested.  
		/// </summary>
		void SafeShutdownRequested();

		/// <summary>
		/// Method that notifies the server component periodically via a "pulse".
		/// </summary>
		/// <param name="pulseCount">Number of pulses.</param>
		void Pulse(int pulseCount);
		
		/// <summary>
		/// Method that stops the server component.
		/// </summary>
		void Stop();
		
		/// <summary>
		/// Method that pauses the server component.
		/// </summary>
		void Pause();
		
		/// <summary>
		/// Method that resumes the paused server component.
		/// </summary>
		void Resume();
	}
	
	/// <summary>
	/// Server component that also supports configuration screens. Most members return Response
	/// wrappers so that failures travel back as data rather than as exceptions. Methods that change
	/// settings take a UserInfo so the change can be checked and attributed to a user.
	/// </summary>
	public interface IServerComponentConfigUiSupport : IServerComponent
	{
		/// <summary>
        /// Returns a value indicating whether the repository is configured or not? Currently, this API is used to
        /// determine if the initial configuration wizard is shown to user or not.
        /// </summary>
        /// <returns>true if repository is configured; false otherwise.</returns>
        Response<(bool, ErrorInfo)>  IsRepositoryConfigured();

        /// <summary>
        /// Loads server profile
        /// </summary>
        /// <param name="name">Profile name</param>
        /// <returns>Server profile</returns>
        Response<ServerProfile> LoadServerProfile(string name);

        /// <summary>
        /// Saves server profile
        /// </summary>
        /// <param name="profile">Profile to save</param>
        /// <returns></returns>
        Response SaveServerProfile(ServerProfile profile, UserInfo userInfo);

        /// <summary>
        /// Delete server profile
        /// </summary>
        /// <param name="name">Name of profile to delete</param>
        /// <returns></returns>
        Response DeleteServerProfile(string name, UserInfo userInfo);

        /// <summary>
        /// Get server profiles
        /// </summary>
        /// <returns>Server profiles</returns>
        Response<ServerProfile[]> GetServerProfiles();
        
        /// <summary>
        /// Loads cluster settings.
        /// </summary>
        /// <returns>Cluster settings.</returns>
        Response<ClusterSettings> LoadClusterSettings();
        
        
       
        /// <summary>
        /// Saves cluster settings in the same way as SaveClusterSettings, but without raising
        /// change events. This suits internal writes where a change notification would trigger
        /// processing again.
        /// </summary>
        Response SaveClusterSettingsEventLess(ClusterSettings properties, UserInfo userInfo);
       
        /// <summary>
        /// Saves cluster settings.
        /// </summary>
        /// <param name="properties">Cluster settings to save.</param>
        /// <returns></returns>
        Response SaveClusterSettings(ClusterSettings properties, UserInfo userInfo);
        
        /// <summary>
        /// Loads general configurations
        /// </summary>
        ///<returns></returns>
        Response<GeneralConfigurations> LoadGeneralConfigurations();
        
        /// <summary>
        /// Saves general configurations
        /// </summary>
        /// <param name="properties">General configurations</param>
        /// <param name="userInfo">User Information</param>
        Response SaveGeneralConfigurations(GeneralConfigurations properties, UserInfo userInfo);
        
        /// <summary>
        /// Loads server databaseInfo
        /// </summary>
        Response<DatabaseInfo> LoadServerDatabaseInfo(string filePath);
        
        /// <summary>
        /// Saves server databaseInfo
        /// </summary>
        Response SaveServerDatabaseInfo(string filePath, DatabaseInfo serverDatabaseInfo);

        /// <summary>
        /// Gets ServerConnectProperties general for server
        /// </summary>
        /// <returns>Server connection properties for general component.</returns>
        Response<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneral();

        /// <summary>
        /// Sets connect properties general for server and returns the updated port(s).
        /// </summary>
        /// <param name="properties">Connection properties for general component.</param>
        /// <returns>Server connection properties for general component.</returns>
        Response<ServerConnectPropertiesGeneral> SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties);


        /// <summary>
        /// Gets ServerConnectProperties for server. This API is used by client to get server connection properties.
        /// </summary>
        /// <returns>Server connection properties.</returns>
        Response<ServerConnectProperties> LoadServerConnectProperties();

        /// <summary>
        /// Sets the server connection properties. This API is used by client to set server connection properties after user is authenticated.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="properties">Connection properties.</param>
        /// <returns>Server connection properties.</returns>
        Response<ServerConnectProperties> SaveServerConnectProperties(string filePath, ServerConnectProperties properties);

        /// <summary>
        /// Loads deployment
        /// </summary>
        /// <param name="name">Deployment name</param>
        /// <returns></returns>
        Response<Deployment> LoadDeployment(string name);
            
        /// <summary>
        /// Loads a deployment and populates all its collections with data from the database using the specified prefix as filter criteria for 
        /// docs such as SourceFile, Destination etc
        /// </summary>
        /// <param name="prefix">The filter used as search criteria to load docs belonging to deployments</param>
        /// <returns>A <see cref="Deployment"/></returns>
        Response<Deployment> LoadDeploymentByPrefix(string prefix);

        /// <summary>
        /// Saves deployment
        /// </summary>
        /// <param name="deployment">Deployment</param>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        Response<long> SaveDeployment(Deployment deployment, UserInfo userInfo);

        /// <summary>
        /// Delete a deployment.
        /// </summary>
        /// <param name="deployment">Deployment to delete.</param>
        /// <returns></returns>
        Response DeleteDeployment(Deployment deployment);

        /// <summary>
        /// Save deployment and generate test flow
        /// </summary>
        /// <param name="deploymentName"></param>
        /// <param name="destinationFolder"></param>
        /// <param name="userInfo"></param>
        /// <returns>Response</returns>
        Response<bool> GenerateTestFlowFromDeployment(string deploymentName, string destinationFolder, UserInfo userInfo);

        /// <summary>
        /// load all deployment
        /// </summary>
        /// <returns></returns>
        Response<Deployment[]> LoadDeployments();
            
        /// <summary>
        /// Lists the endpoints of the deployment with this name.
        /// </summary>
        Response<IEnumerable<Selmerel.DataContracts.Endpoint>> GetAllEndpointsForDeployment(string deployment);
        
        /// <summary>
        /// Lists the endpoints of the deployment with this id. This is the same lookup as the
        /// name-based overload.
        /// </summary>
        Response<IEnumerable<Selmerel.DataContracts.Endpoint>> GetAllEndpointsForDeployment(long deploymentId);
        
        /// <summary>
        /// Loads one endpoint as described by the given load details.
        /// </summary>
        Response<Selmerel.DataContracts.Endpoint> GetEndpoint(Selmerel.DataContracts.EndpointsLoadDetails endpoint);

        /// <summary>
        /// Loads start item for the deployment as key value pair
        /// </summary>
        /// <param name="deploymentId"> Id of the deployment </param>
        /// <param name="fileTypes"> File types required only in case of Productions</param>
        /// <returns></returns>
        Response<Dictionary<string, string>> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes);

        /// <summary>
        /// Gets Virtual Data Model
        /// </summary>
        /// <param name="name">Virtual data model name</param>
        /// <returns></returns>
        Response<VirtualDataModelInfo> LoadVirtualDataModelInfo(string name);

        /// <summary>
        /// Saves Virtual data model
        /// </summary>
        /// <param name="model">Virtual data model info</param>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        Response<long> SaveVirtualDataModelInfo(VirtualDataModelInfo model, UserInfo userInfo);

        /// <summary>
        /// Loads virtual data models
        /// </summary>
        /// <returns></returns>
        Response<VirtualDataModelInfo[]> LoadVirtualDataModelInfos(UserInfo userInfo);

        /// <summary>
        /// Deletes virtual data model
        /// </summary>
        /// <param name="modelName">Virtual data model information</param>
        /// <param name="userInfo">User info for security purpose</param>
        Response DeleteVirtualDataModelInfo(string modelName, UserInfo userInfo);
        
        /// <summary>
        /// Gets the detailed information about an entity that is in cache (if its catching is enabled).
        /// </summary>
        /// <param name="databaseName">Database name of the entity.</param>
        /// <param name="entityName">Name of the entity for which information is required.</param>
        /// <returns>All cached entity information about the specified entity.</returns>
        Response<EntityCacheInfoDetailed> GetEntityCacheInfoDetailed(string databaseName, string entityName);

        /// <summary>
        /// Gets information of a virtual database.
        /// </summary>
        /// <param name="databaseName">Name of the virtual database.</param>
        /// <returns>Information about how entities of a virtual database are being cached.</returns>
        Response<VirtualDbInfo> GetVirtualDatabaseInfo(string databaseName);

        /// <summary>
        /// Gets information about all entities that are in cache (if its catching is enabled).
        /// </summary>
        /// <param name="databaseName">Database name of the entity.</param>
        /// <returns>Information about all entities that are in cache.</returns>
        Response<EntityCacheInfo[]> GetEntityCacheInfos(string databaseName);

        /// <summary>
        /// Sends a batch of events to the server. The return value reports whether the write
        /// succeeded. The parameter is a list even though its name is singular.
        /// </summary>
        bool WriteEventToServer(List<BaseEvent> @event);

        /// <summary>
        /// Opens a trace session and returns its id. Later TraceItem writes refer to that id.
        /// </summary>
        Response<long> CreateNewTraceSession(TraceSession traceSession);
        /// <summary>
        /// Writes one trace entry into a session opened earlier.
        /// </summary>
        Response WriteTrace(TraceItem traceItem);

        /// <summary>
        /// Returns every user with no filter applied. LoadUsers narrows the result with a
        /// UserQueryFilter.
        /// </summary>
        Response<User[]> GetAllUsers();

        /// <summary>
        /// Returns the users that match the filter.
        /// </summary>
        Response<User[]> LoadUsers(UserQueryFilter filter);

        /// <summary>
        /// Loads one user by id.
        /// </summary>
        Response<User> LoadUser(long id);

        /// <summary>
        /// Saves a user and returns the stored id. The UserInfo identifies who made the change.
        /// </summary>
        Response<long> SaveUser(User user, UserInfo userInfo);

        /// <summary>
        /// Deletes a user by id on behalf of the given UserInfo.
        /// </summary>
        Response DeleteUser(long id, UserInfo userInfo);

        /// <summary>
        /// Returns all roles.
        /// </summary>
        Response<Role[]> LoadRoles();

        /// <summary>
        /// Loads one role by id.
        /// </summary>
        Response<Role> LoadRole(long id);

        /// <summary>
        /// Saves a role and returns the stored id.
        /// </summary>
        Response<long> SaveRole(Role role, UserInfo userInfo);

        /// <summary>
        /// Deletes a role by id on behalf of the given UserInfo.
        /// </summary>
        Response DeleteRole(long id, UserInfo userInfo);

        /// <summary>
        /// Builds the Swagger definition of a deployment and returns it as a string.
        /// </summary>
        Response<string> GenerateSwaggerDefinition(long deploymentID);

        /// <summary>
        /// Builds the Swagger definition of an API product, limited to the named resource.
        /// </summary>
        Response<string> GenerateSwaggerDefinitionForAPIProduct(long id, string resource);

        /// <summary>
        /// Loads the deployables tree for the server browser. When userName is null, no user is
        /// given for this call.
        /// </summary>
        Response<Selmerel.DataContracts.ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnLast, string userName = null);

        /// <summary>
        /// Removes every deployment in a single call.
        /// </summary>
        Response RemoveAllDeployments();

        /// <summary>
        /// Load active endpoints for the test flow generation.
        /// </summary>
        /// <param name="artifactPaths">List of artifact paths</param>
        /// <returns></returns>
        Response<Selmerel.DataContracts.Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths);
        
        /// <summary>
        /// Save the SSL Certificate.
        /// </summary>
        /// <param name="clientCertificate"></param>
        /// <returns></returns>
        Response SaveClientCertificate(ClientCertificate clientCertificate);

        /// <summary>
        /// Save the Partner Certificate.
        /// </summary>
        /// <param name="clientCertificate"></param>
        /// <returns></returns>
        Response SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2);
        
        /// <summary>
        /// Gets Certificates.
        /// </summary>
        /// <returns></returns>
        Response<ClientCertificateList> GetCertificates();

        /// <summary>
        /// Gets AS2 Certificates.
        /// </summary>
        /// <returns></returns>
        Response<AS2CertificateList> GetAS2Certificates();

        /// <summary>
        /// Remove the SSL Certificate.
        /// </summary>
        /// <param name="certificateDTO"></param>
        /// <returns></returns>
        Response RemoveCertificate(CertificateDTO certificateDTO);

        /// <summary>
        /// Clears the cache of all eTags from server.
        /// </summary>
        /// <returns> HttpStatusCode.OK if cache is cleared, else the server will throw the exception </returns>
        Response ClearEtagsCache();

        /// <summary>
        /// Generates new certificate
        /// </summary>
        /// <param name="CertificateDetails"></param>
        /// <returns></returns>
        Response<bool> GenerateNewCertificate(CertificateDetails CertificateDetails);


        /// <summary>
        /// Returns if repository has the required columns for Legacy Refactoring enhancemenet  
        /// </summary>
        /// <param name="dbInfo"></param>
        /// <returns></returns>
        Response<bool> IsUpgradedRepository(DatabaseInfo dbInfo);

        /// <summary>
        /// Load all the server profiles from the database
        /// </summary>
        /// <param name="dbInfo">The DatabaseInfo object to lookup</param>
        /// <returns>A list of Legacy Server profiles.</returns>
        Response<List<LegacyServerProfile>> GetLegacyServerProfiles(DatabaseInfo dbInfo);

        /// <summary>
        /// Validates if a database has table called "app_items"
        /// </summary>
        /// <param name="dbInfo">The object to lookup</param>
        /// <returns>The check result, true if the repository contains the table</returns>
        Response<int> GetCountOfTablesInDb(DatabaseInfo dbInfo);

        /// <summary>
        /// Updates a single server profile to the new format.
        /// </summary>
        /// <param name="request">The request for a single server profile upgrade</param>
        /// <returns></returns>
        Response UpgradeServerProfile(ServerProfileUpgradeRequest request);

        /// <summary>
        /// GetAccessTokens
        /// </summary>
        /// <param name="id">deploymentId</param>
        /// <returns></returns>
        Response<AccessToken[]> GetAccessTokens(string id);
		
		/// <summary>
		/// SaveAccessToken
		/// </summary>
		/// <param name="accessToken"></param>
		/// <returns></returns>
		Response<long> SaveAccessToken(AccessToken accessToken);

		/// <summary>
		/// DeleteAccessToken
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		Response DeleteAccessToken(long id);

		/// <summary>
		/// LoadNonAPIDeployments
		/// </summary>
		/// <returns></returns>
		Response<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync();

        /// <summary>
        /// Loads startpoint items for the deployments with their corresponding type, deemed as filetype
        /// </summary>
        /// <param name="fileTypes">Filters on the list to specific filetype</param>
        /// <returns></returns>
        Response<IReadOnlyList<DeploymentFileDetails>> LoadStartItemsInDeployments(FileType[] fileTypes);
    }
}
