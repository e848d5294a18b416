/*
 * Holds the server's relative API route templates as string constants and expands them into
 * concrete paths. Placeholders in braces, such as {jobId}, are filled by the BuildUri extension
 * method, which substitutes its arguments strictly by position and ignores the names inside the
 * braces. Several constants share the same path text, so callers pick a constant by purpose, and
 * the text alone does not identify an operation. The UriTemplateClass attribute marks the static
 * class that holds these constants.
 */
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Marker attribute with no members that can be applied only to classes; UriTemplates carries
    /// it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UriTemplateClassAttribute : Attribute
    {
    }

    [UriTemplateClass]
    public static class UriTemplates
    {
        /// <summary>
        /// The three placeholders are filled in order, so BuildUri must receive the source file,
        /// output file and script type in exactly this sequence.
        /// </summary>
        public const string TRunAutoLayoutScript = "RunAutoLayoutScript/{SourceFile}/{OutputFile}/{scriptType}";
        public const string TUploadFileOnServer = "UploadFileToServer";
        /// <summary>
        /// Four positional arguments are required. A boolean deleteAfterFetch is written through
        /// its ToString, giving True or False in the path.
        /// </summary>
        public const string TGetFileData = "File/{startIndex}/{maxCount}/{filename}/{deleteAfterFetch}";
        /// <summary>
        /// Expanding with true yields RunOCRBatFile/True.
        /// </summary>
        public const string TRunOCRBatFile = "RunOCRBatFile/{forceRefresh}";
        
        #region ApiLogs
        public const string TBaseUri = "api";
        /// <summary>
        /// Interpolated constant built at compile time from TBaseUri, giving api/ApiLogs; changing
        /// TBaseUri changes this prefix too.
        /// </summary>
        public const string TBaseApiLogUri = $"{TBaseUri}/ApiLogs";
        public const string TGenerateError = "GenerateError";
        public const string TRunRscript = "RunRscript";
        public const string TRunPyscript = "RunPyscript";
        public const string TGetRProgress = "GetRProgress";
        public const string TGetPyProgress = "GetPyProgress";
        public const string TGetRModelHeaders = "GetRModelHeaders";
        public const string TDownloadLLMWeights = "DownloadLLMWeights/{id}";

        #endregion ApiLogs

        #region Job
        /// <summary>
        /// The Job/{jobId} family shares one placeholder; for example, TGetJobStatus.BuildUri(17)
        /// gives Job/17/Status.
        /// </summary>
        public const string TGetJobMonitoringInfo = "Job/{jobId}";
        public const string TGetJobMonitoringVisualInfo = "Job/{jobId}/Visual";
        public const string TGetJobStatus = "Job/{jobId}/Status";
        public const string TGetJobErrorInfo = "Job/{jobId}/Error";
        
        /// <summary>
        /// TJobs, TDeleteJobs and TGetJobs all hold Jobs, and TStartJob holds Job, so one path text
        /// serves several constants.
        /// </summary>
        public const string TJobs = "Jobs";
        
        public const string TDeleteJobs = "Jobs";
        public const string TStartJob = "Job";
        public const string TStartTestCaseJob = "TestCaseJob";
        public const string TRegressionInfo = "RegressionInfo";
        public const string TStopJob = "Job/{jobId}/Stop";
        public const string TTerminateJob = "Job/{jobId}/Terminate";
        public const string TResumeJob = "Job/{jobId}/Resume";
        public const string TRerunJob = "Job/{jobId}/Rerun";
        public const string TDeleteJob = "Job/{jobId}/Delete";
        public const string TGetJobs = "Jobs";
        public const string TGetJobsShort = "JobShorts";
        /// <summary>
        /// Takes two arguments with the job id first: BuildUri(5, 2) gives Job/5/Priority/2.
        /// </summary>
        public const string TChangeJobPriority = "Job/{jobId}/Priority/{newPriority}";
        public const string TJobCount = "Job/Count";
        #endregion Job
        
        #region ScheduledJob
        public const string TSaveSchedule = "Schedule";
        public const string TStartScheduledJob = "Schedule/{scheduleId}/StartJob";
        /// <summary>
        /// TDeleteSchedule and TGetSchedule expand to the same Schedule/{scheduleId} text.
        /// </summary>
        public const string TDeleteSchedule = "Schedule/{scheduleId}";
        public const string TGetSchedule = "Schedule/{scheduleId}";
        public const string TGetSchedules = "Schedules";
        #endregion ScheduledJob

        #region ServerSettings
        public const string TGetServerInfo = "ServerInfo";
        public const string TGetServerInfoDetailed = "ServerInfo/Detailed";
        /// <summary>
        /// Plain concatenation of constants gives ServerInfo/Diagnostics/Start;
        /// TGetServerHealthInfo below gives ServerInfo/Health.
        /// </summary>
        public const string TStartServerDiagnosticsGeneration = TGetServerInfo + "/Diagnostics/Start";
        public const string TGetServerHealthInfo = TGetServerInfo + "/Health";
        
        /// <summary>
        /// TLoadServerProfile and TDeleteServerProfile share ServerProfile/{name}, and the profile
        /// name is inserted without any escaping.
        /// </summary>
        public const string TLoadServerProfile = "ServerProfile/{name}";
        public const string TSaveServerProfile = "ServerProfile";
        public const string TDeleteServerProfile = "ServerProfile/{name}";
        public const string TGetServerProfiles = "ServerProfiles";
        /// <summary>
        /// Load and save constants here are pairwise identical, for example Cluster and
        /// GeneralConfigurations.
        /// </summary>
        public const string TLoadClusterSettings = "Cluster";
        public const string TSaveClusterSettings = "Cluster";

        public const string TLoadGeneralConfigurations = "GeneralConfigurations";
        public const string TSaveGeneralConfigurations = "GeneralConfigurations";
        public const string TRefreshPythonEnvironment = "RefreshPythonEnvironment";

        public const string TVerifyPythonCode = "VerifyPythonCode";
        public const string TRunPythonCode = "RunPythonCode";
        public const string TGetDeployedAiTemplate = "GetDeployedAiTemplate";

        public const string TGetLlmClientFunctions = "GetLlmClientFunctions";
        #endregion ServerSettings

        #region Server connect
        /// <summary>
        /// Each load/save pair in this group uses one path, and only the constant name tells the
        /// two directions apart.
        /// </summary>
        public const string TLoadServerDatabaseInfo = "Server/DatabaseInfo";
        public const string TSaveServerDatabaseInfo = "Server/DatabaseInfo";

        public const string TLoadServerConnectPropertiesGeneral = "Server/ConfigGeneral";
        public const string TSaveServerConnectPropertiesGeneral = "Server/ConfigGeneral";
        
        public const string TLoadServerConnectProperties = "Server/Config";
        public const string TSaveServerConnectProperties = "Server/Config";
        
        /// <summary>
        /// The operation argument is inserted as its ToString text, so an enum value passed here
        /// appears as its member name.
        /// </summary>
        public const string TServerOperation = "Server/Operation/{operation}";
        public const string TServerRestart = "Server/Restart";
        #endregion Server connect

        #region Deployment
        public const string TLoadDeployment = "Deployment/{name}";
        public const string TLoadDeploymentByPrefix = "Deployment/Prefix/{prefix}";
        public const string TSaveDeployment = "Deployment";
        public const string TGenerateTestFlowFromDeployment = "GenerateTestFlowFromDeployment";
        public const string TSaveDeploymentGenerateTestflow = "DeploymentAndFlowGeneration";

        public const string TDeleteDeployment = "DeleteDeployment";

        public const string TLoadDeployments = "Deployments";
        public const string TLoadNonAPIDeployments = "LoadNonAPIDeployments";

        public const string TLoadDeploymentVersions = "LoadDeploymentVersions";
        public const string TLoadAllCatalogVersions = "LoadAllCatalogVersions";
        public const string TSaveDeploymentVersion = "SaveDeploymentVersion";
        
        /// <summary>
        /// Takes the deployment id first, then the file types.
        /// </summary>
        public const string TLoadStartItemsForDeployment = "StartItemsForDeployment/{deploymentId}/{fileTypes}";
        public const string TLoadStartItemsInDeployments = "StartItemsInDeployments/{fileType}";
        #endregion Deployment

        #region Rest and OData Api
        public const string TActiveDeps = "RestApiDepConfig";
        public const string TUpdateActiveEndpoint = "UpdateRestApiEndpoint";
        public const string TGetEndpointStatus = "GetEndpointStatus";
        /// <summary>
        /// The id comes before the name. Swapping the arguments still succeeds but builds a
        /// different path, because BuildUri never checks placeholder names.
        /// </summary>
        public const string TUpdateActiveDeployment = "RestApiDepConfig/{id}/{name}";
        public const string TLoadEndPointFromCar = "RestApiEndpointOpenApi";
        public const string TGenerateSwaggerByDeployement = "GenerateSwagger/{deploymentId}";
        /// <summary>
        /// Takes the id first, then the resource.
        /// </summary>
        public const string TGenerateSwaggerByClientApplication = "GenerateSwaggerForClientApp/{id}/{resource}";
        public const string TLoadRestApiDepConfig= "LoadRestApiDepConfig";
        public const string TUploadCarFile = "UploadCarFile";
        public const string TLoadDeploymentConfigsRestApi = "DeploymentConfigsRestApi/{id}";

        //SignalR methods
        public const string TSubscriberEndpointId = "SubscriberEndpointId";
        public const string TSubscriberDeploymentConfigId = "SubscriberDeploymentId";
        #endregion

        #region ServerBrowser
        /// <summary>
        /// returnLast is expanded through ToString as well, giving True or False.
        /// </summary>
        public const string TLoadServerBrowserDeployables = "LoadServerBrowserTreeDeployables/{returnLast}";
        public const string TStartPreviewJob = "Preview/Start";
        public const string TTerminatePreviewJob = "Preview/{jobId}/Terminate";
        public const string TGetPreviewMonitoringInfo = "Preview/{jobId}";
        /// <summary>
        /// TGetPreviewMonitoringInfo, TDisposePreviewJob and TGetPreviewData all expand to the same
        /// Preview/{jobId} path.
        /// </summary>
        public const string TDisposePreviewJob = "Preview/{jobId}";
        public const string TGetPreviewData = "Preview/{jobId}";
        public const string TGetVisualizeData = "Visualize/{jobId}";
        #endregion ServerBrowser

        #region VirtualDataModel
        public const string TRemoveAllDeployments = "RemoveAllDeployments";
        /// <summary>
        /// nameOrPath is copied verbatim, so a value containing a slash adds extra path segments to
        /// the result.
        /// </summary>
        public const string TDoesRecordExistInRepository = "DoesRecordExistInRepository/{nameOrPath}/{itemType}";
        public const string TLoadVirtualModelInfo = "VirtualModel/{databaseName}";
        public const string TSaveVirtualModelInfo = "VirtualModel/{databaseName}/{id}";
        /// <summary>
        /// Holds the same text as TLoadVirtualModelInfo.
        /// </summary>
        public const string TDeleteVirtualModelInfo = "VirtualModel/{databaseName}";
        public const string TLoadVirtualModelInfos = "VirtualModels";
        #endregion VirtualDataModel

        #region RestApiConfig
        public const string TLoadRestApiDeployment = "RestApiDeployment/{deploymentId}";
        public const string TSaveRestApiDeployment = "RestApiDeployment";
        /// <summary>
        /// Shares RestApiDeployment/{deploymentId} with TLoadRestApiDeployment.
        /// </summary>
        public const string TDeleteRestApiDeployment = "RestApiDeployment/{deploymentId}";
        public const string TLoadRestApiDeployments = "RestApiDeployments";
        public const string TLogServerEvent = "Event";
        public const string TGetServerEvents = "Events";
        public const string TGetServerEventsWithCount = "EventsWithCount";
        public const string TGetRtEvents = "RtEvents";
        public const string TGetMeasureData = "MeasureData";
        #endregion RestApiConfig

        public const string TGetFunctions = "Functions";
        public const string TGetFunctionWeb = "GetFunctions"; // For flow and expression editor
        public const string TGetFunction = "Function/{functionSignature}";
        public const string TCommandLineProcessor = "CommandLineProcessor";
        public const string TCreateNewTraceSession = "Trace/NewTraceSession";
        public const string TWriteTrace = "Trace/WriteTrace";
        public const string TSendTestEmail = "SendTestEmail";
        public const string TRemoveArchiveCache = "RemoveArchiveCache";
        public const string TPurgeStaleJobs = "PurgeStaleJobs";

        #region Licensing

        public const string TSetLicenseKey = "License/Key";
        public const string TSetLicenseLogin = "License/Login";
        public const string TGetServerLicenseInfo = "License/Info";
        public const string TDeactivateLicense = "License/Deactivate";
        public const string TUpdateLicense = "License/Update";
        public const string TActivateLicense = "License/Activate";

        public const string RegisterOnline = "RegisterOnline";
        public const string TIsDGLicensed = "License/IsDGLicensed";

        public const string TGetCertificate = "GetCertificate";
        public const string TSetCertificateSetting = "SetCertificateSetting";

        #endregion

        #region Lineage Graph
        public const string TGetLineageGraph = "GetLineageGraph";
        public const string TGenerateLineageOnServer = "GenerateLineageOnServer";
        /// <summary>
        /// BuildUri(true) gives GenerateTestFlow/True, because the argument is appended through its
        /// ToString.
        /// </summary>
        public const string TGenerateTestFlow = "GenerateTestFlow/{isBulkGeneration}";
        public const string TGenerateCrudFlow = "GenerateCrudFlow";
        public const string TestApiURL = "TestApi";
        #endregion

        #region Dashboards

        /// <summary>
        /// Takes the id first, then the count: BuildUri("r1", 100) gives FetchNextAtl/r1/100.
        /// </summary>
        public const string TFetchNextAtl = "FetchNextAtl/{id}/{count}";
        public const string TGetReaderMetadataAtl = "Reader/{id}/Schema";
        public const string TDeployApiDashboardGraphs = "PublishingGraphs";
        public const string TGenerateGraph = "GeneratePlot";
        public const string TFetchActiveEndpoints = "FetchActiveEndpoints";
        public const string TFetchActiveDepByConfig = "FetchActiveDepByConfig";
        public const string TGetAllEndpoints = "AllEndpoints";
        public const string TGetEndpoint = "GetEndpoint";
        public const string TGenerateDateQuery = "TGenerateDateQuery";
        public const string TIsRepositoryConfigured = "IsRepositoryConfigured";
        public const string TFetchIPAddresses = "FetchIPAddresses";
        public const string TGenerateAdvancedFilterQuery = "GenerateAdvancedFilterQuery";

        #endregion Dashboards

        #region Cluster Data Store Common API

        public const string TUploadFileOnCluster = "UploadFileOnCluster";
        public const string TDeleteFilesFromCluster = "DeleteFilesFromCluster";

        #endregion

        #region CPFileSystem

        public const string TCPFileSystem = "CPFileSystem";
        public const string TUploadFile = "UploadFile";
        public const string TDownloadFile = "DownloadFile";
        public const string TCopyFile = "CopyFile";
        public const string TMoveFile = "MoveFile";
        public const string TDeleteFile = "DeleteFile";
        public const string TDeleteFolder = "DeleteFolder";
        public const string TGetFileList = "GetFileList";
        public const string TRenameFile = "RenameFile";
        public const string TCreateFolder = "CreateFolder";
        public const string TGetFileItem = "GetFileItem";
        public const string TGetStatus = "GetStatus";
        public const string TGetAllUsersInActiveDirectory = "GetAllUsersInActiveDirectory/{provider}";
        public const string TAuthenticateUser = "AuthenticateUser/{provider}";
        public const string TGetEntraIdConfigs = "GetEntraIdConfigs";
        
        #endregion

        #region ServerMessages

        public const string TStatusById = "Status/{id}";
        public const string AgentPingWithSwagger= "AgentPingWithSwagger";
        public const string AgentPing = "AgentPing";
        public const string WriteJobResult= "WriteJobResult";
        public const string TPostAgentSwagger = "PostAgentSwagger";
        public const string TGetAgentSwagger = "GetAgentSwagger";

        #endregion ServerMessages

        #region Certificate Manager API
        
        public const string TClientCertificate = "ClientCertificate";
        public const string TPartnerCertificate = "PartnerCertificate";

        public const string TGenerateCertificate = "GenerateCertificate";
        
        public const string TClientCertificateDelete = "ClientCertificateDelete";
        public const string TTestAgentConnection = "TestAgentConnection";

        #endregion Certificate Manager API

        #region General API

        public const string TClearEtagsCache = "ClearEtagsCache";
        public const string TIsUpgradedRepo = "IsUpgradedRepo";
        public const string TGetLegacyServerProfiles = "GetLegacyServerProfiles";
        public const string TGetCountOfTablesInDb = "CountOfTablesInDb";
        public const string TIsClusterDbConfigured = "IsClusterDbConfigured";
        public const string TUpgradeServerProfile = "UpgradeServerProfile";
        public const string TReloadServerConfigurations = "ReloadServerConfigurations";
        public const string TGetApiLogs = "GetApiLogs";

        public const string TWriteAuthLogs = "WriteAuthLogs";
        
        #endregion General API

        public const string TApiModelLlm = "LLMModelFineTuning";
        
        public const string TWriteDefaultAiPrompts = "WriteDefaultAiPrompts";
        public const string TGetMyOwnedGroups = "MyOwnedGroups";
        
        public const string TGetVaultSecret = "GetVaultSecret/{context}";

        public const string TCanMakeLlmCall = "CanMakeLlmCall";
        public const string TGetLlmFunctions = "GetLlmFunctions";

        /// <summary>
        /// Expands a template by copying every character and replacing each brace-delimited
        /// placeholder with the next argument, in order and regardless of the name inside the
        /// braces. The number of placeholders must equal args.Length. Too few or too many
        /// arguments, and an unclosed or nested brace, each raise CPException. Example:
        /// "Job/{jobId}/Stop".BuildUri(42) returns Job/42/Stop.
        /// </summary>
        public static string BuildUri(this string template, params object[] args)
        {
            var inds = new StringBuilder();

            // Index of the next unused argument; after the scan it equals the number of
            // placeholders seen.
            int j = 0;
            for (int i = 0; i < template.Length; i++)
            {
                char c = template[i];
                if (c == '{')
                {
                    // Checked before the placeholder is scanned, so a template with two
                    // placeholders given one argument fails on reaching the second one.
                    if (j >= args.Length)
                        throw new CPException(string.Format(Messages.TooFewParametersProvidedForAPICallP01.Text, template));
                    // Advances i to the closing brace. Testing i == template.Length first keeps
                    // template[i] from being read past the end; when the end is reached, the body
                    // runs and reports an unclosed placeholder. An empty placeholder {} is
                    // accepted and still consumes an argument.
                    for (i++; i == template.Length || (c = template[i]) != '}'; i++)
                    {
                        // Both of these throw here: Job/{jobId with no closing brace, and a{b{c},
                        // where a brace opens inside a placeholder.
                        if (i == template.Length || c == '{')
                            throw new CPException(string.Format(Messages.InvalidAPITemplateP01.Text, template));
                    }

                    // The argument is added through StringBuilder.Append(object), so its ToString
                    // text is used. A null argument adds nothing, so Job/{jobId}/Stop with null
                    // becomes Job//Stop.
                    inds.Append(args[j++]);
                }
                else
                {
                    // Characters outside placeholders, including a stray closing brace, are copied
                    // unchanged.
                    inds.Append(c);
                }
            }
            // Surplus arguments can only be detected after the whole template is scanned; for
            // example, TJobCount.BuildUri(1) fails here.
            if (j < args.Length)
            {
                throw new CPException(string.Format(Messages.TooManyParametersProvidedForAPICallP01.Text, template));
            }
            return inds.ToString();
        }
    }
}
