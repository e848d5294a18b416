using System;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Core
{
    /// <summary>
    /// Base of the components a server host runs. The host pulses every component; a component
    /// does its periodic work in Pulse() on every PulseCount-th pulse while it is operational, and
    /// reports what happens as server events through the host.
    /// </summary>
    public abstract class ServerComponentBase : Processor, IServerComponent
    {
        private ServerComponentStatus _state = ServerComponentStatus.NotStarted;

        protected bool SafeShutdownWarning;
        protected DateTime LastPolled;

        protected ServerComponentBase(IServerComponentHost host, ErrorInfo errorInfo = null)
        {
            Host = host;
            ErrorInfo = errorInfo;
            Name = GetType().Name;
            // Starting a day in the past makes the first pulse pass the time threshold.
            LastPolled = DateTime.Now.AddDays(-1);
        }

        public IServerComponentHost Host { get; }

        protected abstract ServerComponentTypes ComponentType { get; }

        /// <summary>
        /// Work runs on every PulseCount-th pulse of the host.
        /// </summary>
        protected virtual int PulseCount { get; set; } = 1;

        /// <summary>
        /// A component that returns false never runs Pulse().
        /// </summary>
        protected virtual bool ShouldPulse => true;

        /// <summary>
        /// A component that returns true does not run in a cloud deployment.
        /// </summary>
        protected virtual bool IsDisabledForCloud => false;

        /// <summary>
        /// When the data the component watches last changed; a pulse runs when it changed within
        /// two seconds before the last poll or when MustPollThreshold has passed.
        /// </summary>
        protected virtual DateTime TableLastModified => DateTime.Now;

        protected virtual TimeSpan MustPollThreshold { get; } = new TimeSpan(0, 0, 0, 10);

        private bool IsPulsing { get; set; }

        /// <summary>
        /// A stored ErrorInfo overrides the set state, so an errored component is not pulsed until
        /// the error is cleared.
        /// </summary>
        public ServerComponentStatus Status
        {
            get => ErrorInfo != null ? ServerComponentStatus.TerminatedDueToError : _state;
            set => _state = value;
        }

        public virtual bool OkToShutdown => !IsPulsing;

        public virtual bool NeedsRepository => true;

        protected override void OnStart()
        {
            base.OnStart();

            if (IsDisabledForCloud && JaldaLinContext.IsCloudDeployment)
            {
                Status = ServerComponentStatus.Closed;
                return;
            }

            Status = ServerComponentStatus.Active;
        }

        public virtual ServerComponentStatusInfo GetStatusInfo()
        {
            var statusInfo = new ServerComponentStatusInfo
            {
                ComponentName = Name,
                CurrentState = Status.ToString(),
                ErrorInfo = ErrorInfo
            };

            return statusInfo;
        }

        public virtual void SafeShutdownRequested() => SafeShutdownWarning = true;

        public void Pulse(int pulseCount)
        {
            if (SafeShutdownWarning)
                return;

            if (Status != ServerComponentStatus.Active || !ShouldPulse)
                return;

            IsPulsing = true;

            try
            {
                if (!ShouldPoll())
                    return;

                LastPolled = DateTime.Now;

                if (pulseCount % Math.Max(1, PulseCount) != 0)
                    return;

                Pulse();
            }
            catch (Exception ex)
            {
                ErrorInfo = new ErrorInfo(ex);
                RaiseErrorEvent(ErrorInfo);
            }
            finally
            {
                IsPulsing = false;
            }
        }

        /// <summary>
        /// The periodic work of the component.
        /// </summary>
        protected virtual void Pulse()
        {
        }

        private bool ShouldPoll()
        {
            return DateTime.Now - LastPolled > MustPollThreshold
                   || TableLastModified.AddSeconds(2) > LastPolled;
        }

        public virtual void Stop()
        {
            Status = ServerComponentStatus.NotStarted;
        }

        public void Pause()
        {
            if (Status != ServerComponentStatus.TerminatedDueToError)
                Status = ServerComponentStatus.Paused;
        }

        public void Resume()
        {
            if (Status == ServerComponentStatus.Paused)
                Status = ServerComponentStatus.Active;
        }

        protected ErrorInfo GetNotStartedErrorInfo()
        {
            return ErrorInfo ?? new ErrorInfo
            {
                Message = string.Format(Selmerel.Localization.Localizable.Messages.ServerComponentNotStarted.Text, Name)
            };
        }

        /// <summary>
        /// Sends the event to the host, which logs it, with this component as its source.
        /// </summary>
        protected void RaiseEvent(ServerEvent serverEvent)
        {
            if (string.IsNullOrEmpty(serverEvent.Component))
                serverEvent.Component = ComponentType.ToString();

            if (Host != null)
            {
                serverEvent.TenantName = Host.Name;
                Host.RaiseServerEvent(serverEvent);
            }
        }

        protected void RaiseEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
        {
            RaiseEvent(new ServerEvent
            {
                Message = message,
                Severity = severity
            });
        }

        /// <summary>
        /// An event of the given type; with an ErrorInfo it is an error event carrying it.
        /// </summary>
        protected void RaiseEvent(ServerEventType eventType, UserInfo userInfo, ErrorInfo errorInfo = null)
        {
            RaiseEvent(new ServerEvent
            {
                Message = errorInfo?.Message ?? eventType.GetDescription(),
                Severity = errorInfo != null ? ServerEventSeverity.Error : ServerEventSeverity.Info,
                ErrorInfo = errorInfo,
                UserName = userInfo?.UserName
            });
        }

        /// <summary>
        /// Without args the message is not formatted, so braces in it need no escaping.
        /// </summary>
        protected void RaiseInfoEvent(string message, params object[] args)
        {
            RaiseEvent(args == null || args.Length == 0 ? message : string.Format(message, args));
        }

        protected void RaiseErrorEvent(ErrorInfo errorInfo, string component = null)
        {
            RaiseEvent(new ServerEvent
            {
                Message = errorInfo?.Message,
                Severity = ServerEventSeverity.Error,
                ErrorInfo = errorInfo,
                Component = component
            });

            JaldaLinContext.EventManager?.RaiseEvent(new UnhandledExceptionEvent(errorInfo));
        }

        /// <summary>
        /// Generic so that RaiseErrorEvent(new(ex)) still binds to the ErrorInfo overload.
        /// </summary>
        protected void RaiseErrorEvent<TException>(TException ex) where TException : Exception
        {
            RaiseErrorEvent(new ErrorInfo(ex));
        }

        /// <summary>
        /// An error event whose message is the given text rather than the error's own.
        /// </summary>
        protected void RaiseEventWithMessage(string message, ErrorInfo errorInfo)
        {
            RaiseEvent(new ServerEvent
            {
                Message = message,
                Severity = errorInfo != null ? ServerEventSeverity.Error : ServerEventSeverity.Info,
                ErrorInfo = errorInfo
            });
        }
    }
}
