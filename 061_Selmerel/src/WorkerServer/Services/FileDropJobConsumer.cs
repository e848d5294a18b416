/*
 * Turns a finished file-drop message into scheduled-job starts. Consume wraps the message in a
 * disposable FileDropJobContext, which supplies the host, the scheduled job, the completed pending
 * drops and an open connection. Each drop is started through a job-management event and its
 * pending-drop record is written back. After that, the job's Started column is updated. Failures
 * are reported as host error or warning events and are not rethrown, so the queue message
 * completes even when a drop or the final update fails.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Oql;
using Selmerel.Scheduler;
using Selmerel.Scheduler.SqlBuilders;
using Selmerel.Transfer;
using MassTransit;
using ICurrentTimeProvider = Selmerel.Core.ICurrentTimeProvider;

namespace Selmerel.WorkerServer.Services;

/// <summary>
/// Consumes FileDropJobQueueMessage and starts a scheduled job for each completed file drop.
/// </summary>
public class FileDropJobConsumer(
    IProvidesHost hostProvider,
    AppConfig appConfig,
    ICurrentTimeProvider currentTimeProvider
) : IConsumer<FileDropJobQueueMessage>
{
    /// <summary>
    /// Consumes the file drop queue message and processes the completed items.
    /// </summary>
    /// <param name="message">The file drop queue message.</param>
    public Task Consume(ConsumeContext<FileDropJobQueueMessage> message)
    {
        var context = new FileDropJobContext(hostProvider, appConfig, message.Message);

        // The context is disposed when Consume returns. ProcessCompletedItem runs synchronously,
        // so disposal comes only after every drop and the Started update have used its connection.
        using var _ = context;

        ProcessCompletedItem(context);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Processes all the completed items of a file drop job.
    /// </summary>
    private void ProcessCompletedItem(
        FileDropJobContext context
    )
    {
        var (host, job, completedItems, cn) = context;

        // Each drop catches its own exceptions inside RunFileDropTask, so one failing drop does
        // not stop the later ones from starting.
        foreach (var completed in completedItems)
        {
            RunFileDropTask(context, completed);
        }

        try
        {
            // Targets only the row whose Id equals job.Id, and Started is the only column named
            // for the update.
            var jobIdCondition = SqlBinaryOperator.Create(
                nameof(ScheduledJob.Id),
                job.Id
            );

            var sqlBuilder = new FileDropSqlBuilder(context.Host.DbInfo);

            var sqlQuery = sqlBuilder.BuildUpdateQuery(
                    job, jobIdCondition, new[] { nameof(ScheduledJob.Started) }
                );

            context.Persister.RunSqlNonQuery(sqlQuery, cn);
        }
        catch (Exception e)
        {
            context.Host.RaiseErrorEvent(new ErrorInfo(e));
        }
    }

    /// <summary>
    /// Runs a completed file drop task.
    /// </summary>
    private void RunFileDropTask(
        FileDropJobContext context,
        PendingFileDrop completed
    )
    {
        var (host, job, _, cn) = context;

        var serverConfiguration = host.DbInfo;

        try
        {
            var runFileDropEvent = new ScheduleItemFileDrop(job, completed);

            if (job.Schedule is RunOnEmailDropSchedule emailSchedule)
            {
                PopulateEmailFields(host, runFileDropEvent, emailSchedule);
            }

            RaiseEvent(
                context.Host,
                new ServerEvent
                {
                    Message = $"Starting file drop job {job.Name} for scheduled item {job.Id}",
                    Severity = ServerEventSeverity.Info
                }
            );

            // The new job id is read back from the event arguments, so it is only set if a
            // job-event handler fills it in while RaiseJobEvent runs; otherwise it stays at the
            // default 0.
            var jobId = StartScheduledJob(host, runFileDropEvent);
            completed.JobId = jobId;
        }
        catch (Exception ex)
        {
            if (completed.ErrorInfo is not null)
            {
                completed.ErrorInfo = new ErrorInfo(ex);
            }

            host.RaiseErrorEvent(new ErrorInfo(ex));
        }
        finally
        {
            // Runs whether or not the start succeeded, so the pending-drop record is written back
            // after both success and failure, carrying the JobId when one was assigned.
            var persister = new PendingFileDropPersister(host);
            persister.Update(completed, cn);
        }
    }

    /// <summary>
    /// Populates the email context fields on the ScheduleItemFileDrop from the email file path.
    /// </summary>
    private void PopulateEmailFields(IServerComponentHost host, ScheduleItemFileDrop job, RunOnEmailDropSchedule emailSchedule)
    {
        // Each early return leaves the email fields unset: a blank or non-email path, a path with
        // fewer than two nodes, no connection info on the schedule, or no message found for the
        // id. Any exception is reported only as a warning, so the file-drop job still starts
        // without email context.
        try
        {
            var filePath = job.DroppedFilePath;

            if (string.IsNullOrWhiteSpace(filePath) || !DataContracts.EmailPath.IsEmailPath(filePath))
            {
                return;
            }

            var emailPath = new UriPath(filePath);

            if (emailPath.Nodes.Count < 2)
            {
                return;
            }

            var mapName = emailPath.Nodes[0];
            // The second path node is URL-unescaped before use, so a node written as a%40b is
            // looked up as a@b.
            var emailUniqueId = Uri.UnescapeDataString(emailPath.Nodes[1]);

            var emailConnectInfo = emailSchedule.EmailConnectInfo;
            if (emailConnectInfo is null)
            {
                return;
            }

            var mapConnection = DataContracts.EmailPath.GetConnection(emailConnectInfo, mapName);

            mapConnection.Open(emailSchedule.EmailFilters);

            var emailResult = mapConnection.GetMailMessageWithSequenceNumber(emailUniqueId);
            var mailMessage = emailResult.Message;
            var sequenceNum = emailResult.SequenceNumber;

            if (mailMessage is null)
            {
                return;
            }

            job.EmailUniqueId = emailUniqueId;
            job.EmailSequenceNum = sequenceNum ?? 0;
            job.EmailFrom = mailMessage.From?.ToString();
            job.EmailTo = mailMessage.To?.ToString();
            job.EmailCc = mailMessage.CC?.ToString();
            job.EmailSubject = mailMessage.Subject;
            // Plain text wins when it is non-empty; otherwise the HTML body is used, and if both
            // are missing the body is an empty string. Example: empty text and HTML "<p>Hi</p>"
            // gives "<p>Hi</p>".
            job.EmailBody = !string.IsNullOrEmpty(mailMessage.BodyText) ? mailMessage.BodyText : mailMessage.BodyHtml ?? string.Empty;
            job.EmailBodyType = mailMessage.HasBodyText ? "Text" : mailMessage.HasBodyHtml ? "Html" : string.Empty;
            // A message without a date gets DateTime.MinValue; otherwise the date's local time is
            // stored.
            job.EmailSentOn = mailMessage.Date?.LocalTime ?? DateTime.MinValue;
            job.EmailMessageId = mailMessage.MessageId?.Id;
            job.EmailHeaders = GetEmailHeaders(mailMessage);
        }
        catch (Exception ex)
        {
            host.RaiseServerEvent(new ServerEvent
            {
                Severity = ServerEventSeverity.Warning,
                Message = $"Failed to populate email context fields: {ex.Message}"
            });
        }
    }

    /// <summary>
    /// Builds one "Name: Value" line per header and skips headers whose name or value text is
    /// blank. A null message or header collection gives an empty string. Headers Subject="Hi" and
    /// X-Empty="" produce the single line "Subject: Hi".
    /// </summary>
    private static string GetEmailHeaders(Rebex.Mail.MailMessage message)
    {
        if (message?.Headers is null)
        {
            return string.Empty;
        }

        var headers = new System.Text.StringBuilder();

        message.Headers.ForEach(header =>
        {
            if (!string.IsNullOrWhiteSpace(header.Name) && !string.IsNullOrWhiteSpace(header.Value?.ToString()))
            {
                headers.AppendLine($"{header.Name}: {header.Value}");
            }
        });

        return headers.ToString();
    }

    
    private long StartScheduledJob(IServerComponentHost host, IScheduledJob job)
    {
        var jobManagementEventArgs = new JobManagementEventArgs()
        {
            Job = job,
            Action = JobManagementAction.Start
        };

        host.RaiseJobEvent(jobManagementEventArgs);
        return jobManagementEventArgs.JobId;
    }
    
    /// <summary>
    /// Publishes an <see cref="ServerEvent"/> event in the tenant being served.
    /// </summary>
    protected void RaiseEvent(IServerComponentHost host, ServerEvent @event)
    {
        // Stamps the host's name as the tenant before publishing, so the event is attributed to
        // the tenant being served.
        @event.TenantName = host.Name;
        host.RaiseServerEvent(@event);
    }
}
