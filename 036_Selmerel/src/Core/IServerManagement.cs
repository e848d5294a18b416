using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    /// <summary>
    /// Interface for server management.
    /// </summary>
    public interface IServerManagement
    {
        /// <summary>
        /// Load server profile.
        /// </summary>
        /// <param name="name">Name of the profile to load.</param>
        /// <returns>Server profile.</returns>
        ServerProfile LoadServerProfile(string name);

        /// <summary>
        /// Save server profile.
        /// </summary>
        /// <param name="profile">Server profile to save.</param>
        void SaveServerProfile(ServerProfile profile);

        /// <summary>
        /// Delete server profile.
        /// </summary>
        /// <param name="name">Name of profile to delete.</param>
        void DeleteServerProfile(string name);

        /// <summary>
        /// Get all server profiles.
        /// </summary>
        /// <returns>Server profiles.</returns>
        ServerProfile[] GetServerProfiles();

        /// <summary>
        /// Load cluster settings.
        /// </summary>
        /// <returns>Cluster settings.</returns>
        ClusterSettings LoadClusterSettings();

        /// <summary>
        /// Save cluster settings.
        /// </summary>
        /// <param name="settings">Cluster settings to save.</param>
        void SaveClusterSettings(ClusterSettings settings);

        /// <summary>
        /// Loads general configurations
        /// </summary>
        /// <returns>Configurations</returns>
        GeneralConfigurations LoadGeneralConfigurations();

        /// <summary>
        /// Saves general configurations
        /// </summary>
        /// <param name="settings">Configurations to save</param>
        void SaveGeneralConfigurations(GeneralConfigurations settings);

        /// <summary>
        /// Load deployment
        /// </summary>
        /// <param name="name">Deployment name</param>
        /// <returns></returns>
        Deployment LoadDeployment(string name);
        
        /// <summary>
        /// Load Deployment from derver by Prefix
        /// </summary>
        /// <param name="prefix">A Prefix which is to be used as a filter for loading deployments</param>
        /// <returns>A <see cref="Deployment"/> object containing all its collections</returns>
        Deployment LoadDeploymentByPrefix(string prefix);

        /// <summary>
        /// Loads start item for the deployment as key value pair
        /// </summary>
        /// <param name="deploymentId"> Id of the deployment </param>
        /// <param name="fileTypes"> File types required only in case of Productions</param>
        /// <returns></returns>
        Dictionary<string, string> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes);

        /// <summary>
        /// Load all deployment
        /// </summary>
        /// <returns></returns>
        Deployment[] LoadDeployments();

        /// <summary>
        /// Save deployment
        /// </summary>
        /// <param name="deployment">Deployment</param>
        /// <returns></returns>
        void SaveDeployment(Deployment deployment);

        /// <summary>
        /// Save deployment and generate test flow
        /// </summary>
        /// <param name="deployment"></param>
        /// <returns></returns>
        TestflowGenerationResponse SaveDeploymentAndGenerateTestflow(Deployment deployment);

        /// <summary>
        /// Get Virtual Data Model
        /// </summary>
        /// <param name="name">Virtual data model name</param>
        /// <returns></returns>
        VirtualDataModelInfo LoadVirtualDataModelInfo(string name);

        /// <summary>
        /// Loads Virtual data models
        /// </summary>
        /// <returns></returns>
        VirtualDataModelInfo[] LoadVirtualDataModelInfos();

        /// <summary>
        /// Save Virtual Data Model
        /// </summary>
        /// <param name="virtualDataModelInfo">Virtual data model info</param>
        /// <returns></returns>
        void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo);

        /// <summary>
        /// Deletes virtual data model
        /// </summary>
        /// <param name="virtualDataModelInfo">Virtual data model information</param>
        void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo);

        /// <summary>
        /// Opens a trace session and returns its id, which WriteTrace entries refer to.
        /// </summary>
        long CreateNewTraceSession(TraceSession traceSession);
        /// <summary>
        /// Writes one trace entry into an open session.
        /// </summary>
        void WriteTrace(TraceItem traceItem);

        /// <summary>
        /// Gets the detailed information about an entity that is in cache (if its catching is enabled).
        /// </summary>
        /// <param name="databaseName">Database name of the entity.</param>
        /// <param name="entityName">Name of the entity for which information is required.</param>
        /// <returns>All cached entity information about the specified entity.</returns>
        EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName);

        /// <summary>
        /// Gets information about all entities that are in cache (if its catching is enabled).
        /// </summary>
        /// <param name="databaseName">Database name of the entity.</param>
        /// <returns>Information about all entities that are in cache.</returns>
        EntityCacheInfo[] GetCacheInfos(string databaseName);

        /// <summary>
        /// Gets information of a virtual database.
        /// </summary>
        /// <param name="databaseName">Name of the virtual database.</param>
        /// <returns>Information about how entities of a virtual database are being cached.</returns>
        VirtualDbInfo GetVirtualDatabaseInfo(string databaseName);
        
        /// <summary>
        /// Returns every user with no filter applied.
        /// </summary>
        User[] GetAllUsers();

        /// <summary>
        /// Deletes a virtual data model by name. This overload differs from the one that takes a
        /// VirtualDataModelInfo.
        /// </summary>
        void DeleteVirtualDataModelInfo(string name);

        /// <summary>
        /// Returns the users that match the filter.
        /// </summary>
        User[] LoadUsers(UserQueryFilter filter);

        /// <summary>
        /// Loads one user by id.
        /// </summary>
        User LoadUser(long id);

        /// <summary>
        /// Saves a user.
        /// </summary>
        void SaveUser(User user);

        /// <summary>
        /// Returns the client users that hold the named role.
        /// </summary>
        IEnumerable<User> GetClientUsers(string roleName);

        /// <summary>
        /// Looks up a client user by email address.
        /// </summary>
        User GetClientUser(string emailAddress);

        /// <summary>
        /// Returns the permissions of every client role.
        /// </summary>
        List<ClientRolesPermission> GetAllClientRolesPermissions();

        /// <summary>
        /// Deletes a permission request by id.
        /// </summary>
        public void DeleteRequestPermission(long Id);

        /// <summary>
        /// Sends an invitation email to a user. The return value reports whether it succeeded.
        /// </summary>
        bool InviteUserThroughEmail(EmailModel emailModel);

        /// <summary>
        /// Deactivates the license. The return value reports whether it succeeded.
        /// </summary>
        bool DeactivateLicense();

        /// <summary>
        /// Activates a license with the given key model. The result reports whether it succeeded.
        /// </summary>
        Task<bool> ActivateLicenseAsync(LicenseKeyActivateModel model);
        
        /// <summary>
        /// Marks a user as active.
        /// </summary>
        void ActivateUser(User user);
        
        /// <summary>
        /// Marks a user as inactive without deleting them.
        /// </summary>
        void DeactivateUser(User user);
        
        /// <summary>
        /// Deletes a user by id.
        /// </summary>
        void DeleteUser(long id);
        
        /// <summary>
        /// Updates an existing client user.
        /// </summary>
        void UpdateClientUser(User user);

        /// <summary>
        /// Returns all roles.
        /// </summary>
        Role[] LoadRoles();

        /// <summary>
        /// Loads a role by id.
        /// </summary>
        Role LoadRole(long id);

        /// <summary>
        /// Saves a role.
        /// </summary>
        void SaveRole(Role role);

        /// <summary>
        /// Deletes a role by id.
        /// </summary>
        void DeleteRole(long id);
        
        /// <summary>
        /// Deletes an API product by id.
        /// </summary>
        void DeleteAPIProduct(long id);
        
        /// <summary>
        /// Returns the securable resources of the given type.
        /// </summary>
        SecurableResource[] GetResources(SecurableResourceType resourceType);

        (string, bool, string)[] GetAllPermittedCommands();

        /// <summary>
        /// Starts an ATL reader for the query and returns its id. Pass that id to FetchNextAtl and
        /// GetReaderMetadata.
        /// </summary>
        Guid ExecuteAtlReader(IAtlContext query);
        
        /// <summary>
        /// Fetches up to count further objects from the reader with this id.
        /// </summary>
        Selmerel.Transfer.AtlServerDataObject[] FetchNextAtl(Guid id, int count);

        /// <summary>
        /// Returns metadata about the reader with this id.
        /// </summary>
        Selmerel.Transfer.AtlReaderMetadata GetReaderMetadata(Guid reader);

        /// <summary>
        /// Deploys the graphs for the API dashboard.
        /// </summary>
        void DeployApiDashboardGraphs();

        /// <summary>
        /// Reloads the server configuration.
        /// </summary>
        void ReloadServerConfigurations();

        /// <summary>
        /// Load deployment versions.
        /// </summary>
       IEnumerable<string> LoadDeploymentVersions(string namespaceName);
       /// <summary>
       /// Save deployment version
       /// </summary>
       /// <param name="deploymentVersion"></param>
        void SaveDeploymentVersion(DeploymentVersion[] deploymentVersion);
        /// <summary>
        /// Load all catalog versions.
        /// </summary>
        IEnumerable<DeploymentVersion>LoadAllCatalogVersions();
    }
}
