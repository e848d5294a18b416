using Selmerel.Core;

namespace Selmerel.DataTransfer;

/// <summary>
/// Represents a scheduled job that is associated with a specific artifact.
/// </summary>
public class ArtifactScheduledJob
{
    /// <summary>
    /// Gets or sets the scheduled job.
    /// </summary>
    public ScheduledJobTransfer Job {get;set;} = new ScheduledJobTransfer();

    /// <summary>
    /// Gets or sets the status of the job.
    /// </summary>
    public string JobStatus { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the artifact associated with the job is deleted.
    /// </summary>
    public bool IsArtifactDeleted { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArtifactScheduledJob"/> class.
    /// </summary>
    /// <param name="job">The scheduled job transfer.</param>
    /// <param name="status">The status of the job.</param>
    /// <param name="isArtifactDeleted">Indicates if the associated artifact is deleted.</param>
    public ArtifactScheduledJob(ScheduledJobTransfer job, string status, bool isArtifactDeleted)
    {
        Job.Id = job.Id;
        Job.DeploymentConfigId = job.DeploymentConfigId;
        Job.VirtualModelId = job.VirtualModelId;
        Job.VirtualModelEntity = job.VirtualModelEntity;
        Job.VirtualModelCacheType = job.VirtualModelCacheType;
        Job.ArchiveStartItem = job.ArchiveStartItem;
        Job.ReportModelExportName = job.ReportModelExportName;
        Job.Schedule = job.Schedule;
        Job._Schedule = job.Schedule;
        Job.DeployOnServer = job.DeployOnServer;
        Job.ServerName = job.ServerName;
        Job.Started = job.Started.ToLocalTime();
        Job.NextRunTimer = job.NextRunTimer.ToLocalTime();
        Job.NotificationEmail = job.NotificationEmail;
        Job.TraceFilePath = job.TraceFilePath;
        Job.TraceLevel = job.TraceLevel;
        Job.SaveResumeInfo = job.SaveResumeInfo;
        Job.JobParametersXml = job.JobParametersXml;
        Job.SkipIfRunning = job.SkipIfRunning;
        Job.Priority = job.Priority;
        Job.JobGroup = job.JobGroup;
        Job.IsActive = job.IsActive;
        Job.JobOptions = job.JobOptions;
        Job.FilePath = job.FilePath;
        Job.FilePathResolved = job.FilePathResolved;
        Job.UserInfo = job.UserInfo;
        Job.RedirectLocalOutputFilesToStaging = job.RedirectLocalOutputFilesToStaging;
        Job.DeploymentId = job.DeploymentId;
        Job.IsFile = job.IsFile;
        Job.RunAllJobsOnSameServer = job.RunAllJobsOnSameServer;
        Job.CreateDtTm = job.CreateDtTm.ToLocalTime();
        Job.UpdateDtTm = job.UpdateDtTm.ToLocalTime();
        Job.UpdatedBy = job.UpdatedBy;
        Job.CreatedBy = job.CreatedBy;
        Job.Name = job.Name;
        Job.Description = job.Description;
        Job.DirtyHashCode = job.DirtyHashCode;
        Job.JobId = job.JobId;
        Job.IsCatalogScheduledJob = job.IsCatalogScheduledJob;
        Job.IsFolder = job.IsFolder;
        Job.IsNewRecord = job.IsNewRecord;
        Job.ScheduleDetails = job.ScheduleDetails;
        IsArtifactDeleted = isArtifactDeleted;
        JobStatus = status;
    }
}
