/*
 * Base class for server components that poll tenant databases on a shared pulse. Pulse passes four
 * gates in turn: no safe-shutdown warning, an Active status, the ShouldPoll timing check, and a
 * pulse counter that is a multiple of PulseCount. It then takes the tenants whose repository works
 * and whose DbInfo is set, groups their DbInfos by database, provider and server, and calls the
 * abstract Poll once per group. An exception during a pulse is stored in ErrorInfo, which makes
 * Status report TerminatedDueToError. The event helpers send an event to a tenant host when one is
 * given, and also raise an event on the global event manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;
using UnhandledExceptionEvent = Selmerel.Events.ErrorEvents.UnhandledExceptionEvent;

namespace Selmerel.DataTransfer
{
    public abstract class MultiTenantServerComponentBase : Processor, IMultiTenantServerComponent
    {
        /// <summary>
        /// Set by SafeShutdownRequested. Once true, every later Pulse returns at once; nothing in
        /// this class resets it.
        /// </summary>
        protected bool SafeShutdownWarning;
        /// <summary>
        /// Starts one day before construction, so the first ShouldPoll passes the MustPollThreshold
        /// test.
        /// </summary>
        protected DateTime LastPolled;
        /// <summary>
        /// UTC time of the next polling pulse. It is set only when a pulse gets past all of Pulse's
        /// gates.
        /// </summary>
        protected DateTime? NextPollTime;
        private readonly ITenantServerManager _tenantServerManager;
        private readonly ICurrentTimeProvider _currentTimeProvider;
        private ServerComponentStatus _state;

        /// <summary>
        /// With the default of 5, only pulse counts 0, 5, 10 and so on reach Poll.
        /// </summary>
        protected virtual int PulseCount { set; get; } = 5;

        protected virtual TimeSpan MustPollThreshold { get; } = new TimeSpan(0, 0, 0, 10);

        public bool OkToShutdown => !IsPulsing;

        private bool IsPulsing { set; get; }

        public bool NeedsRepository => true;

        public virtual bool IsInfraComponent => false;

        /// <summary>
        /// A new persister is built on each access from the current multitenant config. If that
        /// config is missing, null is passed in.
        /// </summary>
        protected  ServiceInfoPersister ServiceInfoPersister =>
            new(JaldaLinContext.MultitenantConfig?.TenantDbInfo);

        protected MultiTenantServerComponentBase(ITenantServerManager tenantServerManager,
            ICurrentTimeProvider currentTimeProvider)
        {
            Name = GetType().Name;
            _tenantServerManager = tenantServerManager;
            _currentTimeProvider = currentTimeProvider;
            LastPolled = currentTimeProvider.GetCurrentTime().AddDays(-1);
        }

        public ServerComponentStatus Status
        {
            // A non-null ErrorInfo overrides the stored state. Clearing ErrorInfo makes Status
            // show _state again.
            get => (ErrorInfo != null) ? ServerComponentStatus.TerminatedDueToError : _state;
            set => _state = value;
        }

        /// <summary>
        /// With this default, ShouldPoll's second test holds unless LastPolled is at least 2
        /// seconds after the provider's current time. Subclasses override it to report when their
        /// table actually changed.
        /// </summary>
        protected virtual DateTime TableLastModified => _currentTimeProvider.GetCurrentTime();

        protected int GetAliveWorkersCount()
        {
            var aliveWorkers = ServiceInfoPersister.GetAliveWorkers();
            return aliveWorkers.Count();
        }

        public virtual void SafeShutdownRequested() => SafeShutdownWarning = true;

        public virtual ServerComponentStatusInfo GetStatusInfo()
        {
            var statusInfo = new ServerComponentStatusInfo();
            if (ErrorInfo != null)
                statusInfo.ErrorInfo = ErrorInfo;

            statusInfo.CurrentState = Status.ToString();
            statusInfo.ComponentName = Name;

            return statusInfo;
        }

        public virtual void Stop()
        {
        }

        public void Pause()
        {
            // The guard keeps _state unchanged while an error is shown, so the earlier state
            // returns once ErrorInfo is cleared.
            if (Status != ServerComponentStatus.TerminatedDueToError)
                Status = ServerComponentStatus.Paused;
        }

        public void Resume()
        {
            // Only a Paused component is reactivated; any other state is left as it is.
            if (Status == ServerComponentStatus.Paused)
                Status = ServerComponentStatus.Active;
        }

        private bool ShouldPoll()
        {
            // Example: with LastPolled at 12:00:00, a current time of 12:00:11 passes because 11 s
            // is more than 10 s. At 12:00:04, the component still polls if TableLastModified is
            // 12:00:05, because 12:00:07 is later than 12:00:00.
            var shouldPoll = _currentTimeProvider.GetCurrentTime() - LastPolled > MustPollThreshold
                             || TableLastModified.AddSeconds(2) > LastPolled;
            return shouldPoll;
        }

        protected ErrorInfo GetNotStartedErrorInfo()
        {
            return ErrorInfo ?? new ErrorInfo
            {
                Message = string.Format(Localizable.Messages.ServerComponentNotStarted.Text, Name)
            };
        }

        public void Pulse(int pulseCount)
        {
            if (SafeShutdownWarning) return;

            // A non-null ErrorInfo makes Status TerminatedDueToError, so a failed component stops
            // pulsing here.
            if (Status != ServerComponentStatus.Active)
                return;

            // This is set before the try block so the finally block always clears it, even on the
            // early returns inside.
            IsPulsing = true;

            try
            {
                if (!ShouldPoll())
                    return;

                // LastPolled is updated before the counter check, so a pulse rejected by the
                // modulus still restarts the threshold clock. Example: pulseCount 7 with
                // PulseCount 5 gives 7 % 5 = 2, so the pulse returns.
                LastPolled = _currentTimeProvider.GetCurrentTime();

                if (pulseCount % PulseCount != 0)
                    return;

                // The list is materialised because the tenants are used twice, once for error
                // reporting and once for grouping.
                var tenants = GetTenants().ToList();

                if (ErrorInfo != null)
                {
                    // The stored error is reported to each tenant, then cleared so it is not
                    // reported again and Status falls back to _state.
                    tenants.ForEach(tenant => RaiseErrorEvent(tenant, ErrorInfo));
                    ErrorInfo = null;
                }

                // Tenants that share the same database, provider and server go to one Poll call
                // together.
                var dbInfories = tenants.Select(tenant => tenant.DbInfo)
                    .GroupBy(dbInfo => new { dbInfo.Database, dbInfo.DataProvider, dbInfo.Server });

                NextPollTime = GetUtcTimeUntilNextPulse(pulseCount);

                dbInfories.ForEach(@group => Poll(@group.ToList()));
            }
            catch (Exception ex)
            {
                // Status now reads TerminatedDueToError, so later pulses stop at the Active check.
                ErrorInfo = new ErrorInfo(ex);
                RaiseUnhandledException(ex);
            }
            finally
            {
                IsPulsing = false;
            }

        }

        private DateTime GetUtcTimeUntilNextPulse(int lastPulseCount)
        {
            // Example: with PulseCount 5 and lastPulseCount 12, the gap is 5 − 2 = 3 pulses. When
            // called from Pulse the remainder is 0, so the gap is a full PulseCount.
            var countUntilNextPulse = PulseCount - lastPulseCount % PulseCount;
            var millisecondsUntilNextPulse = _tenantServerManager.PulseIntervalMs * countUntilNextPulse;

            var currentServerTime = _currentTimeProvider.GetCurrentTime();
            var currentTimeInUtc = currentServerTime.ToUniversalTime();
            var nextPollTimeInUtc = currentTimeInUtc.AddMilliseconds(millisecondsUntilNextPulse);

            return nextPollTimeInUtc;
        }

        /// <summary>
        /// Called once per database group. An exception thrown here goes to Pulse's catch block and
        /// stops any groups not yet polled.
        /// </summary>
        protected abstract void Poll(IReadOnlyList<DatabaseInfo> dbInfos);

        /// <summary>
        /// The host gets the event tagged with its name. The global manager gets an
        /// UnhandledExceptionEvent, not the ServerEvent, and the Component is not set.
        /// </summary>
        protected void RaiseErrorEvent(IServerComponentHost host, ErrorInfo errorInfo)
        {
            var serverEvent = new ServerEvent
            {
                ErrorInfo = errorInfo,
                Message = errorInfo.Message,
                Severity = ServerEventSeverity.Error,
                Verbosity = errorInfo != null ? EventVerbosity.Error : EventVerbosity.Information
            };

            if (host != null)
            {
                serverEvent.TenantName = host.Name;
                host.RaiseServerEvent(serverEvent);
            }

            var ue = new UnhandledExceptionEvent(errorInfo);

            JaldaLinContext.EventManager.RaiseEvent(ue);
        }

        protected void RaiseEvent(ServerEvent @event)
        {
            @event.Component = Name;
            JaldaLinContext.EventManager.RaiseEvent(@event);
        }

        private IEnumerable<IServerComponentHost> GetTenants()
        {
            // A tenant is kept only if its repository is working, its DbInfo is non-null and that
            // DbInfo is not marked as unset.
            return _tenantServerManager.Tenants
                .Where(tenant => tenant is
                {
                    IsRepositoryWorking: true, DbInfo: { } dbInfo
                } && !dbInfo.IsNotSet);
        }

        protected DatabaseInfo GetDatabaseInfo(string subdomain)
        {
            // Names are compared exactly, and the first match wins.
            var tenant = _tenantServerManager.Tenants
                .FirstOrDefault(tenant => tenant.Name == subdomain);

            var dbInfo = tenant?.DbInfo;

            if (dbInfo == null)
                throw new TenantNotFoundException($"Tenant {subdomain} not found");

            if (string.IsNullOrEmpty(dbInfo.Schema))
                throw new TransferException("Schema is not set for tenant database");

            // TableSchema is copied from Schema on the returned object, so table queries use the
            // tenant schema.
            dbInfo.TableSchema = dbInfo.Schema;

            return dbInfo;
        }

        protected void RaiseUnhandledException(IServerComponentHost host, ErrorInfo errorInfo)
        {
            // The unhandled overloads also pass the error to the base Processor's
            // RaiseUnhandledException.
            RaiseErrorEvent(host, errorInfo, true);
        }

        protected void RaiseUnhandledException(IServerComponentHost host, Exception ex)
        {
            RaiseErrorEvent(host, new ErrorInfo(ex), true);
        }

        protected void RaiseErrorEvent(IServerComponentHost host, ErrorInfo errorInfo, bool unhandled)
        {
            var serverEvent = new ServerEvent
            {
                ErrorInfo = errorInfo,
                Message = errorInfo.Message,
                Severity = ServerEventSeverity.Error,
                Verbosity = errorInfo != null ? EventVerbosity.Error : EventVerbosity.Information
            };

            // Unlike the two-argument overload, this path sets Component and raises the
            // ServerEvent itself globally.
            RaiseEvent(host, serverEvent);

            if (unhandled)
                base.RaiseUnhandledException(errorInfo);
        }

        protected void RaiseErrorEvent(ErrorInfo errorInfo)
        {
            RaiseErrorEvent(null, errorInfo);
        }

        protected void RaiseErrorEvent(Exception ex)
        {
            RaiseErrorEvent(null, new ErrorInfo(ex));
        }

        protected void RaiseErrorEvent(Exception ex, string tenantName)
        {
            RaiseErrorEvent(new ErrorInfo(ex), tenantName);
        }

        protected void RaiseErrorEvent(ErrorInfo errorInfo, string tenantName)
        {
            try
            {
                // If resolving the host or raising to it fails, the fallback uses the host-less
                // overload, which raises only globally.
                var host = _tenantServerManager.GetServer(tenantName);
                RaiseErrorEvent(host, errorInfo);
            }
            catch (Exception ex)
            {
                // Fallback: Only Event Viewer since DB is presumably unavailable
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        protected void RaiseInfoEvent(IServerComponentHost host, string message, params object[] args)
        {
            // Without args the message is used as it is, so braces in it do not break
            // string.Format.
            var formattedMessage = args.Length == 0
                ? message
                : string.Format(message!, args);

            var serverEvent = new ServerEvent
            {
                Message = formattedMessage,
                Severity = ServerEventSeverity.Info
            };

            RaiseEvent(host, serverEvent);
        }

        protected void RaiseInfoEvent(string tenantName, string message, params object[] args)
        {
            try
            {
                var host = _tenantServerManager.GetServer(tenantName);
                RaiseInfoEvent(host, message, args);
            }
            catch (Exception ex)
            {
                // Fallback: Only Event Viewer since DB is presumably unavailable
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        protected void RaiseEvent(IServerComponentHost host, ServerEvent @event)
        {
            if (host != null)
            {
                @event.TenantName = host.Name;
                host.RaiseServerEvent(@event);
            }

            // The host is notified first; the global event is then raised with Component set.
            RaiseEvent(@event);
        }

        protected static SqlSelectItemColumn GetTenantSubdomainPlaceholderColumn(SqlQuery query)
        {
            // Single throws if there is no column named TenantSubdomain, or more than one.
            return query.Select.SelectItems.OfType<SqlSelectItemColumn>()
                .Single(col => col.Column.Name == "TenantSubdomain");
        }

        protected class Placeholder : ICanBeClaimed
        {
            public string ClaimedProcessId { get; set; } = string.Empty;
        }
    }
}
