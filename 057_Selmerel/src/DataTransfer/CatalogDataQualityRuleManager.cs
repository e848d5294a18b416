/*
 * Manages data-quality rules and run status for resource catalog artifacts. Rule edits load the
 * artifact, let a DataQualityValidationRuleManager change its rule list, then serialize the list
 * to XML on the artifact and persist it. Status, validity and last-run queries pick the latest job
 * (from a job info id or scheduled job ids) and read the result file the job wrote, retrying while
 * that file is locked. The class also keeps an in-memory map of pass-through flow actions per
 * catalog and tenant, and picks a profiling generator by artifact type.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;
using SharpCifs.Util.Sharpen;
using ScheduledJobTransferPersister = Selmerel.Transfer.Server.ScheduledJobTransferPersister;

namespace Selmerel.DataTransfer;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Server.Server_Management.Persisters;

using Server.ResourceCatalog;

public class CatalogDataQualityRuleManager
{
    private readonly ResourceCatalogArtifactPersister _resourceCatalogArtifactPersister;
    private readonly JobInfoPersister _jobInfoPersister;
    private readonly ScheduledJobTransferPersister _scheduledJobTransferPersister;
    /// <summary>
    /// Returned by Compile when the expression compiles to a Boolean.
    /// </summary>
    private const string _COMPILEDSUCCESSFULLY = "Compiled Successfully!";
    private const string _BOOLEAN = "Boolean";
    private const string _SUCCESSFULLYTERMINATED = "Successfully Terminated job.";
    /// <summary>
    /// Added as the only line by ReadDataQualityRulesResults when the result file stays locked
    /// through every retry; GetOverAllValidity tests the first line against it.
    /// </summary>
    private const string _FILEINUSECONSTANT = "Null";
    private const string _DQ_ABORTEDBYUSER = "Data Quality aborted by user.";
    private const string _DQ_INVALID = "Invalid status";
    private const string _SUCCESS = "Success";

    private readonly FieldsDTOPersister _fieldsDTOPersister;
    private readonly FieldsPersister _fieldsPersister;
    private readonly HierarchicalFieldsDTOPersister _hierarchicalFieldsDtoPersister;
    private readonly ArtifactGlossaryPersister __artifactGlossaryPersister;
    public IServerComponentHost Host { get; }

    /// <summary>
    /// Per-instance, in-memory registry of pass-through actions, keyed by catalog artifact id and
    /// tenant; entries live only as long as this object and are not persisted.
    /// </summary>
    Dictionary<(long ArtifactId, string TenantId), FlowDocumentItemAction> DataQualityFlows = new();

    /// <summary>
    /// All persisters are built from the same host, which is also kept in Host for the profiling
    /// generators.
    /// </summary>
    public CatalogDataQualityRuleManager(IServerComponentHost host)
    {
        _fieldsDTOPersister = new FieldsDTOPersister(host);
        _resourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
        _jobInfoPersister = new JobInfoPersister(host);
        _scheduledJobTransferPersister = new ScheduledJobTransferPersister(host);
        _hierarchicalFieldsDtoPersister = new HierarchicalFieldsDTOPersister(host);
        __artifactGlossaryPersister = new ArtifactGlossaryPersister(host);
        _fieldsPersister = new FieldsPersister(host);
        Host = host;
    }

    /// <summary>
    /// Returns whatever the persister gives for the id; every public caller throws
    /// ResourceCatalogArtifactNotFoundException when this is null.
    /// </summary>
    private ResourceCatalogArtifact DoRequestedArtifactExist(long catalogId)
    {
        return _resourceCatalogArtifactPersister.GetArtifactById(catalogId);
    }

    /// <summary>
    /// Serializes the whole rule list with XmlSerializer into a string and stores it in
    /// ProfileQualityInfo.DataQualityRuleList, so each save replaces the stored list rather than
    /// merging into it. The return value is the persister's UpdateArtifact result.
    /// </summary>
    private long SaveDataQualityRules(List<DataQualityValidationRule> rulesList, ResourceCatalogArtifact catalog)
    {
        XmlSerializer serialize = new(rulesList.GetType());

        using StringWriter textWriter = new StringWriter();
        using XmlWriter writer = XmlWriter.Create(textWriter);
        {
            serialize.Serialize(writer, rulesList);

            var result = textWriter.ToString() ?? string.Empty;

            catalog.ProfileQualityInfo.DataQualityRuleList = result;
            return _resourceCatalogArtifactPersister.UpdateArtifact(catalog);
        }
    }

    /// <summary>
    /// A JobInfoId of -1 means no direct job is recorded, and an empty ScheduledJobId means no
    /// scheduled job. Either source that is set is looked up, and when both yield a job the newer
    /// one is picked.
    /// </summary>
    private JobInfo GetCurrentJobInfo(ResourceCatalogArtifact artifact)
    {
        var jobInfoId = artifact.ProfileQualityInfo.JobInfoId;
        var scheduledJobId = artifact.ProfileQualityInfo.ScheduledJobId;
        JobInfo jobInfoFromScheduledJobId = null;
        JobInfo jobInfoFromJobInfoId = null;
        if (scheduledJobId.Any())
        {
            // Only the first job the persister returns for the scheduled ids is used.
            jobInfoFromScheduledJobId = _jobInfoPersister.GetJobInfosFromScheduledTaskId(scheduledJobId.ToArray(), new JobListFilter()).FirstOrDefault();
        }


        if (jobInfoId != -1)
        {
            try
            {
                jobInfoFromJobInfoId = _jobInfoPersister.GetJobInfoById(jobInfoId);
            }
            catch //suppose the row with
            { //corresponding jobInfoId has been deleted from jobinfo table
                jobInfoFromJobInfoId = null;
            }
        }

        // suppose jobInfoId != -1, but no value of jobinfo was returned
        if (((jobInfoId != -1) && (jobInfoFromJobInfoId is null)) || (scheduledJobId.Any() && jobInfoFromScheduledJobId is null))
        {
            return null;
        }

        return CompareAndReturnLatestJobInfo(jobInfoFromScheduledJobId, jobInfoFromJobInfoId);
    }

    /// <summary>
    /// When both jobs exist and both have an EndTime, the later EndTime wins, and on a tie job2
    /// wins. If either lacks an EndTime, the higher JobSubmissionId wins instead. Example: job1
    /// with no EndTime and submission 12, job2 ending yesterday with submission 9, gives job1. With
    /// one null, the other is returned.
    /// </summary>
    JobInfo CompareAndReturnLatestJobInfo(JobInfo job1, JobInfo job2)
    {
        if (job1 != null && job2 != null)
        {
            if (!(job1.EndTime.HasValue && job2.EndTime.HasValue))
            {
                return job1.JobSubmissionId > job2.JobSubmissionId ? job1 : job2;
            }

            return job1.EndTime > job2.EndTime ? job1 : job2;
        }

        return job1 ?? job2;
    }

    /// <summary>
    /// Returns (status, end time, message). NotScheduled means no job was ever recorded for the job
    /// type. NotExecuted with the invalid-status text means the recorded job could not be found. A
    /// terminated job reports the aborted-by-user description.
    /// </summary>
    private (string status, DateTime? dateTime, string message) GetArtifactDataQualityStatus(ResourceCatalogArtifact artifact)
    {
        var jobType = artifact.ProfileQualityInfo.JobType;
        if ((jobType.IsScheduled() && artifact.ProfileQualityInfo.ScheduledJobId.IsEmpty()) ||
            (!jobType.IsScheduled() && artifact.ProfileQualityInfo.JobInfoId == -1))
        {
            return (JobStatus.NotScheduled.ToString(), null, string.Empty);
        }

        var jobInfo = GetCurrentJobInfo(artifact);
        if (jobInfo == null)
        {
            return (JobStatus.NotExecuted.ToString(), null, _DQ_INVALID);
        }

        // The error info is looked up before the terminated check but is only used in the final
        // result.
        var errorInfo = _jobInfoPersister.GetJobErrorInfo(jobInfo.Id);
        if (ResourceCatalogArtifactManager.GetJobStatusEnumFromDescription(jobInfo.Status).HasTerminated())
        {
            return (JobStatus.AbortedByUser.GetDescription(), null, _DQ_INVALID);
        }

        DateTime? convertedDt = null;
        // A null EndTime turns into an empty string, so TryParse fails and the artifact's own
        // LastRunDtTm is used instead. A parsed end time is converted to local time.
        if (DateTime.TryParse(jobInfo.EndTime.ToString(), out var dateTime))
        {
            convertedDt = dateTime.ToLocalTime();
        }
        else
        {
            convertedDt = artifact.ProfileQualityInfo.LastRunDtTm;
        }

        return (jobInfo.Status, convertedDt, errorInfo?.Message ?? string.Empty);
    }


    private void UpdateDataQualityIdToTerminate(ResourceCatalogArtifact artifact)
    {
        _resourceCatalogArtifactPersister.UpdateArtifact(artifact);
    }

    /// <summary>
    /// Throws with the localized job-status-not-found text when GetCurrentJobInfo finds no job.
    /// </summary>
    private JobInfo GetDataQualityJobForTerminate(ResourceCatalogArtifact artifact)
    {
        var jobInfo = GetCurrentJobInfo(artifact) ?? throw new Exception(Localizable.Messages.JobStatusNotFound.Text);
        return jobInfo;
    }

    /// <summary>
    /// Returns an empty list when no result file exists. Otherwise it returns every line after the
    /// header row. The file is opened with FileShare.ReadWrite so it can be read while another
    /// process still has it open for writing.
    /// </summary>
    private async Task<List<string>> ReadDataQualityRulesResults(ResourceCatalogArtifact artifact)
    {
        var retryCount = 5;
        var pathOfDataQualityResult = artifact.ProfileQualityInfo.QualityPath;
        List<string> results = new List<string>();

        if (!File.Exists(pathOfDataQualityResult))
        {
            return new List<string>();
        }

        // The post-decrement allows five attempts: retryCount goes 5→4 on the first pass and
        // reaches 0 on the fifth. There is a 100 ms wait after each of the first four
        // IOExceptions.
        while (retryCount-- > 0)
        {
            try
            {
                using var fs = new FileStream(pathOfDataQualityResult, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var reader = new StreamReader(fs);
                await reader.ReadLineAsync(); //to skip header

                while (!reader.EndOfStream)
                {
                    var line = await reader.ReadLineAsync();
                    results.Add(line);
                }

                return results;
            }
            catch (IOException)
            {
                // After the fifth failure, the sentinel line is added to the results and returned
                // instead of throwing.
                if (retryCount == 0)
                {
                    results.Add(_FILEINUSECONSTANT);
                    return results;
                }

                await Task.Delay(100);
            }
        }

        return results;
    }

    /// <summary>
    /// The new rule is built before the duplicate check, but it is only added and saved when
    /// DoRuleAlreadyExists is false.
    /// </summary>
    public void AddDataQualityRule(AddDataQualityRule request, string userName)
    {
        var artifactById = DoRequestedArtifactExist(request.CatalogId)
                           ?? throw new ResourceCatalogArtifactNotFoundException(request.CatalogId);

        var dataQualityValidationRuleManager = new DataQualityValidationRuleManager(artifactById);
        var newValidationRule = dataQualityValidationRuleManager.CreateNewValidationRule(request, userName);

        if (dataQualityValidationRuleManager.DoRuleAlreadyExists(request))
            throw new DataQualityRuleAlreadyExistsException();

        var addRule = dataQualityValidationRuleManager.AddRule(newValidationRule);
        SaveDataQualityRules(addRule, artifactById);
    }

    public void DeleteDataQualityRule(DeleteDataQualityRule request)
    {
        var artifactById = DoRequestedArtifactExist(request.CatalogId)
                           ?? throw new ResourceCatalogArtifactNotFoundException(request.CatalogId);

        var dataQualityValidationRuleManager = new DataQualityValidationRuleManager(artifactById);
        // The rule manager returns the remaining list, and that list is saved as the artifact's
        // full rule set.
        var newList = dataQualityValidationRuleManager.DeleteRules(request.Rules);
        SaveDataQualityRules(newList, artifactById);
    }

    public void EditDataQualityRule(EditDataQualityRule request, string userName)
    {
        var artifactById = DoRequestedArtifactExist(request.CatalogId)
                           ?? throw new ResourceCatalogArtifactNotFoundException(request.CatalogId);

        var dataQualityValidationRuleManager = new DataQualityValidationRuleManager(artifactById);
        var updateRecord = dataQualityValidationRuleManager.UpdateDataQualityRule(request, userName);

        SaveDataQualityRules(updateRecord, artifactById);
    }

    /// <summary>
    /// Builds a record layout and interpreter from the outbound meta, then initializes and compiles
    /// the expression against them; compile errors surface as exceptions from Expression. It throws
    /// if the compiled return type is not named Boolean, because a rule must evaluate to true or
    /// false.
    /// </summary>
    public string Compile(IMetaObject outboundMeta, CompileExpression compileExpression)
    {
        var recordLayout = new RecordLayout(outboundMeta);
        var netInterpreter = new NetInterpreter(recordLayout);

        var expression2 = new Expression(compileExpression.Expression, false);
        expression2.Initialize(netInterpreter);
        expression2.Compile(netInterpreter);

        if (expression2.ReturnType.Name != _BOOLEAN)
        {
            throw new Exception(string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text, _BOOLEAN));
        }

        return _COMPILEDSUCCESSFULLY;
    }

    /// <summary>
    /// gets list of all the validation rules
    /// </summary>
    public DataQualityRuleList GetAllDataQualityRules(ResourceCatalogArtifact artifact)
    {
        var dqManager = new DataQualityValidationRuleManager(artifact);
        return dqManager.GetAllDataQualityRules();
    }

    /// <summary>
    /// Turns the stored rules into DTOs and applies RemoveRules to that list. When populateValidity
    /// is true it reads the result file synchronously, blocking the caller, and fills in each
    /// remaining rule's validity.
    /// </summary>
    public List<DataQualityRule> GetAllDataQualityRules(long idOfCatalog, bool populateValidity = true)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        var dqManager = new DataQualityValidationRuleManager(catalog);

        var filteredRules = dqManager.PopulateDataQualityRulesDTFromDataQualityRules();

        dqManager.RemoveRules(filteredRules); //remove the rules that are supposed to be removed
        if (populateValidity)
        {
            var results = ReadDataQualityRulesResults(catalog).GetAwaiter().GetResult();
            dqManager.PopulateValidity(results, filteredRules); //populate validity into the remaining rules
        }

        return filteredRules;
    }

    /// <summary>
    /// Only resolves the job that is currently associated with the catalog and returns it. The job
    /// status is not changed here.
    /// </summary>
    public JobInfo TerminateDataQuality(long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        var jobInfo = GetDataQualityJobForTerminate(catalog);

        return jobInfo;
    }

    /// <summary>
    /// Reuses the status lookup and returns only its date, which may be null when no end time or
    /// LastRunDtTm is known.
    /// </summary>
    public DateTime? GetDataQualityLastRunInformation(long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);
        var (status, dateTime, _) = GetArtifactDataQualityStatus(catalog);
        if (status.Equals(JobStatus.NotExecuted))
        {
            return null;
        }

        return dateTime;
    }

    public (string status, DateTime? dateTime, string message) GetDataQualityLastRunAndStatus(long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        return GetArtifactDataQualityStatus(catalog);
    }

    /// <summary>
    /// A DataQualityId of -1 yields an empty list. Otherwise the caller's list goes through
    /// RemoveRules and that same list object is returned.
    /// </summary>
    public List<DataQualityRule> FilterFunctions(List<DataQualityRule> dataQualityRules, long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        if (catalog.DataQualityId == -1)
        {
            return new List<DataQualityRule>();
        }

        var dqManager = new DataQualityValidationRuleManager(catalog);
        dqManager.RemoveRules(dataQualityRules);
        return dataQualityRules;
    }

    /// <summary>
    /// Leaves the rules untouched when the job type shows no job was ever recorded. Otherwise it
    /// reads the result file synchronously and fills in the validity of the rules passed in.
    /// </summary>
    public void PopulateValidityForDataQualityRules(List<DataQualityRule> dataQualityRules, long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog)
                      ?? throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        if ((catalog.ProfileQualityInfo.JobType == ProfileAndQualityJobType.Scheduled && catalog.ProfileQualityInfo.ScheduledJobId.IsEmpty()) ||
            (catalog.ProfileQualityInfo.JobType == ProfileAndQualityJobType.NonScheduled && catalog.ProfileQualityInfo.JobInfoId == -1))
        {
            return;
        }

        var results = ReadDataQualityRulesResults(catalog).GetAwaiter().GetResult();
        var dqManager = new DataQualityValidationRuleManager(catalog);
        dqManager.PopulateValidity(results, dataQualityRules);
    }

    /// <summary>
    /// Resets the information related to dq if dq is in any state(had Run or Rerun) to Added state.
    /// </summary>
    public void ResetBackupInformation(ResourceCatalogArtifact artifact, ScheduledJobTransfer job = null)
    {
        var additionalInfoManager = new DataQualityAdditionalInfoManager(artifact);
        var dqManager = new DataQualityValidationRuleManager(artifact);
        dqManager.DeletePendingDataQualityRules();
        var newList = dqManager.MarkEveryRuleAsScheduled();
        SaveDataQualityRules(newList, artifact);
        additionalInfoManager.ResetInformation();
        _resourceCatalogArtifactPersister.UpdateArtifact(artifact);
    }

    /// <summary>
    /// Follows the same steps as ResetBackupInformation, except that the rules are marked as added
    /// instead of scheduled.
    /// </summary>
    public void ResetDataQualityRulesToAdded(ResourceCatalogArtifact artifact)
    {
        var additionalInfoManager = new DataQualityAdditionalInfoManager(artifact);
        var dqManager = new DataQualityValidationRuleManager(artifact);
        dqManager.DeletePendingDataQualityRules();
        var newList = dqManager.MarkEveryRuleAsAdded();
        SaveDataQualityRules(newList, artifact);
        additionalInfoManager.ResetInformation();
        _resourceCatalogArtifactPersister.UpdateArtifact(artifact);
    }

    /// <summary>
    /// The input holds one row per field and glossary pair, so rows are grouped by field Id. Name,
    /// type and description come from the group's first row, and the glossary entries come from
    /// rows that have a GlossaryId. Example: three rows for field 7, with glossary ids 3, 5 and
    /// none, give one field with two glossary entries.
    /// </summary>
    IEnumerable<FieldsWithGlossaryDTO> TransformLayoutData(IEnumerable<FieldsDTO> layoutOfSource)
    {
        var transformedItems = layoutOfSource.GroupBy(x => x.Id).Select(group => new FieldsWithGlossaryDTO
        {
            ArtifactId = group.First().ArtifactId,
            Id = group.Key,
            Name = group.First().Name,
            DataType = group.First().DataType,
            Description = group.First().Description,
            GlossaryList = group.Where(item => item.GlossaryId.HasValue).Select(item => new FieldsGlossary
            {
                GlossaryId = item.GlossaryId.GetValueOrDefault(),
                GlossaryTerm = item.GlossaryTerm,
                GlossaryDescription = item.GlossaryDescription,
                GlossaryDomain = item.GlossaryDomain
            }).ToList()
        }).ToList();

        return transformedItems;
    }

    /// <summary>
    /// The first hierarchical row is the root passed to HierarchicalFields. Leaf descriptions are
    /// filled from the field definitions, then leaf glossary lists from the artifact's glossary
    /// rows.
    /// </summary>
    public HierarchicalFields GetHierachicalDisplayMetaFieldNamesAsync(long resourceCatalogArtifactId)
    {
        var fieldsWithGlossaryDtos = _hierarchicalFieldsDtoPersister.GetHierarchicalFieldsDetailByArtifactId(resourceCatalogArtifactId);
        var glossaryDtOs = __artifactGlossaryPersister.GetFieldGlossaryByArtifactId(resourceCatalogArtifactId);

        var fieldDefinition = _fieldsPersister.GetFieldByArtifactId(resourceCatalogArtifactId);

        var rootNode = fieldsWithGlossaryDtos.FirstOrDefault();

        var hierarchicalFields = new HierarchicalFields(rootNode);
        hierarchicalFields.UpdateDescriptionForLeafNodes(fieldDefinition);
        hierarchicalFields.UpdateGlossaryListForLeafNodes(glossaryDtOs);
        return hierarchicalFields;

    }

    public List<HierarchicalFieldsDTO> AddGlossaryInHierachialField(List<HierarchicalFieldsDTO> fields)
    {
        return fields;
    }

    public IEnumerable<FieldsWithGlossaryDTO> GetDisplayMetaFieldNames(long resourceCatalogArtifactId)
    {
        var layoutOfSource = _fieldsDTOPersister.GetFieldsDetailByArtifactId(resourceCatalogArtifactId);
        var fieldsWithGlossaryDtos = TransformLayoutData(layoutOfSource);

        return fieldsWithGlossaryDtos;
    }

    /// <summary>
    /// Returns (validity, active rule count). -1 with count 0 means there are no active rules. -1
    /// with the count means no job was recorded or the result file had no data lines. -2 means the
    /// result file stayed locked. Otherwise the validity is the rounded average from
    /// CalculateSumOfValidities.
    /// </summary>
    public (double,int) GetOverAllValidity(long idOfCatalog)
    {
        var catalog = DoRequestedArtifactExist(idOfCatalog);

        if (catalog == null)
            throw new ResourceCatalogArtifactNotFoundException(idOfCatalog);

        var dqManager = new DataQualityValidationRuleManager(catalog);
        var allRules = dqManager.PopulateDataQualityRulesDTFromDataQualityRules();

        var activeRules = dqManager.FilterActiveRunRules(allRules);
        var ruleCount = activeRules.Count;
        if (ruleCount < 1 ) 
        {
            return (-1, 0);
        }

        // The result file is read before the job checks below, so its lock state is only consulted
        // when those checks pass.
        var results = ReadDataQualityRulesResults(catalog).GetAwaiter().GetResult();

        if ((catalog.ProfileQualityInfo.JobType == ProfileAndQualityJobType.Scheduled && catalog.ProfileQualityInfo.ScheduledJobId.IsEmpty()) ||
            (catalog.ProfileQualityInfo.JobType == ProfileAndQualityJobType.NonScheduled && catalog.ProfileQualityInfo.JobInfoId == -1) ||
             results.Count == 0 )
        {
            return (-1, ruleCount);
        }

        if (results[0].Equals(_FILEINUSECONSTANT)) 
        {
            return (-2, ruleCount); // FILE ACCESS ERROR
        }

        dqManager.PopulateValidity(results, activeRules); //populate validity into the remaining rules
      
        
        var overAllValidity = CalculateSumOfValidities(activeRules);
        return (overAllValidity, ruleCount);
    }

    /// <summary>
    /// Adds only non-negative validities but divides by the total rule count, then rounds to two
    /// decimals. Example: 80, 60 and -1 give 140/3 = 46.67. GetOverAllValidity ensures there is at
    /// least one rule before this runs.
    /// </summary>
    double CalculateSumOfValidities(List<DataQualityRule> rules)
    {
        double sum = 0;
        foreach (var r in rules)
        {
            if (r.Validity >= 0)
            {
                sum += r.Validity;
            }
        }

        return Math.Round(sum/rules.Count, 2);
    }

    /// <summary>
    /// Looks up the registered pass-through action for the catalog and tenant through the Sharpen
    /// dictionary Get extension, and returns its outbound meta.
    /// </summary>
    public IMetaObject GetSharedActionPassThruMetaofCatalog(long catalogId, string tenantId)
    {
        var passThruAction = DataQualityFlows.Get((catalogId, tenantId));
        return passThruAction.OutboundMeta;
    }

    /// <summary>
    /// The generator chosen for the artifact type builds the pass-through action from the source
    /// item data, with an empty string as the last argument.
    /// </summary>
    public FlowDocumentItemAction GeneratePassThruAction(ResourceCatalogArtifact artifact, IFlowItemData sourceItemData)
    {
        var generator = GetQualityAndProfileGenerator(artifact.ArtifactType);
        return generator.BuildPassThruAction(sourceItemData, artifact, string.Empty);
    }

    /// <summary>
    /// The first action registered for a key wins; later calls for the same catalog and tenant are
    /// ignored rather than replacing it.
    /// </summary>
    public void AddArtifactPassThruAction(FlowDocumentItemAction passThruAction, long catalogId, string tenantId)
    {
        if (!IsPassThruActionAlreadyAdded(catalogId, tenantId))
        {
            DataQualityFlows.Add((catalogId, tenantId), passThruAction);
        }
    }

    /// <summary>
    /// Returns false when no action was registered for the key.
    /// </summary>
    public bool DeleteArtifactPassThruAction(long catalogId, string tenantId)
    {
        return DataQualityFlows.Remove((catalogId, tenantId));
    }

    public bool IsPassThruActionAlreadyAdded(long catalogId, string tenantId)
    {
        return DataQualityFlows.ContainsKey((catalogId, tenantId));
    }

    /// <summary>
    /// Each supported source type gets a new generator bound to Host. Any other type throws with
    /// the localized not-supported-for-profiling message, which includes the type.
    /// </summary>
    CatalogQualityAndProfileGenerator GetQualityAndProfileGenerator(CatalogArtifactType type)
    {
        switch (type)
        {
            case CatalogArtifactType.ExcelSource:
                return new CatalogQualityAndProfileGeneratorExcel(Host);
            case CatalogArtifactType.DelimitedSource:
                return new CatalogQualityAndProfileGeneratorDelimited(Host);
            case CatalogArtifactType.DatabaseSource:
                return new CatalogQualityAndProfileGeneratorDatabase(Host);
            case CatalogArtifactType.FixedLengthSource:
                return new CatalogQualityAndProfileGeneratorFixed(Host);
            case CatalogArtifactType.ReportModel:
                return new CatalogQualityAndProfileGeneratorReportModel(Host);
            default:
                throw new Exception(string.Format(Localizable.Messages.CatalogArtifactNotSupportedForProfiling.Text, type));
        }
    }
}
