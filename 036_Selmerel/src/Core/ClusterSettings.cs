/*
 * Holds the cluster-wide settings that are persisted as rows of the ClusterSettings table. Nested
 * setup objects such as mail, authentication, path mappings and directories are written as XML
 * columns. Runtime-only status and tuning values are marked so the store skips them, and some are
 * also left out of JSON. GetPermission decides a user's rights from AllowAllUsers and the
 * ServerUsers list. PathToClient and PathToServer translate paths through ServerPathMappings. The
 * smaller option classes and the extension method below are plain values and checks used alongside
 * these settings.
 */
using Selmerel.DataContracts.Server;
using Newtonsoft.Json;
using System.Xml.Linq;
using System.Xml.Serialization;
using static Selmerel.Core.XmlConverter;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "ClusterSettings")]
    public class ClusterSettings : IHasFilePaths, INamed
    {
        public ClusterSettings() { }

        /// <summary>
        /// The store assigns Id on insert, so a new instance keeps 0 until it has been saved.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// WindowsAuthAddress is a plain string but is flagged as an XML column, so the persistence
        /// layer writes it the same way as the nested setup objects.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public string WindowsAuthAddress { get; set; } = null!;

        public string PythonServerIpAddress { get; set; } = null!;

        public string PythonServerPort { get; set; } = null!;

        public string Version { get; set; } = null!;

        public bool IsInstrumentationOn { get; set; } = false;

        public bool PauseAllServers { get; set; } = false;

        /// <summary>
        /// PauseServersFrom and PauseServersTo are nullable, so either end of the pause window can
        /// be left unset.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTime? PauseServersFrom { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.DateTime)]
        public DateTime? PauseServersTo { get; set; }

        public string LineageFilePath { get; set; } = string.Empty;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }

        /// <summary>
        /// ClusterStatus and ClusterStatusMessage describe the live state of the cluster. They are
        /// neither stored in the table nor written to JSON.
        /// </summary>
        [PersistableColumnIgnore, JsonIgnore]
        public ClusterStatus ClusterStatus { get; set; }

        [PersistableColumnIgnore, JsonIgnore]
        public string ClusterStatusMessage { get; set; }

        [Obsolete("Remove this and use pythonNetEnvironments instead") ]
        [PersistableColumnIgnore]
        public string RequirementsText { get; set; }

        public string DataGovernanceUrl { get; set; } = null!;

        /// <summary>
        /// PerformanceTuningOptions is not stored as a column here. It starts as a new instance, so
        /// callers can read its nested options without a null check.
        /// </summary>
        [PersistableColumnIgnore]
        public PerformanceTuningOptions PerformanceTuningOptions { get; set; } = new PerformanceTuningOptions();

        /// <summary>
        /// Returns the staging directory and then the deployment directory, for code that works
        /// through IHasFilePaths.
        /// </summary>
        public IEnumerable<FilePath> FilePaths => [StagingDirectory, DeploymentDirectory];

        /// <summary>
        /// Both path translations delegate to ServerPathMappings. They rely on that list being set,
        /// which the initializer does with an empty list.
        /// </summary>
        public string PathToClient(string serverFilePath) => ServerPathMappings.ToClient(serverFilePath);

        public string PathToServer(string clientFilePath) => ServerPathMappings.ToServer(clientFilePath);

        public bool SendErrorInfoToSelmerel { get; set; } = true;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ServerRuntimeAdvanceConfig ServerRuntimeAdvanceConfig { get; set; } = new ServerRuntimeAdvanceConfig();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ServerPathMappingList ServerPathMappings { get; set; } = new ServerPathMappingList();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public MailSetup MailSetup { get; set; } = new MailSetup();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public AS2Setup AS2Setup { get; set; } = new AS2Setup();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public OAuth2Authentication OAuth2Authentication { get; set; } = new OAuth2Authentication();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public AuthenticationSetup AuthenticationSetup { get; set; } = new AuthenticationSetup();

        public int PurgeJobInfoAfter { get; set; } = 7; // Default 7 days

        public int PurgeEventInfoAfter { get; set; } = 7; // Default 7 days

        /// <summary>
        /// Defaults to 60, against 7 for the two purge settings above.
        /// </summary>
        public int PurgeRestRequestInfoAfter { get; set; } = 60;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public FilePath StagingDirectory { get; set; } = new FilePath();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public FilePath DeploymentDirectory { get; set; } = new FilePath();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ServerStatusNotificationSetup ServerStatusNotification { get; set; } =
            new ServerStatusNotificationSetup();

        public bool AllowAllUsers { get; set; } = true;

        /// <summary>
        /// ServerKeys is stored in the database as XML but is left out of JSON output.
        /// </summary>
        [JsonIgnore]
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public List<XElement> ServerKeys { get; set; } = [];

        public string EndPointBaseUrl { get; set; } = string.Empty;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ServerUserList ServerUsers { get; set; } = new ServerUserList();

        [Obsolete ("Use GeneralConfigurations.PythonNetEnvironments instead")]
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public PythonNetEnvironmentList PythonNetEnvironments { get; set; } = new PythonNetEnvironmentList();

        public bool ClientAndServersShareTheSameFileSystem { get; set; } = true;

        /// <summary>
        /// The default is computed when each instance is built: false in a cloud deployment, true
        /// otherwise.
        /// </summary>
        public bool AllowLocalFiles { get; set; } = !JaldaLinContext.IsCloudDeployment;

        /// <summary>
        /// If AllowAllUsers is true, or ServerUsers is empty, the caller gets the shared
        /// all-permissions object. Otherwise the answer comes from ServerUsers.GetUserPermission.
        /// For example, AllowAllUsers false with an empty list still grants every permission, while
        /// the same flag with two listed users looks the caller up.
        /// </summary>
        public ServerPermission GetPermission(UserInfo userInfo) 
        {
            return AllowAllUsers || ServerUsers.Count == 0 
                ? _AllPermissionUser
                : ServerUsers.GetUserPermission(userInfo);
        }

        /// <summary>
        /// One static instance is shared by every caller that receives full permissions.
        /// </summary>
        private readonly static ServerPermission _AllPermissionUser
            = new ServerPermission(ServerPermission.DefaultPermissionType.AllPermissions);
    }

    /// <summary>
    /// Groups pipeline caching and sorting options. Both start as new instances with the defaults
    /// below.
    /// </summary>
    [Serializable]
    public class PerformanceTuningOptions
    {
        public PipelineCachingOptions PipelineCachingOptions { get; set; } = new PipelineCachingOptions();

        public SortingOptions SortingOptions { get; set; } = new SortingOptions();
    }

    [Serializable]
    public class SortingOptions
    {
        public bool EnableInMemorySorting { get; set; } = true;

        /// <summary>
        /// In-memory sorting is on by default, with a limit of 100000.
        /// </summary>
        public int MaxInMemorySortCount { get; set; } = 100000;
    }

    [Serializable]
    public class PipelineCachingOptions
    {
        public bool EnablePipelineCaching { get; set; } = true;

        public int MaxCachedPipelines { get; set; } = 100;

        /// <summary>
        /// Cached pipelines expire after five minutes by default, and at most 100 are kept.
        /// </summary>
        public TimeSpan CacheExpiration { get; set; } = TimeSpan.FromMinutes(5);
    }

    /// <summary>
    /// None of these properties has an initializer, so a new instance has every flag false, every
    /// time span zero and JobInfoTableMaxCount 0.
    /// </summary>
    [Serializable]
    public class RepositoryPurgeOptions
    {
        public bool PurgeOnlyDuringSpecifiedTimeWindow { get; set; }

        public DateTime PurgeTimeWindowStartTime { get; set; }

        public DateTime PurgeTimeWindowEndTime { get; set; }

        public PurgeLogRetentionType RetentionType { get; set; }

        public TimeSpan PurgeFrequency { get; set; }

        public int JobInfoTableMaxCount { get; set; }

        public TimeSpan PurgeLogRetentionDuration { get; set; }

        public bool AlwaysPurgeOnServerRestart { get; set; }
    }

    public static class ClusterSettingExtension 
    {
        /// <summary>
        /// Returns true only when DeploymentDirectory has a non-empty UNC path. StagingDirectory is
        /// not checked.
        /// </summary>
        public static bool IsClusterDirectorySet(this ClusterSettings setting)
        {
            return !string.IsNullOrEmpty(setting.DeploymentDirectory.UncPath);
        }
    }
}
