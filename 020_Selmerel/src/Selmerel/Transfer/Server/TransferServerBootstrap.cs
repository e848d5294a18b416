/*
 * Sets up the process-wide JaldaLinContext services for a single-tenant server or a multi-tenant
 * server. In multi-tenant mode the host calls ConfigureMultiTenantServerComponents while building
 * its service collection, then calls Start with the built provider and the returned types. In
 * single-tenant mode OnInitialize runs InitializeAndStartServer, which fills the context's
 * license, provider, cache and server slots, builds and starts a TransferServer, and then loads
 * cluster settings. That server's config-modified and restart events dispose it and rerun the
 * whole sequence. Its shutdown-complete event disposes it and raises ShutdownCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.Database;
using Selmerel.DataTransfer;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Tools;
using Selmerel.Transfer.AdmServer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Starts the server of a program. Built with a ServerPropertiesBootstrap it starts the one TransferServer of a
    /// single-tenant service; built with a multi-tenant component group it starts the tenant server manager, which
    /// builds each tenant's TransferServer on its first request, and the group's multi-tenant server components.
    /// </summary>
    public class TransferServerBootstrap : ProcessorBase
    {
        /// <summary>
        /// Starts as an empty ClusterSettings, so the getter returns a value before
        /// InitializeAndStartServer assigns the loaded settings.
        /// </summary>
        private ClusterSettings _clusterSettings = new ClusterSettings();

        /// <summary>
        /// Set only by the multi-tenant constructor. OnInitialize uses a non-null value here to
        /// choose the multi-tenant path.
        /// </summary>
        private readonly MultiTenantServerComponentGroup _componentGroup;

        private readonly AppConfig _appConfig;

        private LicenseManagerNetCore LicenseManager { get; set; }

        private ServerPropertiesBootstrap ServerProperties { get; }

        public ServerConnectProperties Properties => ServerProperties.Properties;

        public TransferServer TransferServer { get; private set; }

        /// <summary>
        /// Casting through object compiles whatever JaldaLinContext.AdmDbServer is declared as. If
        /// the instance is not an AdmDbServer, the cast throws InvalidCastException at run time.
        /// </summary>
        public AdmDbServer AdmDbServer => (AdmDbServer)(object)JaldaLinContext.AdmDbServer;

        public DbAgentRemotingServer DbAgentServer { get; private set; }

        public ClusterSettings ClusterSettings
        {
            get
            {
                return _clusterSettings;
            }
            // Assigning also initializes the path mappings and passes the paths to the current
            // TransferServer, so this needs TransferServer to be set first. The null-conditional
            // steps mean a null value is stored without further action.
            private set
            {
                _clusterSettings = value;
                _clusterSettings?.ServerPathMappings?.Initialize();
                _clusterSettings?.PathsToServer(TransferServer);
            }
        }

        public int DefaultPortNumber
        {
            get
            {
                return ServerProperties.DefaultPortNumber;
            }
            set
            {
                ServerProperties.DefaultPortNumber = value;
            }
        }

        /// <summary>
        /// A null argument is replaced with a default instance, so ServerProperties is never null
        /// and the port and config-path properties can forward to it.
        /// </summary>
        public TransferServerBootstrap(ServerPropertiesBootstrap serverProperties = null)
        {
            if (serverProperties == null)
            {
                serverProperties = new ServerPropertiesBootstrap();
            }
            ServerProperties = serverProperties;
        }

        /// <summary>
        /// Chains to this(null), so a default ServerPropertiesBootstrap also exists in multi-tenant
        /// mode for ServerName and DefaultPortNumber.
        /// </summary>
        public TransferServerBootstrap(MultiTenantServerComponentGroup componentGroup, AppConfig appConfig)
            : this(null)
        {
            _componentGroup = componentGroup;
            _appConfig = appConfig;
        }

        /// <summary>
        /// Registers the tenant server manager and the group's active multi-tenant server components as singletons,
        /// and returns the component types for Start.
        /// </summary>
        public IReadOnlyList<Type> ConfigureMultiTenantServerComponents(IServiceCollection services)
        {
            // The manager is built once by this factory. The three registrations below resolve
            // that same singleton instead of building their own, so all four service types share
            // one manager.
            services.AddSingleton(provider => new MultiTenantServerManager(_appConfig,
                provider.GetRequiredService<ISelmerelTimer>()));
            services.AddSingleton<TenantServerManager>(provider => provider.GetRequiredService<MultiTenantServerManager>());
            services.AddSingleton<ITenantServerManager>(provider => provider.GetRequiredService<MultiTenantServerManager>());
            services.AddSingleton<IHasMultiTenantServerComponents>(provider => provider.GetRequiredService<MultiTenantServerManager>());

            // Each component is registered as a singleton under its concrete type, which is the
            // key Start later passes to GetRequiredService.
            var componentTypes = GetMultiTenantServerComponentTypes();
            foreach (var componentType in componentTypes)
            {
                services.AddSingleton(componentType);
            }

            return componentTypes;
        }

        /// <summary>
        /// The classes of the loaded assemblies that are marked active for one of the group's component types.
        /// </summary>
        private IReadOnlyList<Type> GetMultiTenantServerComponentTypes()
        {
            // Only assemblies already loaded into the AppDomain are scanned. For example, a
            // non-abstract class that implements IMultiTenantServerComponent and has the attribute
            // with IsActive true and a ComponentType in the group is kept. The same class with
            // IsActive false, or without the attribute, is dropped.
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(GetLoadableTypes)
                .Where(type => type.IsClass && !type.IsAbstract && typeof(IMultiTenantServerComponent).IsAssignableFrom(type))
                .Where(type => type.GetCustomAttribute<MultiTenantServerComponentTypeAttribute>() is { IsActive: true } attribute &&
                               _componentGroup.ServerComponentTypes.Contains(attribute.ComponentType))
                .ToList();
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, the exception's Types array holds nulls in their
                // place. Dropping the nulls lets the scan go on with the types that did load
                // instead of failing for the whole assembly.
                return ex.Types.Where(type => type != null);
            }
        }

        /// <summary>
        /// Makes the tenant server manager the process's JaldaLinContext.TenantManager, then initializes and starts
        /// the components, which the manager pulses from then on.
        /// </summary>
        public void Start(IServiceProvider services, IReadOnlyList<Type> componentTypes)
        {
            // The manager becomes the context's TenantManager before the manager or any component
            // is initialized.
            var tenantServerManager = services.GetRequiredService<MultiTenantServerManager>();
            JaldaLinContext.TenantManager = tenantServerManager;
            tenantServerManager.Initialize();

            // A null list counts as empty, so the manager still initializes and starts, with no
            // components.
            var components = (componentTypes ?? [])
                .Select(componentType => (IMultiTenantServerComponent)services.GetRequiredService(componentType))
                .ToList();
            // Components are initialized and started one at a time, in list order, before any of
            // them is handed to the manager.
            foreach (var component in components)
            {
                component.Initialize();
                component.Start();
            }

            tenantServerManager.AddComponents(components);
            tenantServerManager.Start();
            // The base ProcessorBase Start runs last, after the tenant manager has started.
            Start();
        }

        private static string LicenseFileDirectory => Selmerel.Core.Common.GetCommonInitDirectory();

        private static string LicenseFilePath => Path.Combine(LicenseFileDirectory, "Lorlavia.lic");

        /// <summary>
        /// The activation tracker file sits beside the license file in the common init directory.
        /// </summary>
        private static string LicenseActivationTrackerPath => Path.Combine(LicenseFileDirectory, "e8e6b014-3f71-4cf4-b70c-124665347ea9");

        public string AltConfigPath
        {
            get
            {
                return ServerProperties.AltConfigPath;
            }
            set
            {
                ServerProperties.AltConfigPath = value;
            }
        }

        protected override void OnInitialize()
        {
            if (_componentGroup != null)
            {
                InitializeMultiTenantServer();
                return;
            }

            InitializeAndStartServer();
        }

        /// <summary>
        /// What every tenant's server shares: the meta model of the repository, whose database each server sets as
        /// it starts, the item data and the function classes.
        /// </summary>
        private void InitializeMultiTenantServer()
        {
            // Unlike SetupMetaModel, this step loads no DbInfo.
            CPMetaModel.SetInstance(new ServerMetaModelBuilder().BuildMetaModel());
            LoadItemData();
        }

        /// <summary>
        /// On a machine named HOST with a configured port of 9000, this gives "HOST:9000". When
        /// there are no general connect properties, DefaultPortNumber takes the port's place.
        /// </summary>
        private string ServerName => $"{Environment.MachineName}:{JaldaLinContext.ServerConnectPropertiesGeneral?.Port ?? DefaultPortNumber}";

        /// <summary>
        /// The order matters. The license manager exists before InitializeLicense uses it, and
        /// Functions exists before LoadItemData adds classes to it. DbProviders and the meta model
        /// are set before the TransferServer is built from them. The server starts before the
        /// embedded client wraps it, and ClusterSettings comes last because its setter uses
        /// TransferServer. A restart reruns all of this and replaces every context slot it sets.
        /// </summary>
        private void InitializeAndStartServer()
        {
            UsageTracker.Initialize(isServer: true);
            JaldaLinContext.LicenseManager = LicenseManager = new LicenseManagerNetCore();
            LoadServerProperties();
            InitializeLicense();
            JaldaLinContext.Functions = new FunctionManager();
            JaldaLinContext.DbProviders = DbProviderManager.Create(ServerName);
            JaldaLinContext.FSProviders = new Selmerel.Transfer.Workflow.FSProviderManager();
            JaldaLinContext.DataModelCache = new QueryDataModelCache();
            JaldaLinContext.Client.ArchiveCache = new LorlaviaArchiveCache();
            JaldaLinContext.AdmRemotingProxyFactory = new AdmRemotingProxyFactory();
            // The flag passed to ServerApis is true unless the product type is Frameworks or
            // DotNetFramework.
            JaldaLinContext.Servers = new ServerApis(JaldaLinContext.ProductType != ProductType.Frameworks && !(JaldaLinContext.ProductType == ProductType.DotNetFramework));
            SetupMetaModel();
            InitializeTransferServer();
            LoadItemData();
            TransferServer.Start();
            if (JaldaLinContext.DbAgentServer != null)
            {
                // DbAgentServer stays null when the context has no DbAgentServer.
                DbAgentServer = ((DbAgentServer)(object)JaldaLinContext.DbAgentServer).CreateRemotingServer();
            }
            JaldaLinContext.Servers.AddEmbedded(new TransferLocalServerClient(TransferServer));
            JaldaLinContext.Servers.Start();
            // Blocks on Result until the cluster settings are loaded, then the setter applies
            // their paths to the new server.
            ClusterSettings = TransferServer.Admin.LoadClusterSettings().Result;
        }

        protected override void OnTerminate()
        {
            // Terminates only the single-tenant TransferServer. The null-conditional call makes
            // this a no-op in multi-tenant mode, where none is built.
            TransferServer?.Terminate();
            base.OnTerminate();
        }

        private void SetupMetaModel()
        {
            CPMetaModel cPMetaModel = new ServerMetaModelBuilder().BuildMetaModel();
            // DbInfo is read from the default server database info file before the model becomes
            // the shared instance.
            cPMetaModel.DbInfo = new ServerDatabaseInfoPersister().LoadFromFile(TransferServerBase.DefaultServerDbInfoFilepath);
            CPMetaModel.SetInstance(cPMetaModel);
        }

        private void LoadItemData()
        {
            try
            {
                (ItemDataManager.Instance).AddAssembly(typeof(DataflowItemDataBase).Assembly);
                (ItemDataManager.Instance).Load();
                JaldaLinContext.Functions.AddClassesFromAssembly(typeof(EdiTestFileBuilder).Assembly);
                JaldaLinContext.Functions.AddClassesFromAssembly(typeof(ToolsConfig).Assembly);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void InitializeLicense()
        {
            ServerPropertiesBootstrap loadedProperties = new ServerPropertiesBootstrap();
            loadedProperties.Load();
            // The on/off switch comes from a freshly loaded default properties object. The
            // override value on the next line comes from this bootstrap's own ServerProperties.
            JaldaLinContext.LicenseManager.OverrideSystemTime = loadedProperties.Properties.ConfigParameters.OverrideSystemDate;
            JaldaLinContext.LicenseManager.SystemTimeOvveride = ServerProperties.Properties.ConfigParameters.SystemDateOverrideValue;
            LicenseManager.Initialize("Selmerel Integration Server", "8.0", LicenseFilePath, LicenseActivationTrackerPath);
            JaldaLinContext.LicenseManager.PackagePickerDefault = new PackageInfo(Properties.Package, Properties.Features, JaldaLinContext.ServerConnectPropertiesGeneral?.EnableLegacyFeatures ?? false);
            // With no current package after initialization, a LicensingException stops startup
            // before any server is built.
            if (JaldaLinContext.LicenseManager.CurrentPackage == null)
            {
                throw new LicensingException(Localizable.Messages.PackageNotSpecified_PleaseContactSupportForAValidLicense.Text);
            }
        }

        private void LoadServerProperties()
        {
            try
            {
                // Properties are loaded only once, so a restart through InitializeAndStartServer
                // reuses what is already loaded. A CPException is rethrown as a ServerException
                // that keeps the original as its inner exception.
                if (!ServerProperties.IsLoaded)
                {
                    ServerProperties.Load();
                }
            }
            catch (CPException ex)
            {
                throw new ServerException(ex.Message, (Exception)(object)ex);
            }
        }

        private void InitializeTransferServer()
        {
            TransferServer = new TransferServer(new TransferServerOptions
            {
                Name = ServerName,
                ServerConnectProperties = Properties,
                ComponentTypes = GetAllowedComponents(),
                LicenseManager = LicenseManager,
                DbProviderManager = JaldaLinContext.DbProviders as DbProviderManager
            });
            // An empty AltConfigPath, the TransferServiceBase default, leaves the server's own
            // admin file path unchanged.
            if (!string.IsNullOrEmpty(AltConfigPath))
            {
                TransferServer.AdminFilePath = AltConfigPath;
            }
            // Each new server gets its own handlers, and DisposeTransferServer detaches them
            // again.
            AttachEventHandlers();
        }

        private void AttachEventHandlers()
        {
            TransferServer.UnhandledException += _Server_UnhandledException;
            TransferServer.ServerShutdownStarted += TransferServer_ServerShutdownStarted;
            TransferServer.ServerShutdownComplete += _Server_ServerShutdownComplete;
            TransferServer.ConfigInfoModified += TransferServer_ConfigInfoModified;
            TransferServer.ServerRestartStart += TransferServer_ServerRestart;
        }

        private void _Server_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        private void TransferServer_ServerShutdownStarted(object sender, EventArgs e)
        {
        }

        public event EventHandler<EventArgs> ShutdownCompleted;

        private bool SafeShutdownComplete { get; set; }

        /// <summary>
        /// The flag is set before Stop disposes the server, and subscribers to ShutdownCompleted
        /// are notified only after the disposal.
        /// </summary>
        private void _Server_ServerShutdownComplete(object sender, EventArgs e)
        {
            SafeShutdownComplete = true;
            Stop();
            this.ShutdownCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// A config change disposes the current server, which detaches its handlers and closes temp
        /// files. InitializeAndStartServer then rebuilds the context services and a new
        /// TransferServer.
        /// </summary>
        private void TransferServer_ConfigInfoModified(object sender, ConfigInfoEventArgs e)
        {
            DisposeTransferServer(TransferServer);
            InitializeAndStartServer();
        }

        private void TransferServer_ServerRestart(object sender, EventArgs e)
        {
            DisposeTransferServer(TransferServer);
            InitializeAndStartServer();
        }

        /// <summary>
        /// An exception from disposal is written to the context's event log writer, if one is set,
        /// instead of being thrown to the caller.
        /// </summary>
        protected void Stop()
        {
            try
            {
                DisposeTransferServer(TransferServer);
            }
            catch (Exception e)
            {
                JaldaLinContext.EventLogWriter?.Write(e);
            }
        }

        /// <summary>
        /// The shutdown and restart handlers are removed before Dispose, so events raised during
        /// disposal no longer reach them. UnhandledException is removed only after Dispose, so
        /// errors raised while disposing still reach RaiseUnhandledException.
        /// </summary>
        private void DisposeTransferServer(TransferServer server)
        {
            if (server != null)
            {
                server.ServerShutdownStarted -= TransferServer_ServerShutdownStarted;
                server.ServerShutdownComplete -= _Server_ServerShutdownComplete;
                server.ConfigInfoModified -= TransferServer_ConfigInfoModified;
                server.ServerRestartStart -= TransferServer_ServerRestart;
                server.Dispose();
                server.UnhandledException -= _Server_UnhandledException;
                TempFileManager.Close();
            }
        }

        /// <summary>
        /// On .NET Core, or on .NET Framework without LimitDevServer, the full Service group list
        /// is used. On .NET Framework with LimitDevServer, the list is only DevServer.
        /// </summary>
        private IEnumerable<ServerComponentTypes> GetAllowedComponents()
        {
            if (!JaldaLinContext.IsDotNetCore)
            {
                if (!JaldaLinContext.LicenseManager.LimitDevServer)
                {
                    return ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.Service);
                }
                return [ServerComponentTypes.DevServer];
            }
            return ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.Service);
        }
    }
}
