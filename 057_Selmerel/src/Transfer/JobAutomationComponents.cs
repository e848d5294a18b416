/*
 * Creates server components according to the requested component types and wires each one's
 * UnhandledException event to a handler. The handler marks the component as failed and re-raises
 * the error, prefixed with the component's name, through this processor. Components stays empty
 * until CreateProcesses runs, and Dispose disposes every component that was created. Only one
 * file-drop listener is built, and the plain one wins when both flags are present.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Scheduler;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class JobAutomationComponents<T> : Processor where T : ScheduledJob
    {
        private readonly IEnumerable<ServerComponentTypes> ChildProcesses;

        private readonly IServerComponentHost Host;

        public readonly List<ServerComponentBase> Components = new List<ServerComponentBase>();

        public JobAutomationComponents(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister, IEnumerable<ServerComponentTypes> childProcesses)
        {
            ItemPersister = jobPersister;
            LogPersister = logPersister;
            ChildProcesses = childProcesses;
            Host = host;
        }

        public ScheduledJobPersister<T> ItemPersister { get; }

        public IScheduleLogPersister LogPersister { get; }

        /// <summary>
        /// An exception while building stops the remaining components from being created and is
        /// reported through RaiseUnhandledException instead of propagating. Components that were
        /// already added stay in the list.
        /// </summary>
        public void CreateProcesses()
        {
            try
            {
                if (ChildProcesses.HasFlag(ServerComponentTypes.Scheduler))
                {
                    AddComponent(new ServerComponentJobScheduler<T>(Host, ItemPersister, LogPersister));
                }

                if ((ChildProcesses.HasFlag(ServerComponentTypes.FileDropListener)))
                {
                    AddComponent(new ServerComponentFileDropListener<T>(Host, ItemPersister, LogPersister));
                }
                else if ((ChildProcesses.HasFlag(ServerComponentTypes.FileDropListenerMultitenant)))
                {
                    AddComponent(new ServerComponentFileDropListenerMultitenant<T>(Host, ItemPersister, LogPersister));
                }
                if (ChildProcesses.HasFlag(ServerComponentTypes.RealTimeChannel))
                {
                    AddComponent(new ServerComponentRealTime<T>(Host, ItemPersister, LogPersister));
                }

                if (ChildProcesses.HasFlag(ServerComponentTypes.DroppedFileProcessor))
                {
                    AddComponent(new ServerComponentDroppedFileProcessor<T>(Host, ItemPersister, LogPersister));
                }
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        /// <summary>
        /// The handler is attached before the component is listed, so errors it raises from then on
        /// reach this processor.
        /// </summary>
        private void AddComponent(ServerComponentBase component)
        {
            component.UnhandledException += starter_UnhandledException;
            Components.Add(component);
        }

        /// <summary>
        /// The error is reported only once per component. The message is built with the
        /// ServerComponentP0P1 format, the component name first and the original message second,
        /// then stored on the component along with the TerminatedDueToError status.
        /// </summary>
        private void starter_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            var component = (ServerComponentBase)sender;

            if (component.Status == ServerComponentStatus.TerminatedDueToError) return; // don't send duplicate errors

            var info = new ErrorInfo(e.ErrorInfo);
            info.Message = string.Format(Messages.ServerComponentP0P1.Text, component.Name, info.Message);
            component.ErrorInfo = info;
            component.Status = ServerComponentStatus.TerminatedDueToError;
            RaiseUnhandledException(info);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var component in Components)
                {
                    component.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Select is deferred, so each status is read when the sequence is enumerated, not when
        /// this method returns.
        /// </summary>
        public IEnumerable<ServerComponentStatusInfo> GetComponentStatusInfos()
        {
            return Components.Select(item => item.GetStatusInfo());
        }
    }
}
