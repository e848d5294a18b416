/*
 * Reads, queues and reports on data profiles for resource catalog artifacts. Public entry points
 * take a user name and artifact id, load the artifact through the catalog authorizer, and for the
 * generate and job calls check the firewall before going on. All of them find the artifact's
 * latest profiling job from two sources: its scheduled job ids and its stored job info id. That
 * job, if any, decides whether a new run is queued, which status is reported, and which end time
 * the profile carries. Every helper shares the single host taken from the tenant service in the
 * constructor.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferServiceSkeleton.Services;

public class DataGovernanceService
{
    private ResourceCatalogAuthorizer _ResourcecTalogArtifactFirewall;
    private readonly FirewallHandler _firewallHandler;
    private readonly JobInfoPersister _JobInfoPersister;

    private IServerComponentHost _Host;

    /// <summary>
    /// Resolves the current server once, and the authorizer, job persister and firewall all use
    /// that same host.
    /// </summary>
    public DataGovernanceService(IProvidesHost tenantService)
    {
        _Host = tenantService.GetCurrentServer();
        _ResourcecTalogArtifactFirewall = new(_Host);
        _JobInfoPersister = new(_Host);
        _firewallHandler = new(_Host);
    }

    /// <summary>
    /// Loads the artifact through the authorizer, with no separate firewall check, and returns its
    /// profile together with the latest job's end time.
    /// </summary>
    public DataProfileDTO GetCatalogArtifactProfile(string username,long artifactId)
    {
        var artifact = _ResourcecTalogArtifactFirewall.GetArtifactById(username, artifactId);
        return GetDataProfile(artifact);
    }

    public string GenerateCatalogArtifactProfileAndQuality(string username, long id)
    {
        var artifact = _ResourcecTalogArtifactFirewall.GetArtifactById(username, id);

        // A user who can load the artifact is still refused here unless the firewall approves them
        // for it.
        if (!_firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact))
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        return GenerateProfileAndQuality(artifact);
    }

    public ProfileStatusDTO GetCatalogArtifactProfileStatus(string username, long id)
    {
        var artifact = _ResourcecTalogArtifactFirewall.GetArtifactById(username, id);

        return GetProfileAndStatus(artifact);
    }

    public JobInfo GetCatalogArtifactProfileAndQualityJob(string username, long id)
    {
        var artifact = _ResourcecTalogArtifactFirewall.GetArtifactById(username, id);
        if (!_firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact))
        {
            throw new ResourceCatalogArtifactAccessDeniedException(id.ToString(), username);
        }

        var job = GetProfileAndQualityJobInfo(artifact);

        // A null job means an id was set but could not be resolved, or no job source exists;
        // callers get an exception instead of null.
        if (job == null)
            throw new Exception(Localizable.Messages.JobStatusNotFound.Text);

        return job;
    }

    
    public DataProfileDTO GetDataProfile(ResourceCatalogArtifact artifact)
    {
        var job = GetProfileAndQualityJobInfo(artifact);
        return GetProfile(artifact,job);
    }
    
    /// <summary>
    /// Reads the profile from the log file at ProfilePath. A LogException from the reader is
    /// rethrown with the localized "corrupted" message; a missing file gets the "not found"
    /// message.
    /// </summary>
    public DataProfileDTO GetProfile(ResourceCatalogArtifact artifact,JobInfo? job)
    {
        try
        {
            if (!File.Exists(artifact.ProfileQualityInfo.ProfilePath))
            {
                throw new Exception(Localizable.Messages.DataProfileNotFound.Text);
            }

            DateTime? jobEndTime = null;
            // The end time goes through its string form and is parsed back. ToLocalTime treats a
            // value of unspecified kind as UTC. With no job, or text that will not parse, the
            // artifact's LastRunDtTm is used unchanged.
            if(job != null && DateTime.TryParse(job.EndTime.ToString(), out DateTime parsedEndTime))
            {
                jobEndTime = parsedEndTime.ToLocalTime();
            }
            else
            {
                jobEndTime = artifact.ProfileQualityInfo.LastRunDtTm;
            }

            return new DataProfileDTO(
                new TransferLogReader(artifact.ProfileQualityInfo.ProfilePath).Profile,
                artifact.Id,
                jobEndTime);
        }
        catch (LogException ex)
        {
            throw new Exception(Localizable.Messages.DataProfileCorrupted.Text, ex);
        }
    }

    /// <summary>
    /// Returns null as soon as a configured source yields nothing, even if the other source found a
    /// job. Example: JobInfoId 42 whose lookup throws, plus one scheduled job found, still gives
    /// null. With no source set at all, both are null and the result is null.
    /// </summary>
    public JobInfo? GetProfileAndQualityJobInfo(ResourceCatalogArtifact artifact)
    {
        var artifactDataProfileJobInfoId = artifact.ProfileQualityInfo.JobInfoId;
        var artifactScheduledJobids = artifact.ProfileQualityInfo.ScheduledJobId;

        JobInfo? jobinfoFromSchedulerId = null;
        JobInfo? jobInfoFromProfilerId = null;

        if (artifactScheduledJobids.Any())
        {
            jobinfoFromSchedulerId = _JobInfoPersister.GetJobInfosFromScheduledTaskId(artifactScheduledJobids.ToArray(), new JobListFilter()).FirstOrDefault();
        }

        // -1 marks an artifact with no stored job id. A lookup that throws is treated as not
        // found.
        if (artifactDataProfileJobInfoId != -1)
        {
            try
            {
                jobInfoFromProfilerId = _JobInfoPersister.GetJobInfoById(artifactDataProfileJobInfoId);
            }
            catch
            {
                jobInfoFromProfilerId = null;
            }
        }

        if ((artifactDataProfileJobInfoId != -1 && jobInfoFromProfilerId == null) ||
            (artifactScheduledJobids.Any() && jobinfoFromSchedulerId == null))
        {
            return null;
        }

        return CompareAndReturnLatestJobInfo(jobinfoFromSchedulerId, jobInfoFromProfilerId);
    }

    /// <summary>
    /// Prefers the later EndTime. If either EndTime is missing, the higher JobSubmissionId wins.
    /// Ties go to job2, the one found by id: two jobs both ending at 10:00 give job2. If only one
    /// is non-null it is returned, and if both are null the result is null.
    /// </summary>
    private JobInfo CompareAndReturnLatestJobInfo(JobInfo job1, JobInfo job2)
    {
        if (job1 != null && job2 != null)
        {
            if (job1.EndTime == null || job2.EndTime == null)
            {
                return job1.JobSubmissionId > job2.JobSubmissionId ? job1 : job2;
            }

            return job1.EndTime > job2.EndTime
                ? job1
                : job2;
        }

        return job1 ?? job2;
    }

    /// <summary>
    /// Picks a generator subclass for each supported artifact type. Any other type throws, with the
    /// type in the message.
    /// </summary>
    private CatalogQualityAndProfileGenerator GetProfileAndQualityBuilder(CatalogArtifactType type)
    {
        CatalogQualityAndProfileGenerator builder;
        switch (type)
        {
            case CatalogArtifactType.ExcelSchema:
                builder = new CatalogQualityAndProfileGeneratorExcel(_Host);
                break;
            case CatalogArtifactType.DelimitedSchema:
                builder = new CatalogQualityAndProfileGeneratorDelimited(_Host);
                break;
            case CatalogArtifactType.DatabaseTable:
                builder = new CatalogQualityAndProfileGeneratorDatabase(_Host);
                break;
            case CatalogArtifactType.FixedSchema:
                builder = new CatalogQualityAndProfileGeneratorFixed(_Host);
                break;
            case CatalogArtifactType.ReportModelSchema:
                builder = new CatalogQualityAndProfileGeneratorReportModel(_Host);
                break;
            default:
                throw new Exception(string.Format(Localizable.Messages.CatalogArtifactNotSupportedForProfiling.Text, type));

        }

        return builder;
    }

    /// <summary>
    /// Matches the stored status text against each JobStatus description. Text that matches none
    /// yields the enum's default value.
    /// </summary>
    private JobStatus GetJobStatusEnumFromDescription(String description)
    {
        return Enum.GetValues(typeof(JobStatus))
            .Cast<JobStatus>()
            .FirstOrDefault(v => v.GetDescription() == description);
    }

    /// <summary>
    /// Skips queuing when the latest job's status maps to Running and returns the localized running
    /// message. Otherwise it hands the artifact and the optional scheduled job to the type's
    /// generator.
    /// </summary>
    public string GenerateProfileAndQuality(ResourceCatalogArtifact artifact, ScheduledJobTransfer job = null)
    {
        var jobInfo = GetProfileAndQualityJobInfo(artifact);

        if (jobInfo != null &&
            GetJobStatusEnumFromDescription(jobInfo.Status) == JobStatus.Running)
        {
            return Localizable.Messages.DataProfileJobRunningMessage.Text;
        }

        var profileAndQualityBuilder = GetProfileAndQualityBuilder(artifact.ArtifactType);
        profileAndQualityBuilder.GenerateProfileAndQuality(artifact, job);

        return Localizable.Messages.DataProfileAndQualitySentToQueue.Text;
    }

    /// <summary>
    /// With no resolvable job, the status depends only on whether the profile file exists. In that
    /// case GetProfile receives a null job, so the profile is dated from LastRunDtTm.
    /// </summary>
    public ProfileStatusDTO GetProfileAndStatus(ResourceCatalogArtifact artifact)
    {
        try
        {
            var dataProfileJobInfo = GetProfileAndQualityJobInfo(artifact);

            if (dataProfileJobInfo == null)
            {
                var profileStatusDTO = new ProfileStatusDTO();

                if (File.Exists(artifact.ProfileQualityInfo.ProfilePath))
                {
                    profileStatusDTO.Status = "Success";
                    profileStatusDTO.Data = GetProfile(artifact,dataProfileJobInfo);
                    return profileStatusDTO;
                }

                profileStatusDTO.Status = "Error";
                profileStatusDTO.Message = Localizable.Messages.DataProfileNotFound.Text;

                return profileStatusDTO;
            }

            var jobStatus = GetJobStatusEnumFromDescription(dataProfileJobInfo.Status);

            return GetProfileStatusDTO(jobStatus, dataProfileJobInfo,artifact);
        }
        catch (LogException ex)
        {
            throw new Exception(Localizable.Messages.DataProfileCorrupted.Text, ex);
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// The checks run in this order and the first that holds wins. Terminating is therefore
    /// reported as its own status whatever HasTerminated returns for it. A status matching none of
    /// the checks is reported as Error.
    /// </summary>
    private ProfileStatusDTO GetProfileStatusDTO(JobStatus jobStatus, JobInfo dataProfileJobInfo
        , ResourceCatalogArtifact artifact)
    {
        var profileStatusDTO = new ProfileStatusDTO();
        
        if (jobStatus.IsSuccess())
        {
            profileStatusDTO.Status = "Success";
            profileStatusDTO.Data = GetProfile(artifact,dataProfileJobInfo);

            return profileStatusDTO;
        }

        if (jobStatus == JobStatus.Terminating)
        {
            profileStatusDTO.Status = "Terminating";
            profileStatusDTO.Message = Localizable.Messages.DataProfileJobTerminatingState.Text;

            return profileStatusDTO;
        }

        if (jobStatus.HasTerminated())
        {
            profileStatusDTO.Status = "Error";
            profileStatusDTO.Message = Localizable.Messages.DataProfileJobTerminatedMessage.Text;

            return profileStatusDTO;
        }

        if (jobStatus.IsRunning())
        {
            profileStatusDTO.Status = "Running";
            profileStatusDTO.Message = Localizable.Messages.DataProfileJobRunningMessage.Text;

            return profileStatusDTO;
        }   
        
        profileStatusDTO.Status = "Error";
        profileStatusDTO.Message = Localizable.Messages.DataProfileJobErrorMessage.Text;
        
        return profileStatusDTO;
    }
}
