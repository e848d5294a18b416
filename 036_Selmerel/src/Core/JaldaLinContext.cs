/*
 * Acts as the process-wide static hub for configuration, shared services and the single
 * ClientContext. Many members simply forward to Client, so their values belong to that one object.
 * Host-dependent services are resolved on each read. GetInstance returns the client's embedded
 * host when IsEmbeddedServer holds, and otherwise the tenant manager's server for
 * TenantContext.TenantName. GetLicenseManager and GetDbProviderManager choose between client and
 * host by IsServer and IsEmbeddedServer. Some setters cascade, so assigning
 * IsCurrentlyRunningOnCloud or ServerConnectPropertiesGeneral also changes other state.
 */
using Selmerel.Core.Events;
using Selmerel.Core.Files;
using Selmerel.Core.Python;
using Selmerel.DataContracts;
using Selmerel.DataContracts.MassTransit;
using Selmerel.DataTransfer.Events;
using Selmerel.MultitenantLandlordService;
using MassTransit;
using MassTransit.Mediator;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using IEventManager = Selmerel.Events.IEventManager;

namespace Selmerel.Core;

public static class JaldaLinContext
{
    /// <summary>
    /// The bus starts as a MassTransitNullBus, and the mediator below as a NullMediator, so reads
    /// before real ones are assigned return objects instead of null.
    /// </summary>
    public static IBus MassTransitBus { get; set; } = new MassTransitNullBus();

	public static IMediator MassTransitMediator { get; set; } = new NullMediator();

	public static readonly AppSettingsProvider Settings = new AppSettingsProvider();

    public static bool LogAllExceptions { set; get; }
    public static readonly Comparers Comparers = new Comparers();
    public static IEventManager EventManager = new EventManager();
    
    public static string LicensedToCompany { get; set; }

    public static string Name { get; set; }

    public static readonly ApplicationConfigurationSetting ApplicationConfigurationSetting = new ApplicationConfigurationSetting();

    /// <summary>
    /// Forwards to Client.UserContext, the same store ClientContext uses for Git connection info.
    /// </summary>
    public static UserContext UserContext => Client.UserContext;

    public static ConnectionEnvironment ServerConnectionEnvironment { get; set; } = ConnectionEnvironment.Local;

    public static string ServerUrl { get; set; } = "https://localhost:9250";

    /// <summary>
    /// True only once a MultitenantConfig with TenantDbInfo has been assigned; a null config reads
    /// as false.
    /// </summary>
    public static bool IsMultiTenantDbSetup => MultitenantConfig?.TenantDbInfo != null;

    public static Selmerel.Core.Multitenancy.MultitenantConfig MultitenantConfig { get; set; }

    public static IServiceProvider ServiceProvider { get; set; }
    public static ICacheService CacheService { get; set; }

    public static ServerConnectPropertiesGeneral ServerConnectPropertiesGeneral
    {
        get { return _ServerConnectPropertiesGeneral; }
        // Besides storing the value, the setter points TempFileManager at its temp UNC path when
        // one is given. Assigning null, or properties without a non-blank path, leaves the current
        // temp directory unchanged.
        set
        {
            _ServerConnectPropertiesGeneral = value;
            if (_ServerConnectPropertiesGeneral?.TempFileDirectory != null &&
                !string.IsNullOrWhiteSpace(_ServerConnectPropertiesGeneral.TempFileDirectory.UncPath))
            {
                TempFileManager.TempDirectory = _ServerConnectPropertiesGeneral.TempFileDirectory.UncPath;
            }
        }
    }

    /// <summary>
    /// True when the client's current server reports a server name; a null anywhere along that
    /// chain gives false.
    /// </summary>
    public static bool IsServerConnected => Client.Servers?.Current?.ServerInfo?.ServerName != null;

    public static bool IsViewingData { get; set; }

