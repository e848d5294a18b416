/*
 * Provides the common lifecycle for server flow processes that run a Job. Initialization writes
 * any archive bytes carried by the job to a temporary file and opens it as the job's archive. It
 * also attaches the job's trace writer and monitoring details and subscribes to trace writer
 * errors. Close, terminate and dispose undo this by unsubscribing, deleting the temporary archive
 * and sending end notifications. Status changes refresh the monitoring info and save job info, and
 * notification mails go out on start and end when the job and the cluster mail setup allow it.
 */
using System;
using System.IO;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server

;
/// <summary>
/// Represents the base for a flow process.
/// </summary>
public abstract class FlowProcessBase : ProcessBase, IFlowProcessBase, IProcess, ITaskProcessor
{
    protected FlowProcessBase(IServerComponentHost host,Job job,string name)
    : base(name)
    {
        Host = host;
        Job = job;
        // The job keeps whichever trace level, its own or the context's, has the larger numeric
        // value.
        Job.TraceLevel = (FileTraceLevel)Math.Max((int)job.TraceLevel, (int)JaldaLinContext.JobTraceLevel);
        JobCancellationTokenSource = job.CancellationTokenSource;
    }

    protected readonly CancellationTokenSource JobCancellationTokenSource;

    private void ProcessArchiveBits(Job job)
    {
        // Only an archive written here from job bytes is deleted later. A job without bytes leaves
        // the flag false, so DeleteTempArchiveFilePath does nothing for it.
        _DeleteArchiveAfterUse = false;

        if (job.ArchiveBytes != null)
        {
            _DeleteArchiveAfterUse = true;

            ArchiveFilePath = WriteArchiveFile(job.ArchiveBytes);

            job.ArchivePath = ArchiveFilePath;
            Job.Archive = new LorlaviaArchiveSqlite(ArchiveFilePath, string.Empty, true, false);
            Archive = job.Archive;

            if (job.Archive.ConfigFile != null)
            {
                job.ConfigFile = job.Archive.ConfigFile;
            }

            // By default this clears the bytes once they are on disk, and overrides can keep them
            // in memory.
            FlushArchieveBits(job);
        }
    }

    protected virtual void FlushArchieveBits(Job job)
    {
        job.ArchiveBytes = null;
    }

    bool _DeleteArchiveAfterUse = false;
    IArchive Archive;


    protected string ArchiveFilePath;

