using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// The tenant server manager of the server programs: builds each tenant's TransferServer on its first request,
    /// and pulses the process's multi-tenant server components on every tick of the shared timer.
    /// </summary>
    public class MultiTenantServerManager : TenantServerManager, IHasMultiTenantServerComponents
    {
        private readonly ISelmerelTimer _timer;
        private readonly List<IMultiTenantServerComponent> _components = new List<IMultiTenantServerComponent>();
        private int _pulseCount;
        private long _pulseSuspended;
        private int _isPulsing;
        private bool _isLoadingTenant;

        public MultiTenantServerManager(AppConfig appConfig, ISelmerelTimer timer) : base(appConfig)
        {
            Name = nameof(MultiTenantServerManager);
            _timer = timer;
        }

        public override long PulseIntervalMs => _timer.Interval;

        public override void SuspendPulse()
        {
            Interlocked.Exchange(ref _pulseSuspended, 1);
        }

        public override void ResumePulse()
        {
            Interlocked.Exchange(ref _pulseSuspended, 0);
        }

        /// <summary>
        /// The components pulse from the next tick on; their errors are raised as events.
        /// </summary>
        public void AddComponents(IEnumerable<IMultiTenantServerComponent> components)
        {
            lock (_lock)
            {
                foreach (var component in components)
                {
                    component.UnhandledException += Component_UnhandledException;
                    _components.Add(component);
                }
            }
        }

        public T GetServerComponent<T>() where T : IMultiTenantServerComponent
        {
            lock (_lock)
            {
                return _components.OfType<T>().FirstOrDefault();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        protected override void OnTerminate()
        {
            _timer.Elapsed -= Timer_Elapsed;
            lock (_lock)
            {
                _components.ForEach(component => component.Stop());
            }
            base.OnTerminate();
        }

        /// <summary>
        /// A tick that comes while the previous pulse still runs is skipped.
        /// </summary>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            if (Interlocked.Read(ref _pulseSuspended) != 0 || Interlocked.Exchange(ref _isPulsing, 1) == 1)
            {
                return;
            }

            try
            {
                IMultiTenantServerComponent[] components;
                lock (_lock)
                {
                    components = _components.ToArray();
                }

                _pulseCount = _pulseCount >= 24 * 60 * 60 ? 1 : _pulseCount + 1;
                foreach (var component in components)
                {
                    component.Pulse(_pulseCount);
                }
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager?.RaiseEvent(new UnhandledExceptionEvent(new ErrorInfo(ex)));
            }
            finally
            {
                Interlocked.Exchange(ref _isPulsing, 0);
            }
        }

        private void Component_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            JaldaLinContext.EventManager?.RaiseEvent(new UnhandledExceptionEvent(e.ErrorInfo));
        }

        /// <summary>
        /// Null when the tenant is unknown, inactive or over the tenant limit. The tenant's server is built, started
        /// and held on the first request for it.
        /// </summary>
        public override IServerComponentHost GetServer(string subdomain)
        {
            if (string.IsNullOrEmpty(subdomain))
            {
                return null;
            }

            if (Instances.TryGetValue(subdomain, out var host))
            {
                return host;
            }

            lock (_lock)
            {
                if (Instances.TryGetValue(subdomain, out host))
                {
                    return host;
                }

                // Loading and building the tenant's server open repository connections, which ask for this
                // tenant's server again: until it is held, they find none.
                if (_isLoadingTenant)
                {
                    return null;
                }

                TransferServer server;
                _isLoadingTenant = true;
                try
                {
                    if (!TryLoadTenantInfoBySubdomain(subdomain, out var tenantInfo))
                    {
                        return null;
                    }

                    server = TransferServerBuilder.BuildTransferServer(subdomain, AppConfig,
                        tenantInfo.ServerConnectProperties, tenantInfo.ServerDbInfo, tenantInfo.VectorDbInfo);
                }
                finally
                {
                    _isLoadingTenant = false;
                }

                // Held before it starts, so that what the start asks of this tenant's server finds it.
                Instances[subdomain] = server;
                try
                {
                    server.Start();
                    server.Proxy = new TransferLocalServerClient(server);
                }
                catch
                {
                    DisposeTransferServerAndRemoveInstance(server);
                    throw;
                }

                return server;
            }
        }

        protected override void DisposeTransferServerAndRemoveInstance(TransferServer server)
        {
            RemoveInstance(server);
            server.Dispose();
        }

        /// <summary>
        /// Sets up the multitenant server once the tenant database is known; until then the constructor found none.
        /// </summary>
        public override void InitializeMultitenancy()
        {
            lock (_lock)
            {
                if (MultitenantServer != null || !JaldaLinContext.IsMultiTenantDbSetup)
                {
                    return;
                }

                ConfigureMultitenantServer();
                RegisterMultitenantEvents();
            }

            if (EverInitialized)
            {
                OnInitialize();
            }

            if (ProcessorStatus == ProcessorStatus.Started)
            {
                MultitenantServer.Start();
            }
        }
    }
}
