/*
 * Builds, runs and records the data profiling and data quality flows for one catalog artifact.
 * GenerateProfileAndQuality loads the artifact's shared action from its deployment archive and
 * resets the quality backup state. It then resolves the output paths and has the subclass build
 * the profiling flow, plus a quality flow when rules exist. The merged flow is saved as XML and
 * started either as a scheduled job or as an immediate job. The paths and job ids are then written
 * back into the artifact's ProfileQualityInfo and persisted.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public abstract class CatalogQualityAndProfileGenerator
{
    private bool _FirstLoad = true;
    private readonly IServerComponentHost _host;
    private readonly ScheduledJobManager _scheduledJobManager;
    private readonly ServerComponentProjectDeployment _ServerComponentProjectDeployment;
    private ConcurrentDictionary<string, ResourceCatalogArtifact> _AllItems;

    protected abstract CatalogArtifactType SupportedArtifactType { get; }
    /// <summary>
    /// Read from the host on each use; the parameterless constructor leaves _host and
    /// _scheduledJobManager null, so server and scheduling calls need the host constructor.
    /// </summary>
    private ITransferServerProxy _Server => _host.Proxy;

    public CatalogQualityAndProfileGenerator(IServerComponentHost host)
    {
        _host = host;
        _scheduledJobManager = new ScheduledJobManager(host);
    }
  
    public CatalogQualityAndProfileGenerator()
    {
    }

    public void GenerateProfileAndQuality(ResourceCatalogArtifact artifact, ScheduledJobTransfer? job = null)
    {
        try
        {
                var sharedAction = LoadSharedAction(artifact);
                StartProfilingAndQuality(artifact, sharedAction,job);
        }
        catch (Exception e)
        {
            // Any failure is rethrown as a plain Exception holding only the original message, so
            // the original type, inner exception and stack trace are not carried along.
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Runs the steps in this order: reset the backup state, resolve the three paths, build and
    /// merge the flows, save the merged flow, start a job, then record the results. The job refers
    /// to the saved file path, so saving has to come before starting.
    /// </summary>
    private void StartProfilingAndQuality(ResourceCatalogArtifact artifact, 
        SharedAction sharedAction, ScheduledJobTransfer? job)
    {
        RefreshDataQualityBackUpState(artifact,job);
        var dataFlowPath = BuildPaths(artifact, FileType.dataflw.ToString(), Localizable.Messages.QualityAndProfileFlowPathSuffix.Text);
        var profilePath = BuildPaths(artifact, FileType.profile.ToString(), Localizable.Messages.ProfilePathSuffix.Text);
        var qualityPath = BuildPaths(artifact, FileType.qulaty.ToString(),Localizable.Messages.QualityPathSuffix.Text);

        var dataProfilingFlow = BuildProfilingFlow(sharedAction.ItemData, profilePath);
        // Null when the artifact has no quality rules; the combine step then returns the profiling
        // flow alone.
        var dataQualityFlow = TryBuildQualityFlow(sharedAction.ItemData, artifact, qualityPath);
        var combinedFlow = BuildCombinedFlowForQualityAndProfiling(dataProfilingFlow,dataQualityFlow);
        var dataflowToExecute = SaveDataFlow(combinedFlow, dataFlowPath);
        
        // A job argument alone decides the job type: given a job it is Scheduled, with null it is
        // NonScheduled.
        var jobType = job != null ? ProfileAndQualityJobType.Scheduled : ProfileAndQualityJobType.NonScheduled;
        var (nonSchJobInfoId,scheduledJobId) = ExecuteProfileAndQualityFlow(combinedFlow,dataflowToExecute,job,jobType);
        
        PostActionsOnExecutingFlow(artifact, dataFlowPath, profilePath, qualityPath, nonSchJobInfoId, scheduledJobId,jobType);
    }
    
    protected abstract DataflowDocument BuildProfilingFlow(IFlowItemData flowItemData, string profilePath);
    protected abstract DataflowDocument BuildDataQualityFlow(IFlowItemData flowItemData, ResourceCatalogArtifact artifact,
        string qualityOutputPath);

    public abstract FlowDocumentItemAction BuildPassThruAction(IFlowItemData flowItemData,
        ResourceCatalogArtifact artifact,
        string qualityOutputPath);

    private FilePath SaveDataFlow(DataflowDocument flow, string path)
    {
        var df = new DataflowPersister();
        df.SaveXmlToFile(flow, path);
        return new FilePath(path, true);
    }

    /// <summary>
    /// Only the slot for the job type is filled and the other holds -1. For example, a scheduled
    /// job saved as 42 gives (-1, 42), and an immediate job started as 15 gives (15, -1).
    /// </summary>
    private (long nonScheduledJobId, long scheduledJobId) ExecuteProfileAndQualityFlow(DataflowDocument combinedFlow,
        FilePath dataFlowPath, ScheduledJobTransfer job,ProfileAndQualityJobType jobType)
    {
        var jobId = jobType.IsScheduled() ?  
                  CreateAndStartScheduledJob(dataFlowPath,job) : 
                  CreateAndStartNonScheduledJob(dataFlowPath, combinedFlow);
              
        return (jobType.IsScheduled() ? -1 : jobId, jobType.IsScheduled() ? jobId : -1);
    }
    
    // Generation of data quality flow
    private DataflowDocument? TryBuildQualityFlow(IFlowItemData itemData, ResourceCatalogArtifact artifact, string qualityPath)
    {
        // With no rules the method returns null. The output path is recomputed from the same
        // arguments the caller used, so it equals the caller's qualityPath.
        var manager = new CatalogDataQualityRuleManager(_host);
        var rules = manager.GetAllDataQualityRules(artifact);

        if (rules.Any())
        {
            return BuildDataQualityFlow(itemData, artifact,
                BuildPaths(artifact, FileType.qulaty.ToString(),Localizable.Messages.QualityPathSuffix.Text));
        }

        return null;
    }
  
    private void RefreshDataQualityBackUpState(ResourceCatalogArtifact artifact, ScheduledJobTransfer? job = null)
    {
        var manager = new CatalogDataQualityRuleManager(_host);
        
        manager.ResetBackupInformation(artifact, job);
    }

    /// <summary>
    /// When no deployment matches, File.Exists receives null and returns false, so a
    /// CacheMissException is thrown; a matching deployment skips the file check.
    /// </summary>
    private IArchive GetArchiveForDeployment(long deploymentId)
    {
        var deployments = _Server.LoadDeployments();
        var deployment =deployments.FirstOrDefault(i => i.Id == deploymentId);

        if(deployment == null)
        {
            if(!File.Exists(deployment?.ClusterArchiveFilePath))
                throw new CacheMissException(Localizable.Messages.DeploymentNotFound.Text);
        }

        var archive = LorlaviaArchive.GetArchiveOnServer(deployment);
        return archive;
    }

    /// <summary>
    /// artifact and oldArtifact are the same object, so the new info replaces the caller's and
    /// UpdateArtifact receives that one object twice. Quality information and the rule list carry
    /// over, and LastRunDtTm is set to local now.
    /// </summary>
    private void PostActionsOnExecutingFlow(ResourceCatalogArtifact oldArtifact, string dataFlowPath,
        string profilePath, string qualityPath, long jobInfoId, long scheduledJobId,ProfileAndQualityJobType jobType)
    {
        var persister = new ResourceCatalogArtifactPersister(JaldaLinContext.GetInstance(TenantContext.TenantName));
        var artifact = oldArtifact;
        // A jobInfoId of -1 keeps the old JobInfoId. For example, old scheduled ids [3] plus new
        // id 9 give [3, 9], while immediate job 15 gives JobInfoId 15 and an empty list.
        var profileQualityInfo = new ProfileQualityInfo
        {
            ProfilePath = profilePath,
            FlowPath = dataFlowPath,
            LastRunDtTm = DateTime.Now,
            QualityPath = qualityPath,
            DataQualityInformation = oldArtifact.ProfileQualityInfo.DataQualityInformation,
            DataQualityRuleList = oldArtifact.ProfileQualityInfo.DataQualityRuleList,
            JobInfoId = jobInfoId != -1 ? jobInfoId : oldArtifact.ProfileQualityInfo.JobInfoId,
            ScheduledJobId = jobType.IsScheduled() ? oldArtifact.ProfileQualityInfo.ScheduledJobId.ToList() : [], 
            JobType = jobType
        };

        if (jobType.IsScheduled())
        {
            profileQualityInfo.ScheduledJobId.Add(scheduledJobId);
        }
        
        artifact.ProfileQualityInfo = profileQualityInfo;
        persister.UpdateArtifact(artifact, oldArtifact);
    }

    /// <summary>
    /// Any response other than Success throws with the response's error message; otherwise the id
    /// of the saved job is returned.
    /// </summary>
    private long CreateAndStartScheduledJob(FilePath dataFlowPath, ScheduledJobTransfer job)
    {
        var scheduleJob = CreateJob(dataFlowPath, job);

        var response = _scheduledJobManager.SaveScheduledJob(scheduleJob, new UserInfo{UserName = job.CreatedBy});

        if (response.ResponseType != CommandResponseType.Success)
        {
            throw new Exception(response.ErrorInfo.Message);

        }

        var scheduleResult = response.Result;
        return scheduleResult.Id;
    }

    /// <summary>
    /// Packs the merged flow and its dependencies into an archive, names the job after the saved
    /// flow file, and returns the id the server gives when it starts the job.
    /// </summary>
    private long CreateAndStartNonScheduledJob(FilePath dataFlowPath, DataflowDocument combinedFlow)
    {
        var fileName = FilePath.GetFileName(dataFlowPath.UncPath);
        var archiveBytes =
            LorlaviaArchive.BuildArchiveForFlowAndDependencies(combinedFlow.Name, combinedFlow);

        var job = new Job(combinedFlow, dataFlowPath.Path)
        {
            ArchiveBytes = archiveBytes,
            Name = fileName
        };

        return _Server.StartJob(job);
    }

    /// <summary>
    /// Copies the caller's job onto the saved flow file. A new record gets Id 0, a default Started
    /// value and the current local CreateDtTm. The server name "Any Server" becomes empty, and the
    /// trace level and priority are fixed.
    /// </summary>
    private ScheduledJobTransfer CreateJob(FilePath flowPath, ScheduledJobTransfer job)
    {
        var parameters = new ScheduledJobTransfer();
        parameters.Id = job.IsNewRecord ? 0 : job.Id;
        parameters.Name = job.Schedule.Name;
        parameters.Description = job.Description;
        parameters.IsDirty = true;
        parameters.Schedule = job.Schedule;
        parameters.ServerName = job.ServerName == "Any Server" ? "" : job.ServerName;
        parameters.Started = job.IsNewRecord ? new DateTimeOffset() : job.Started;
        parameters.NextRunTimer = job.NextRunTimer;
        parameters.NotificationEmail = job.NotificationEmail;
        parameters.TraceLevel = FileTraceLevel.None;
        parameters.JobParametersXml = job.JobParametersXml;
        parameters.Priority = JobPriority.Medium;
        // Reduces to job.IsActive, since both sides are false whenever job.IsActive is false.
        parameters.IsActive = (job.IsNewRecord && job.IsActive) || job.IsActive;
        parameters.JobOptions = job.JobOptions;
        parameters.FilePath = flowPath.Path;
        parameters.FilePathResolved = flowPath;
        parameters.UserInfo = job.UserInfo;
        parameters.IsFile = true;
        parameters.RunAllJobsOnSameServer = true;
        parameters.IsCatalogScheduledJob = job.IsCatalogScheduledJob;
        parameters.CreateDtTm = job.IsNewRecord ? DateTime.Now : job.CreateDtTm;
        parameters.CreatedBy = job.CreatedBy;
        parameters.ScheduleDetails = job.ScheduleDetails;

        return parameters;
    }

    /// <summary>
    /// Produces an every-day daily schedule starting at the given time, with each TypeName set to
    /// its type's full name.
    /// </summary>
    private Schedule CreateSchedule(DateTime time)
    {
        var schedule = new DailySchedule
        {
            TypeName = typeof(DailySchedule).ToString(),
            DailyScheduleBase = new DailyScheduleEveryDay 
            { 
                TypeName = typeof(DailyScheduleEveryDay).ToString(),
                StartTime = time
            }
        };

        return schedule;
    }
    /// <summary>
    /// A null archive throws, and the loaded document is cast to SharedAction, so a document of any
    /// other kind throws InvalidCastException.
    /// </summary>
    public SharedAction LoadSharedAction(ResourceCatalogArtifact artifact)
    {
        var archive = GetArhiveForDeployment(artifact.DeploymentId);
        if (archive is null)
        {
            throw new Exception(string.Format(Localizable.Messages.DeploymentNotFoundForArtifact.Text));
        }
        return (SharedAction)archive.LoadFlowDocument(
            artifact.FilePath.Path);
    }

    /// <summary>
    /// Builds a combined flow from Profiling and Data Quality Flows where Profiling is like a pass
    /// through map, so that it does not change the output of the quality flow
    /// </summary>
    private DataflowDocument? BuildCombinedFlowForQualityAndProfiling(DataflowDocument profilingDF,
        DataflowDocument? qualityDF)
    {
        if (qualityDF is not null)
        {
            // Starts from the quality flow and adds the profiling action stored under the profile
            // template prefix. Each profiling map is then added, waiting on every AddMap in turn.
            var document = new DataflowDocument(qualityDF);
            document.Actions.Add(profilingDF.Actions[Localizable.FlowTemplates.Profile.Prefix]);
            var maps = profilingDF.Maps;
            
            foreach (var map in maps)
            {
                document.AddMap(map).Wait();
            }
            return document;
        }

        return profilingDF;
    }

    /// <summary>
    /// True only when quality is enabled on the artifact and its stored rule list is not blank.
    /// </summary>
    private bool CanGenerateDataQualityFlow(ResourceCatalogArtifact artifact)
        => artifact.DataQualityEnabled && !string.IsNullOrWhiteSpace(artifact.ProfileQualityInfo.DataQualityRuleList);


    public IArchive GetArhiveForDeployment(long deploymentId)
    {
        var deployments = _Server.LoadDeployments();
        var deployment =deployments.FirstOrDefault(i => i.Id == deploymentId);

        if(deployment == null)
        {
            if(!File.Exists(deployment?.ClusterArchiveFilePath))
                throw new CacheMissException(Localizable.Messages.DeploymentNotFound.Text);
        }

        var archive = LorlaviaArchive.GetArchiveOnServer(deployment);
        return archive;
    }

    /// <summary>
    /// A path already stored for this file type wins; otherwise the file goes to the staging
    /// directory. For example, ArtifactPath A1, suffix S and type profile give A1_S.profile. An
    /// unknown type always falls back.
    /// </summary>
    private string BuildPaths(ResourceCatalogArtifact artifact, string fileType, string suffix = "")
    {
        // gives us cluster shared folder
        var sharedLocationPath = _Server.ClusterSettings.StagingDirectory.UncPath;
        var extension = fileType.StartsWith(".") ? fileType : "." + fileType;
        var fileName = artifact.ArtifactPath + "_" + suffix + extension;

        var path = fileType == FileType.profile.ToString()
            ? artifact.ProfileQualityInfo?.ProfilePath
            : fileType == FileType.dataflw.ToString()
                ? artifact.ProfileQualityInfo?.FlowPath
                : fileType == FileType.qulaty.ToString()
                    ? artifact.ProfileQualityInfo?.QualityPath
                    : null;
                
        var p = !string.IsNullOrEmpty(path)
            ? path
            : FilePath.Combine(sharedLocationPath, fileName);

        return p;
    }
}
