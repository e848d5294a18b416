/*
 * Windows service that hosts a single-tenant TransferServerBootstrap and exposes its servers over
 * a .NET Remoting TCP channel. OnStart calls Initialize, which initializes the bootstrap and then
 * marshals the TransferServer under the service name, plus the Adm and DbAgent servers under fixed
 * service names. OnStop stops the listener and terminates the bootstrap, unless the server has
 * already reported that its shutdown is complete. The bootstrap, channel and ObjRefs are held in
 * static fields, so all instances share them, and each new instance replaces the shared bootstrap.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;

using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;

namespace Selmerel.Transfer.Server
{
    public class TransferServiceBase : ServiceBase
    {
        /// <summary>
        /// Static and assigned in the constructor, so the most recently constructed service owns
        /// it.
        /// </summary>
        private static TransferServerBootstrap Bootstrap;

        private static ObjRef _Service;

        private static ObjRef _DbAgentService;

        private static TcpServerChannel _Channel;

        private static ObjRef _AdmService;

        private readonly IEventLogWriter _EventLogWriter;

        public int SuppliedPortNumber;

        private const string _LicFileName = "LorlaviaServer.lic";

        /// <summary>
        /// Set when the server reports that its shutdown is complete. OnStop then skips
        /// disconnecting and terminating.
        /// </summary>
        public bool SafeshutdownComplete;

        private const int SERVICE_CONTROL_PRESHUTDOWN = 15;

        private IContainer components;

        private static TransferServer TransferServer => Bootstrap?.TransferServer;

        /// <summary>
        /// Each read calls CreateRemotingServer on the bootstrap's AdmDbServer.
        /// </summary>
        private static AdmRemotingServer AdmDbServer => Bootstrap?.AdmDbServer?.CreateRemotingServer();

        private static DbAgentRemotingServer DbAgentServer => Bootstrap?.DbAgentServer;

        public static string ServerAdminFilePath => ServerPropertiesBootstrap.DefaultAdminConfigFilePath;

        public int DefaultPortNumber
        {
            get
            {
                return Bootstrap.DefaultPortNumber;
            }
            set
            {
                Bootstrap.DefaultPortNumber = value;
            }
        }

        public string AltConfigPath
        {
            get
            {
                return Bootstrap?.AltConfigPath;
            }
            set
            {
                Bootstrap.AltConfigPath = value;
            }
        }

        public ServerConnectProperties Properties { get; } = new ServerConnectProperties();

        /// <summary>
        /// InitializeComponent runs first, and its ServiceName is then replaced by the argument.
        /// The bootstrap is created before the port and config path are set, because those setters
        /// forward to it. A port of zero or less keeps the bootstrap's default.
        /// </summary>
        public TransferServiceBase(IEventLogWriter eventLog, string serviceName, int defaultPortNumber = 0, string altConfigPath = "")
        {
            _EventLogWriter = eventLog;
            InitializeComponent();
            AutoLog = true;
            base.ServiceName = serviceName;
            Bootstrap = new TransferServerBootstrap(null);
            if (defaultPortNumber > 0)
            {
                DefaultPortNumber = defaultPortNumber;
            }
            AltConfigPath = altConfigPath;
            base.CanShutdown = true;
        }

        protected override void OnStart(string[] args)
        {
            Initialize();
        }

        protected override void OnStop()
        {
            try
            {
                if (!SafeshutdownComplete)
                {
                    DisconnectListener();
                    TerminateServer();
                }
            }
            catch (Exception e)
            {
                _EventLogWriter.Write(e);
            }
        }

        private static void TerminateServer()
        {
            Bootstrap?.Terminate();
        }

        protected virtual void DisconnectListener()
        {
            // The channel stops listening before the marshaled objects are disconnected and the
            // channel is unregistered.
            _Channel?.StopListening(null);
            TransferServer.Disconnect();
            DbAgentServer.Disconnect();
            AdmDbServer.Disconnect();
            if (_Channel != null)
            {
                ChannelServices.UnregisterChannel(_Channel);
            }
        }

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;

        private void RaiseUnhandledException(UnhandledErrorEventArgs args)
        {
            this.UnhandledException?.Invoke(this, args);
        }

        public void Initialize()
        {
            Bootstrap.Initialize();
            // The listener marshals the bootstrap's TransferServer, so it is set up after
            // Bootstrap.Initialize.
            InitializeListener();
            Bootstrap.UnhandledException += _Server_UnhandledException;
            TransferServer.ServerShutdownComplete += _Server_ServerShutdownComplete;
        }

        private void _Server_ServerShutdownComplete(object sender, EventArgs e)
        {
            SafeshutdownComplete = true;
            Stop();
        }

        protected override void OnCustomCommand(int command)
        {
            base.OnCustomCommand(command);
            // On the preshutdown control code, the server is told that the service is shutting
            // down.
            if (command == SERVICE_CONTROL_PRESHUTDOWN)
            {
                ((TransferServerBase)TransferServer).ServiceShuttingDown();
            }
        }

        private void _Server_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        protected virtual void InitializeListener()
        {
            // The port comes from the general connect properties, or from the bootstrap default
            // when those are absent.
            _Channel = new TcpServerChannel(null, JaldaLinContext.ServerConnectPropertiesGeneral?.Port ?? Bootstrap.DefaultPortNumber, new BinaryServerFormatterSinkProvider
            {
                TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low
            });
            // The second argument asks Remoting to enable security on the TCP channel.
            ChannelServices.RegisterChannel(_Channel, true);
            // With custom errors off, remote callers get full exception details.
            RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;
            RemotingConfiguration.CustomErrorsEnabled(false);
            // Published under ServiceName, so clients reach the server at that URI on the channel.
            _Service = RemotingServices.Marshal(TransferServer, ServiceName);
            // If writing the log line or marshaling the Adm or DbAgent server fails, the failure
            // is ignored, and the TransferServer marshaled above stays published.
            try
            {
                _EventLogWriter.Write(string.Format(Localizable.Strings.ServerListeningAtP0, _Channel.GetChannelUri()), EventLogEntryType.Information);
                _AdmService = RemotingServices.Marshal(AdmDbServer, ServerConstants.AdmServiceName);
                _DbAgentService = RemotingServices.Marshal(DbAgentServer, ServerConstants.DbAgentServiceName);
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets defaults that the constructor then overrides with its own service name.
        /// </summary>
        private void InitializeComponent()
        {
            base.CanShutdown = true;
            base.ServiceName = "Selmerel Integration Server 8";
        }
    }
}
