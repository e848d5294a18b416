/*
 * Persists scheduled transfer jobs and adds real-time checks before each save. PerformPreSave runs
 * the base pre-save step. Then, for REST or event real-time schedules, ValidateRealTime requires a
 * path to a dataflow file whose document has the REST input and output or the events it needs.
 * Each failed check throws TransferException. Deploy loads a job from an XML file and saves it
 * through the current client server.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Scheduler;
using Selmerel.Transfer.Dataflow;
using System.Data;
using System;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class ScheduledJobTransferPersister : ScheduledJobPersister<ScheduledJobTransfer>
    {
        /// <summary>
        /// Only passed on to the new persister that Deploy creates.
        /// </summary>
        private readonly IServerComponentHost Host;

        public ScheduledJobTransferPersister(IServerComponentHost host)
        {
            Host = host;
        }

        protected override ScheduledJobTransfer CreateNewObject()
        {
            return new ScheduledJobTransfer();
        }

        protected override void PerformPreSave(CPTopObject cpo, ScheduledJobTransfer obj, IDbConnection connection, IDbTransaction transaction)
        {
            base.PerformPreSave(cpo, obj, connection, transaction);

            // REST and event real-time schedules are validated here.
            if (obj.Schedule is RealTimeJobScheduleRest || obj.Schedule is RealTimeJobScheduleEvent)
            {
                ValidateRealTime(obj);
            }
        }

        private void ValidateRealTime(ScheduledJobTransfer obj)
        {
            var rt = obj.Schedule as RealTimeScheduleBase;
            var path = obj.FilePath;

            if (string.IsNullOrEmpty(path))
            {
                throw new TransferException(
                    string.Format(
                        Localizable.Messages.FilePathMustBeProvided.Text));
            }

            // Only FileType.Df is accepted; any other type is named in the error.
            var type = path.GetFileType();
            if (type != FileType.Df)
            {
                throw new TransferException($"{type} is not a real time dataflow.");
            }

            // The cast throws if the loaded document isn't an RDataflowDocument.
            var flow = (RDataflowDocument)FlowDocument.Load(path);

            if (rt is RealTimeJobScheduleRest)
            {
                if (!flow.HasRestInput || !flow.HasRestOutput)
                {
                    throw new TransferException($"{path} must have both input and output actions.");
                }
            }
            else if (rt is RealTimeJobScheduleEvent)
            {
                if (!flow.HasEvents)
                {
                    throw new TransferException(string.Format(Localizable.Messages.DocumentP0MustHaveAnEventAsAStartingAction.Text, path));
                }
            }
        }

        public void Deploy(string filePath)
        {
            try
            {
                var persister = new ScheduledJobTransferPersister(Host);
                var scheduledJobTransfer = persister.LoadXmlFromFile(filePath);

                // The full path given becomes the job name.
                scheduledJobTransfer.Name = filePath;

                JaldaLinContext.Client.Servers.Current.SaveScheduledJob(scheduledJobTransfer);
            }
            catch (System.Exception ex)
            {
                // Every failure, including a TransferException raised while loading or saving, is
                // wrapped in a new TransferException.
                throw new TransferException(ex);
            }
        }
    }
}