    /// <summary>
    /// Builds a new proxy on every read from MultiTenantServerUri, passing 240 as the second
    /// argument.
    /// </summary>
    public static ITransferServerMultitenantProxy MultiTenantServer => Client.Servers.CreateMultiTenantServer(MultiTenantServerUri, 240);

    public static GitConnectInfo GitConnectInfo
    {
        get => Client.GitConnectInfo;
        set => Client.GitConnectInfo = value;
    }

    public static IDataViewer DataViewer => Client.DataViewer;


    public static Selmerel.Events.EventVerbosity EventVerbosity { get; set; }

    public static Selmerel.Core.Multitenancy.FilePathSubstitution FilePathSubstitution { get; set; }

    public static IProjectController ProjectController => Client.ProjectController;

    /// <summary>
    /// Assigning null installs a GitNullController, so the client's controller is never left null
    /// through this setter; the search component below follows the same rule.
    /// </summary>
    public static IGitController GitController { get => Client.GitController; set => Client.GitController = value ?? new GitNullController(); }

    public static IFTSProvider FullTextSearchComponent { get => Client.FullTextSearchComponent; set => Client.FullTextSearchComponent = value ?? new NullFullTextSearch(); }

    public static string AuthToken => UserAccess.AuthToken;

    public static bool IsUserLoggedIn => UserAccess.IsUserLoggedIn;


    public static bool RPackagesInstallRunning { get; set; } = false;


    public static bool PyPackagesInstallRunning { get; set; } = false;


    public static string Version => Common.GetVersion();

    /// <summary>
    /// Gives action-level tracing when QA, debug or instrumentation is on, and job-level tracing
    /// otherwise. Each read re-evaluates IsQaOrDebugOrInstrumentationOn, which may query cluster
    /// settings.
    /// </summary>
    public static FileTraceLevel JobTraceLevel => IsQaOrDebugOrInstrumentationOn? FileTraceLevel.Action : FileTraceLevel.Job;

    /// <summary>
    /// The name is cached after the first non-null result; a null from Common.GetProductName is
    /// asked for again on the next read. ApplicationId works the same way.
    /// </summary>
    public static string ApplicationName => _ApplicationName ?? (_ApplicationName = Common.GetProductName());

    public static string ApplicationId => _ApplicationId ?? (_ApplicationId = Common.GetProductId());

    public static MailSetup MailSetup { get; set; }
    public static ProductType ProductType { get; set; }
    public static bool IsFullClient => ProductType == ProductType.ClientFull;
    public static Product Product { get; set; }
    public static ProductServiceType ProductServiceType { get; set; }
    public static bool IsXmlDataCompressionActive { get; set; }

    /// <summary>
    /// A full client may always use local files. Other products follow the current server's cluster
    /// setting, and default to true when no server or settings are present.
    /// </summary>
    public static bool AllowLocalFiles
    {
        get
        {
            if (IsFullClient)
            {
                return true;
            }
            else
            {
                return Client.Servers?.Current?.ClusterSettings?.AllowLocalFiles ?? true;
            }
        }
    }


    public static bool UsePostgreSQL2 { get; set; }
    public static bool IsPrimaryPoller { get; set; }
    /// <summary>
    /// True only when LogAllExceptions is on and no configured exception filter matches the
    /// exception.
    /// </summary>
    private static bool LogException(Exception ex)
    {
        return LogAllExceptions && !Settings.ExceptionFilters.Any(ef => ef.IsMatch(ex));
    }

    public static bool LogException(ErrorInfo err)
    {
        // LogAllExceptions is checked before BuildException runs, so no exception object is built
        // while logging is off.
        return LogAllExceptions && LogException(err.BuildException());
    }

    public static SimpleFileContext GLobalFileContext { get; set; }

