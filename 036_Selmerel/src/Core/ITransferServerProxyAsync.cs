/*
 * Declares the Task-based contract for calling the transfer server, extending ITransferProxyBase,
 * ISchedulerServerAsync<ScheduledJobTransfer> and ITransferServerMultitenantProxy; unlike
 * ITransferServerProxy, it is not IDisposable. Nearly every member returns a Task, with two
 * exceptions: WriteEventToServer returns a bool and CancelTask returns void, so both finish before
 * the caller continues. The Async suffix is applied unevenly, so names such as GetJobCount or
 * UploadFileOnServer still return a Task here. It adds members the blocking interface lacks, among
 * them GetRtEventsAsync, the Deployment2 calls, GetFileMappingAsync and RunOCRPytesseractScript,
 * and it omits that interface's external database script calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Events;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Chat;
using Selmerel.Transfer;

namespace Selmerel.Core;

public interface ITransferServerProxyAsync : ITransferProxyBase, ISchedulerServerAsync<ScheduledJobTransfer>,
    ITransferServerMultitenantProxy
{
    /// <summary>
    /// isTempDirectory defaults to false here, unlike the blocking version. A class implementing
    /// both interfaces cannot implement both UploadFileOnServer methods implicitly, because they
    /// differ only in return type, so one of them must be implemented explicitly.
    /// </summary>
    Task<string> UploadFileOnServer(FileUploadSettings fileUploadSettings, bool isTempDirectory = false);

    /// <summary>
    /// deleteAfterFetch defaults to true, so pass false to keep the file data for a later fetch.
    /// </summary>
    Task<FileGetPostArgs> GetFileData(
        FileDataRequest requestInfo, bool deleteAfterFetch = true);

    Task<JobMonitoringInfoBase> GetJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo);

    /// <summary>
    /// GetJobInfosAsync is overloaded on a count or on a JobListFilter, the filter type
    /// DeleteJobInfosAsync also takes.
    /// </summary>
    Task<JobInfo[]> GetJobInfosAsync(int count);

    Task<JobInfo[]> GetJobInfosAsync(JobListFilter filter);

    Task<JobInfoShort[]> GetJobInfosShortAsync(long[] processIds);

    /// <summary>
    /// StartJobAsync and StartTestCaseJobAsync yield a long, the type the terminate, resume, rerun,
    /// status and error calls take as their job or process id.
    /// </summary>
    Task<long> StartJobAsync(IJob job);

    Task<long> StartTestCaseJobAsync(IJob job);

    Task<IEnumerable<RegressionInfo>> GetRegressionInfoAsync(RegressionInfoQueryFilter filter);

    Task TerminateJobAsync(long jobId, UserInfo userInfo = null);

    /// <summary>
    /// parentId defaults to 0 and userInfo to null for both ResumeJobAsync and RerunJobAsync.
    /// </summary>
    Task<long> ResumeJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null);
    Task<long> RerunJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null);

    /// <summary>
    /// The preview calls form a separate set. StartPreviewJobAsync yields a long of the type
    /// TerminatePreviewJobAsync and DisposePreviewJobAsync take, while monitoring, preview data and
    /// visualize data are read through request objects.
    /// </summary>
    Task<long> StartPreviewJobAsync(IJob job);

    Task TerminatePreviewJobAsync(long jobId);

    Task<JobMonitoringInfoBase> GetPreviewJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo);

    Task<PreviewResponse> GetPreviewDataAsync(PreviewDataRequest requestInfo);
    
    Task<VisualizeResponse> GetVisualizeDataAsync(PreviewVisualizeRequest requestInfo);

    Task DisposePreviewJobAsync(long jobId);

    Task<VirtualDataModelInfo> LoadVirtualDataModelInfoAsync(string name);

    Task<VirtualDataModelInfo[]> LoadVirtualDataModelInfosAsync();

    Task SaveVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo);

    /// <summary>
    /// The one synchronous event call: it blocks and returns a bool. Its signature matches the one
    /// in ITransferServerProxy, so a single public method can satisfy both interfaces.
    /// </summary>
    bool WriteEventToServer(List<BaseEvent> @event);

    Task DeleteVirtualDataModelInfoAsync(string name);

    Task DeleteVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo);

    Task<EntityCacheInfoDetailed> GetCacheInfoDetailedAsync(string databaseName, string entityName);

    Task<EntityCacheInfo[]> GetCacheInfosAsync(string databaseName);

    Task<VirtualDbInfo> GetVirtualDatabaseInfoAsync(string databaseName);

    /// <summary>
    /// Yields an int. JobPriority values run from Lowest (-2) to Highest (2), with Unknown at
    /// -100000.
    /// </summary>
    Task<int> ChangeJobPriorityAsync(long jobId, JobPriority newPriority);

    Task DeleteJobInfosAsync(JobListFilter filter);

    Task<JobStatus> GetJobStatusAsync(long processId);

    Task<ErrorInfo> GetJobErrorInfoAsync(long processId);

    Task CheckServerHealthAsync();

    /// <summary>
    /// GetServerInfoDetailedAsync and StartServerDiagnosticsGenerationAsync both take a
    /// diagnosticsFilePath; only the first yields a result.
    /// </summary>
    Task<ServerInfo> GetServerInfoDetailedAsync(string diagnosticsFilePath);
    
    Task StartServerDiagnosticsGenerationAsync(string diagnosticsFilePath);

    Task<ServerHealthInfo[]> GetServerHealthInfosAsync();
    
    /// <summary>
    /// This member lacks the Async suffix and shares its name and empty parameter list with the
    /// blocking GetJobCount. A class implementing both interfaces must therefore implement at least
    /// one of them explicitly.
    /// </summary>
    Task<JobCountDTO> GetJobCount();
    
    Task<ServerEvent[]> GetEventsAsync(ServerEventFilter filter);

    /// <summary>
    /// Real-time events are queried only through this interface; the blocking one has GetEvents but
    /// no equivalent of this call.
    /// </summary>
    Task<RtEventInfo[]> GetRtEventsAsync(RtEventInfoFilter filter);

    Task<VisualMonitorDocumentInfo> GetJobMonitoringVisualInfoAsync(long jobId);

    Task<DatabaseInfo> LoadServerDatabaseInfoAsync();

    Task<bool> IsClusterDbConfiguredAsync();

    Task SaveServerDatabaseInfoAsync(DatabaseInfo serverDatabaseInfo);

    Task<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneralAsync();
    Task SaveServerConnectPropertiesGeneralAsync(ServerConnectPropertiesGeneral properties);

    Task SaveServerConnectPropertiesAsync(ServerConnectProperties properties);

    Task<ServerConnectProperties> LoadServerConnectPropertiesAsync();

    Task<ServerProfile[]> GetServerProfilesAsync();

    Task<ServerProfile> LoadServerProfileAsync(string name);

    Task SaveServerProfileAsync(ServerProfile profile);

    Task DeleteServerProfileAsync(string name);

    Task<ClusterSettings> LoadClusterSettingsAsync();

    Task SaveClusterSettingsAsync(ClusterSettings properties);
    
    Task<GeneralConfigurations> LoadGeneralConfigurationsAsync();
    
    Task SaveGeneralConfigurationsAsync(GeneralConfigurations properties);

    Task DeployApiDashboardGraphsAsync();

    Task<Deployment[]> LoadDeploymentsAsync();

    Task<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync();

    /// <summary>
    /// Deployment2 records have their own load, deploy and delete calls beside the Deployment ones.
    /// Deletion here is by a long id, whereas DeleteDeploymentAsync takes a Deployment object.
    /// </summary>
    Task<Deployment2[]> LoadDeployments2Async();

    /// <summary>
    /// Uploads the deployment's archive, then saves the deployment pointing at the uploaded copy.
    /// </summary>
    Task DeployAsync(Deployment2 deployment);

    Task DeleteDeployment2Async(long id);

    /// <summary>
    /// Filters one deployment's start items by fileTypes; GetFileMappingAsync below returns the
    /// same string-to-string shape without a fileTypes filter.
    /// </summary>
    Task<Dictionary<string, string>> LoadStartItemsInDeployment(long deploymentId, FileType[] fileTypes);

    /// <summary>
    /// Every file of the deployment: display name to archive path (what ArchiveStartItem holds).
    /// </summary>
    Task<Dictionary<string, string>> GetFileMappingAsync(long deploymentId);

    /// <summary>
    /// Several calls from here on, such as UpdateActiveEndpointStatus, GetOpenApiSwaggerDefinition
    /// and LoadIdForEndpointPath, keep the blocking names without the Async suffix yet return
    /// Tasks.
    /// </summary>
    Task UpdateActiveEndpointStatus(Endpoint endpoint);

    Task<Deployment> LoadDeploymentAsync(string name);

    Task SaveDeploymentAsync(Deployment deployment);

    Task DeleteDeploymentAsync(Deployment deployment);

    /// <summary>
    /// Takes a long deployment id, while LoadDeploymentAsync works by name.
    /// </summary>
    Task<string> GetOpenApiSwaggerDefinition(long deploymentid);
    Task<long> LoadIdForEndpointPath(Endpoint endpoint);

    Task<long> LoadDeploymentIdForEndpointPath(Endpoint endpoint);

    Task StopJobAsync(long jobId);

    Task ServerOperationAsync(ServerRequestType requestType);

    Task ServerRestartAsync();

    Task LogErrorEventAsync(ErrorInfo errorInfo, string component = null);

    Task<FunctionInfo[]> GetFunctionsAsync();

    Task<FunctionInfo> GetFunctionAsync(string functionSignature);

    Task<bool> ResetUserPasswordAsync(ResetPasswordModel resetPasswordModel);

    Task<bool> RegisterUserAsync(RegisterModel info);

    Task<AuthModel> LoginUserAsync(LoginModel info);

    Task<bool> LogoutUserAsync();

    Task<User[]> LoadUsersAsync(UserQueryFilter filter);
    
    Task<User[]> GetAllUsersAsync();

    Task<User> LoadUserAsync(long id);

    Task SaveUserAsync(User user);

    Task DeleteUserAsync(long id);

    Task ActivateUserAsync(User user);

    Task DeactivateUserAsync(User user);

    Task<Role[]> LoadRolesAsync();

    Task<Role> LoadRoleAsync(long id);

    Task SaveRoleAsync(Role role);

    Task DeleteRoleAsync(long id);

    Task<SecurableResource[]> GetResourcesAsync(SecurableResourceType resourceType);

    Task<bool> SendTestEmailAsync(MailRequest mailRequest);

    Task RemoveArchiveCacheAsync(string projectFilePath);
    Task<bool> SetLicenseKeyAsync(LicenseKeyRegistrationModel key);

    Task<LicenseActivationStatus> UpdateLicenseAsync(bool restartTenant);

    Task<bool> RegisterOnlineAsync(LicenseKeyRegistrationModel registrationModel);

    Task<LicenseInfo2> GetServerLicenseInfoAsync();

    Task PurgeStaleJobsAsync();

    /// <summary>
    /// The first overload spells out the paths, target type, encryption flag and an optional
    /// targetFileName defaulting to null. The second takes FileUploadSettings, the type
    /// UploadFileOnServer also uses.
    /// </summary>
    Task<string> UploadFileOnCluster(string userFilePath, string targetPath, FileType targetType, bool encryptFile,
        string targetFileName = null);

    Task<string> UploadFileOnCluster(FileUploadSettings fileUploadSettings);

    Task<bool> DeleteFilesFromCluster(string[] filePaths);

    /// <summary>
    /// The permission tuple has named elements, PermissionId, HasPermission and Comments, which
    /// callers can read by name after awaiting.
    /// </summary>
    Task<(string PermissionId, bool HasPermission, string Comments)[]>
        GetAllPermittedCommandsAsync();

    Task<bool> AllowTenantManagement();
   
    Task<RunRResponse> RunRScriptAsync(string RScript);

    Task<RunRResponse> GetRProgressAsync(string RScript);

    Task<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(string deployment);

    Task<Endpoint> GetEndpoint(EndpointsLoadDetails endpoint);

    Task SetCertificateSettingAsync(CertificateSettings certificateSettings);

    Task<TestflowGenerationResponse> GenerateTestFlowAsync(Endpoint endpoint, bool createSharedConnection);

    Task<ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnAll);

    Task RemoveAllDeployments();

    /// <summary>
    /// Returns void rather than a Task, so callers cannot await the cancellation, and it takes no
    /// argument to say which task is meant.
    /// </summary>
    void CancelTask();

    Task<PlotGenerationResponse> GeneratePlotFlow(PlotGenerationConfiguration configuration);

    Task<Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths);

    Task<string> GetCrudGenerationFlow(DbEndpointCrudInfo crudEndpointInfo);
    
    Task<string> GenerateAgentSwagger();
    Task<bool> GenerateClientCertificate(CertificateDetails certificateDetails);

    Task<ClientCertificate> SaveClientCertificate(ClientCertificate clientCertificate);

    Task<ClientCertificate> SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2);

    Task<ClientCertificateList> GetCertificates();

    Task<AS2CertificateList> GetAS2Certificates();
    
    Task RemoveCertificate(CertificateDTO certificateDTO);

    Task<string> GenerateAccessTokenAsync(GenerateAccessTokenModel model);
    
    Task<AccessToken[]> GetAccessTokensAsync(string userId);

    Task<AccessToken> GetAccessTokenAsync(long id);
    
    Task<long> SaveAccessTokenAsync(AccessToken accessToken);

    Task DeleteAccessTokenAsync(long accessTokenId);

    Task<IEnumerable<ApiClientLogItem>> GetApiLogsAsync(ApiClientLogFilter filter);

    Task WriteAuthLogsAsync(ILogBuilder apiLogData);

    Task<List<DimModelEntity>> BuildDimensionalModel(string model);
    
    Task<IEnumerable<int>> DetectFieldLengths(List<string> sampleLines, bool hasHeader);
    
    Task<List<ForeignKeyResponse>> InferRelationshipsThroughGPT(List<DataModelEntityAI> entities);
    
    Task<string> GetBulkFilterExpression(string prompt);

    Task<Mapper[]> BuildMapsUsingAI(MapsModel model);
    
    Task<Mapper[]> MatchFieldsUsingAI(MapsModel model);
    
    Task<string> BuildRegexUsingAI(string document);

    Task<string> BuildFixedLayoutUsingAI(string data);
    
    Task<Mapper[]> DetectFieldDomainUsingAI(FieldDomainModel model);

    Task<string> DetectDocumentTypeUsingAI(DocumentTypeModel model);
    
    Task<DelimiterDetectionModel> DetectDelimiterUsingAI(string fileText);

    Task<List<AutoLayoutRegionModel>> DetectRmTemplateUsingAI(
        DocumentTemplateDetectorContext documentTemplateDetectorContext);
    Task<LayoutContextBuilderResult> BuildLayoutContext(List<string> headers);

    Task<CapiBuilderResponse> BuildCapiUsingAI(CapiEndpoints endpoints);
    
    Task<CapiBuilderState> CapiBuilderProgress();
    
    Task<CapiEndpointsResponse> GetCapiEndpointsUsingAI(CapiRequest request);

    /// <summary>
    /// AskQuestionInSpace takes a space id string, while AskQuestionOnAllContent takes only the
    /// question.
    /// </summary>
    Task<IEnumerable<GitBookSpaceDTO>> GetGitBookSpaces();

    Task<string> AskQuestionInSpace(string question, string spaceId);

    Task<string> AskQuestionOnAllContent(string question);

    /// <summary>
    /// The query count is passed as a string, not a number.
    /// </summary>
    Task<QueryResult> GetAIInferenceResponse(string queryCount, string query);
    
    Task<QueryResult> GetAiRouteResponse(string query, string outlets);

    #region  Python server proxy calls

    /// <summary>
    /// The converter and crawler calls take a CancellationToken. SplitText, CheckPdfType and
    /// FileToText also take an optional headers dictionary that defaults to null.
    /// </summary>
    Task<string> CrawlWebsite(CrawlWebsiteRequest crawlWebsiteRequest, CancellationToken cancellationToken);

    Task<string> SplitText(SplitTextRequest splitTextRequest, CancellationToken cancellationToken,
        Dictionary<string, string> headers = null);

    Task<string> CheckPdfType(CheckPDFTypeRequest textConverterRequest,
        Dictionary<string, string> headers = null);
    
    /// <summary>
    /// Here the name carries the Async suffix, whereas the blocking interface calls it
    /// CreatePdfUsingAnnotations.
    /// </summary>
    Task<string> CreatePdfUsingAnnotationsAsync(TextToPdfRequest request,
        CancellationToken cancellationToken);

    Task SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken);
    Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// The caller passes the endpoint string and a prepared StringContent body from
    /// System.Net.Http.
    /// </summary>
    Task<string> PerformGoogleOCRApiCall(string endpoint, StringContent content, CancellationToken cancellationToken);

    Task<string> FileToText(FileConverterRequest textConverterRequest, CancellationToken cancellationToken,
        Dictionary<string, string> headers=null);

    /// <summary>
    /// Chat creation yields Response wrappers: prompt-agent chats give AiSessionInfo, while
    /// deployed-agent, default-agent and session-based chats give ChatDTO.
    /// </summary>
    Task<Response<AiSessionInfo>> CreateNewPromptAgentChat(string agentName, Guid clientId);

    Task<Response<AiSessionInfo>> CreateNewPromptAgentTestChat(string aiTemplate, Guid clientId);

    Task<Response<ChatDTO>> CreateNewDeployedAgentChat(string artifactPath, Guid clientId);

    Task<Response<ChatDTO>> CreateNewChatWithSessionId(Guid sessionId);

    Task<Response<ChatDTO>> CreateDefaultAgentChat(string agentName, Guid clientId);

    Task<Response<IEnumerable<DefaultAgentDTO>>> GetDefaultAgents();

    Task<Response<string>> AddBuiltInAgent(DefaultAgentAddDTO addDTO);

    Task<Response<bool>> DefaultAgentExists(DefaultAgentAddDTO addDto);

    Task<Response> EndChatWithSessionId(Guid sessionId);

    Task<Response<IEnumerable<ChatDTO>>> GetChatsByUserId(string userId);

    Task<Response<ChatDTO>> GetChatByChatId(Guid chatId);

    Task<Response<ChatDTO>> GetChatBySessionId(Guid sessionId);

    Task<Response<ChatDTO>> UpdateChatTitle(ChatTitleDTO chatTitleDTO);

    Task<Response<string>> GetAiGeneratedTitle(string message);

    Task<Response<AiSessionInfoDTO>> GetAiSessionInfoBySessionId(Guid sessionId);

    /// <summary>
    /// DeleteChat yields a plain bool, unlike the Response-wrapped chat calls around it.
    /// </summary>
    Task<bool> DeleteChat(Guid chatId);

    Task RefreshPythonEnvironmentAsync();

    /// <summary>
    /// Takes a CancellationTokenSource rather than a token, so the callee holds the source itself.
    /// </summary>
    Task<string> VerifyPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource);

    /// <summary>
    /// Yields dynamic, so members of the result are bound only at run time and the compiler checks
    /// none of them.
    /// </summary>
    Task<dynamic> RunPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource);

    /// <summary>
    /// Runs the server's Tesseract OCR script on a file the server can read, writing the text to outputFile.
    /// </summary>
    Task<RunPythonResponse> RunOCRPytesseractScript(string sourceFile, string outputFile, int confidence, bool removeTables, int dpi);
    
    /// <summary>
    /// Yields the LLM function definitions as an array; the blocking form is GetLlmFunctions.
    /// </summary>
    Task<FunctionDefinition[]> GetLlmFunctionsAsync();

    #endregion
    
    /// <summary>
    /// Vector database settings travel as DatabaseInfo, the type the server database calls also
    /// use; the save, create and upgrade calls report success as a bool.
    /// </summary>
    Task<DatabaseInfo> LoadVectorDatabaseInfoAsync();

    Task<bool> SaveVectorDatabaseInfoAsync(DatabaseInfo vectorDbInfo);

    Task<bool> CreateVectorDbSchemaAsync(DatabaseInfo vectorDbInfo);

    Task<bool> UpgradeVectorDbSchemaAsync(DatabaseInfo vectorDbInfo);

    Task<int> UpdateTemplateEmbeddingsAsync(DatabaseInfo dbInfo);

    Task<bool> IsVectorDbConfiguredAsync();
    /// <summary>
    /// Helper agent calls yield Response&lt;bool&gt;, except DownloadHelperAgentDbAsync, which
    /// yields raw bytes.
    /// </summary>
    Task<Response<bool>> AddHelperAgentAsync(string serializedTemplate);

    Task<byte[]> DownloadHelperAgentDbAsync();

    Task<Response<bool>> DeleteHelperAgentAsync(string agentName);
    
    Task<Response<bool>> UpdateBotAssistantAsync(BotAssistant botAssistant);

    /// <summary>
    /// The bot assistant calls mix suffixed and unsuffixed names, and all of them yield Response
    /// wrappers.
    /// </summary>
    Task<Response<BotAssistant>> GetBotAssistant();

    Task<Response<List<BotAssistant>>> GetBotAssistants();

    Task<Response<bool>> UpdateBotAssistantsAsync(List<BotAssistant> assistantsToSave);

    Task<Response<bool>> DeleteBotAssistantById(long id);

    Task<string> GenerateRevisedPrompt(GenerateRevisedPromptModel generateRevisedPromptModel);

    Task<string> GeneratePrompt(GeneratePromptModel generatePromptModel);

}
