/*
 * Serves as the server-side front for resource catalog artifacts: it reads, searches, updates and
 * deletes catalog rows through persisters built from one host, and hands newly deployed files to
 * registered detail managers. Profile work flows through GetProfileAndQualityJobInfo, which picks
 * the newest of an artifact's scheduled and on-demand profile jobs; status reporting, profile
 * reading and generation all build on that choice. Deleting a deployment's artifacts removes their
 * dependent rows and the artifacts in one transaction, then publishes one delete message per
 * artifact. The factory GetResourceCatalogArtifactManager adds the thirteen detail managers that
 * AddArtifacts and the auto-adders' deployment cleanup dispatch to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.Transfer.Server;
using FileType = Selmerel.Core.FileType;

namespace Selmerel.DataTransfer;

internal partial class ResourceCatalogArtifactManager
{
    /// <summary>
    /// Every persister below is built from the same host in the constructor; the deletion by
    /// deployment hands one connection and transaction to several of them so their deletes commit
    /// together.
    /// </summary>
    private readonly ResourceCatalogArtifactPersister _ArtifactPersister;
    private readonly JobInfoPersister _JobInfoPersister;
    private readonly ResourceCatalogGlossaryPersister _resourceCatalogGlossaryPersister;
    private readonly ApiPermissionsPersister _apiPermissionsPersister;

    private readonly RCARequestsPersister _RCARequestsPersister;
    private readonly IServerComponentHost Host;
    private readonly FieldsPersister _FieldsPersister;
    private readonly HierarchicalFieldPersister _hierarchicalFieldPersister;

    /// <summary>
    /// Registry filled by RegisterDetailsManager; AddArtifacts asks it which managers accept a
    /// file, and the auto-adder base calls PerformForEachDetailManager on it to remove a
    /// deployment's artifacts.
    /// </summary>
    public ResourceCatalogDetailManagers DetailManagers { get; }

    public ResourceCatalogArtifactManager(IServerComponentHost host)
    {
        Host = host;
        _ArtifactPersister = new ResourceCatalogArtifactPersister(host);
        _JobInfoPersister = new JobInfoPersister(host);
        _resourceCatalogGlossaryPersister = new ResourceCatalogGlossaryPersister(host);
        _apiPermissionsPersister = new ApiPermissionsPersister(host);
        _RCARequestsPersister = new RCARequestsPersister(host);
        _FieldsPersister = new FieldsPersister(host);
        _hierarchicalFieldPersister = new HierarchicalFieldPersister(host);
        DetailManagers = new ResourceCatalogDetailManagers();
    }

    /// <summary>
    /// File types passed to the deployment archive's GetProjectFileList when the auto-adder lists a
    /// deployment's files; a type missing here is never offered to the detail managers from that
    /// path.
    /// </summary>
    public readonly FileType[] SupportedFileTypes = new[]
    {
        FileType.FlowFile, FileType.EntityFile, FileType.ReportTemplate, FileType.ExpressionLibrary,
        FileType.MappingsFile, FileType.ExcelFile, FileType.TextFile, FileType.XmlFile,
        FileType.FixedFile, FileType.SpParameterFile, FileType.ConnectionFile,
        FileType.CxlFile, FileType.DtdFile, FileType.NetWsdlFile,
        FileType.XsdFile, FileType.DfdlFile, FileType.EdiSchema, FileType.FdlFile, FileType.FixedWidthFile,
        FileType.HierarchicalSchema, FileType.LayoutFile, FileType.LengthDelimited, FileType.MapFile,
        FileType.ModelFile, FileType.PaymentLayout, FileType.ProjectFile, FileType.QvdFile,
        FileType.ReportFile, FileType.SchemaFile, FileType.Spreadsheet, FileType.StylesFile, FileType.Wfd, 
        FileType.Json, FileType.CatalogArtifactDbScript, FileType.KeyOrList, FileType.ApiResourceFile, FileType.AiAgentFile,
        FileType.PromptTemplateFile, FileType.PromptAgentFile, FileType.AiToolFlowFile, FileType.AiAgentSkillFile
    };

    public void RegisterDetailsManager(ResourceCatalogDetailsManagerBase manager)
    {
        DetailManagers.Register(manager);
    }

    public List<ResourceCatalogArtifact> GetAllArtifacts(bool getActiveOnly = true)
    {
        return _ArtifactPersister.GetAllArtifacts(getActiveOnly);
    }
    
    public List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter )
    {
        return _ArtifactPersister.SearchArtifacts(catalogArtifactWebFilter);
    }

    public Fields UpdateFieldDescription(FieldsDTO fieldsDTO)
    {
        return _FieldsPersister.UpdateField(fieldsDTO);
    }

    public void UpdateFieldDescriptionBulk(List<FieldsDTO> fieldsDTO)
    {
        _FieldsPersister.UpdateFieldBulk(fieldsDTO);
    }
    
    public bool UpdateHierachicalFieldDescription(List<HierachialLayoutField> fields, long artifactId)
    {
        return _hierarchicalFieldPersister.UpdateHierachialFields(fields, artifactId);
    }

    public int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter)
    {
        return _ArtifactPersister.GetTotalCountForFilter(catalogArtifactWebFilter);
    }

    /// <summary>
    /// A missing row becomes ResourceCatalogArtifactNotFoundException carrying the id as text, so
    /// callers never receive null from this method.
    /// </summary>
    public ResourceCatalogArtifact GetArtifactById(long id)
    {
        var artifact = _ArtifactPersister.GetArtifactById(id);
        return artifact ?? throw new ResourceCatalogArtifactNotFoundException(id.ToString());
    }
    
    public ICollection<ResourceCatalogArtifact> GetArtifactsUsingFilter(CatalogArtifactFilter filter)
    {
        var artifact = _ArtifactPersister.GetArtifactsUsingFilter(filter);
        return artifact;
    }

    /// <summary>
    /// Same lookup as DoesArtifactExist, but a missing path throws
    /// ResourceCatalogArtifactNotFoundException with the path as its argument instead of returning
    /// false.
    /// </summary>
    public ResourceCatalogArtifact GetArtifactByPath(string path)
    {
        var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);

        return artifact ?? throw new ResourceCatalogArtifactNotFoundException(path);
    }

    public bool DoesArtifactExist(string path)
    {
        var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);
        return artifact != null;
    }

    /// <summary>
    /// Each file goes to every detail manager DetailManagers reports as suitable, so one file can
    /// be passed to several managers, each calling AddArtifactToCatalog with the same deployment
    /// and project path; a file no manager accepts adds nothing.
    /// </summary>
    public void AddArtifacts(IEnumerable<FilePath> filePaths, Deployment deployment, string projectFilePath)
    {
        foreach (var filePath in filePaths)
        {
            var managers = DetailManagers.GetSuitableManager(filePath);

            managers.ForEach(m => m.AddArtifactToCatalog(filePath, deployment, projectFilePath));
        }
    }

    /// <summary>
    /// Resolves the path first, so deleting an unknown path throws the not-found exception rather
    /// than deleting nothing; the returned count comes from the persister.
    /// </summary>
    public int DeleteArtifactByPath(string path)
    {
        var artifact = GetArtifactByPath(path);
        return _ArtifactPersister.DeleteArtifact(artifact);
    }

    /// <summary>
    /// Only Description is copied from the model onto the loaded artifact, which is then passed as
    /// both arguments of UpdateArtifact; a missing path throws before any update.
    /// </summary>
    public long UpdateCatalogArtifact(ResourceCatalogArtifactUpdateModel model)
    {
        var artifact = GetArtifactByPath(model.ArtifactPath);
        artifact.Description = model.Description;
        return _ArtifactPersister.UpdateArtifact(artifact, artifact);
    }

    /// <summary>
    /// Same load, modify and save steps as UpdateCatalogArtifact, but only BusinessTitle changes.
    /// </summary>
    public long UpdateCatalogArtifactTitle(DataContracts.Server.RestApiModels.ResourceCatalogArtifactUpdateTitleModel model)
    {
        var artifact = GetArtifactByPath(model.ArtifactPath);
        artifact.BusinessTitle = model.BusinessTitle;
        return _ArtifactPersister.UpdateArtifact(artifact, artifact);
    }
    
    /// <summary>
    /// Chooses between two sources: the scheduled job ids, of which only the first job info
    /// returned is kept, and the single on-demand JobInfoId, where -1 means none. A null result
    /// means either that neither source is set or that a set source points at a job that can no
    /// longer be loaded; GetProfileAndStatus then falls back on the profile file alone.
    /// </summary>
    public JobInfo GetProfileAndQualityJobInfo(ResourceCatalogArtifact artifact)
    {
        var dataProfileId = artifact.ProfileQualityInfo.JobInfoId;
        var scheduledJobIds = artifact.ProfileQualityInfo.ScheduledJobId;

        JobInfo scheduledJobInfo = null;
        JobInfo dataProfileJobInfo = null;

        if (scheduledJobIds.Any())
        {
            scheduledJobInfo = _JobInfoPersister.GetJobInfosFromScheduledTaskId(scheduledJobIds.ToArray(), new JobListFilter())
                .FirstOrDefault();
        }

        if (dataProfileId != -1)
        {
            try
            {
                // Any failure while loading is treated as a missing job instead of being
                // propagated, which feeds the null check below.
                dataProfileJobInfo = _JobInfoPersister.GetJobInfoById(dataProfileId);
            }
            catch
            {
                // Job was deleted after a profile was generated.

                dataProfileJobInfo = null;
            }
        }

        // Job info id present but job info not found, probably job info was deleted or corrupted.
        // Scheduled job(s) info present but job info not found, probably job(s) were deleted or corrupted.

        if (
            (dataProfileId != -1 && dataProfileJobInfo == null) ||
            (scheduledJobIds.Any() && scheduledJobInfo == null)
        )
        {
            // A set source whose job was not found outweighs a found one: with a loadable
            // scheduled job and an on-demand id whose job was deleted, the result is still null,
            // not the scheduled job.
            return null;
        }

        return CompareAndReturnLatestJobInfo(scheduledJobInfo, dataProfileJobInfo);
    }

    /// <summary>
    /// As called above, job1 is the scheduled job and job2 the on-demand one. With one side null
    /// the other is returned; with both present the later EndTime wins, but if either EndTime is
    /// null the higher JobSubmissionId wins. Ties go to job2 because both comparisons are strict:
    /// equal end times return job2, and submission ids 7 and 4 with a missing end time return the
    /// job with 7.
    /// </summary>
    private JobInfo CompareAndReturnLatestJobInfo(JobInfo job1, JobInfo job2)
    {
        switch (job1)
        {
            case null when job2 == null:
                return null;
            case not null when job2 == null:
                return job1;
            default:
                {
                    switch (job1)
                    {
                        case null when job2 != null:
                            return job2;
                        default:
                            {
                                return job1.EndTime == null ||
                                       job2.EndTime == null
                                    ? (job1.JobSubmissionId > job2.JobSubmissionId ? job1 : job2)
                                    : job1.EndTime > job2.EndTime ? job1 : job2;
                            }
                    }
                }
        }
    }

    /// <summary>
    /// An empty or null list returns before any connection is opened. Rows keyed by artifact id
    /// (glossary links, API permissions, requests, fields) are deleted before the artifact rows,
    /// all on one connection and transaction, so an exception before Commit leaves the transaction
    /// uncommitted when it is disposed.
    /// </summary>
    public void DeleteResourceCatalogArtifactsByDeploymentId(Deployment deployment)
    {
        var artifacts = _ArtifactPersister.GetResourceCatalogArtifactListByDeploymentID(deployment.Id);
        if (artifacts == null || artifacts.Count == 0)
        {
            return;
        }

        using (var dbConnection = Host.CreateAndOpenConnection(HostConnectionUsage.ForPersisterOperations))
        using (var dbTransaction = dbConnection.BeginTransaction())
        {


            // Ids come from the list loaded before the transaction, while the final artifact
            // delete goes by deployment id.
            var artifactIds = artifacts.Select(x => x.Id).ToArray();

            _resourceCatalogGlossaryPersister.DeleteArtifactGlossaryByArtifactID(artifactIds, dbConnection,
                dbTransaction);

            _apiPermissionsPersister.DeleteApiPermissionsByArtifactID(artifactIds, dbConnection, dbTransaction);

            _RCARequestsPersister.DeleteRequestByArtifactID(artifactIds, dbConnection, dbTransaction);

            _FieldsPersister.DeleteFieldsByArtifactID(artifactIds, dbConnection, dbTransaction);

            _ArtifactPersister.DeleteArtifactByDeploymentID(deployment.Id, dbConnection, dbTransaction);

            dbTransaction.Commit();

            // Messages are published after Commit, so if any delete or the Commit throws none are
            // sent; the artifacts were loaded before deletion, so each message can carry the full
            // serialized row.
            artifacts.ForEach(Publish);

        }
    }

    /// <summary>
    /// Announces one deleted artifact on the shared bus, tagged with the host name as tenant and
    /// the artifact table's name, with the whole artifact serialized to XML.
    /// </summary>
    private void Publish(ResourceCatalogArtifact artifact)
    {
        JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
        {
            Id = artifact.Id,
            TenantName = Host.Name,
            ChangeType = PersistableItemChangeType.Delete,
            TableName = PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>(),
            SerializedItem = XmlConverter.ClassObjectToXml(artifact)
        });
    }

    /// <summary>
    /// With no usable job, the outcome rests only on the profile file: Success with the parsed
    /// profile if it exists, otherwise Error with the not-found message. With a job, its status
    /// text is mapped back to JobStatus and GetProfileStatusDTO picks the outcome.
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
                    // The job is null here, so GetProfile takes the last-run time from the
                    // artifact's stored LastRunDtTm.
                    profileStatusDTO.Data = GetProfile(artifact, dataProfileJobInfo);
                    return profileStatusDTO;
                }

                profileStatusDTO.Status = "Error";
                profileStatusDTO.Message = Localizable.Messages.DataProfileNotFound.Text;

                return profileStatusDTO;
            }

            var jobStatus = GetJobStatusEnumFromDescription(dataProfileJobInfo.Status);

            var result = GetProfileStatusDTO(jobStatus, dataProfileJobInfo, artifact);

            return result;
        }
        catch (LogException e)
        {
            // A log read error is rethrown with the localized corrupted-profile message, keeping
            // the original as inner exception.
            throw new Exception(Localizable.Messages.DataProfileCorrupted.Text, e);
        }
        catch (Exception e)
        {
            // Every other exception, including the ones GetProfile raises, is rethrown as a plain
            // Exception carrying only the original message.
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Checks run in a fixed order: success, Terminating, terminated, running, then a generic error
    /// for anything else. Terminating is tested before HasTerminated so it keeps its own status
    /// even if HasTerminated would also accept it. Only the success branch reads the profile file,
    /// which throws if the file is missing.
    /// </summary>
    private ProfileStatusDTO GetProfileStatusDTO(JobStatus jobStatus, JobInfo dataProfileJobInfo,
        ResourceCatalogArtifact artifact)
    {
        var profileStatusDttDTO = new ProfileStatusDTO();

        if (jobStatus.IsSuccess())
        {
            profileStatusDttDTO.Status = "Success";
            profileStatusDttDTO.Data = GetProfile(artifact, dataProfileJobInfo);

            return profileStatusDttDTO;
        }

        if (jobStatus == JobStatus.Terminating)
        {
            profileStatusDttDTO.Status = "Terminating";
            profileStatusDttDTO.Message = Localizable.Messages.DataProfileJobTerminatingState.Text;

            return profileStatusDttDTO;
        }

        if (jobStatus.HasTerminated())
        {
            profileStatusDttDTO.Status = "Error";
            profileStatusDttDTO.Message = Localizable.Messages.DataProfileJobTerminatedMessage.Text;

            return profileStatusDttDTO;
        }

        if (jobStatus.IsRunning())
        {
            profileStatusDttDTO.Status = "Running";
            profileStatusDttDTO.Message = Localizable.Messages.DataProfileJobRunningMessage.Text;

            return profileStatusDttDTO;
        }

        profileStatusDttDTO.Status = "Error";
        profileStatusDttDTO.Message = Localizable.Messages.DataProfileJobErrorMessage.Text;

        return profileStatusDttDTO;
    }

    /// <summary>
    /// Unlike GetProfileAndStatus, this returns the profile whatever the job status and lets
    /// GetProfile's exceptions reach the caller unchanged.
    /// </summary>
    public DataProfileDTO GetDataProfile(ResourceCatalogArtifact artifact)
    {
        var dataProfileJobInfo = GetProfileAndQualityJobInfo(artifact);
        return GetProfile(artifact, dataProfileJobInfo);
    }

    /// <summary>
    /// The last-run time is the job's EndTime converted to local time when a job is given and its
    /// end time parses; otherwise the artifact's stored LastRunDtTm is used. A missing file throws
    /// with the not-found message, and a LogException from the reader becomes the corrupted-profile
    /// message.
    /// </summary>
    public DataProfileDTO GetProfile(ResourceCatalogArtifact artifact, JobInfo job)
    {
        try
        {
            if (File.Exists(artifact.ProfileQualityInfo.ProfilePath))
            {
                DateTime? lastRun = null;

                if (job != null && 
                    DateTime.TryParse(job.EndTime.ToString(), out var localRun))
                {
                    lastRun = localRun.ToLocalTime();
                }
                else
                {
                    lastRun = artifact.ProfileQualityInfo.LastRunDtTm;
                }

                var reader = new TransferLogReader(artifact.ProfileQualityInfo.ProfilePath);
                var dataProfile = new DataProfileDTO(reader.Profile, artifact.Id, lastRun);

                return dataProfile;
            }

            throw new Exception(Localizable.Messages.DataProfileNotFound.Text);
        }
        catch (LogException e)
        {
            throw new Exception(Localizable.Messages.DataProfileCorrupted.Text, e);
        }
    }

    /// <summary>
    /// Refuses a new run only when the latest job's status is exactly Running, returning the
    /// running message; any other state, or no job, goes ahead. The optional scheduled job is
    /// passed to the generator unchanged, and the returned text is a localized message, not an id.
    /// </summary>
    public string GenerateProfileAndQuality(ResourceCatalogArtifact artifact, ScheduledJobTransfer job = null)
    {
        var dataProfileJobInfo = GetProfileAndQualityJobInfo(artifact);

        if (dataProfileJobInfo != null)
        {
            var jobStatus = GetJobStatusEnumFromDescription(dataProfileJobInfo.Status);

            if (jobStatus == JobStatus.Running)
            {
                return Localizable.Messages.DataProfileJobRunningMessage.Text;
            }
        }

        // An unsupported artifact type throws here, before anything is queued.
        var qualityGenerator = GetQualityAndProfileGenerator(artifact.ArtifactType);

        qualityGenerator.GenerateProfileAndQuality(artifact, job);

        return Localizable.Messages.DataProfileAndQualitySentToQueue.Text;
    }

    /// <summary>
    /// Maps the five profilable schema types to their generator, each built with this manager's
    /// host; any other type throws with the type named in the localized message.
    /// </summary>
    private CatalogQualityAndProfileGenerator GetQualityAndProfileGenerator(CatalogArtifactType type)
    {
        CatalogQualityAndProfileGenerator qualityGenerator;

        switch (type)
        {
            case CatalogArtifactType.ExcelSchema:
                qualityGenerator = new CatalogQualityAndProfileGeneratorExcel(Host);
                break;

            case CatalogArtifactType.DelimitedSchema:
                qualityGenerator = new CatalogQualityAndProfileGeneratorDelimited(Host);
                break;

            case CatalogArtifactType.DatabaseSchema:
                qualityGenerator = new CatalogQualityAndProfileGeneratorDatabase(Host);
                break;

            case CatalogArtifactType.FixedSchema:
                qualityGenerator = new CatalogQualityAndProfileGeneratorFixed(Host);
                break;

            case CatalogArtifactType.ReportModelSchema:
                qualityGenerator = new CatalogQualityAndProfileGeneratorReportModel(Host);
                break;

            default: throw new Exception(string.Format(Localizable.Messages.CatalogArtifactNotSupportedForProfiling.Text,
                type));
        }

        return qualityGenerator;
    }

    /// <summary>
    /// Reverse lookup from a status description by scanning all JobStatus values; when no
    /// description matches, FirstOrDefault yields default(JobStatus), the enum's zero value.
    /// </summary>
    public static JobStatus GetJobStatusEnumFromDescription(string description)
    {
        return Enum.GetValues(typeof(JobStatus)).Cast<JobStatus>()
            .FirstOrDefault(v => v.GetDescription() == description);
    }

    /// <summary>
    /// Builds a manager and registers thirteen detail managers, all sharing the host, into the
    /// registry that AddArtifacts and the deployment cleanup dispatch through.
    /// </summary>
    public static ResourceCatalogArtifactManager GetResourceCatalogArtifactManager(
        IServerComponentHost host)
    {
        var artifactManager = new ResourceCatalogArtifactManager(host);

        artifactManager.RegisterDetailsManager(new ResourceCatalogSourceSharedActionManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogConnectionDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogFlowDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogDatamodelDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogEndpointDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogReportModelDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogCatDscDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogCapiDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogAiAgentDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogDatamodelEntityDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogPromptTemplateDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogPromptAgentDetailsManager(host));
        artifactManager.RegisterDetailsManager(new ResourceCatalogAiToolFlowDetailsManager(host));

        return artifactManager;
    }
}
