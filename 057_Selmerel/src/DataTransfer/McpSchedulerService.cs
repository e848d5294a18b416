using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.Base;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

/// <summary>
/// MCP (Model Context Protocol) service for scheduling Selmerel job runs from AI agents
/// (Claude Desktop, VS Code Copilot, etc.).  Each public method is exposed as an MCP tool.
///
/// Supported schedule types
/// ─────────────────────────
/// • File-based runs    – pass <c>filePath</c> to the ETL / workflow file directly
/// • Deployment runs    – pass a <c>deploymentId</c>; the ClusterArchiveFilePath stored on
///                        the server is resolved automatically
///
/// Supported AI-friendly schedule helpers
/// ─────────────────────────────────────
/// • <c>ScheduleJobRunOnce</c>          – one-time run at a specific UTC date/time
/// • <c>ScheduleJobHourly</c>           – runs every N minutes
/// • <c>ScheduleJobDaily</c>            – run every day (or weekdays) at a given time
/// • <c>ScheduleJobWeekly</c>           – run on one or more weekdays at a given time
/// • <c>ScheduleJobMonthly</c>          – run on a specific day/month at a given time
/// • <c>ScheduleJobCron</c>             – standard 5-field cron expression
/// • <c>ScheduleJobRunContinuously</c>  – continuous loop with configurable wait windows
/// • <c>ScheduleJobFileDrop</c>         – watch a local / network folder and fire on new files
/// • <c>ScheduleJobEmailDrop</c>        – poll an email inbox for attachments and fire on new mail
/// • <c>ScheduleJobRealTimeRest</c>     – expose a REST endpoint that triggers the job
/// • <c>ScheduleJobSubmission</c>       – fire when a submission URL returns a result
/// • <c>ScheduleJobAS2Listener</c>      – listen for inbound AS2 messages from a partner
/// • <c>ScheduleDeploymentCron</c>      – cron schedule for a deployment given by ID
/// • <c>ScheduleDeploymentByName</c>    – cron schedule for a deployment resolved by name fragment
///
/// All schedule tools accept optional <c>archiveStartItem</c> for workflows that
/// contain multiple top-level ETL items.
/// </summary>
public partial class McpSchedulerService : McpServiceServer
{
    // ── Category / name ───────────────────────────────────────────────────────

    public override string ServiceName => "Scheduler";
    public override string Category    => "Scheduler";

    // ── Helpers ───────────────────────────────────────────────────────────────

    /// <summary>
    /// Lazily-created <see cref="ScheduledJobManager"/> backed by the server host.
    /// </summary>
    private ScheduledJobManager? _jobManagerLazy;

    /// <summary>Returns the shared <see cref="ScheduledJobManager"/> instance.</summary>
    private ScheduledJobManager JobManager => _jobManagerLazy ??= new ScheduledJobManager(Host);

    // ── Shared building blocks ────────────────────────────────────────────────

    /// <summary>
    /// Validates the supplied source path, and constructs a base
    /// <see cref="ScheduledJobTransfer"/> preconfigured for local / network file execution.
    ///
    /// Throws <see cref="System.IO.FileNotFoundException"/> on invalid input —
    /// do NOT catch and return an error response here; let each schedule tool
    /// method convert the exception into an MCP error response via its top-level try/catch.
    /// </summary>
    private ScheduledJobTransfer BuildBaseJob(
        string? filePath,
        string? jobName,
        bool isActive,
        string? archiveStartItem = null)
    {
        if (!string.IsNullOrWhiteSpace(filePath) && !File.Exists(filePath))
        {
            throw new FileNotFoundException(
                $"The specified file path does not exist: {filePath}");
        }

        return new ScheduledJobTransfer
        {
            FilePath         = filePath,
            FilePathResolved = new FilePath(filePath),
            ArchiveStartItem = archiveStartItem,
            IsFile         = true,
            Name           = jobName ?? Path.GetFileName(filePath),
            IsActive       = isActive,
            ServerName     = null,
            Schedule       = new NullSchedule()
        };
    }

