/*
 * Decides whether and which notification mail to send for a scheduled job file, then sends it. The
 * constructor records the file path, detects batch files by extension and creates a
 * NotificationEmailBuilder. Each Process method picks the batch or transfer variant from that
 * flag. SendMail checks the mail setup again before sending. Start mails follow IsEnabled and
 * NotifyOnStart, and end mails follow IsEnabled and the OnFailure notification type. Serializable
 * event argument types carry a file path together with errors, monitoring info or settings.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using MailMessage = Rebex.Mail.MailMessage;


namespace Selmerel.Transfer.Server
{
    internal class NotificationEmailProcessor
    {
        /// <summary>
        /// Created once in Init and reused for every message this processor sends.
        /// </summary>
        public NotificationEmailBuilder _Builder;
        private string _FilePath;
        private bool _IsBatch;
        private NotificationEmail _Notification;
        private MailSetup _Setup;

        #region Public

        public NotificationEmailProcessor(string filePath, MailSetup setup, NotificationEmail notification)
        {
            Init(filePath, notification, setup);
        }

        private void Init(string filePath, NotificationEmail notification, MailSetup setup)
        {
            _FilePath = filePath;
            _Notification = notification;
            _IsBatch = IsBatchFile(filePath);
            _Setup = setup;
            _Builder = new NotificationEmailBuilder(setup, notification);
        }

        /// <summary>
        /// The comparison ignores case, so "Nightly.DbBatch" counts as a batch; an invalid or empty
        /// path is never a batch.
        /// </summary>
        private bool IsBatchFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && Common.IsFilePathValid(filePath))
            {
                var extension = FilePath.GetExtension(filePath);
                return !string.IsNullOrEmpty(extension) && (extension.ToLower() == ".batch" || extension.ToLower() == ".dbbatch");
            }
            return false;
        }
        /// <summary>
        /// Unlike the start and end mails, this one is sent without checking IsEnabled.
        /// </summary>
        public void ProcessFailedToStartMail(ErrorInfo errorInfo)
        {
            if (_IsBatch)
            {
                SendMail(_Builder.BuildBatchFailedToStart(_FilePath, errorInfo));
            }
            else
            {
                SendMail(_Builder.BuildTransferFailedToStart(_FilePath, errorInfo));
            }
        }

        public void ProcessStartMail()
        {
            if (!_Notification.IsEnabled)
                return;

            if (!_Notification.NotifyOnStart) return;


            var message = _IsBatch ? _Builder.BuildBatchStart(_FilePath) : _Builder.BuildTransferStart(_FilePath);

            SendMail(message);
        }

        public void ProcessEndMail(TransferSetting[] settings, IJobMonitoringInfo[] monitoringInfos)
        {
            ProcessEndMail(settings, monitoringInfos, null);
        }

        public void ProcessEndMail(TransferSetting[] settings, IJobMonitoringInfo[] monitoringInfos, ErrorInfo errorInfo)
        {
            MailMessage message;

            if (!_Notification.IsEnabled)
                return;

            // With OnFailure no notice is sent when every setting has a monitoring entry and the
            // last one completed; an empty monitoringInfos throws here.
            if (_Notification.NotificationType == JobNotificationType.OnFailure
                && monitoringInfos.Length == settings.Length
                && monitoringInfos[monitoringInfos.Length - 1].Status == JobStatus.Completed) return;

            if (_IsBatch)
            {
                message = _Builder.BuildBatchEnd(settings, monitoringInfos, errorInfo, _FilePath);
            }
            else
            {
                // A non-batch job uses only the first setting. An empty monitoringInfos is passed
                // as null so the builder writes the error description instead of run summaries.
                message = _Builder.BuildTransferEnd(settings[0], monitoringInfos.Length > 0 ? monitoringInfos : null, errorInfo, _FilePath);
            }
            SendMail(message);
        }

        /// <summary>
        /// If verification reports any message, the first one becomes the text of a
        /// TransferException and nothing is sent.
        /// </summary>
        private void SendMail(MailMessage message)
        {
            // Setup might be changed after scheduled, verify the setup here
            var context = new VerificationContext();
            _Setup.Verify(context);
            if (context.Messages.Count > 0)
            {
                var message2 = string.Format(Localizable.Messages.NotificationEmailSetupHasErrors_P0.Text, context.Messages[0].Message);
                throw new TransferException(message2);
            }

            var sender = new MailSender(_Setup);
            sender.Send(message);
        }
        #endregion
    }

    /// <summary>
    /// Which constructor is used decides which field is set: Errors or MonitoringInfo; the other
    /// stays null.
    /// </summary>
    [Serializable]
    internal class ProcessChainItemEventArgs : EventArgs
    {
        public VerificationMessageList Errors;
        public string FilePath;
        public IJobMonitoringInfo MonitoringInfo;

        public ProcessChainItemEventArgs(string filePath, VerificationMessageList errors)
        {
            FilePath = filePath;
            Errors = errors;
        }

        public ProcessChainItemEventArgs(string filePath, IJobMonitoringInfo monitoringInfo)
        {
            FilePath = filePath;
            MonitoringInfo = monitoringInfo;
        }
    }

    [Serializable]
    internal class ProcessChainEventArgs : EventArgs
    {
        public string FilePath;
        /// <summary>
        /// AddRange copies the caller's settings into this list, so later changes to the caller's
        /// list do not affect it.
        /// </summary>
        public System.Collections.Generic.List<TransferSetting> Settings { get; } = new();
        public System.Collections.Generic.List<VerificationMessage> VerificationErrors { get; } = new();

        public ProcessChainEventArgs(string filePath, System.Collections.Generic.List<TransferSetting> settings, JobMonitoringInfo monitoringInfo)
        {
            FilePath = filePath;
            Settings.AddRange(settings);
            MonitoringInfo = monitoringInfo;
        }

        public JobMonitoringInfo MonitoringInfo { get; }
    }
}