    private void TraceWriter_UnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }


    private string WriteArchiveFile(byte[] bytes)
    {
        // The file goes to the cluster staging directory when one is configured, with a Temp_Car
        // prefix and a .car extension.
        string tempPath = TempFileManager.GetTempFileName("Temp_Car", ".car",Host?.ClusterSettings?.StagingDirectory?.Path);

        File.WriteAllBytes(tempPath, bytes);

        return tempPath;
    }

    protected TraceWriter GetOrCreateTraceWriter()
    {
        return Job.TraceWriter;
    }

    protected virtual VisualMonitorDocumentInfo GetVisualDocumentInfo()
    {
        return null;
    }

    protected override void OnInitialize()
    {

        base.OnInitialize();
        
        // Runs after base initialization, so the job's archive, archive path and config file are
        // set before the rest of initialization and before start.
        ProcessArchiveBits(Job);
            
        MonitoringInfo.TraceWriter = _TraceWriter = Job.TraceWriter;

        if (Job.ScheduleItem is {})
        {
            ScheduledJobId = Job.ScheduleItem.Id;
        }

        if (Job.FileDrop?.DroppedFilePath is not null)
        {
            ((JobMonitoringInfoBase)MonitoringInfo).DroppedFilePath = Job.FileDrop.DroppedFilePath;
        }

        // Removed again in CloseTraceWriter, which both terminate and dispose call.
        Job.TraceWriter.UnhandledException+=TraceWriter_UnhandledException;
    }

    protected void VerifyJob(Job job)
    {
        bool HasConfigFilePath(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && Path.GetExtension(filePath).Equals(".cfg", StringComparison.OrdinalIgnoreCase);
        }

        // Only scheduled jobs with a deployment id above zero and a config path ending in .cfg, in
        // any letter case, are checked. The path is mapped to the server and logged, and it must
        // exist or a TransferException is thrown.
        if (job.ScheduleItem is not null && job.ScheduleItem.DeploymentId > 0
         && HasConfigFilePath(job.ConfigFilePath))
        {
            string pathOnServer = FilePath.ToServer(job.Host,job.ConfigFilePath);
            job.TraceWriter?.WriteTraceWithFilePath(TraceEvent.Log, Localizable.Messages.ExternalConfigFileLoaded.Text, pathOnServer);

            if (!FilePath.FileExists(pathOnServer))
            {
                throw new TransferException($"Config file path was specified for deployment, but the path {pathOnServer} was not found.");
            }
        }
    }

    public virtual void UpdateOutboundParameters()
    {}

    protected override void OnStart()
    {
        try
        {
            // Failures in starting or in sending the start mail are reported through
            // RaiseUnhandledException instead of escaping OnStart.
            base.OnStart();
            SendStartMail();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(new UnhandledErrorEventArgs(ex));
        }
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();
        // Terminate and close both send the end mail, and SendEndMail checks the notification
        // status so that a second call does not send it again.
        SendEndMail();

        CloseTraceWriter(Host);
        DeleteTempArchiveFilePath();
    }

    protected override void CloseTraceWriter(IServerComponentHost host)
    {
        Job.TraceWriter.UnhandledException -= TraceWriter_UnhandledException;
        base.CloseTraceWriter(host);
    }

    protected override void OnClose()
    {
        base.OnClose();
        SendEndMail();
        UpdateMonitoringInfo();
        DeleteTempArchiveFilePath();
    }

    protected virtual void DeleteTempArchiveFilePath()
    {
        try
        {
            // Disposes the archive before deleting its file, and any failure here is swallowed.
            // The File.Exists check turns the delete step into a no-op when close, terminate and
            // dispose each call this.
            if (!_DeleteArchiveAfterUse) return;

            Archive?.Dispose();
            
            if (!string.IsNullOrWhiteSpace(ArchiveFilePath) && File.Exists(ArchiveFilePath))
            {
                FilePath.DeleteFile(ArchiveFilePath);
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            CloseTraceWriter(Host);
        }

        base.Dispose(disposing);

        DeleteTempArchiveFilePath();
    }

    protected override void OnStatusChanging(JobStatus before, JobStatus after)
    {
        // A move to a lower enum value, outside API runtime jobs, is reported as a host error
        // event naming the process, its type, the job id and both statuses. The status change
        // still proceeds.
        if (before > after && !Job.IsApiRuntimeJob)
        {
            var ex = new Exception();

            Host.RaiseErrorEvent(new ErrorInfo
            {
                Message = string.Format(
                    Localizable.Messages.ProcessP0OfTypeP1JobIdP2_StatusChangingFromP3ToP4.Text,
                    Name, GetType().FullName, Job?.Id, before, after),
                StackTrace = ex.StackTrace

            });
        }

        UpdateMonitoringInfo();

        base.OnStatusChanging(before, after);
    }

    protected override void OnStatusChanged(JobStatus before, JobStatus after)
    {
        UpdateMonitoringInfo();

        _MonitoringInfo.Status = after;

        base.OnStatusChanged(before, after);

        JobInfoWriter?.SaveJobInfo(true,5);
    }

    private bool IsSetupValid()
    {
        // Mail is possible only when the monitoring info provides mail text, the job's
        // notification email is enabled, and the cluster mail setup exists and verifies. Setup
        // problems are raised as host errors and traced.
        if (MonitoringInfo is not IProvidesNotificatoinEmailInfo)
        {
            return false;
        }

        if (Job.NotificationEmail is not { IsEnabled: true })
        {
            return false;
        }

        if (Host.ClusterSettings.MailSetup is null)
        {
            var message = Localizable.Messages.EmailNotificationCannotBeSent_EmailSetupIsNotDefined.Text;
            Host.RaiseErrorEvent(new ErrorInfo { Message = message });
            MonitoringInfo.TraceHelper.Add(message);
            return false;
        }

        var error = Host.ClusterSettings.MailSetup.GetVerificationError();
        if (error != null)
        {
            var message = string.Format(Localizable.Messages.EmailNotificationCannotBeSentDueToErrorInSetup_P0.Text, error);
            Host.RaiseErrorEvent(new ErrorInfo { Message = message });
            MonitoringInfo.NotificationStatus = message;
            MonitoringInfo.TraceHelper.Add(message);
            return false;
        }

        return true;
    }

	private void SendEndMail()
    {
        if (!IsSetupValid())
        {
            return;
        }

        if (!Job.NotificationEmail.NotifyOnEnd)
        {
            return;
        }

        // Once an end mail has been sent or has failed, later calls return here. Start mail
        // statuses use different text, so they do not block the end mail.
        if (MonitoringInfo.NotificationStatus is not null &&
            (MonitoringInfo.NotificationStatus.Contains("End Mail Sent Successfully") ||
             MonitoringInfo.NotificationStatus.Contains("Error Sending End Mail")))
        {
            return;
        }

        // For OnFailure notification, the end mail goes out only when the final status is an error.
        if (Job.NotificationEmail.NotificationType == JobNotificationType.OnFailure && Status != JobStatus.TerminatedDueToError)
        {
            return;
        }

        var emailInfor = (IProvidesNotificatoinEmailInfo)MonitoringInfo;
        var isMailSent = SendMail(emailInfor.MailSubjectEnd, emailInfor.MailBodyEnd);
        var infoToShow = isMailSent ? "End Mail Sent Successfully" : "Error Sending End Mail";
        MonitoringInfo.NotificationStatus = infoToShow;
        MonitoringInfo.TraceHelper.Add(infoToShow);

        JobInfoWriter.SaveJobInfo(false, 1);
    }
    
    private bool SendMail(string subject, string body)
    {
        try
        {
            var message = new Rebex.Mail.MailMessage()
            {
                From = JaldaLinContext.MailSetup.FromAddress,
                To = Job.NotificationEmail.EmailAddresses,
                Subject = subject,
                BodyHtml = body
            };

            var sender = new MailSender(JaldaLinContext.MailSetup);
            sender.Send(message);
            return true;
        }
        catch (Exception exception)
        {
            MonitoringInfo.TraceHelper.Add(
                string.Format(Localizable.Messages.ErrorSendingEmail_P0.Text, exception.Message));
            // A sending error is traced with its message and reported as false, so the caller
            // records its error status text instead of the success text.
            return false;
        }
    }
   
    private void SendStartMail()
    {
        if (!IsSetupValid())
        {
            return;
        }

        if (!Job.NotificationEmail.NotifyOnStart)
        {
            return;
        }

        var providesNotification = MonitoringInfo as IProvidesNotificatoinEmailInfo;
        // The start mail has a subject and no body.
        var isMailSent = SendMail(providesNotification?.MailSubjectStart, default);
        var infoToShow = isMailSent ? "Start Mail Sent Successfully" : "Error Sending Start Mail";
        MonitoringInfo.NotificationStatus = infoToShow;
        MonitoringInfo.TraceHelper.Add(infoToShow);
    }

    /// <summary>
    /// These explicit interface members forward to the base class members.
    /// </summary>
    bool IFlowProcessBase.IsCompleted => base.IsCompleted;
    void IFlowProcessBase.ReaderSetProcessorClosing()
    {
        base.ReaderSetProcessorClosing();
    }

    ErrorInfo IProcess.ErrorInfo
    {
        get { return base.ErrorInfo; }
        set { base.ErrorInfo = value; }
    }
}