    public static IDataModelCache DataModelCache { get; set; }
    public static IAdemClientModelInfoCache AdmClientModelCache { get; set; }
    /// <summary>
    /// The ADM server of the current host (set by its virtual data model component).
    /// </summary>
    public static IAdmDbServer AdmDbServer
    {
        // The getter gives null when there is no host, whereas the setter needs Host to be
        // non-null.
        get => Host?.AdmDbServer;
        set => Host.AdmDbServer = value;
    }
    public static IDbProviderManager DbProvidersFreeToUse { get; set; }
    public static IFSProviderManager FSProviders { get; set; }
    public static IFunctionManager Functions { get; set; }

    // For starting the proper service monitor in the Cluster
    public static string ServiceName
    {
        // Cloud deployments prefer POD_NAME, then CONTAINER_NAME, and skip empty values.
        // Elsewhere, or when neither variable is set, the name is ProductType and the machine name
        // joined by an underscore: Agent on machine NODE1 gives "Agent_NODE1".
        get
        {
            // Check if the app is a cloud deployment
            if (IsCloudDeployment)
            {
                // Try to get the pod name from Kubernetes environment
                var podName = Environment.GetEnvironmentVariable("POD_NAME");
                if (!string.IsNullOrEmpty(podName))
                    return podName;

                // Fallback to container name or other identifiers if needed
                var containerName = Environment.GetEnvironmentVariable("CONTAINER_NAME");
                if (!string.IsNullOrEmpty(containerName))
                    return containerName;
            }
            // Fallback for local or non-Kubernetes environment
            return $"{ProductType}_{Environment.MachineName}";
        }
    }

    public static IPythonEnvironmentManager PythonEnvironmentManager { get; set; }

    public static bool IsServer
    {
        get
        {
            // ClientFull counts as a server here, so a full client takes the server branch of
            // GetInstrumentationFromCluster.
            switch (ProductType)
            {
                case ProductType.MonolithServer:
                case ProductType.ClientFull:
                case ProductType.ServerRestful:
                case ProductType.ServerListenerOnly:
                case ProductType.ServerWorkerOnly:
                case ProductType.Scheduler:
                case ProductType.Agent:
                case ProductType.AiServer:
                case ProductType.AiApiProxy:
                case ProductType.Landlord:
                    return true;

                default: 
                    return false;
            }
        }
    }

    public static bool IsCloudDeployment { get; set; }

    public static bool UseProxyForApis => !IsDebug;

    public static bool UseAzureAuthForTenant { get; set; }

    private static bool _isCurrentlyRunningOnCloud;

    public static bool IsCurrentlyRunningOnCloud
    {
        get
        {
            return _isCurrentlyRunningOnCloud;
        }
        // Setting true also turns on IsCloudDeployment and UseAzureAuthForTenant and turns off
        // RunMonolithServer. Setting false touches none of those; it only resets the client's
        // ConnectionEnvironment to Local.
        set
        {
            _isCurrentlyRunningOnCloud = value;
            if (value)
            {
                IsCloudDeployment = true;
                UseAzureAuthForTenant = true;
                RunMonolithServer = false;
            }
            else
            {
                Client.ConnectionEnvironment = ConnectionEnvironment.Local;
            }
        }
    }
	public static ILogger Logger { get; set; }

	public static IAdmProxyFactory AdmRemotingProxyFactory { get; set; }

    public static bool IsTestLicense { get; set; }

    public static bool TerminationRequested { get; set; }

    public static Thread MainThread { get; set; }

    public static string ServerName { get; set; }

    public static bool IsQaPackage { get; set; }

