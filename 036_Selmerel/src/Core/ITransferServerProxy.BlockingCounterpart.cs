/*
 * Declares the blocking contract a client uses to call the transfer server. Almost every member
 * returns its result directly; the one exception is BuildLayoutContext, which returns a Task.
 * Through ITransferProxyBase and ISchedulerServer<ScheduledJobTransfer>, an implementer also
 * carries the base proxy and scheduler operations, and because it is IDisposable it should be
 * disposed when finished. The members cover job and preview-job control, virtual data models,
 * server configuration, deployments, users and roles, licensing, cluster files, certificates,
 * access tokens, AI helpers, Python server calls and vector database settings. Most of them
 * reappear in ITransferServerProxyAsync with Task results.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI;
using Selmerel.Events;
using Selmerel.Licensing.Client;

namespace Selmerel.Core;

public interface ITransferServerProxy : ITransferProxyBase, ISchedulerServer<ScheduledJobTransfer>,
    IDisposable
{
    /// <summary>
    /// isTempDirectory has no default here, while the Task form in ITransferServerProxyAsync
    /// defaults it to false. Calls written against that interface that omit the argument will not
    /// compile against this one.
    /// </summary>
    string UploadFileOnServer(FileUploadSettings fileUploadSettings, bool isTempDirectory);

    /// <summary>
    /// deleteAfterFetch defaults to true, so a call that omits it gets the deleting behaviour; pass
    /// false when the same file data has to be fetched again.
    /// </summary>
    FileGetPostArgs GetFileData(FileDataRequest requestInfo,
        bool deleteAfterFetch = true);

    JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo);

    /// <summary>
    /// There are two overloads: this one takes only a count, and the next takes a JobListFilter.
    /// DeleteJobInfos accepts the same filter type.
    /// </summary>
    JobInfo[] GetJobInfos(int count);

    JobInfo[] GetJobInfos(JobListFilter filter);

    JobInfoShort[] GetJobInfosShort(long[] processIds);

    /// <summary>
    /// Returns a long, the same type that TerminateJob, ResumeJob, GetJobStatus and the other job
    /// calls take as their job or process id.
    /// </summary>
    long StartJob(IJob job);

    long StartTestCaseJob(IJob job);
    IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter);

    void TerminateJob(long jobId, UserInfo userInfo = null);

    /// <summary>
    /// parentId defaults to 0 and userInfo to null, so ResumeJob(id) and RerunJob(id) are both
    /// valid calls; each returns a long, as StartJob does.
    /// </summary>
    long ResumeJob(long jobId, long parentId = 0, UserInfo userInfo = null);

    long RerunJob(long jobId, long parentId = 0, UserInfo userInfo = null);

    /// <summary>
    /// Preview jobs have their own lifecycle calls. StartPreviewJob returns a long of the type that
    /// TerminatePreviewJob and DisposePreviewJob take, while monitoring, preview data and visualize
    /// data are read through request objects instead of the id.
    /// </summary>
    long StartPreviewJob(IJob job);

    void TerminatePreviewJob(long jobId);

    JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo);

    PreviewResponse GetPreviewData(PreviewDataRequest requestInfo);
    
    VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo);

    void DisposePreviewJob(long jobId);

    VirtualDataModelInfo LoadVirtualDataModelInfo(string name);

    VirtualDataModelInfo[] LoadVirtualDataModelInfos();

    void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo);

    bool WriteEventToServer(List<BaseEvent> @event);

    /// <summary>
    /// Two overloads remove a virtual data model, either by its name or by passing the
    /// VirtualDataModelInfo itself.
    /// </summary>
    void DeleteVirtualDataModelInfo(string name);

    void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo);

    EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName);

    EntityCacheInfo[] GetCacheInfos(string databaseName);

    VirtualDbInfo GetVirtualDatabaseInfo(string databaseName);

    /// <summary>
    /// Returns an int. newPriority ranges over JobPriority, from Lowest (-2) through Medium (0) to
    /// Highest (2), plus Unknown at -100000.
    /// </summary>
    int ChangeJobPriority(long jobId, JobPriority newPriority);

    void DeleteJobInfos(JobListFilter filter);

    JobStatus GetJobStatus(long processId);

    ErrorInfo GetJobErrorInfo(long processId);

    void CheckServerHealth();

    /// <summary>
    /// Both this call and GetServerInfoDetailed take a diagnosticsFilePath; this one returns void,
    /// while GetServerInfoDetailed returns a ServerInfo.
    /// </summary>
    void StartServerDiagnosticsGeneration(string diagnosticsFilePath);
    
    ServerInfo GetServerInfoDetailed(string diagnosticsFilePath);

    ServerHealthInfo[] GetServerHealthInfos();

    JobCountDTO GetJobCount();
    
    ServerEvent[] GetEvents(ServerEventFilter filter);

    VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId);

    DatabaseInfo LoadServerDatabaseInfo();

    bool IsClusterDbConfigured();

    void SaveServerDatabaseInfo(DatabaseInfo serverDatabaseInfo);

    ServerConnectPropertiesGeneral LoadServerConnectPropertiesGeneral();
    void SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties);

    void SaveServerConnectProperties(ServerConnectProperties properties);

    ServerConnectProperties LoadServerConnectProperties();

    ServerProfile[] GetServerProfiles();

    ServerProfile LoadServerProfile(string name);

    void SaveServerProfile(ServerProfile profile);

    void DeleteServerProfile(string name);

    ClusterSettings LoadClusterSettings();

    void SaveClusterSettings(ClusterSettings properties);
    
    GeneralConfigurations LoadGeneralConfigurations();
    
    void SaveGeneralConfigurations(GeneralConfigurations properties);

    void DeployApiDashboardGraphs();

    Deployment[] LoadDeployments();

    IEnumerable<Deployment> LoadNonAPIDeployments();
    /// <summary>
    /// Returns a string-to-string dictionary for one deployment id, limited by the fileTypes array.
    /// In the Task interface, GetFileMappingAsync returns the same shape without that filter.
    /// </summary>
    Dictionary<string, string> LoadStartItemsInDeployment(long deploymentId, FileType[] fileTypes);

    void UpdateActiveEndpointStatus(Endpoint endpoint);

    Deployment LoadDeployment(string name);

    void SaveDeployment(Deployment deployment);

    void DeleteDeployment(Deployment deployment);

    /// <summary>
    /// Takes a long deployment id, while LoadDeployment and DeleteDeployment work by name or by
    /// object.
    /// </summary>
    string GetOpenApiSwaggerDefinition(long deploymentid);
    long LoadIdForEndpointPath(Endpoint endpoint);

    long LoadDeploymentIdForEndpointPath(Endpoint endpoint);

    void StopJob(long jobId);

    void ServerOperation(ServerRequestType requestType);

    void ServerRestart();

    void LogErrorEvent(ErrorInfo errorInfo, string component = null);

    FunctionInfo[] GetFunctions();

    FunctionInfo GetFunction(string functionSignature);

    bool ResetUserPassword(ResetPasswordModel resetPasswordModel);

    bool RegisterUser(RegisterModel info);

    AuthModel LoginUser(LoginModel info);

    bool LogoutUser();

    User[] LoadUsers(UserQueryFilter filter);
    User[] GetAllUsers();

    User LoadUser(long id);

    void SaveUser(User user);

    void DeleteUser(long id);

    void ActivateUser(User user);

    void DeactivateUser(User user);

    Role[] LoadRoles();

    Role LoadRole(long id);

    void SaveRole(Role role);

    void DeleteRole(long id);

    SecurableResource[] GetResources(SecurableResourceType resourceType);

    bool SendTestEmail(MailRequest mailRequest);

    void RemoveArchiveCache(string projectFilePath);
    bool SetLicenseKey(LicenseKeyRegistrationModel key);

    LicenseActivationStatus UpdateLicense(bool restartTenant);

    bool RegisterOnline(LicenseKeyRegistrationModel registrationModel);

    LicenseInfo2 GetServerLicenseInfo();

    void PurgeStaleJobs();

    /// <summary>
    /// The first overload passes the paths, target type, encryption flag and an optional
    /// targetFileName that defaults to null. The second packs the settings into FileUploadSettings,
    /// the type UploadFileOnServer also takes.
    /// </summary>
    string UploadFileOnCluster(string userFilePath, string targetPath, FileType targetType, bool encryptFile,
        string targetFileName = null);

    string UploadFileOnCluster(FileUploadSettings fileUploadSettings);

    bool DeleteFilesFromCluster(string[] filePaths);

    (string PermissionId, bool HasPermission, string Comments)[] GetAllPermittedCommands();

    bool AllowTenantManagement();
   
    RunRResponse RunRScript(string RScript);

    RunRResponse GetRProgress(string RScript);
    
    IEnumerable<Endpoint> GetAllEndpointsForDeployment(string deployment);

    Endpoint GetEndpoint(EndpointsLoadDetails endpoint);

    void SetCertificateSetting(CertificateSettings certificateSettings);
    
    TestflowGenerationResponse GenerateTestFlow(Endpoint endpoint, bool createSharedConnection);

    ServerBrowserResource LoadServerBrowserTreeDeployables(bool returnAll);

    void RemoveAllDeployments();

    /// <summary>
    /// Takes no id and returns nothing, so the signature cannot say which task it cancels or
    /// whether one was running.
    /// </summary>
    void CancelTask();

    PlotGenerationResponse GeneratePlotFlow(PlotGenerationConfiguration configuration);

    Endpoint[] LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths);

    string GetCrudGenerationFlow(DbEndpointCrudInfo crudEndpointInfo);
    string GenerateAgentSwagger();

    bool GenerateClientCertificate(CertificateDetails certificateDetails);

    ClientCertificate SaveClientCertificate(ClientCertificate clientCertificate);

    ClientCertificate SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2);

    ClientCertificateList GetCertificates();

    AS2CertificateList GetAS2Certificates();
    
    void RemoveCertificate(CertificateDTO certificateDTO);

    string GenerateAccessToken(GenerateAccessTokenModel model);
    
    AccessToken[] GetAccessTokens(string userId);

    AccessToken GetAccessToken(long id);

    long SaveAccessToken(AccessToken accessToken);

    void DeleteAccessToken(long accessTokenId);

    IEnumerable<ApiClientLogItem> GetApiLogs(ApiClientLogFilter filter);

    void WriteAuthLogs(ILogBuilder apiLogData);

    List<DimModelEntity> BuildDimensionalModel(string model);
    
    IEnumerable<int> DetectFieldLengths(List<string> sampleLines, bool hasHeader);
    
    List<ForeignKeyResponse> InferRelationshipsThroughGPT(List<DataModelEntityAI> entities);
    
    string GetBulkFilterExpression(string prompt);

    Mapper[] BuildMapsUsingAI(MapsModel model);
    
    Mapper[] MatchFieldsUsingAI(MapsModel model);
    
    string BuildRegexUsingAI(string document);

    string BuildFixedLayoutUsingAI(string data);
    
    Mapper[] DetectFieldDomainUsingAI(FieldDomainModel model);

    string DetectDocumentTypeUsingAI(DocumentTypeModel model);
    
    Task<LayoutContextBuilderResult> BuildLayoutContext(List<string> headers);

    DelimiterDetectionModel DetectDelimiterUsingAI(string fileText);

    List<AutoLayoutRegionModel> DetectRmTemplateUsingAI(DocumentTemplateDetectorContext documentTemplateDetectorContext);
    
    CapiBuilderResponse BuildCapiUsingAI(CapiEndpoints model);
    
    CapiBuilderState CapiBuilderProgress();
    
    CapiEndpointsResponse GetCapiEndpointsUsingAI(CapiRequest request);

    /// <summary>
    /// A second UploadFileOnServer overload that takes a user file path and a target path instead
    /// of FileUploadSettings.
    /// </summary>
    string UploadFileOnServer(string userFilePath, string targetPath);

    IEnumerable<GitBookSpaceDTO> GetGitBookSpaces();

    string AskQuestionInSpace(string question, string spaceId);

    string AskQuestionOnAllContent(string question);
    
    /// <summary>
    /// These two script generators and ExecuteTenantQuery take a database name, and they appear
    /// only in this blocking interface, not in ITransferServerProxyAsync.
    /// </summary>
    string GenerateCreateScriptForExternalDb(string dataBaseName);
    
    string GenerateUpdateScriptForExternalDb(string dataBaseName);

    bool ExecuteTenantQuery(string queryScript, string databaseName);

    QueryResult GetAIInferenceResponse(string queryCount, string query);
    
    QueryResult GetAiRouteResponse(string query, string outlets);


    #region  Python server proxy calls

    /// <summary>
    /// The converter and crawler calls in this region take a CancellationToken so a long server
    /// call can be abandoned. The headers dictionaries default to null, so callers pass extra
    /// headers only when needed.
    /// </summary>
    string CrawlWebsite(CrawlWebsiteRequest crawlWebsiteRequest, CancellationToken cancellationToken);

    string SplitText(SplitTextRequest splitTextRequest, CancellationToken cancellationToken,
        Dictionary<string, string> headers = null);

    string CheckPdfType(CheckPDFTypeRequest textConverterRequest,
        Dictionary<string, string> headers = null);
    
    string CreatePdfUsingAnnotations(TextToPdfRequest request, CancellationToken cancellationToken);

    void SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken);
    
    string ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Takes a ready-built StringContent from System.Net.Http, so the caller prepares the request
    /// body and supplies the endpoint string itself.
    /// </summary>
    string PerformGoogleOCRApiCall(string endpoint, StringContent content, CancellationToken cancellationToken);

    /// <summary>
    /// The explicit public modifier on this and later members is already the default for interface
    /// members and changes nothing.
    /// </summary>
    public string FileToText(FileConverterRequest textConverterRequest, CancellationToken cancellationToken,
        Dictionary<string, string> headers=null);

    /// <summary>
    /// Chat creation returns Response wrappers: prompt-agent chats yield AiSessionInfo, while
    /// deployed-agent, default-agent and session-based chats yield ChatDTO.
    /// </summary>
    Response<AiSessionInfo> CreateNewPromptAgentChat(string agentName, Guid clientId);

    Response<AiSessionInfo> CreateNewPromptAgentTestChat(string aiTemplate, Guid clientId);
    Response<ChatDTO> CreateNewDeployedAgentChat(string artifactPath, Guid clientId);

    Response<ChatDTO> CreateNewChatWithSessionId(Guid sessionId);

    public Response<ChatDTO> CreateDefaultAgentChat(string agentName, Guid clientId);

    public Response<IEnumerable<DefaultAgentDTO>> GetDefaultAgents();

    public Response<string> AddBuiltInAgent(DefaultAgentAddDTO addDTO);

    public Response<bool> DefaultAgentExists(DefaultAgentAddDTO addDto);

    public Response EndChatWithSessionId(Guid sessionId);

    public Response<IEnumerable<ChatDTO>> GetChatsByUserId(string userId);

    public Response<ChatDTO> GetChatByChatId(Guid chatId);

    public Response<ChatDTO> GetChatBySessionId(Guid sessionId);

    public Response<ChatDTO> UpdateChatTitle(ChatTitleDTO chatTitleDTO);
    Response<string> GetAiGeneratedTitle(string message);

    public Response<AiSessionInfoDTO> GetAiSessionInfoBySessionId(Guid sessionId);
    /// <summary>
    /// DeleteChat returns a plain bool, unlike its neighbours, which wrap their results in
    /// Response.
    /// </summary>
    public bool DeleteChat(Guid chatId);
    public void RefreshPythonEnvironment();
    
    /// <summary>
    /// Both Python run calls take a CancellationTokenSource rather than a token, so the callee
    /// receives the source itself. RunPythonCode returns dynamic, so members of its result are
    /// bound only at run time.
    /// </summary>
    string VerifyPythonCode(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource);

    dynamic RunPythonCode(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource);
    
    FunctionDefinition[] GetLlmFunctions();

    #endregion
    
    /// <summary>
    /// Vector database settings travel as DatabaseInfo, the same type used for the server database;
    /// the save, create and upgrade calls report success as a bool.
    /// </summary>
    DatabaseInfo LoadVectorDatabaseInfo();

    bool SaveVectorDatabaseInfo(DatabaseInfo vectorDbInfo);

    bool CreateVectorDbSchema(DatabaseInfo vectorDbInfo);

    bool UpgradeVectorDbSchema(DatabaseInfo vectorDbInfo);

    int UpdateTemplateEmbeddings(DatabaseInfo dbInfo);

    bool IsVectorDbConfigured();
    /// <summary>
    /// Helper agent and bot assistant calls wrap their results in Response&lt;T&gt;, except
    /// DownloadHelperAgentDb, which returns raw bytes.
    /// </summary>
    Response<bool> AddHelperAgent(string serializedTemplate);

    byte[] DownloadHelperAgentDb();

    Response<bool> DeleteHelperAgent(string agentName);
    
    Response<bool> UpdateBotAssistant(BotAssistant botAssistant);

    Response<BotAssistant> GetBotAssistant();

    Response<List<BotAssistant>> GetBotAssistants();

    Response<bool> UpdateBotAssistants(List<BotAssistant> assistantsToSave);

    Response<bool> DeleteBotAssistantById(long id);

    string GenerateRevisedPrompt(GenerateRevisedPromptModel generateRevisedPromptModel);

    string GeneratePrompt(GeneratePromptModel generatePromptModel);
}
