using System;
using System.IO;
using System.Reflection;

using Selmerel.Core;
using Selmerel.Core.Files;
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
    public class TransferServerBootstrap : ProcessorBase
    {
        private ClusterSettings _clusterSettings = new ClusterSettings();

        private ServerPropertiesBootstrap ServerProperties { get; }

        public ServerConnectProperties Properties => ServerProperties.Properties;

        public TransferServer TransferServer { get; private set; }

        public AdmDbServer AdmDbServer => (AdmDbServer)(object)JaldaLinContext.AdmDbServer;

        public DbAgentRemotingServer DbAgentServer { get; private set; }

        public ClusterSettings ClusterSettings
        {
            get
            {
                return _clusterSettings;
            }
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

        public TransferServerBootstrap(ServerPropertiesBootstrap serverProperties = null)
        {
            if (serverProperties == null)
            {
                serverProperties = new ServerPropertiesBootstrap();
            }
            ServerProperties = serverProperties;
        }

        private static string LicenseFileDirectory => Selmerel.Core.Common.GetCommonInitDirectory();

        private static string LicenseFilePath => Path.Combine(LicenseFileDirectory, "Lorlavia.lic");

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
            InitializeAndStartServer();
        }

        private void InitializeAndStartServer()
        {
            UsageTracker.Initialize(isServer: true);
            JaldaLinContext.LicenseManager = new LicenseManagerNetCore();
            LoadServerProperties();
            InitializeLicense();
            JaldaLinContext.Functions = new FunctionManager();
            JaldaLinContext.DbProviders = DbProviderManager.Create(JaldaLinContext.ProductType);
            JaldaLinContext.FSProviders = new Selmerel.Transfer.Workflow.FSProviderManager();
            JaldaLinContext.DataModelCache = new QueryDataModelCache();
            JaldaLinContext.ArchiveCache = new LorlaviaArchiveCache();
            JaldaLinContext.AdmRemotingProxyFactory = new AdmRemotingProxyFactory();
            JaldaLinContext.Servers = new ServerApis(JaldaLinContext.ProductType != ProductType.Frameworks && !(JaldaLinContext.ProductType == ProductType.DotNetFramework));
            SetupMetaModel();
            InitializeTransferServer();
            LoadItemData();
            TransferServer.Start();
            if (JaldaLinContext.DbAgentServer != null)
            {
                DbAgentServer = ((DbAgentServer)(object)JaldaLinContext.DbAgentServer).CreateRemotingServer();
            }
            JaldaLinContext.Servers.AddEmbedded(new TransferLocalServerClient(TransferServer));
            JaldaLinContext.Servers.Start();
            ClusterSettings = TransferServer.Admin.LoadClusterSettings().Result;
        }

        protected override void OnTerminate()
        {
            TransferServer?.Terminate();
            base.OnTerminate();
        }

        private void SetupMetaModel()
        {
            CPMetaModel cPMetaModel = new ServerMetaModelBuilder().BuildMetaModel();
            ((Selmerel.Core.DataModel)cPMetaModel).DbInfo = new ServerDatabaseInfoPersister().LoadFromFile(TransferServerBase.DefaultServerDbInfoFilepath);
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
            JaldaLinContext.LicenseManager.OverrideSystemTime = loadedProperties.Properties.ConfigParameters.OverrideSystemDate;
            JaldaLinContext.LicenseManager.SystemTimeOvveride = ServerProperties.Properties.ConfigParameters.SystemDateOverrideValue;
            JaldaLinContext.LicenseManager.Initialize("Selmerel Integration Server", "8.0", LicenseFilePath, LicenseActivationTrackerPath);
            JaldaLinContext.LicenseManager.PackagePickerDefault = new PackageInfo(Properties.Package, Properties.Features, JaldaLinContext.ServerConnectPropertiesGeneral?.EnableLegacyFeatures ?? false);
            if (JaldaLinContext.LicenseManager.CurrentPackage == null)
            {
                throw new LicensingException(Localizable.Messages.PackageNotSpecified_PleaseContactSupportForAValidLicense.Text);
            }
        }

        private void LoadServerProperties()
        {
            try
            {
                if (!ServerProperties.IsLoaded)
                {
                    ServerProperties.Load();
                }
            }
            catch (CPException ex)
            {
                throw new ServerException(((Exception)ex).Message, (Exception)(object)ex);
            }
        }

        private void InitializeTransferServer()
        {
            string computerName = $"{Environment.MachineName}:{JaldaLinContext.ServerConnectPropertiesGeneral?.Port ?? DefaultPortNumber}";
            TransferServer = new TransferServer(computerName, GetAllowedComponents());
            if (!string.IsNullOrEmpty(AltConfigPath))
            {
                TransferServer.AdminFilePath = AltConfigPath;
            }
            AttachEventHandlers();
        }

        private void AttachEventHandlers()
        {
            ((TransferServerBase)TransferServer).UnhandledException += _Server_UnhandledException;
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

        private void _Server_ServerShutdownComplete(object sender, EventArgs e)
        {
            SafeShutdownComplete = true;
            Stop();
            this.ShutdownCompleted?.Invoke(this, e);
        }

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

        private void DisposeTransferServer(TransferServer server)
        {
            if (server != null)
            {
                server.ServerShutdownStarted -= TransferServer_ServerShutdownStarted;
                server.ServerShutdownComplete -= _Server_ServerShutdownComplete;
                server.ConfigInfoModified -= TransferServer_ConfigInfoModified;
                server.ServerRestartStart -= TransferServer_ServerRestart;
                ((MarshalByRefDisposableBase)server).Dispose();
                ((TransferServerBase)server).UnhandledException -= _Server_UnhandledException;
                TempFileManager.Close();
            }
        }

        private ServerComponentTypes GetAllowedComponents()
        {
            if (!JaldaLinContext.IsDotNetCore)
            {
                if (!JaldaLinContext.LicenseManager.LimitDevServer)
                {
                    return ServerComponents.Service;
                }
                return ServerComponentTypes.DevServer;
            }
            return ServerComponents.Service;
        }
    }
}