    public static IServerApis Servers { get; set; }
    public static IRtTraceWriter ApiTraceWriter { get; set; }
    /// <summary>
    /// A constant false, so UseProxyForApis is always true and IsDebug never adds to
    /// IsQaOrDebugOrInstrumentationOn.
    /// </summary>
    public static bool IsDebug => false;
    public static bool IsDotNetCore => true;
    public static bool IsLinux => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    public static bool IsMac => RuntimeInformation.IsOSPlatform(OSPlatform.OSX); 
    public static bool IsWindows => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);


    public static FilePath OracelSQLLoaderPath { get; set; }

	public static ServerConfigParameters ConfigParameters { get; set; } = new ServerConfigParameters();

	public static bool IsQaOrDebugOrInstrumentationOn
    {
        get
        {
            // The cluster setting is read first; on the client path this may also load cluster
            // settings.
            var clusterInstrumentationOn = GetInstrumentationFromCluster() == true;

            // Every read re-evaluates all four sources. The cluster lookup runs even when another
            // flag is already true, because it is computed before the OR.
            return IsQaPackage || ConfigParameters.InstrumentationOn || IsDebug || clusterInstrumentationOn;
        }
    }

	public static bool RunMonolithServer { get; set; } = true;

	public static string AppRuntimeEnvironment { get; set; } = "production";

    /// <summary>
    /// Each source is linked to MasterCancellationToken, so cancelling the master cancels every
    /// task source made here. The caller owns the returned source and disposes it.
    /// </summary>
    public static CancellationTokenSource CreateTaskTokenSource()
    {
        return CancellationTokenSource.CreateLinkedTokenSource(MasterCancellationToken.Token);
    }

    public static void LogErrorEvent(ErrorInfo errorInfo, bool isUnhandled = false)
    {
        // Does nothing until ErrorEventLgger is assigned.
        ErrorEventLgger?.Invoke(errorInfo, isUnhandled);
    }

    public static Action<ErrorInfo, bool> ErrorEventLgger;

    public static long RepositoryConnectionsSuspended;

    public static readonly UserAccess UserAccess = new UserAccess();

    /// <summary>
    /// The one ClientContext of the process; every Client forward in this class reads and writes
    /// this instance.
    /// </summary>
    public static readonly ClientContext Client = new ClientContext();


	public static readonly CancellationTokenSource MasterCancellationToken = new CancellationTokenSource();

	public static Guid InstanceId { get; } = Guid.NewGuid();

	public static readonly StringComparer CaseSensitiveComparer = Selmerel.Localization.Localizable.CaseSensitiveComparer;

    public static readonly StringComparer CaseInsensitiveComparer = Selmerel.Localization.Localizable.CaseInSensitiveComparer;

    public static readonly StringComparison CaseSensitiveStringComparison = Selmerel.Localization.Localizable.CaseSensitiveStringComparison;

    public static readonly StringComparison CaseInsensitiveStringComparison = Selmerel.Localization.Localizable.CaseInSensitiveStringComparison;

	public static bool IsMetadataCaseSensitive { get; set; } = true;

	public static bool IsReady { get; set; } = false;
	public static bool IsMessageQueueWorking { get; set; } = false;
	/// <summary>
	/// The writer is created during static initialization, under the name returned by
	/// Common.GetProductName.
	/// </summary>
	public static IEventLogWriter EventLogWriter { get; set; } = Core.EventLogWriter.Create(Common.GetProductName());

	public static RequestQueueType RequestQueueType { get; set; } = RequestQueueType.ClusterDb;

	public static readonly ContextPaths Paths = new ContextPaths();

	public static IArchiveCache ArchiveCache => Client?.ArchiveCache;

	/// <summary>
	/// The host that serves the current tenant: on a client or embedded server the client's host,
	/// on a server the one the tenant manager holds for TenantContext.TenantName.
	/// </summary>
	public static IServerComponentHost Host => GetInstance(TenantContext.TenantName);

	/// <summary>
	/// The database providers of this process (the client's).
	/// </summary>
	public static IDbProviderManager DbProviders
	{
		get => Client.DbProviders;
		set => Client.DbProviders = value;
	}

	/// <summary>
	/// The license manager of the current host; setting it sets the client's.
	/// </summary>
	public static ILicenseManager LicenseManager
	{
		get => GetLicenseManager(Host);
		set => Client.LicenseManager = value;
	}

	/// <summary>
	/// The repository database of the server this process works with.
	/// </summary>
	public static DatabaseInfo ServerDbInfo { get; set; }

	public static IDbAgentServer DbAgentServer { get; set; }

	public static IDeploymentConfigCache DeploymentConfigCache { get; set; }

	public static IClipboardManager ClipboardManager => Client.ClipboardManager;

	public static int FiscalYearBeginMonth => Settings.FiscalYearBeginMonth;

	public static int PlotsCombinationLimit => Settings.PlotsCombinationLimit;

	public static bool IsSecurityProtocolEnabled(string protocol) => Settings.IsSecurityProtocolEnabled(protocol);

	public static IServerComponentHost GetInstance(string subdomain = null)
    {
        // With an embedded server the subdomain is ignored and the client's EmbeddedHost is
        // returned. Otherwise the result is null when no TenantManager is set.
        if (IsEmbeddedServer())
        {
            return Client.EmbeddedHost;
        }

        return TenantManager?.GetServer(subdomain);
    }

    public static IDbProviderManager GetDbProviderManager(IServerComponentHost host = null)
    {
        // Returns the client's providers when the process is an embedded server or not a server at
        // all. Otherwise it returns the given host's providers, or null when no host is passed.
        return (IsEmbeddedServer() || !IsServer
                ? Client?.DbProviders
                : host?.DbProviders);
    }

    public static ILicenseManager GetLicenseManager(IServerComponentHost host = null)
    {
        // Mirrors the provider choice: a non-embedded server takes the host's license manager,
        // falling back to a new NullMultiTenantLicenseManager when the host or its manager is
        // null. Every other process gets the client's.
        return IsServer && !IsEmbeddedServer() 
            ? host?.LicenseManager ?? new NullMultiTenantLicenseManager() 
            : Client?.LicenseManager;
    }

    public static bool IsEmbeddedServer()
    {
        // Apart from ClientFull, the answer comes from the client's license manager. Setting
        // LicenseManager therefore changes how Host, GetLicenseManager and GetDbProviderManager
        // resolve.
        if (ProductType == ProductType.ClientFull)
        {
            return true;
        }

        return Client.LicenseManager?.AllowEmbeddedServer == true;
    }

    public static ITenantServerManager TenantManager { get; set; }

    public static string DatabaseTypeExcelFilePath { get; set; }

    public static ConcurrentDictionary<string, ErrorInfo> HostRepositoryHealth { get; set; } = new();

    /// <summary>
    /// Returns false for a blank tenant name or on any exception, and null when no server or
    /// cluster setting is found; the caller compares with true, so null counts as off. Outside the
    /// cloud Client.TenantName reads "default", so there only TenantContext.TenantName can stop the
    /// client lookup. That lookup loads cluster settings when none are present yet.
    /// </summary>
    private static bool? GetInstrumentationFromCluster()
    {
        try
        {
            if (IsServer)
            {
                var tenantName = TenantContext.TenantName;
                if (string.IsNullOrWhiteSpace(tenantName)) return false;

                var server = GetInstance(tenantName);
                return server?.ClusterSettings?.IsInstrumentationOn;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(TenantContext.TenantName) ||
                    string.IsNullOrWhiteSpace(Client.TenantName)) return false;

                var server = Client?.Servers?.Current;
                return server?.ClusterSettings?.IsInstrumentationOn
                   ?? server?.LoadClusterSettings()?.IsInstrumentationOn;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

	public static PythonNetEnvironmentOptions PythonEnvironmentOptions { get; set; }
	
	private static ServerConnectPropertiesGeneral _ServerConnectPropertiesGeneral;
	private static string _multiTenantServerUri;

	public static string MultiTenantServerUri
    {
        // Falls back to MultiTenancyConstants.ServerUri until a value is assigned; assigning null
        // restores that fallback.
        get => _multiTenantServerUri ?? Selmerel.Core.Multitenancy.MultiTenancyConstants.ServerUri;
        set => _multiTenantServerUri = value;
    }

	private static string _ApplicationName;
	private static string _ApplicationId;
}