    /// <summary>
    /// Constructs a <see cref="ScheduledJobTransfer"/> that can run either a
    /// directly-supplied local <c>filePath</c> or the archive path stored on a
    /// deployment.
    ///
    /// Throws a standard .NET exception (<see cref="ArgumentException"/>,
    /// <see cref="System.IO.FileNotFoundException"/> or
    /// <see cref="Selmerel.Transfer.TransferException"/>) on invalid input —
    /// do NOT catch and return an error response here; let each schedule tool
    /// method convert the exception into an MCP error response via its top-level try/catch.
    ///
    /// Priority rules:
    /// • Exactly one of <paramref name="filePath"/> or the deployment selector
    ///   (<paramref name="deploymentId"/> / <paramref name="deploymentName"/>) must be provided.
    /// • When both are supplied the method throws <see cref="ArgumentException"/>.
    ///
    /// Deployment name matching:
    ///   A deployment matches when its name equals or contains the given name
    ///   (case-insensitive).  If more than one deployment matches, an error is
    ///   returned listing all candidates so the caller (or AI agent) can pick the right one.
    /// </summary>
    private ScheduledJobTransfer BuildJob(
        string?  filePath         = null,
        long?    deploymentId     = null,
        string?  deploymentName   = null,
        string?  archiveStartItem = null,
        string?  jobName          = null,
        bool     isActive         = true)
    {
        bool hasFilePath    = !string.IsNullOrWhiteSpace(filePath);
        bool hasDeploymentId   = deploymentId.HasValue && deploymentId.Value > 0;
        bool hasDeploymentName = !string.IsNullOrWhiteSpace(deploymentName);
        bool hasDeployment     = hasDeploymentId || hasDeploymentName;

        if (!hasFilePath && !hasDeployment)
        {
            throw new ArgumentException(
                "Either filePath or deployment (deploymentId/deploymentName) must be provided");
        }

        if (hasFilePath && hasDeployment)
        {
            throw new ArgumentException(
                "Cannot specify both filePath and deployment - choose one mode");
        }

        if (hasFilePath)
        {
            // File-based execution: always validate the file exists
            if (!File.Exists(filePath!))
            {
                throw new FileNotFoundException(
                    $"The specified file path does not exist: {filePath}");
            }

            return new ScheduledJobTransfer
            {
                FilePath         = filePath!,
                FilePathResolved = new FilePath(filePath!),
                ArchiveStartItem = archiveStartItem,
                IsFile         = true,
                Name           = jobName ?? Path.GetFileName(filePath),
                IsActive       = isActive,
                ServerName     = null,
                Schedule       = new NullSchedule()
            };
        }

        // Deployment-based execution: resolve by ID first, then by name
        Deployment? deployment = null;

        if (hasDeploymentId)
        {
            deployment = Host.GetDeployment(deploymentId!.Value);
            if (deployment == null)
            {
                throw new Selmerel.Transfer.TransferException(
                    $"Deployment with id {deploymentId.Value} was not found on the server");
            }
        }
        else
        {
            // Name-based lookup: load all deployments and search
            Deployment[] allDeployments = LoadAllDeployments();

            var matches = allDeployments
                .Where(d => d.Name.Equals(deploymentName!, StringComparison.OrdinalIgnoreCase)
                         || d.Name.Contains(deploymentName!, StringComparison.OrdinalIgnoreCase))
                .ToArray();

            if (matches.Length == 0)
            {
                throw new Selmerel.Transfer.TransferException(
                    $"No deployment found matching '{deploymentName}'");
            }

            if (matches.Length > 1)
            {
                throw new Selmerel.Transfer.TransferException(
                    $"Multiple deployments match '{deploymentName}'. Please use deploymentId or be more specific. " +
                    $"Matches: {string.Join(", ", matches.Select(d => $"{d.Name} (ID: {d.Id})"))}");
            }

            deployment = matches[0];
        }

        return new ScheduledJobTransfer
        {
            IsFile           = false,
            DeploymentId     = deployment!.Id,
            FilePath         = deployment.ClusterArchiveFilePath,
            FilePathResolved = new FilePath(deployment.ClusterArchiveFilePath),
            ArchiveStartItem = archiveStartItem,
            Name             = jobName ?? deployment.Name,
            IsActive         = isActive,
            ServerName       = null,
            Schedule         = new NullSchedule()
        };
    }

    /// <summary>
    /// Builds the <see cref="UserInfo"/> token used as the <c>userInfo</c>
    /// argument for all <see cref="ScheduledJobManager"/> calls.
    /// </summary>
    private UserInfo BuildUserInfo() => new UserInfo(true);

    // ── ListSchedules ─────────────────────────────────────────────────────────

