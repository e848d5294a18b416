using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

/// <summary>
/// Provides functionality to manage artifact schedules, including retrieving, creating, and deleting schedules.
/// </summary>
public class ArtifactSchedulerManager
{
    private readonly ScheduledJobTransferPersister _scheduledJobTransferPersister;
    private readonly JobInfoPersister _jobInfoPersister;
    private readonly ResourceCatalogArtifactManager _resourceCatalogArtifactManager;
    private readonly ScheduledJobManager _scheduledJobManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArtifactSchedulerManager"/> class.
    /// </summary>
    /// <param name="host">The server component host for dependencies.</param>
    public ArtifactSchedulerManager(IServerComponentHost host)
    {
        _scheduledJobTransferPersister = new ScheduledJobTransferPersister(host);
        _jobInfoPersister = new JobInfoPersister(host);
        _resourceCatalogArtifactManager = new ResourceCatalogArtifactManager(host);
       _scheduledJobManager = new ScheduledJobManager(host); 
    }

    /// <summary>
    /// Retrieves the artifact schedules with their status and artifact details.
    /// </summary>
    /// <returns>A list of <see cref="ArtifactScheduledJob"/> containing job details and artifact information.</returns>
    public List<ArtifactScheduledJob> GetArtifactSchedule()
    {
        try
        {
            var scheduledJobs = _scheduledJobTransferPersister.GetCatalogSchedules();
            var jobIds = scheduledJobs.Select(job => job.Id).ToArray();

            var jobInfos = _jobInfoPersister.GetJobInfosFromScheduledTaskId(jobIds, new JobListFilter()).ToList();
            var catalogAssets = _resourceCatalogArtifactManager.GetAllArtifacts(true);

            var scheduleTasks = scheduledJobs.Select(job =>
            {
                var matchingJobInfo = jobInfos.FirstOrDefault(item => item.ScheduleItemId == job.Id);
                var jobStatus = matchingJobInfo?.Status ?? JobStatus.Scheduled.ToString();

                var artifact = catalogAssets.FirstOrDefault(asset => asset.ArtifactPath == job.Schedule.Name);
                var isArtifactDeleted = artifact == null;

                return new ArtifactScheduledJob(job, jobStatus, isArtifactDeleted);
            }).ToList();

            return scheduleTasks.OrderByDescending(item => item.Job.UpdateOrCreateDate).ToList();
        }
        catch(Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Creates or updates an artifact schedule.
    /// </summary>
    /// <param name="job">The scheduled job to create or update.</param>
    /// <param name="username">The username making the changes.</param>
    /// <returns>A success message indicating the schedule was created or updated.</returns>
    public string CreateOrUpdateArtifactSchedule(ScheduledJobTransfer job, string username)
    {
        try
        {
            var artifact = _resourceCatalogArtifactManager.GetArtifactByPath(job.Schedule.Name);
            job.Started = new DateTime(job.Started.Ticks, DateTimeKind.Unspecified);
            job.CreatedBy = job.IsNewRecord
                ? username
                : _scheduledJobTransferPersister.LoadJob(job.Id)?.CreatedBy ?? job.CreatedBy;
            _resourceCatalogArtifactManager.GenerateProfileAndQuality(artifact, job);
            return job.IsNewRecord
                ? Localizable.Messages.ArtifactScheduleAddedSuccessfully.Text
                : Localizable.Messages.ArtifactScheduleUpdatedSuccessfully.Text;
        }
        catch(Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Retrieves logs for a specific artifact schedule.
    /// </summary>
    /// <param name="id">The ID of the scheduled job.</param>
    /// <returns>A list of <see cref="JobInfo"/> representing the job logs.</returns>
    public List<JobInfo> GetArtifactScheduleLogs(long id)
    {
        try
        {
            var filter = new JobListFilter { ScheduledTaskId = id };
            return _jobInfoPersister.GetJobInfoList(filter).ToList();
        }
        catch(Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Deletes an artifact schedule if the user is authorized.
    /// </summary>
    /// <param name="id">The ID of the scheduled job to delete.</param>
    /// <param name="username">The username requesting the deletion.</param>
    /// <returns>A success message indicating the schedule was deleted.</returns>
    /// <exception cref="Exception">If the schedule is not found or the user is not authorized.</exception>
    public string DeleteArtifactSchedule(long id, string username)
    {
        try
        {
            var job = _scheduledJobTransferPersister.LoadJob(id) ?? throw new Exception(string.Format(Localizable.Messages.ArtifactScheduleNotFound.Text, id));
            if (IsUserAuthorize(job, username))
            {
                var response = _scheduledJobManager.DeleteScheduledJob(id,new UserInfo(){UserName = username});
                if (response.ResponseType != CommandResponseType.Success)
                {
                    throw new Exception(Localizable.Messages.ArtifactScheduleDeletedFailed.Text);
                }
                return Localizable.Messages.ArtifactScheduleDeletedSuccessfully.Text;
            }
            else
            {
                throw new Exception(Localizable.Messages.YouAreNotAuthorizedToPerformThisOperation.Text);
            }
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Runs a disposable version of an artifact schedule if the user is authorized.
    /// </summary>
    /// <param name="id">The ID of the scheduled job to run.</param>
    /// <param name="username">The username requesting the run.</param>
    /// <returns>A success message indicating the schedule was run.</returns>
    /// <exception cref="Exception">If the schedule is not found or the user is not authorized.</exception>
    public string RunArtifactSchedule(long id, string username)
    {
        try
        {
            var job = _scheduledJobTransferPersister.LoadJob(id) ?? throw new Exception(string.Format(Localizable.Messages.ArtifactScheduleNotFound.Text, id));
            var artifact = _resourceCatalogArtifactManager.GetArtifactByPath(job.Schedule.Name);
            if (artifact != null ? IsUserAuthorize(artifact, username) : IsUserAuthorize(job, username))
            {
                var disposableJob = CreateDisposableJob(job);
                _scheduledJobManager.SaveScheduledJob(disposableJob, new UserInfo(){UserName = username});
                return  !string.IsNullOrEmpty(disposableJob.ServerName) ? 
                    string.Format(Localizable.Messages.TaskSuccessfullySubmittedToRunAtServerP0.Text, disposableJob.ServerName) : 
                    string.Format(Localizable.Messages.TaskSuccessfullySubmittedToRunAtOneOfTheServersOnTheCluster.Text);
            }
            else
            {
                throw new Exception(Localizable.Messages.YouAreNotAuthorizedToPerformThisOperation.Text);
            }
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Creates a disposable job from an existing scheduled job.
    /// </summary>
    /// <param name="job">The original scheduled job.</param>
    /// <returns>A new <see cref="ScheduledJobTransfer"/> configured as a disposable job.</returns>
    /// <exception cref="Exception">If validation errors occur during job creation.</exception>

    public ScheduledJobTransfer CreateDisposableJob(ScheduledJobTransfer job)
    {
        var jobToRun = new ScheduledJobTransfer();
        var runAt = new RunOnceSchedule(true);
        
        jobToRun.DbInfoMaps.AddRange(job.DbInfoMaps);
        runAt.StartTime = runAt.StartTime.AddSeconds(10);
        jobToRun.Schedule = runAt;
        jobToRun.FilePathResolved = job.FilePathResolved;
        jobToRun.ArchiveStartItem = job.ArchiveStartItem;
        jobToRun.IsActive = true;
        jobToRun.IsDisposable = true;
        jobToRun.Id = 0;
        jobToRun.Name = job.Name;
        jobToRun.ServerName = job.ServerName;
        jobToRun.UserInfo = new UserInfo(true);
        jobToRun.NotificationEmail = job.NotificationEmail;
        jobToRun.RedirectLocalOutputFilesToStaging = false;
        jobToRun.TraceFilePath = new FilePath(job.TraceFilePath);
        jobToRun.TraceLevel = job.TraceLevel;
        jobToRun.JobParametersXml = job.JobParametersXml;
        jobToRun.JobOptions = ObjectCopier.DeepCopy(job.JobOptions);
        
        var verificationContext = new VerificationContext();
        jobToRun.Verify(verificationContext);
        if (verificationContext.Messages.Count > 0)
        {
            throw new Exception(
                string.Format(Localizable.Messages.TaskWasNotStartedDueToErrors_P0.Text, verificationContext.Messages[0].Message));
        }

        return jobToRun;
    }

    /// <summary>
    /// Checks if a user is authorized to perform operations on a resource catalog artifact.
    /// </summary>
    /// <param name="artifact">The resource catalog artifact.</param>
    /// <param name="username">The username to check authorization for.</param>
    /// <returns>True if the user is authorized, otherwise false.</returns>
    private bool IsUserAuthorize(ResourceCatalogArtifact artifact, string username)
    {
        if (artifact != null && artifact.CreatedBy != username &&  username != "admin")
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Checks if a user is authorized to perform operations on a scheduled job.
    /// </summary>
    /// <param name="job">The scheduled job.</param>
    /// <param name="username">The username to check authorization for.</param>
    /// <returns>True if the user is authorized, otherwise false.</returns>
    private bool IsUserAuthorize(ScheduledJobTransfer job, string username)
    {
        if (job != null && job.CreatedBy != username && username != "admin")
        {
            return false;
        }
        return true;
    }
}
