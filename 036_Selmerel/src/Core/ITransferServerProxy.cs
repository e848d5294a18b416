/*
 * Declares the contract for talking to a transfer server: one interface that joins several base
 * interfaces and adds members for jobs and previews, server status and logs, connection lookups,
 * users and licensing, repository artifacts, scripts, access tokens, AI prompts, LLM training and
 * vector stores. None of the members declared here has a body, so each result comes from the
 * implementing class. Most members are synchronous; only GetAllUsersAsync and
 * GetDeployedAiTemplate return a Task and must be awaited. Many lookups take an optional username
 * that defaults to null, and several members share a name but differ in parameters or return type.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.Transfer;
using ModelContextProtocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;



namespace Selmerel.Core
{
    using Core.CommonAIModels;
    using CsvHelper.Configuration.Attributes;
    using Markdig.Extensions.Tables;
    using System.IdentityModel.Tokens.Jwt;
    using System.Net.Http.Headers;
    using YamlDotNet.Core;

    /// <summary>
    /// Because IDisposable is in the base list, any implementation must also provide Dispose, and
    /// callers holding this interface can wrap it in a using block. The scheduler base is closed
    /// over ScheduledJobTransfer, so its scheduling members work with that job type here.
    /// </summary>
    public interface ITransferServerProxy : ITransferServerMultitenantProxy, IProxyBase, IDisposable, ITransferProxyBase, ISchedulerServer<ScheduledJobTransfer>, IServerManagement {
        IServerComponentPortalManager PortalManager { get; }
        bool IsLinuxServer { get; } //needed for linux installation
        /// <summary>
        /// The properties in this group are get-only in the interface, but an implementing class
        /// may still add a setter of its own.
        /// </summary>
        ClusterSettings ClusterSettings { get; }
        GeneralConfigurations GeneralConfigurations { get; }

        #region job operations

        /// <summary>
        /// Returns the base type JobMonitoringInfoBase, so the concrete monitoring object is
        /// whatever the implementation builds for the given request.
        /// </summary>
        JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo);

        /// <summary>
        /// Of the two GetJobInfos overloads, a call with a null literal binds to the JobListFilter
        /// one, because null cannot convert to int.
        /// </summary>
        JobInfo[] GetJobInfos(int count);

        JobInfo[] GetJobInfos(JobListFilter filter);
        /// <summary>
        /// Takes an array of process ids, the same long id type that GetJobStatus accepts one at a
        /// time.
        /// </summary>
        JobInfoShort[] GetJobInfosShort(long[] processIds);

        long StartJob(IJob job);

        /// <summary>
        /// The explicit public modifier gives the same accessibility that the other members get by
        /// default in an interface.
        /// </summary>
        public long StartTestCaseJob(IJob job);

        IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter);

        /// <summary>
        /// The userInfo default of null applies only when the call goes through this interface; a
        /// call through the implementing class's own type uses that class's declared default.
        /// </summary>
        void TerminateJob(long jobId, UserInfo userInfo = null);

        // resumes job from last run node
        long ResumeJob(long jobId, long parentId = 0, UserInfo userInfo = null);

        // resumes job from beginning, saves output to specified folder
        long RerunJob(long jobId, long parentId = 0, UserInfo userInfo = null);

        #endregion

        #region preview operations

        /// <summary>
        /// Returns a long, the same type as the jobId taken by TerminatePreviewJob and
        /// DisposePreviewJob.
        /// </summary>
        long StartPreviewJob(IJob job);

        void TerminatePreviewJob(long jobId);

        JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo);

        PreviewResponse GetPreviewData(PreviewDataRequest requestInfo);

        VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo);

        void DisposePreviewJob(long jobId);

        #endregion

        #region Job Information

        /// <summary>
        /// Changes priority of the job.
        /// </summary>
        /// <param name="jobId">Id of the job to change priority for</param>
        /// <param name="newPriority">New priority value to set</param>
        /// <returns>Previous priority value of the job or -1 of was not found</returns>
        int ChangeJobPriority(long jobId, JobPriority newPriority);

        /// <summary>
        /// Takes the same JobListFilter type as the GetJobInfos filter overload.
        /// </summary>
        void DeleteJobInfos(JobListFilter filter);

        #endregion Job Information

        #region job status

        JobStatus GetJobStatus(long processId);

        #endregion

        (bool, ErrorInfo) IsRepositoryConfigured();

        #region server info

        /// <summary>
        /// Both this member and StartServerDiagnosticsGeneration take a diagnostics file path as a
        /// plain string; this one returns a ServerInfo and the other returns nothing.
        /// </summary>
        ServerInfo GetServerInfoDetailed(string diagnosticsFilePath);

        void StartServerDiagnosticsGeneration(string diagnosticsFilePath);

        ServerHealthInfo[] GetServerHealthInfos();

        #endregion

        #region server logs

        ServerEvent[] GetEvents(ServerEventFilter filter);
        /// <summary>
        /// Unlike GetEvents, this member takes and returns DTO types; the returned
        /// ServerLogsResponseDTO is a single object rather than an array.
        /// </summary>
        ServerLogsResponseDTO GetEventsWithCount(ServerLogsRequestDTO filter);

        #endregion

        #region cluster 

        bool IsClusterDbConfigured();

        #endregion

        #region Monitoring Info

        VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId);

        ErrorInfo GetJobErrorInfo(long jobId);

        #endregion

        #region Server Connect Operations

        /// <summary>
        /// The save and load members pair by type: ServerConnectPropertiesGeneral goes in and comes
        /// back out of its pair, and ServerConnectProperties does the same; LoadServerDatabaseInfo
        /// has no save partner in this interface.
        /// </summary>
        void SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties);
        ServerConnectPropertiesGeneral LoadServerConnectPropertiesGeneral();
        DatabaseInfo LoadServerDatabaseInfo();
        void SaveServerConnectProperties(ServerConnectProperties properties);
        ServerConnectProperties LoadServerConnectProperties();

        #endregion

        #region job stop operation

        void StopJob(long jobId);

        /// <summary>
        /// The requested operation is chosen by a ServerRequestType enum value rather than by
        /// separate methods.
        /// </summary>
        void ServerOperation(ServerRequestType requestType);

        /// <summary>
        /// Restarts server
        /// </summary>
        void ServerRestart();

        #endregion

        #region server health

        void CheckServerHealth();

        #endregion

        #region server logging

        /// <summary>
        /// Logs error
        /// </summary>
        /// <param name="errorInfo">Error</param>
        void LogErrorEvent(ErrorInfo errorInfo, string component = null);

        /// <summary>
        /// Logs event on server
        /// </summary>
        /// <param name="serverEvent">Event to log</param>
        void LogEvent(ServerEvent serverEvent);

        #endregion

        #region functions

        FunctionInfo[] GetFunctions();

        /// <summary>
        /// Looks up one function by its signature string, while GetFunctions returns all of them as
        /// an array.
        /// </summary>
        FunctionInfo GetFunction(string functionSignature);

        #endregion

        #region User Management

        /// <summary>
        /// Resets user password.
        /// </summary>
        bool ResetUserPassword(ResetPasswordModel model);

        /// <summary>
        /// Adds new user to repository with specified credentials
        /// </summary>
        /// <param name="info">new user's registration details</param>
        /// <remarks>
        /// You can use <seealso cref="StandardRoles"/> class for standard roles.
        /// </remarks>
        bool RegisterUser(RegisterModel info);

        bool RegisterClientUser(RegisterClientModel info);

        /// <summary>
        /// Authenticates current user against specified internal provides ang gets user's roles and permissions as a result
        /// </summary>
        AuthModel LoginActiveDirectoryUser(LoginModel info, UserAuthenticationProvider provider);

        /// <summary>
        /// Takes an AuthModel and returns an AuthModel, so a login result can be passed straight
        /// through to load its permissions.
        /// </summary>
        AuthModel LoadPermissions(AuthModel result);

        /// <summary>
        /// Logout current user
        /// </summary>
        /// <returns>Result</returns>
        bool LogoutUser();

        /// <summary>
        /// Verifies a password token for a user.
        /// </summary>
        /// <param name="model">Model containing username and token.</param>
        /// <returns>True if verified, else false.</returns>
        bool VerifyPasswordResetToken(UserTokenVerificationModel model);

        /// <summary>
        /// Sends a password reset token / link to user's registered email address.
        /// </summary>
        /// <param name="model">Model containing username.</param>
        void SendPasswordResetTokenEmail(ForgotPasswordModel model);

        /// <summary>
        /// The change-email members form a group by type: a token request, a token check that
        /// returns bool, and the change itself that returns bool.
        /// </summary>
        void SendChangeEmailTokenEmail(ChangeEmailTokenRequestModel model);

        bool VerifyChangeEmailToken(UserTokenVerificationChangeEmailModel model);

        bool ChangeUserEmail(ChangeEmailModel model);

        bool ChangePassword(ChangePasswordModel info);

        bool SendTestEmail(MailRequest mailRequest);

        void RemoveArchiveCache(string projectFilePath);

        #endregion

        #region License Management

        /// <summary>
        ///     Saves license key on repository.
        /// </summary>
        /// <param name="key">Text-format license key with same format as one from .selmerel_license file.</param>
        /// <returns>Flag indicating whether license key submitted was valid or not.</returns>
        bool SetLicenseKey(LicenseKeyRegistrationModel key);

        /// <summary>
        /// The restartTenant flag is passed straight in, and the outcome comes back as a
        /// LicenseActivationStatus value rather than a bool.
        /// </summary>
        LicenseActivationStatus UpdateLicense(bool restartTenant);

        bool RegisterOnline(LicenseKeyRegistrationModel registrationModel);
        LicenseInfo2 GetServerLicenseInfo();

        void PurgeStaleJobs();

        #endregion


        #region RScript Operations

        /// <summary>
        /// Run R script
        /// </summary>
        /// <param name="RScript"></param>
        /// <returns></returns>
        RunRResponse RunRScript(string RScript);

        RunPyResponse RunPyScript(string PyScript);

        /// <summary>
        /// Takes the same script string as RunRScript and returns the same RunRResponse type;
        /// GetPyProgress mirrors this for RunPyScript and RunPyResponse.
        /// </summary>
        RunRResponse GetRProgress(string RScript);

        RunPyResponse GetPyProgress(string PyScript);

        /// <summary>
        /// The third argument, named scriptPath, has the type PythonScriptType, not string.
        /// </summary>
        RunPythonResponse RunAutoLayoutScript(string sourceFile, string outputFile, PythonScriptType scriptPath);

        RunRResponse GetRModelHeaders(string RDSPath);

        #endregion

        LineageGraphResponse GetLineageGraph(LineageGraphReqeust request);

        void GenerateLineageOnServer();

        #region certificate
        void SetCertificateSetting(CertificateSettings certificateSettings);

        ClientCertificate GetClientCertificate(string domain);
        #endregion

        Selmerel.DataContracts.TestflowGenerationResponse GenerateTestFlow(Endpoint endpointDetail, bool createSharedConnection);


        #region Cloud Connections

        /// <summary>
        /// Each connection lookup in the following groups takes an optional username that defaults
        /// to null; the single-item forms also take a name.
        /// </summary>
        FtpConnectInfo GetCloudConnection(string name, string username = null);

        FtpConnectInfo[] GetCloudConnections(string username = null);

        #endregion Cloud Connections

        #region Email Connections 

        EmailConnectInfo[] GetEmailConnections(string username = null);

        #endregion

        #region Database Connections

        DatabaseInfo GetDatabaseConnection(string name, string username = null);

        DatabaseInfo[] GetDatabaseConnections(string username = null);

        #endregion

        #region RestApi Connections

        RestApiConnectInfo GetRestApiConnection(string name, string username = null);

        RestApiConnectInfo[] GetRestApiConnections(string username = null);

        LLMConnectInfo[] GetLLMConnections(string username = null);
        #endregion RestApi Connections

        #region NoSQL Connection
        /// <summary>
        /// Returns DatabaseInfo items, the same type used for the relational connections above.
        /// </summary>
        DatabaseInfo[] GetNoSqlConnections(string username = null);

        #endregion NoSQL Connection

        #region Date Parsing

        string GenerateQueryFromDate(DateFromTo fromTo);

        #endregion Date Parsing

        #region DataFlow Filtering

        /// <summary>
        /// Takes no argument, so any request it reads must come from state held by the
        /// implementation.
        /// </summary>
        IEnumerable<string> GetIPAddressFromRequest();

        /// <summary>
        /// A Dictionary cannot hold two entries with the same key, so each filter name maps to
        /// exactly one value.
        /// </summary>
        string GenerateQueryFromAdvancedFilterParams(Dictionary<string, string> filterObj);

        #endregion DataFlow Filtering

        #region Multitenancy Operation

        void RefreshClusterSettings();

        void ClearEtagsCache();
        #endregion

        #region Deployment Operations

        IEnumerable<string> GetDeploymentItems(long id);

        bool DoesRecordExistInRepository(string nameOrPath, MonitorableItemTypes itemType);
        #endregion

        #region Repository Operations

        #region ResourceCatalogArtifact

        List<ResourceCatalogArtifact> GetArtifacts();
      
        List<ResourceCatalogArtifact> GetArtifactsForDataSourceBrowser();
      
        /// <summary>
        /// The artifact members locate items either by a long id or by a path string, and each of
        /// those lookups takes an optional username.
        /// </summary>
        ResourceCatalogArtifact GetArtifactById(long id, string username = null);

        ResourceCatalogArtifact GetArtifactByPath(string path, string username = null);

        IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username = null);

        Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null);
      
        string GetArtifactXmlByPath(string path, string username = null);

        void SaveArtifacts(ICollection<string> filePaths, long deploymentId);

        void DeleteArtifactByPath(string path);
      
        /// <summary>
        /// The catalog is identified by a Guid here, unlike the long ids used by the other artifact
        /// members.
        /// </summary>
        void DeployArtifactToLandlord(Guid catalogId, bool isToolDeployment);
      
        void UpdateArtifact(ResourceCatalogArtifactUpdateModel model);

        #endregion

        #region User management and active directory

        IEnumerable<string> GetAllUsersInActiveDirectory(UserAuthenticationProvider authprovider);
        bool AuthenticateUser(UserAuthenticationProvider provider);

        #endregion

        #region Server Upgrade

        bool IsUpgradedRepository(DatabaseInfo dbInfo);
        
        List<LegacyServerProfile> GetLegacyServerProfiles(DatabaseInfo dbInfo);
     
        /// <summary>
        /// Both counting members take a DatabaseInfo and return int; despite its suffix,
        /// GetCountOfVectorTablesInDatabaseAsync returns the value directly and not as a Task.
        /// </summary>
        int GetCountOfTablesInDatabase(DatabaseInfo dbInfo);
      
        int GetCountOfVectorTablesInDatabaseAsync(DatabaseInfo dbInfo);
      
        void UpgradeServerProfile(ServerProfileUpgradeRequest request);

        #endregion

        #region Backup

        void RunDataValidation(DataValidationParameterInfo validationObject);

        #endregion

        #endregion Repository Operations

        #region Access Tokens

        string GenerateAccessToken(GenerateAccessTokenModel model);

        #endregion

        /// <summary>
        /// GetAccessToken has two overloads with different return types: by a long id it returns
        /// one AccessToken, and with login details, a service URI and a port it returns an
        /// AuthModel.
        /// </summary>
        AccessToken[] GetAccessTokens(string userId);

        AccessToken GetAccessToken(long id);

        /// <summary>
        /// Returns a long, the same id type that GetAccessToken and DeleteAccessToken take.
        /// </summary>
        long SaveAccessToken(AccessToken accessToken);

        void DeleteAccessToken(long accessTokenId);

        AuthModel GetAccessToken(LoginModel info, string serviceUri, int port);

        string GetSqlForNaturalLanguage(NaturalLanguageSqlContext naturalLanguageSqlContext);

        void UpdateAiPrompt(AIPromptInfo aiPrompt);

        string GetOLTPScript(string industry, int tables, string provider);

        AIPromptInfo GetAiPrompt(string promptName);

        void AddAiPrompt(AIPromptInfo aiPrompt);

        void AddDefaultAiPrompts();

        List<AIPromptInfo> GetAllAiPrompts();

        AiCacheResponseModel GetCacheResult(string key);
        /// <summary>
        /// GetCacheResult reads by a string key and returns an AiCacheResponseModel, while
        /// SetCacheResult takes a whole AiCache object and reports success as a bool.
        /// </summary>
        bool SetCacheResult(AiCache result);

        /// <summary>
        /// Returns a long, the same type as the id that MonitorLLM and DownloadLLMWeights take.
        /// </summary>
        long TrainLLM(TrainingRequest trainingInfo);

        bool CanMakeLlmCalls();
        void SetUpTrainingEnvironment( VMConnectInfo vMConnectInfo);

        Selmerel.DataContracts.MonitoringInfoLLM MonitorLLM(long id);

        #region LLM Fine Tuning 

        /// <summary>
        /// The prompt is a plain string, and the weights to use come from any object that
        /// implements IHasLLMWeights.
        /// </summary>
        string PredictLLM(string prompt, IHasLLMWeights properties);

        string DownloadLLMWeights(long id, string llmName, string outputDirectory);

        string DeployLLMWeights(string deploymenyFilePath, string status);
        bool StopContainer(ContainerInfo containerInfo);
        /// <summary>
        ///  gets the training requests from the docker container
        /// </summary>
        /// <param name="port">port of  deployment/container</param>
        /// <returns></returns>
        string GetTrainingRequests(int port);

        bool ShutDownRemoteServer();
        #endregion

        VMSystemInfo GetVMSystemInfo();

        List<string> GetEmbeddings(VectorEmbeddingInfo embeddingInfo);
        /// <summary>
        /// Takes the same VectorEmbeddingInfo as GetEmbeddings and TestEmbeddingConnection, and
        /// returns the dimension as an int.
        /// </summary>
        int GetModelDimension(VectorEmbeddingInfo embeddingInfo);

        List<string> GetIndices(VectorDatabaseInfo vectorDbInfo);

        /// <summary>
        /// Uses the same VectorDatabaseInfo as GetIndices and TestVectorDbConnection, but returns a
        /// single VectorDbIndex rather than a list of names.
        /// </summary>
        VectorDbIndex DescribeIndex(VectorDatabaseInfo vectorDbInfo);

        bool TestVectorDbConnection(VectorDatabaseInfo vectorDbInfo);
        bool TestEmbeddingConnection(VectorEmbeddingInfo vectorEmbeddingInfo);


        #region File Browser  Operations
        FtpConnectInfo GetCloudStorageConnection();

        #endregion

        #region RepositoryBuilder
        void BuildRepo( DatabaseInfo dbInfo);
        #endregion

        #region User Management
        /// <summary>
        /// One of only two Task-returning members, so callers must await it to get the user array.
        /// </summary>
        Task<User[]> GetAllUsersAsync();
        #endregion

        #region Python operations
        string VerifyPythonCode(PythonRunSettings settings);
        /// <summary>
        /// Takes the same PythonRunSettings as VerifyPythonCode but returns an object, so callers
        /// must cast the result to use it.
        /// </summary>
        object RunPythonCode(PythonRunSettings settings);
        #endregion

        /// <summary>
        /// Returns Task&lt;object&gt;, so the awaited result must be cast before use.
        /// </summary>
        Task<object> GetDeployedAiTemplate(string catalogPath);
    }
}
