/*
 * Common lifetime for transfer server hosts. Start sets library licensing and the tenant name,
 * calls the ServerStarting hook, then starts a loop timer and, depending on product type, job and
 * short-cache timers whose ticks call overridable hooks. Terminate sets a flag and cancels the
 * shared master token, so the loop timer disposes itself on its next tick. Server events go to
 * local subscribers and the global event manager, and the default file paths all sit under the
 * system file path.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.Server
{
    public abstract class TransferServerBase : MarshalByRefDisposableBase, IHasLicenseManager
    {
        protected readonly object _Locker = new();
        private SelmerelTimer LoopTimer;
        private bool _Terminating;
        private SelmerelTimer JobTimer;
        private SelmerelTimer ShortCacheTimer;
        protected bool InServerLoop;
        public const string AdminFileName = "ServerAdminConfig.xml";
        public const string ChatMessages = "ChatMessages.db";
        public const string CloudConnectionFileName = "CloudConnetionConfig.xml";
        /// <summary>
        /// The configured limit from application settings; MaxRunningProcesses caps it by the
        /// license.
        /// </summary>
        private int _MaxRunningProcesses = JaldaLinContext.ApplicationConfigurationSetting.NumberOfConcurrentProcesses;

        /// <summary>
        /// Null when there is no entry assembly or it has no version.
        /// </summary>
        protected readonly string _Version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

        public string ServerConnectPropertiesGeneralFilePath { get; set; } = DefaultServerConnectPropertiesGeneralFilePath;

        public string ServerDbInfoFilePath { get; set; } = DefaultServerDbInfoFilepath;

        public string AdminFilePath { get; set; } = DefaultAdminConfigFilePath;

        public string CloudConnectionFilePath { get; set; } = DefaultCloudConnectionPath;

        public ILicenseManager LicenseManager { get; set; }

        public IDbProviderManager DbProviders { get; set; }

        public AppConfig AppConfig { get; set; }

        protected TransferServerBase()
        {
            StartTime = DateTime.UtcNow;
        }

        public event EventHandler<ServerEventArgs> ServerEvent;

        public string Version => _Version;
        public DateTime StartTime { get; }

        public bool IsDisposing { get; protected set; }

        /// <summary>
        /// Clamped at zero: if UtcNow moves 5 seconds back just after start, the result is zero
        /// rather than negative.
        /// </summary>
        public TimeSpan UpTime
        {
            get
            {
                TimeSpan sinceStart = DateTime.UtcNow - StartTime;
                return sinceStart <= TimeSpan.Zero ? TimeSpan.Zero : sinceStart;
            }
        }

        public string Name { get; set; }


        private int MaxLicensedConcurrentProcesses
        {
            get { return LicenseManager.MaxConcurrentJobs; }
        }

        /// <summary>
        /// The effective limit is the smaller of the configured and licensed values, so 8
        /// configured and 4 licensed gives 4. The setter changes only the configured side, so it
        /// cannot raise the limit past the license.
        /// </summary>
        public int MaxRunningProcesses
        {
            get { return Math.Min(_MaxRunningProcesses, MaxLicensedConcurrentProcesses); }
            set { _MaxRunningProcesses = value; }
        }

        public virtual void ServiceShuttingDown()
        {
        }

        public Response<long> Terminate()
        {
            var response = new Response<long>();

            try
            {
                // Holding _Locker keeps the flag, the token cancellation and OnTerminating
                // together with respect to other code that locks _Locker. Cancelling the token
                // also ends the throttling waits in RequestExecutionProcessor.
                lock (_Locker)
                {
                    _Terminating = true;
                    JaldaLinContext.MasterCancellationToken.Cancel();
                    OnTerminating();
                }

                return response;
            }
            catch (Exception ex)
            {
                // Exceptions from OnTerminating or from cancellation callbacks are reported as
                // unhandled rather than thrown. The finally disposes the loop timer in either
                // case.
                response.ErrorInfo = new ErrorInfo(ex) { IsUnhandledException = true };
                response.ResponseType = CommandResponseType.Error;

                return response;
            }
            finally
            {
                LoopTimer?.Dispose();
            }
        }

        protected virtual void OnTerminating()
        {
        }

        public void Start()
        {
            SpreadsheetInfo.SetLicense("YOUR-GEMBOX-SPREADSHEET-LICENSE-KEY");
            Rebex.Licensing.Key = Common.RebexLicenseKey;
            TenantContext.TenantName = this.Name;
            // ServerStarting runs after TenantContext.TenantName is set and before any timer
            // exists, so overrides see the tenant name and no tick arrives while they run.
            ServerStarting();
            LoopTimer = new SelmerelTimer(1000);
            LoopTimer.Elapsed += LoopTimer_Elapsed;
            LoopTimer.Start();
            StartJobTimer();
            StartShortCacheTimer();
        }

        private void StartJobTimer()
        {
            // A real timer is created only for a monolith server or for a full client whose
            // license allows an embedded server; other products get a SelmerelNullTimer. Both
            // share the SelmerelTimer type, so the subscription and Start below run the same way
            // either way.
            JobTimer = ShouldCreateJobTimer() ? new SelmerelTimer(1000) : new SelmerelNullTimer();
            JobTimer.Elapsed += (_, _) => { JobPulse(); };
            JobTimer.Start();
        }

        private static bool ShouldCreateJobTimer() =>
            JaldaLinContext.ProductType == ProductType.MonolithServer || IsFullClientWithEmbeddedServer();

        /// <summary>
        /// A null client or license manager gives false through the == true comparison.
        /// </summary>
        private static bool IsFullClientWithEmbeddedServer() =>
            JaldaLinContext.ProductType == ProductType.ClientFull &&
            JaldaLinContext.Client?.LicenseManager?.AllowEmbeddedServer == true;

        private void StartShortCacheTimer()
        {
            // Only a monolith server gets a real short-cache timer, created with interval argument
            // 50 against 1000 for the other timers.
            ShortCacheTimer = JaldaLinContext.ProductType == ProductType.MonolithServer
                ? new SelmerelTimer(50)
                : new SelmerelNullTimer();
            ShortCacheTimer.Elapsed += (_, _) => { ShortCachePulse(); };
            ShortCacheTimer.Start();
        }

        protected virtual void JobPulse()
        {
        }

        protected virtual void ShortCachePulse()
        {
        }

        protected void RaiseEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
        {
            // Cloud deployments tag events with this server's Name; other deployments use the
            // server name with port from ServerNameResolver.
            var tenantName = JaldaLinContext.IsCloudDeployment ? Name : ServerNameResolver.ServerNameWithPort;

            var serverEvent = new ServerEvent
            {
                TenantName = tenantName,
                Message = message,
                Severity = severity,
            };

            RaiseServerEvent(serverEvent);
        }

        public virtual void RaiseServerEvent(ServerEvent serverEvent)
        {
            // With local subscribers, the event goes to them and then to the event manager.
            // Without subscribers, an event carrying ErrorInfo goes to the UnhandledException
            // path, and the event manager receives an UnhandledExceptionEvent instead of the
            // original. Other events go straight to the event manager.
            if (ServerEvent != null)
            {
                ServerEvent(this, new ServerEventArgs { ServerEvent = serverEvent });
                JaldaLinContext.EventManager.RaiseEvent(serverEvent);
            }
            else if (serverEvent.ErrorInfo != null)
            {
                RaiseUnhandledException(serverEvent.ErrorInfo);
                JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(serverEvent.ErrorInfo, null));
            }
            else
            {
                JaldaLinContext.EventManager.RaiseEvent(serverEvent);
            }
        }

        private void LoopTimer_Elapsed(object sender, EventArgs e)
        {
            // Checked on every tick, so termination takes effect on the first tick after Terminate
            // or a global termination request, and the timer disposes itself.
            if (_Terminating || JaldaLinContext.TerminationRequested)
            {
                LoopTimer.Dispose();
                return;
            }

            OnServerLoopIteration();
        }

        protected void StopServerLoop()
        {
            LoopTimer?.DisposeTimer();
            JobTimer?.DisposeTimer();
            ShortCacheTimer?.DisposeTimer();
        }

        protected virtual void ServerTerminating()
        {
        }

        public event EventHandler<EventArgs> ServerLoopIteration;

        protected virtual void OnServerLoopIteration()
        {
            try
            {
                // InServerLoop is true only while handlers run. The finally clears it even when a
                // handler throws, and the exception still propagates.
                InServerLoop = true;
                ServerLoopIteration?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                InServerLoop = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Records the disposing argument; only disposing true releases the loop timer and
            // calls the base Dispose.
            IsDisposing = disposing;

            if (disposing)
            {
                LoopTimer?.DisposeTimer();
                base.Dispose(true);
            }
        }

        protected virtual void ServerStarting()
        {
        }

        /// <summary>
        /// Each default path is recomputed on every read from JaldaLinContext.Paths.SystemFilePath.
        /// The instance path properties take these values once, at construction.
        /// </summary>
        public static string DefaultCloudConnectionPath
        {
            get
            {
                var basePath = JaldaLinContext.Paths.SystemFilePath;
                return FilePath.Combine(basePath, CloudConnectionFileName);
            }
        }

        public static string DefaultServerConnectPropertiesGeneralFilePath
        {
            get
            {
                var basePath = JaldaLinContext.Paths.SystemFilePath;
                return FilePath.Combine(basePath, Selmerel.DataContracts.ServerConstants.ServerConnectPropertiesGeneralFileName);
            }
        }

        public static string DefaultServerDbInfoFilepath
        {
            get
            {
                var basePath = JaldaLinContext.Paths.SystemFilePath;
                return FilePath.Combine(basePath, Selmerel.DataContracts.ServerConstants.ServerDbInfoFileName);
            }
        }

        /// <summary>
        /// Gets the default file path for the chat messages database
        /// </summary>
        public static string DefaultChatMessagesDbFilePath
        {
            get
            {
                var basePath = JaldaLinContext.Paths.SystemFilePath;
                var dbFilePath = FilePath.Combine(basePath, ChatMessages);
                return dbFilePath;
            }
        }

        public static string DefaultAdminConfigFilePath
        {
            get
            {
                var basePath = JaldaLinContext.Paths.SystemFilePath;
                return FilePath.Combine(basePath, AdminFileName);
            }
        }

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;

        /// <summary>
        /// With no subscribers, this overload throws a ServerException wrapping ex, while the two
        /// overloads below do nothing when no handler is attached.
        /// </summary>
        protected void RaiseUnhandledException(Exception ex)
        {
            if (UnhandledException != null)
            {
                UnhandledException(this, new UnhandledErrorEventArgs(ex));
            }
            else
            {
                throw new ServerException(ex.Message, ex);
            }
        }

        protected void RaiseUnhandledException(UnhandledErrorEventArgs e) => UnhandledException?.Invoke(this, e);

        protected void RaiseUnhandledException(ErrorInfo errorInfo) =>
            UnhandledException?.Invoke(this, new UnhandledErrorEventArgs { ErrorInfo = errorInfo });
    }
}