    /// <summary>
    /// Returns all scheduled jobs currently registered in the scheduler database,
    /// including the job ID, name, active state, and schedule type.
    /// </summary>
    /// <returns>MCP response containing a collection of scheduled job summaries.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ListSchedules()
    {
        try
        {
            Response<ScheduledJobTransfer[]> response = JobManager.GetScheduledJobs(BuildUserInfo());

            if (response.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error retrieving schedules");
            }

            var jobs = response.Result ?? Array.Empty<ScheduledJobTransfer>();

            var summaries = jobs.Select(job => new
            {
                job.Id,
                job.Name,
                job.IsActive,
                job.ScheduleType,
                job.FilePath,
                NextRunTimer = job.NextRunTimer == Schedule.DateTimeMaxValue
                                   ? (DateTimeOffset?)null
                                   : job.NextRunTimer,
                job.CreatedBy,
                job.UpdateOrCreateDate
            }).ToArray();

            return BuildSuccessResponse(summaries);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── GetDeployments ────────────────────────────────────────────────────────

    /// <summary>
    /// Returns a lightweight list of all deployments that currently exist on the
    /// server.  Use the returned <c>id</c> values as the <c>deploymentId</c>
    /// argument when calling the schedule-creation tools.
    /// </summary>
    /// <returns>MCP response containing deployment ID, name, and status for each deployment.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse GetDeployments()
    {
        try
        {
            Deployment[] deployments = LoadAllDeployments();

            var summaries = deployments.Select(d => new
            {
                id                     = d.Id,
                name                   = d.Name,
                status                 = d.Status?.ToString(),
                createdBy              = d.CreatedBy,
                updatedBy              = d.UpdatedBy,
                clusterArchiveFilePath = d.ClusterArchiveFilePath
            }).ToArray();

            return BuildSuccessResponse(summaries);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ModifySchedule ────────────────────────────────────────────────────────

    /// <summary>
    /// Updates an existing scheduled job.  Supply any combination of
    /// <paramref name="jobName"/>, <paramref name="isActive"/>, or
    /// <paramref name="cron"/> to be changed; omit (or leave null) to keep
    /// the current value.
    /// </summary>
    /// <param name="scheduleId">The numeric ID of the schedule to modify (as returned by <c>ListSchedules</c>).</param>
    /// <param name="jobName">Optional new display name for the job.</param>
    /// <param name="isActive">Optional new active state; set to <c>false</c> to disable without deleting.</param>
    /// <param name="cron">Optional new cron expression to replace the current schedule entirely.</param>
    /// <returns>MCP response on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ModifySchedule(
        long scheduleId,
        string? jobName  = null,
        bool?  isActive  = null,
        string? cron     = null)
    {
        try
        {
            if (scheduleId <= 0)
            {
                return BuildErrorResponse("scheduleId must be a positive number");
            }

            // Fetch the existing job
            Response<ScheduledJobTransfer> getResponse = JobManager.GetScheduledJob(scheduleId, BuildUserInfo());

            if (getResponse.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(getResponse.ErrorInfo?.Message ?? $"Schedule with ID {scheduleId} not found");
            }

            ScheduledJobTransfer? job = getResponse.Result;
            if (job == null)
            {
                return BuildErrorResponse($"Schedule with ID {scheduleId} not found");
            }

            // Apply partial updates – only change fields that were explicitly provided
            if (!string.IsNullOrWhiteSpace(jobName))
            {
                job.Name = jobName;
            }

            if (isActive.HasValue)
            {
                job.IsActive = isActive.Value;
            }

            if (!string.IsNullOrWhiteSpace(cron))
            {
                string scheduleKind = job.ScheduleType;
                if (scheduleKind != "Temporal")
                {
                    return BuildErrorResponse(
                        $"Cannot update cron expression for schedule type '{scheduleKind}'. " +
                        $"Cron expressions are only supported for temporal schedules.");
                }

                try
                {
                    job.Schedule = ScheduleFactory.FromCron(cron);
                }
                catch (NotSupportedException ex)
                {
                    return BuildErrorResponse(ex.Message);
                }
            }

            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            Response<ScheduledJobTransfer> saveResponse = JobManager.SaveScheduledJob(job, BuildUserInfo());

            if (saveResponse.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(saveResponse.ErrorInfo?.Message ?? "Unknown error saving schedule");
            }

            return BuildSuccessResponse(new
            {
                ScheduleId = saveResponse.Result!.Id,
                Message    = "Schedule modified successfully"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobCron ───────────────────────────────────────────────────────

    /// <summary>
    /// Creates a new scheduled job that runs on a standard 5-field cron expression.
    /// </summary>
    /// <param name="cron">Standard 5-field cron expression: minute hour dayofmonth month dayofweek.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.  Defaults to the file name or deployment name.</param>
    /// <returns>MCP response containing the new schedule ID on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobCron(
        string  cron,
        string? filePath         = null,
        long?   deploymentId     = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool    isActive         = true,
        string? jobName          = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(cron))
            {
                return BuildErrorResponse("cron expression is required");
            }

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);

            try
            {
                job.Schedule = ScheduleFactory.FromCron(cron);
            }
            catch (NotSupportedException ex)
            {
                return BuildErrorResponse(ex.Message);
            }

            job.ScheduleDetails = job.Schedule.GetScheduleDetail();

            Response<ScheduledJobTransfer> response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            if (response.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error");
            }

            return BuildSuccessResponse(new
            {
                ScheduleId = response.Result!.Id,
                Message    = "Scheduled successfully"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobFileDrop ───────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that watches a local or network folder and triggers
    /// execution when a new file matching the filter appears.
    /// </summary>
    /// <param name="directory">Folder to watch.  Accepts UNC paths (\\server\share) or local paths.</param>
    /// <param name="filter">Wildcard pattern for matching file names inside <paramref name="directory"/>, e.g. <c>*.xml</c>, <c>orders_*.csv</c>.</param>
    /// <param name="filePathToRun">Absolute path to the ETL or workflow file to execute when a matching file appears.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="includeSubdirs">When <c>true</c>, sub-directories of <paramref name="directory"/> are also monitored.</param>
    /// <param name="processExisting">When <c>true</c>, files already present in the folder at schedule start are processed immediately.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the new schedule ID on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobFileDrop(
        string directory,
        string filter,
        string? filePathToRun      = null,
        long?  deploymentId        = null,
        string? deploymentName     = null,
        string? archiveStartItem   = null,
        bool  includeSubdirs       = false,
        bool  processExisting      = true,
        bool  isActive             = true,
        string? jobName            = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(directory))
            {
                return BuildErrorResponse("directory is required");
            }

            var schedule = new RunOnFileDropSchedule
            {
                DirectoryToWatch              = directory,
                Filter                        = filter ?? string.Empty,
                IncludeSubdirectories         = includeSubdirs,
                ProcessExistingFilesOnStartup = processExisting,
                Name                          = "FileDrop"
            };

            var job = BuildJob(filePathToRun, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            if (response.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error");
            }

            return BuildSuccessResponse(new
            {
                ScheduleId = response.Result!.Id,
                Message    = "Scheduled successfully"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobWeekly ─────────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that fires on one or more specific weekdays each week at
    /// a given wall-clock time.
    /// </summary>
    /// <param name="dayOfWeek">Comma-separated list of weekday names, e.g. <c>"Monday,Friday"</c> or <c>"Saturday,Sunday"</c>.  Valid values: Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday.</param>
    /// <param name="time">Wall-clock time in HH:mm format (00:00–23:59), e.g. <c>"09:30"</c> for 9:30 AM.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the new schedule ID on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobWeekly(
        string  dayOfWeek,
        string  time,
        string? filePath         = null,
        long?   deploymentId     = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool    isActive         = true,
        string? jobName          = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(dayOfWeek) || string.IsNullOrWhiteSpace(time))
            {
                return BuildErrorResponse("dayOfWeek and time are required");
            }

            // Parse comma-separated day names
            string[] dayTokens = dayOfWeek
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(d => d.Trim())
                .ToArray();

            if (dayTokens.Length == 0)
            {
                return BuildErrorResponse("At least one day of week must be specified");
            }

            var days = new List<DayOfWeek>();

            foreach (string token in dayTokens)
            {
                if (!Enum.TryParse<DayOfWeek>(token, ignoreCase: true, out var day))
                {
                    return BuildErrorResponse(
                        $"Invalid dayOfWeek '{token}'. Valid values: Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday");
                }

                days.Add(day);
            }

            // De-duplicate
            days = days.Distinct().ToList();

            if (!TimeSpan.TryParse(time, System.Globalization.CultureInfo.InvariantCulture, out var runTime))
            {
                return BuildErrorResponse($"Invalid time '{time}' – expected HH:mm");
            }

            var schedule = new WeeklySchedule
            {
                StartTime = DateTime.Today.Date.Add(runTime)
            };
            schedule.DaysToPerform.AddRange(days);

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            if (response.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error");
            }

            return BuildSuccessResponse(new
            {
                ScheduleId = response.Result!.Id,
                Message    = "Scheduled successfully"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobRunOnce ────────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that executes exactly once at a specified UTC date/time.
    /// </summary>
    /// <param name="utcStartTimeIso">ISO-8601 UTC timestamp for the run, e.g. <c>"2025-12-25T06:00:00Z"</c>.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobRunOnce(
        string  utcStartTimeIso,
        string? filePath         = null,
        long?   deploymentId     = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool    isActive         = true,
        string? jobName          = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(utcStartTimeIso))
            {
                return BuildErrorResponse("utcStartTimeIso is required");
            }

            if (!DateTimeOffset.TryParse(utcStartTimeIso, null,
                System.Globalization.DateTimeStyles.AssumeUniversal,
                out var startOffset))
            {
                return BuildErrorResponse("Invalid utcStartTimeIso – must be an ISO-8601 UTC timestamp");
            }

            var schedule = new RunOnceSchedule
            {
                StartTime = startOffset.UtcDateTime
            };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobHourly ─────────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that runs every N minutes (e.g. every 60 or 15 minutes)
    /// throughout the day.
    /// </summary>
    /// <param name="intervalMinutes">Repeat interval in minutes (1–60).  Use <c>60</c> for once per hour, <c>15</c> for four times per hour, etc.</param>
    /// <param name="startMinute">Minute offset within the hour at which the job should first fire.  Defaults to <c>0</c>, i.e. on the hour.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobHourly(
        int intervalMinutes  = 60,
        int startMinute      = 0,
        string? filePath         = null,
        long?  deploymentId      = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool   isActive          = true,
        string? jobName          = null)
    {
        try
        {
            if (intervalMinutes <= 0 || intervalMinutes > 60)
            {
                return BuildErrorResponse("intervalMinutes must be between 1 and 60");
            }

            var schedule = new HourlySchedule
            {
                IntervalMinutes = intervalMinutes,
                RunPerHourType  = intervalMinutes == 60
                                    ? RunPerHourType.Once
                                    : RunPerHourType.EveryNMinute,
                HourlyRunType   = HourlyRunType.EveryHour,
                StartMinute     = startMinute
            };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobDaily ──────────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that runs every day (or weekdays only) at a given time.
    /// </summary>
    /// <param name="time">Wall-clock time in HH:mm format (00:00–23:59), e.g. <c>"06:00"</c> for 6 AM.</param>
    /// <param name="weekdaysOnly">When <c>true</c>, the job fires Monday through Friday only and does not run on weekends.</param>
    /// <param name="everyNDays">Run every N days (1–365).  Use 1 (default) for every day, 2 for every other day, etc.  Ignored when <paramref name="weekdaysOnly"/> is <c>true</c>.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobDaily(
        string time,
        bool   weekdaysOnly      = false,
        int    everyNDays        = 1,
        string? filePath         = null,
        long?  deploymentId      = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool   isActive          = true,
        string? jobName          = null)
    {
        try
        {
            if (!TimeSpan.TryParse(time, System.Globalization.CultureInfo.InvariantCulture, out var runTime))
            {
                return BuildErrorResponse("Invalid time – expected HH:mm");
            }

            if (everyNDays < 1 || everyNDays > 365)
            {
                return BuildErrorResponse("everyNDays must be 1-365");
            }

            DailyScheduleBase dailyBase;
            if (weekdaysOnly)
            {
                dailyBase = new DailyScheduleWeekdays
                {
                    StartTime = DateTime.Today.Date.Add(runTime)
                };
            }
            else if (everyNDays != 1)
            {
                dailyBase = new DailyScheduleEveryNDays
                {
                    StartTime = DateTime.Today.Date.Add(runTime),
                    ValueForN = everyNDays
                };
            }
            else
            {
                dailyBase = new DailyScheduleEveryDay
                {
                    StartTime = DateTime.Today.Date.Add(runTime)
                };
            }

            Schedule schedule = new DailySchedule { DailyScheduleBase = dailyBase };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobMonthly ────────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that runs on a specific calendar day of one or more months at a fixed time.
    /// </summary>
    /// <param name="dayOfMonth">Day of the month to run on, 1–31.</param>
    /// <param name="time">Wall-clock time in HH:mm format (00:00–23:59), e.g. <c>"08:00"</c>.</param>
    /// <param name="months">Optional comma-separated list of months to restrict the run to, e.g. <c>"1,6"</c> or <c>"January,June"</c>.  Leave empty to run every month.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobMonthly(
        int    dayOfMonth,
        string time,
        string? months           = null,
        string? filePath         = null,
        long?  deploymentId      = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool   isActive          = true,
        string? jobName          = null)
    {
        try
        {
            if (dayOfMonth < 1 || dayOfMonth > 31)
            {
                return BuildErrorResponse("dayOfMonth must be 1-31");
            }

            if (!TimeSpan.TryParse(time, System.Globalization.CultureInfo.InvariantCulture, out var runTime))
            {
                return BuildErrorResponse("Invalid time – expected HH:mm");
            }

            // Parse optional months (comma-separated, supports both numeric 1-12 and month names)
            var monthsList = new List<int>();
            if (!string.IsNullOrWhiteSpace(months))
            {
                string[] monthTokens = months
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(m => m.Trim())
                    .ToArray();

                var monthNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
                {
                    { "January", 1 }, { "Jan", 1 },
                    { "February", 2 }, { "Feb", 2 },
                    { "March", 3 }, { "Mar", 3 },
                    { "April", 4 }, { "Apr", 4 },
                    { "May", 5 },
                    { "June", 6 }, { "Jun", 6 },
                    { "July", 7 }, { "Jul", 7 },
                    { "August", 8 }, { "Aug", 8 },
                    { "September", 9 }, { "Sep", 9 }, { "Sept", 9 },
                    { "October", 10 }, { "Oct", 10 },
                    { "November", 11 }, { "Nov", 11 },
                    { "December", 12 }, { "Dec", 12 }
                };

                foreach (string token in monthTokens)
                {
                    if (monthNames.TryGetValue(token, out int monthValue))
                    {
                        // Valid month name
                        if (!monthsList.Contains(monthValue))
                            monthsList.Add(monthValue);
                    }
                    else if (int.TryParse(token, out int numValue) && numValue >= 1 && numValue <= 12)
                    {
                        // Valid numeric month
                        if (!monthsList.Contains(numValue))
                            monthsList.Add(numValue);
                    }
                    else
                    {
                        return BuildErrorResponse(
                            $"Invalid month name '{token}'. Valid values: January, February, March, April, May, June, July, August, September, October, November, December (or 1-12)");
                    }
                }

                if (monthsList.Count == 0)
                {
                    return BuildErrorResponse("At least one valid month must be specified");
                }

                // Sort the months for consistent scheduling
                monthsList.Sort();
            }
            else
            {
                // Default to all months (1–12) if months parameter not provided
                monthsList = Enumerable.Range(1, 12).ToList();
            }

            var schedule = new MonthlySchedule
            {
                MonthlyScheduleBase = new MonthlyScheduleDayOfMonth
                {
                    DayOfMonth    = dayOfMonth,
                    StartTime     = DateTime.Today.Date.Add(runTime),
                    MonthsToPerform = monthsList
                }
            };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobRunContinuously ────────────────────────────────────────────

    /// <summary>
    /// Creates a job that restarts continuously after each completion, waiting
    /// between the configured minimum and maximum number of seconds between runs.
    /// </summary>
    /// <param name="minWaitSeconds">Minimum seconds to wait before starting the next run.  Use <c>0</c> for no minimum wait.</param>
    /// <param name="maxWaitSeconds">Maximum seconds to wait before starting the next run.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobRunContinuously(
        int    minWaitSeconds    = 10,
        int    maxWaitSeconds    = 60,
        string? filePath         = null,
        long?  deploymentId      = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool   isActive          = true,
        string? jobName          = null)
    {
        try
        {
            var schedule = new RunContinuouslySchedule
            {
                MinWaitForRerunInSeconds = minWaitSeconds,
                MaxRerunWaitInSeconds    = maxWaitSeconds,
                RunAllDay                = true
            };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobRealTimeRest ───────────────────────────────────────────────

    /// <summary>
    /// Creates a job that exposes a REST endpoint; calling that endpoint triggers
    /// the ETL pipeline without waiting for a timer.
    /// </summary>
    /// <param name="resourceName">Resource name for the REST endpoint, e.g. <c>"invoices"</c>.</param>
    /// <param name="method">HTTP method the caller must use to trigger the job, e.g. <c>GET</c>, <c>PUT</c>, or <c>POST</c> (default).</param>
    /// <param name="format">Response body format: <c>JSON</c> (default) or <c>XML</c>.</param>
    /// <param name="filePath">Absolute path to the ETL or workflow file.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePath"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobRealTimeRest(
        string resourceName,
        string method            = "POST",
        string format            = "JSON",
        string? filePath         = null,
        long?  deploymentId      = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool   isActive          = true,
        string? jobName          = null)
    {
        try
        {
            var restSchedule = new RealTimeJobScheduleRest
            {
                ResourceName  = resourceName,
                RestMethod    = Enum.TryParse<RestMethod>(method, true, out var m) ? m : RestMethod.Post,
                RestFormat    = Enum.TryParse<RestFormatType>(format, true, out var f) ? f : RestFormatType.Json,
                StartType     = RealTimeJobStartupType.RestAPI
            };

            var job = BuildJob(filePath, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = restSchedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobEmailDrop ──────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that periodically polls an email inbox (IMAP) or POP3 mailbox
    /// and triggers execution when new messages with matching attachments are found.
    /// </summary>
    /// <param name="emailAddress">Email address used to authenticate with the mail server (e.g. <c>"reports@example.com"</c>).</param>
    /// <param name="password">Password or app-specific password for the mail account.  Store securely in application settings, not hard-coded in scripts.</param>
    /// <param name="filePathToRun">Absolute path to the ETL or workflow file to execute when a matching email arrives.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="server">IMAP/POP3 server hostname, e.g. <c>"imap.gmail.com"</c> or <c>"outlook.office365.com"</c>.  Defaults to a well-known server derived from the email domain.</param>
    /// <param name="port">IMAP/POP3 port number.  Defaults to <c>993</c> (IMAP over SSL).</param>
    /// <param name="useSsl">Whether to use SSL/TLS for the connection.  Defaults to <c>true</c>.  When <c>false</c>, POP3 is used instead of IMAP.</param>
    /// <param name="emailFolder">Folder to poll, e.g. <c>"Inbox"</c>.  Defaults to <c>"Inbox"</c>.</param>
    /// <param name="fromFilter">Only process emails from this sender address.  Leave null or empty to accept all senders.</param>
    /// <param name="subjectFilter">Only process emails whose subject matches this pattern.  Leave null or empty to accept all subjects.</param>
    /// <param name="bodyFilter">Only process emails whose body contains this text.  Leave null or empty to accept all email bodies.</param>
    /// <param name="attachmentFilter">File attachment filter pattern, e.g. <c>"*.xml"</c>.  Only attachments matching this pattern trigger execution.</param>
    /// <param name="saveDirectory">Local folder to save downloaded attachments into.  Defaults to the system temp folder.</param>
    /// <param name="markAsRead">When <c>true</c>, emails are marked as read after being processed.  Defaults to <c>true</c>.</param>
    /// <param name="readUnreadOnly">When <c>true</c>, only unread emails are processed; already-read messages are ignored.  Defaults to <c>true</c>.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobEmailDrop(
        string emailAddress,
        string password,
        string? filePathToRun         = null,
        long?  deploymentId           = null,
        string? deploymentName        = null,
        string? archiveStartItem      = null,
        string? server                = null,
        int    port                   = 993,
        bool   useSsl                 = true,
        string? emailFolder          = "Inbox",
        string? fromFilter           = null,
        string? subjectFilter        = null,
        string? bodyFilter           = null,
        string? attachmentFilter     = "*.xml",
        string? saveDirectory        = null,
        bool   markAsRead            = true,
        bool   readUnreadOnly        = true,
        bool   isActive              = true,
        string? jobName              = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return BuildErrorResponse("emailAddress is required for email drop schedule");
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                return BuildErrorResponse("password is required for email drop schedule");
            }

            // Build email connection info
            var emailConnectInfo = new EmailConnectInfo
            {
                UserName = new EncryptedString { Value = emailAddress },
                Password = new EncryptedString { Value = password },
                Url = server ?? GetDefaultEmailServer(emailAddress),
                Port = port,
                RequireSSL = useSsl,
                ProviderType = Selmerel.Core.Files.FSProviderType.Mailkit,
                EmailProtocol = useSsl ? EmailProtocol.Imap : EmailProtocol.Pop3
            };

            // Build email filters
            var emailFilters = new EmailFilters
            {
                EmailFolder = emailFolder ?? "Inbox",
                FromFilter = fromFilter ?? string.Empty,
                SubjectFilter = subjectFilter ?? string.Empty,
                Body = bodyFilter ?? string.Empty,
                MarkEmailAsRead = markAsRead,
                ReadUnreadOnly = readUnreadOnly
            };

            // Build the schedule
            var schedule = new RunOnEmailDropSchedule
            {
                EmailConnectInfo = emailConnectInfo,
                EmailFilters = emailFilters,
                DirectoryToWatch = saveDirectory ?? Path.GetTempPath(),
                Filter = attachmentFilter ?? "*.xml",
                IncludeSubdirectories = false,
                UsePolling = true
            };

            // Build the job transfer
            var job = BuildJob(filePathToRun, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();

            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Derives a default IMAP server hostname from the domain portion of an email address.
    /// </summary>
    /// <param name="emailAddress">Full email address, e.g. <c>"user@gmail.com"</c>.</param>
    /// <returns>IMAP server hostname such as <c>"imap.gmail.com"</c>.</returns>
    private string GetDefaultEmailServer(string emailAddress)
    {
        if (string.IsNullOrWhiteSpace(emailAddress) || !emailAddress.Contains("@"))
        {
            return "imap.gmail.com";
        }

        // Extract domain from email
        var domain = emailAddress.Split('@')[1].ToLowerInvariant();

        // Determine IMAP server based on domain
        return domain switch
        {
            "gmail.com" => "imap.gmail.com",
            "outlook.com" or "hotmail.com" or "live.com" => "outlook.office365.com",
            "yahoo.com" => "imap.mail.yahoo.com",
            _ => $"imap.{domain}" // Generic fallback
        };
    }

    // ── ScheduleJobSubmission ─────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that polls a webhook / submission URL at a regular interval
    /// and fires whenever the endpoint returns a result indicating new data is ready.
    /// </summary>
    /// <param name="url">The webhook or submission endpoint URL to poll, e.g. <c>"https://api.example.com/jobs/submit"</c>.</param>
    /// <param name="userName">Username for authentication against the endpoint.</param>
    /// <param name="password">Password or token for the given <paramref name="userName"/>.  Store securely in application settings.</param>
    /// <param name="filePathToRun">Absolute path to the ETL or workflow file to execute when new data is detected.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="pollingSeconds">How often to poll the endpoint, in seconds.  Defaults to <c>30</c>.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobSubmission(
        string url,
        string userName,
        string password,
        string? filePathToRun    = null,
        long? deploymentId       = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        int pollingSeconds       = 30,
        bool isActive            = true,
        string? jobName          = null)
    {
        try
        {
            var schedule = new RunOnSubmissionSchedule
            {
                Url                       = url,
                UserName                  = userName,
                Password                  = password,
                PollingIntervalInSeconds  = pollingSeconds
            };

            var job = BuildJob(filePathToRun, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── ScheduleJobAS2Listener ────────────────────────────────────────────────

    /// <summary>
    /// Creates a job that listens for inbound AS2 interchange messages from a
    /// registered partner and fires the ETL pipeline when a matching message arrives.
    /// </summary>
    /// <param name="partner">Registered AS2 partner identifier (as configured in the AS2 partner settings) whose messages should trigger this job.</param>
    /// <param name="filter">Optional message filter expression.  Only AS2 messages matching this pattern will trigger execution.  Pass null or empty to accept all messages.</param>
    /// <param name="filePathToRun">Absolute path to the ETL or workflow file to execute when a matching AS2 message is received.  Provide either this or <paramref name="deploymentId"/>/<paramref name="deploymentName"/>.</param>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="deploymentName">Name of the deployment to use.  Matches deployments whose name equals or contains this value (case-insensitive).  Mutually exclusive with <paramref name="filePathToRun"/>.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.  Leave empty to execute all top-level items.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.  Defaults to the file name or deployment name.</param>
    /// <returns>MCP response containing the saved schedule on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleJobAS2Listener(
        string partner,
        string? filter,
        string? filePathToRun    = null,
        long? deploymentId       = null,
        string? deploymentName   = null,
        string? archiveStartItem = null,
        bool isActive            = true,
        string? jobName          = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(partner))
            {
                return BuildErrorResponse("partner is required for AS2 listener schedule");
            }

            var schedule = new AS2ListenerSchedule
            {
                Partner   = partner,
                Filter    = filter ?? string.Empty,
                StartTime = DateTimeOffset.UtcNow
            };

            var job = BuildJob(filePathToRun, deploymentId, deploymentName, archiveStartItem, jobName, isActive);
            job.Schedule        = schedule;
            job.ScheduleDetails = job.Schedule.GetScheduleDetail();
            var response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            return response.ResponseType == CommandResponseType.Success
                ? BuildSuccessResponse(response.Result!)
                : BuildErrorResponse(response.ErrorInfo?.Message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    // ── Deployment-specific scheduling ────────────────────────────────────────

    /// <summary>
    /// Constructs a <see cref="ScheduledJobTransfer"/> that runs the archive stored
    /// on the deployment with the given ID.
    ///
    /// Throws <see cref="Selmerel.Transfer.TransferException"/> when the deployment
    /// does not exist.
    /// </summary>
    private ScheduledJobTransfer BuildDeploymentJob(
        long    deploymentId,
        string? jobName,
        bool    isActive,
        string? archiveStartItem = null)
    {
        Deployment? deployment = Host.GetDeployment(deploymentId);
        if (deployment == null)
        {
            throw new Selmerel.Transfer.TransferException(
                $"Deployment with id {deploymentId} was not found on the server");
        }

        return new ScheduledJobTransfer
        {
            IsFile           = false,
            DeploymentId     = deployment.Id,
            FilePath         = deployment.ClusterArchiveFilePath,
            FilePathResolved = new FilePath(deployment.ClusterArchiveFilePath),
            ArchiveStartItem = archiveStartItem,
            Name             = jobName ?? deployment.Name,
            IsActive         = isActive,
            ServerName       = null,
            Schedule         = new NullSchedule()
        };
    }

    /// <summary>
    /// Creates a cron-based schedule for the deployment with the given ID.
    /// </summary>
    /// <param name="deploymentId">Numeric ID of an existing deployment.  Use <c>GetDeployments</c> to obtain valid IDs.</param>
    /// <param name="cron">Standard 5-field cron expression: minute hour dayofmonth month dayofweek.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.  Defaults to the deployment name.</param>
    /// <param name="archiveStartItem">Optional name of the top-level ETL item to execute inside a multi-item workflow archive.</param>
    /// <returns>MCP response containing the new schedule ID on success, or an error message on failure.</returns>
    [McpTool(false, true)]
    public McpToolResponse ScheduleDeploymentCron(
        long    deploymentId,
        string  cron,
        bool    isActive         = true,
        string? jobName          = null,
        string? archiveStartItem = null)
    {
        try
        {
            if (deploymentId <= 0)
            {
                return BuildErrorResponse("deploymentId must be a positive number");
            }

            if (string.IsNullOrWhiteSpace(cron))
            {
                return BuildErrorResponse("cron expression is required");
            }

            var job = BuildDeploymentJob(deploymentId, jobName, isActive, archiveStartItem);

            try
            {
                job.Schedule = ScheduleFactory.FromCron(cron);
            }
            catch (NotSupportedException ex)
            {
                return BuildErrorResponse(ex.Message);
            }

            Response<ScheduledJobTransfer> response = JobManager.SaveScheduledJob(job, BuildUserInfo());

            if (response.ResponseType != CommandResponseType.Success)
            {
                return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error");
            }

            return BuildSuccessResponse(new
            {
                ScheduleId = response.Result!.Id,
                Message    = "Scheduled successfully"
            });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Creates a cron-based schedule for a deployment resolved from a name fragment,
    /// optionally narrowed down by a file name fragment inside the deployment.
    /// </summary>
    /// <param name="deploymentNameFragment">Full or partial deployment name.</param>
    /// <param name="cron">Standard 5-field cron expression: minute hour dayofmonth month dayofweek.</param>
    /// <param name="fileNameFragment">Optional full or partial name of the file to start inside the deployment.</param>
    /// <param name="isActive">Whether the schedule is immediately active.  Defaults to <c>true</c>.</param>
    /// <param name="jobName">Optional display name for the job.  Defaults to the deployment name.</param>
    /// <returns>MCP response containing the new schedule ID on success, or an error message on failure.</returns>
    [McpTool(isReadOnly: false)]
    public McpToolResponse ScheduleDeploymentByName(
        string  deploymentNameFragment,
        string  cron,
        string? fileNameFragment = null,
        bool    isActive         = true,
        string? jobName          = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(deploymentNameFragment))
            {
                return BuildErrorResponse("deploymentNameFragment is required");
            }

            if (string.IsNullOrWhiteSpace(cron))
            {
                return BuildErrorResponse("cron expression is required");
            }

            if (!TryResolveDeployment(deploymentNameFragment, fileNameFragment,
                    out var deployment, out var archiveStartItem, out var errorResponse))
            {
                return errorResponse!;
            }

            var job = BuildDeploymentJob(deployment!.Id, jobName, isActive, archiveStartItem);

            try
            {
                job.Schedule = ScheduleFactory.FromCron(cron);
            }
            catch (NotSupportedException ex)
            {
                return BuildErrorResponse(ex.Message);
            }

            return PersistJob(job);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Resolves a deployment (and optional archive start item) from a deployment
    /// name fragment and an optional file name fragment.  Tries a name-based match
    /// first and falls back to a cross match over deployment contents.
    /// </summary>
    private bool TryResolveDeployment(
        string deploymentNameFragment,
        string? fileNameFragment,
        out Deployment? deployment,
        out string? archiveStartItem,
        out McpToolResponse? errorResponse)
    {
        deployment       = null;
        archiveStartItem = null;
        errorResponse    = null;

        Deployment[] allDeployments = LoadAllDeployments();

        if (TryResolveByName(deploymentNameFragment, fileNameFragment, allDeployments,
                out deployment, out archiveStartItem, out errorResponse))
        {
            return errorResponse == null;
        }

        return TryCrossMatch(fileNameFragment ?? deploymentNameFragment, allDeployments,
            out deployment, out archiveStartItem, out errorResponse);
    }

    /// <summary>
    /// Matches deployments whose name equals or contains the name fragment (case-insensitive).
    /// Returns false when none match, so the caller falls back to a cross match; returns true with
    /// an error response when several match.  The file name fragment becomes the archive start item.
    /// </summary>
    private bool TryResolveByName(
        string deploymentNameFragment,
        string? fileNameFragment,
        Deployment[] allDeployments,
        out Deployment? deployment,
        out string? archiveStartItem,
        out McpToolResponse? errorResponse)
    {
        deployment       = null;
        archiveStartItem = null;
        errorResponse    = null;

        var matches = allDeployments
            .Where(d => d.Name != null && d.Name.Contains(deploymentNameFragment, StringComparison.OrdinalIgnoreCase))
            .ToArray();

        if (matches.Length == 0)
        {
            return false;
        }

        if (matches.Length > 1)
        {
            // An exact name match wins over partial matches.
            var exact = matches.Where(d => d.Name.Equals(deploymentNameFragment, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (exact.Length != 1)
            {
                errorResponse = BuildErrorResponse(
                    $"Multiple deployments match '{deploymentNameFragment}'. Please be more specific. " +
                    $"Matches: {string.Join(", ", matches.Select(d => $"{d.Name} (ID: {d.Id})"))}");
                return true;
            }
            matches = exact;
        }

        deployment       = matches[0];
        archiveStartItem = string.IsNullOrWhiteSpace(fileNameFragment) ? null : fileNameFragment;
        return true;
    }

    /// <summary>
    /// Matches the fragment against the archive file name of each deployment (case-insensitive).
    /// Exactly one match resolves the deployment and the whole archive runs; otherwise an error
    /// response is set and false is returned.
    /// </summary>
    private bool TryCrossMatch(
        string fragment,
        Deployment[] allDeployments,
        out Deployment? deployment,
        out string? archiveStartItem,
        out McpToolResponse? errorResponse)
    {
        deployment       = null;
        archiveStartItem = null;
        errorResponse    = null;

        var matches = allDeployments
            .Where(d => !string.IsNullOrEmpty(d.ClusterArchiveFilePath)
                     && Path.GetFileName(d.ClusterArchiveFilePath).Contains(fragment, StringComparison.OrdinalIgnoreCase))
            .ToArray();

        if (matches.Length == 0)
        {
            errorResponse = BuildErrorResponse($"No deployment found matching '{fragment}'");
            return false;
        }

        if (matches.Length > 1)
        {
            errorResponse = BuildErrorResponse(
                $"Multiple deployments match '{fragment}'. Please be more specific. " +
                $"Matches: {string.Join(", ", matches.Select(d => $"{d.Name} (ID: {d.Id})"))}");
            return false;
        }

        deployment = matches[0];
        return true;
    }

    /// <summary>Loads all deployments from the server, or an empty array when none are returned.</summary>
    private Deployment[] LoadAllDeployments() =>
        Host.Admin.LoadDeployments().Result ?? Array.Empty<Deployment>();

    /// <summary>
    /// Saves the given job and converts the result into an MCP response
    /// containing the new schedule ID.
    /// </summary>
    private McpToolResponse PersistJob(ScheduledJobTransfer job)
    {
        Response<ScheduledJobTransfer> response = JobManager.SaveScheduledJob(job, BuildUserInfo());

        if (response.ResponseType != CommandResponseType.Success)
        {
            return BuildErrorResponse(response.ErrorInfo?.Message ?? "Unknown error");
        }

        return BuildSuccessResponse(new
        {
            ScheduleId = response.Result!.Id,
            Message    = "Scheduled successfully"
        });
    }
}
