/*
 * Builds notification mail messages for scheduled transfers and batches: start, failed-to-start
 * and end notices. Each public Build method creates a message from the setup's sender address to
 * the notification's recipients, then sets a localized subject and, for end notices, a body built
 * from job monitoring info. Transfer end mails can attach reject, destination, profile and source
 * files chosen by the notification's attachment tokens; files over 1 MB are described in the body
 * instead. Batch end mails match monitoring entries to settings by reference to count successful,
 * failed and not-run transfers. A separate extension class maps job file extensions to server job
 * types.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System;
using System.Text;
using MailMessage = Rebex.Mail.MailMessage;
using Attachment = Rebex.Mail.Attachment;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Holds only the setup and notification passed in, so one instance can build any number of
    /// messages.
    /// </summary>
    internal class NotificationEmailBuilder
    {
        public NotificationEmailBuilder(MailSetup setup, NotificationEmail notification)
        {
            Notification = notification;
            Setup = setup;
        }

        #region Public

        protected MailSetup Setup { get; }
        protected NotificationEmail Notification { get; }

        /// <summary>
        /// Any exception thrown while creating the message or assigning From and To is rethrown as
        /// MailSenderException with the original as inner exception.
        /// </summary>
        private MailMessage CreateMessge(string fromAddress, string toAddress)
        {
            try
            {
                var message = new MailMessage
                {
                    From = fromAddress,
                    To = toAddress,
                };
                return message;
            }
            catch (Exception ex)
            {
                throw new MailSenderException(ex.Message, ex);
            }
           
        }

        private MailMessage BuildFailedToStart(string objectName, string filePath, ErrorInfo errorInfo)
        {
            var message = CreateMessge(Setup.FromAddress, Notification.EmailAddresses);
            // The subject names the object kind, only the file name part of the path, and the
            // error message.
            message.Subject = string.Format(Strings.SchedulerERRORP0P1FailedToStart_P2, objectName, GetFileName(filePath), errorInfo.Message);
            return message;
        }

        private string GetDescription(JobStatus processStatus)
        {
            return processStatus.GetDescription();
        }

        public MailMessage BuildTransferStart(string filePath)
        {
            var message = CreateMessge(Setup.FromAddress, Notification.EmailAddresses);
            // The start time in the subject is local time, taken when the message is built.
            message.Subject = string.Format(Strings.SchedulerTransferP0StartedAtP1, GetFileName(filePath), DateTime.Now);
            return message;
        }

        public MailMessage BuildTransferFailedToStart(string filePath, ErrorInfo errorInfo)
        {
            return BuildFailedToStart("Transfer", filePath, errorInfo);
        }

        public MailMessage BuildTransferEnd(TransferSetting setting, IJobMonitoringInfo[] monitoringInfo, ErrorInfo errorInfo, string filePath)
        {



            var message = CreateMessge(Setup.FromAddress, Notification.EmailAddresses);
            // When errorInfo is null, the status comes from the last monitoring entry, so
            // monitoringInfo must then be non-empty.
            var processStatus = errorInfo == null ? GetDescription(monitoringInfo[monitoringInfo.Length - 1].Status) : string.Format(Strings.FailedToStart);
            message.Subject = string.Format(Strings.SchedulerTransferP0Ended_ResultP1, GetFileName(filePath), processStatus);

            // The body lists per-run summaries when monitoring info exists; otherwise it holds
            // only the error description, which needs errorInfo.
            if (monitoringInfo != null)
                message.BodyText = BuildTransferBody(setting, monitoringInfo);
            else
                message.BodyText = string.Format(Strings.ErrorDescriptionP0, errorInfo.Message);

            // The destination file is attached only when the last run ended without error; a null
            // or empty monitoringInfo counts as unsuccessful.
            var completedSuccessfully = monitoringInfo != null && monitoringInfo.Length > 0
                && monitoringInfo[monitoringInfo.Length - 1].ErrorInfo == null;
            AddAttachments(message, setting, completedSuccessfully);

            return message;
        }

        private void AddAttachments(MailMessage message, TransferSetting setting, bool completedSuccessfully)
        {
            // Each attachment kind is chosen by an exact token string in AttachmentTokens and
            // needs a non-empty path.
            if (Notification.AttachmentTokens.Contains("Rejected Records File") && 
                !string.IsNullOrEmpty(setting.LogOptions.RejectFilePath.UncPath))
            {
                AddAttachment(message, setting.LogOptions.RejectFilePath.UncPath);
            }

            // Only file-layout destinations qualify; their writer options are cast to
            // FileWriterOptionsBase to get the output path.
            if (Notification.AttachmentTokens.Contains("Transfer Destination File") && setting.Destination is FileLayoutBase && completedSuccessfully)
            {
                AddAttachment(message, ((FileWriterOptionsBase)setting.Destination.WriterOptions).FilePath);
            }

            if (Notification.AttachmentTokens.Contains("Transfer Profile File") &&
                !string.IsNullOrEmpty(setting.LogOptions.FilePath.UncPath))
            {
                AddAttachment(message, setting.LogOptions.FilePath.UncPath);
            }

            if (Notification.AttachmentTokens.Contains("Transfer Source File"))
            {
                // A source that is not a file layout gives null here and is skipped.
                var sourceObject = setting.Source as FileLayoutBase;
                if (sourceObject != null && !string.IsNullOrEmpty(sourceObject.ReaderOptions.FilePath))
                {
                    AddAttachment(message, sourceObject.ReaderOptions.FilePath);
                }
            }
        }

        /// <summary>
        /// A missing file is skipped without any note. A file over 1048576 bytes, e.g. 2,000,000
        /// bytes, adds a note to the body instead of an attachment. Any exception while reading
        /// file info or attaching adds an error line to the body, so the message is still sent.
        /// </summary>
        private static void AddAttachment(MailMessage message, string filePath)
        {
            if (FilePath.FileExists(filePath))
            {
                try
                {
                    var fInfo = FilePath.GetFileInfo(filePath);
                    // if the file size > 1 MB, do not attach the file, add text to body to describe it
                    if (fInfo.Length > 1048576)
                    {
                        message.BodyText += string.Format(Localizable.Messages.nFileP0IsLargerThanTheLimitOf1MBAndWasNotAttached_n.Text, filePath);
                        return;
                    }
                
                    var attachment = new Attachment(filePath);
                    message.Attachments.Add(attachment);
                }
                catch (Exception ex)
                {
                    message.BodyText += string.Format(Strings.nErrorAccessingAttachmentFileP0_n, ex.Message);
                }
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Returns only the file name for a non-empty valid path; otherwise returns the input
        /// unchanged, including null or empty.
        /// </summary>
        private string GetFileName(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && Common.IsFilePathValid(filePath))
                return FilePath.GetFileName(filePath);
            return filePath;
        }


        private string BuildTransferBody(TransferSetting setting, IJobMonitoringInfo[] monitoringInfo)
        {
            var bodyBuilder = new StringBuilder();

            // Every entry is cast to TransferMonitoringInfo; an entry of another type throws
            // InvalidCastException.
            foreach (TransferMonitoringInfo info in monitoringInfo)
            {
                BuildTransferBody(setting, bodyBuilder, info);
            }

            return bodyBuilder.ToString();
        }

        private void BuildTransferBody(TransferSetting setting, StringBuilder bodyBuilder, TransferMonitoringInfo info)
        {
            // For timed-out runs the error message comes before the record counts, and the stack
            // trace is added at the end if present.
            if (info.Status == JobStatus.TimedOut && info.ErrorInfo != null)
            {
                bodyBuilder.Append($"{info.ErrorInfo.Message}");
            }
            bodyBuilder.Append(BuildTransferSummary(info));
            bodyBuilder.Append("\n");
            bodyBuilder.Append(string.Format(Strings.nTransferStartedP0_EndedP1, info.StartTime, info.EndTime));
            bodyBuilder.Append(string.Format(Strings.nSourceP0, setting.Source.ShortDescriptionSource));
            bodyBuilder.Append(string.Format(Strings.nDestinationP0, setting.Destination.ShortDescriptionDestination));
            bodyBuilder.Append(string.Format(Strings.nLogIsWrittenToP0, setting.LogOptions.LogFilePath));

            if (info.Status == JobStatus.TimedOut)
            {
                if (info.ErrorInfo?.StackTrace != null)
                    bodyBuilder.Append(Strings.nErrorDetailn + info.ErrorInfo.StackTrace);
            }

        }

        private string BuildTransferSummary(IJobMonitoringInfo monitoringInfo)
        {
            // The cast requires a TransferMonitoringInfo; the counts come from its DataProfile.
            var info = (TransferMonitoringInfo)monitoringInfo;

            return string.Format(Strings.RecordsReadP0_WrittenP1_ErrorsP2_WarningsP3, 
                info.DataProfile.RecordsRead,
                info.DataProfile.RecordsWritten,
                info.DataProfile.RecordsWithErrors, 
                info.DataProfile.RecordsWithWarnings);
        }

        #region Batch

        public MailMessage BuildBatchStart(string filePath)
        {
            var message = CreateMessge(Setup.FromAddress, Notification.EmailAddresses);

            message.Subject = string.Format(Strings.SchedulerBatchP0StartedAtP1, GetFileName(filePath), DateTime.Now);
            return message;
        }

        public MailMessage BuildBatchEnd(TransferSetting[] settings, IJobMonitoringInfo[] monitoringInfos, ErrorInfo errorInfo, string filePath)
        {
            var message = CreateMessge(Setup.FromAddress, Notification.EmailAddresses);
            message.Subject = BuildBatchSubject(settings, monitoringInfos, errorInfo, filePath);
            message.BodyText = BuildBatchBody(settings, monitoringInfos);

            return message;
        }

        public MailMessage BuildBatchFailedToStart(string filePath, ErrorInfo errorInfo)
        {
            return BuildFailedToStart(Strings.Batch, filePath, errorInfo);
        }

        /// <summary>
        /// Cases are checked in order. Fewer monitoring entries than settings gives the
        /// not-completed subject. Otherwise, if every setting has a completed run and the last
        /// entry completed, the success subject is used. Anything else gives the ended-with-error
        /// subject. Example: 3 settings and 2 entries give not-completed; 3 settings, each with a
        /// completed entry, give success.
        /// </summary>
        private string BuildBatchSubject(TransferSetting[] settings, IJobMonitoringInfo[] monitoringInfos, ErrorInfo errorInfo, string filePath)
        {
            if (settings.Length > monitoringInfos.Length)
            {
                return BuildBatchNotProcessedCompletelySubject(monitoringInfos, filePath);
            }

            if (settings.Length == GetSuccessfulCount(monitoringInfos)
                && monitoringInfos[monitoringInfos.Length - 1].Status == JobStatus.Completed)
            {
                return BuildBatchCompletedSuccessfullySubject(filePath);
            }

            return BuildBatchEndedWithErrorSubject(monitoringInfos[monitoringInfos.Length - 1].ErrorInfo, filePath);
        }


        private string BuildBatchCompletedSuccessfullySubject(string filePath)
        {
            return string.Format(Strings.SchedulerBatchP0CompletedSuccessfully, GetFileName(filePath));
        }

        /// <summary>
        /// A reason is appended only when the last entry exists and did not complete; an empty
        /// array gives no reason.
        /// </summary>
        private string BuildBatchNotProcessedCompletelySubject(IJobMonitoringInfo[] monitoringInfos, string filePath)
        {
            var reason = string.Empty;
            if (monitoringInfos.Length > 0)
            {
                var info = monitoringInfos[monitoringInfos.Length - 1];
                if (info.Status != JobStatus.Completed)
                {
                    reason = ". " + string.Format(Strings.ReasonP0, GetDescription(info.Status));
                }
            }

            return string.Format(Strings.SchedulerERRORBatchP0DidNotCompleteSuccessfullyP1, GetFileName(filePath), reason);
        }

        private string BuildBatchEndedWithErrorSubject(ErrorInfo errorInfo, string filePath)
        {
            return string.Format(Strings.SchedulerERRORBatchP0EndedWithError, GetFileName(filePath));
        }

        private string BuildBatchBody(TransferSetting[] settings, IJobMonitoringInfo[] infos)
        {
            var bodyBuilder = new StringBuilder();

            // The summary counts are always written first, whatever the content type.
            bodyBuilder.Append(BuildBatchSummary(settings, infos));
            // Summary stops after the counts and leaves out the per-transfer lines.
            if (Notification.EmailContentType == EmailContentType.Summary)
            {
                return bodyBuilder.ToString();
            }

            bodyBuilder.Append(BuildBatchDetail(settings, infos));

            return bodyBuilder.ToString();
        }

        private string BuildBatchSummary(TransferSetting[] settings, IJobMonitoringInfo[] infos)
        {
            var summaryBuilder = new StringBuilder(100);
            // Counts distinct settings that have at least one completed run, not completed runs.
            var successfulCount = GetSuccessfulCount(infos);
            summaryBuilder.Append(string.Format(Strings.BatchSummaryn));
            summaryBuilder.Append(string.Format(Strings.TotalTransferstP0n, settings.Length));
            summaryBuilder.Append(string.Format(Strings.CompletedSuccessfullytP0n, successfulCount));
            // Did-not-run counts settings with no monitoring entry; failed counts the remaining
            // settings that ran without a completed run.
            var notRunCount = 0;
            foreach (var setting in settings)
                if (GetMonitoringInfosForSetting(infos, setting).Length == 0) notRunCount++;
            // Example: 5 settings, 2 successful and 1 with no monitoring entry give Failed 2 and
            // Did not run 1.
            summaryBuilder.Append(string.Format(Strings.FailedtP0n, settings.Length - successfulCount - notRunCount));
            summaryBuilder.Append(string.Format(Strings.DidNotRuntP0n, notRunCount));
            summaryBuilder.Append("\n");
            return summaryBuilder.ToString();
        }

        private string BuildBatchDetail(TransferSetting[] settings, IJobMonitoringInfo[] infos)
        {
            var detailBuilder = new StringBuilder();
            for (int i = 0; i < settings.Length; i++)
            {
                var setting = settings[i];
                var monitoringInfos = GetMonitoringInfosForSetting(infos, setting);
                // Settings that never ran get no detail line.
                if (monitoringInfos.Length == 0) continue;
                detailBuilder.Append(BuildBatchTransferSummary(setting, monitoringInfos));
            }

            detailBuilder.Append("\n");

            return detailBuilder.ToString();
        }

        /// <summary>
        /// Matches by reference identity, so only the same TransferSetting instance that produced
        /// an entry counts, not an equal copy.
        /// </summary>
        private IJobMonitoringInfo[] GetMonitoringInfosForSetting(IJobMonitoringInfo[] infos,
            TransferSetting setting)
        {
            var list = new System.Collections.Generic.List<IJobMonitoringInfo>();
            foreach (TransferMonitoringInfo info in infos)
            {
                if (ReferenceEquals(info.Setting, setting))
                {
                    list.Add(info);
                }
            }

            return list.ToArray();
        }

        private string BuildBatchTransferSummary(TransferSetting setting, IJobMonitoringInfo[] infos)
        {
            var summary = string.Empty;
            foreach (var info in infos)
            {
                // One line per run: the setting description, the processor, the status text and
                // the record counts, followed by an error line when the run has one.
                summary += $"{setting.ShortDescripiton} - {info.Processor} ({GetDescription(info.Status)})\t{BuildTransferSummary(info)}\n";
                if (info.ErrorInfo != null)
                {
                    summary += string.Format(Strings.ERRORP0n, info.ErrorInfo.Message);
                }
            }
            return summary;
        }

        private int GetSuccessfulCount(IJobMonitoringInfo[] infos)
        {
            // Keyed by setting, so a setting that completed in several runs is counted once.
            var dict = new System.Collections.Generic.Dictionary<TransferSetting, TransferSetting>();
            foreach (var info in infos)
            {
                if (info.Status == JobStatus.Completed)
                {
                    var setting = (TransferSetting)((TransferMonitoringInfo)info).Setting;
                    dict[setting] = setting;
                }
            }

            return dict.Count;
        }
        #endregion

        #endregion
    }

    internal static class ServerJobTypeExtensionMethods
    {
        /// <summary>
        /// Uses the text after the last dot in the whole string, compared in upper case. Example:
        /// "Nightly.batch" gives TransferBatch. A null or empty path, a path with no dot, or an
        /// unknown extension gives Transfer.
        /// </summary>
        public static ServerJobType GetServerJobTypeFromFilePath(this string filePath)
        {
            var result = ServerJobType.Transfer;
      
            if (string.IsNullOrEmpty(filePath) || filePath.LastIndexOf('.') < 0)
            {
                return result;
            }

            var extension = filePath.Substring(filePath.LastIndexOf('.') + 1);
            switch (extension.ToUpper())
            {
                case "XFER":
                    return ServerJobType.Transfer;
                case "BATCH":
                    return ServerJobType.TransferBatch;
                case "DBBATCH":
                    return ServerJobType.DbBatch;
                case "DF":
                    return ServerJobType.Dataflow;
                case "WF":
                case "WFS":
                    return ServerJobType.Workflow;
                case "RMD":
                    return ServerJobType.ReportMiningExport;
                case "RTDF":
                    return ServerJobType.RunTimeDataflow;
                case "DP":
                    return ServerJobType.DataPrep;
                case "AI":
                case "ATEM":
                    return ServerJobType.AiFlow;
                default:
                    return result;
            }
        }

        /// <summary>
        /// True for exactly five types: AiFlow, WebService, Dataflow, Workflow and RunTimeDataflow.
        /// </summary>
        public static bool IsFlowJob(this ServerJobType jobType)
        {
            if (jobType == ServerJobType.AiFlow ||
                jobType == ServerJobType.WebService ||
                jobType == ServerJobType.Dataflow ||
                jobType == ServerJobType.Workflow ||
                jobType == ServerJobType.RunTimeDataflow)
                return true;
            return false;
        }
    }
}
