/*
 * Turns server operations into HTTP calls: jobs, previews, deployments, schedules, users and
 * roles, licensing, configuration, catalog artifacts, shared connections, chat, AI commands and
 * multitenant user management. Most methods build a relative route with UriTemplates.BuildUri,
 * sometimes with named parameters, and send one request through a helper object. The helper a
 * method uses decides the route prefix its request resolves under. The constructor binds each
 * helper to a prefix under the same server URI and gives all of them the base class's shared
 * Client. Many operations exist in both a blocking and a Task-returning form that hit the same
 * route. Cluster settings and general configurations are cached in fields that their properties
 * load lazily and saves refresh, and the login paths write the token and user into
 * JaldaLinContext.UserAccess before command permissions are loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Transfer;
using Selmerel.Localization;
using CertificateSettings = Selmerel.Core.CertificateSettings;
using Newtonsoft.Json;
using Chat = Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Python.LLM;

namespace Selmerel.Sdk
{
    /// <summary>
    /// Implements the async and blocking proxy, scheduler and server-management contracts on top of
    /// RestClientSelmerelServerBase, which supplies Client, Helpers and IsLinuxServer as used here.
    /// Most interface members are met by one public method each, while the Deployment2 members are
    /// implemented explicitly further down. The fields declared here are the route helpers, a
    /// timeout offset and two settings caches, so one instance can serve many calls in turn.
    /// </summary>
    public class TransferRestServerClient : RestClientSelmerelServerBase, ITransferServerProxyAsync, ITransferProxyBase, IProxyBase, IDisposable, ISchedulerServerAsync<ScheduledJobTransfer>, IServerManagement, ITransferServerMultitenantProxy, ITransferServerProxy, ISchedulerServer<ScheduledJobTransfer>
    {
        /// <summary>
        /// Route helpers: the constructor gives each one the same server URI and shared Client but
        /// its own path prefix, such as api/account for this one or api/auth for
        /// AuthorizationHelpers. A method therefore picks where its relative route resolves by
        /// picking a helper, so moving a call to another helper changes the URL it reaches even
        /// when the route text stays the same.
        /// </summary>
        private readonly RestClientHelpersWithTenant AccountHelpers;
        private readonly RestClientHelpersWithTenant AdmHelpers;
        private readonly RestClientHelpersWithTenant AuthorizationHelpers;
        private readonly RestClientHelpersWithTenant SharedConnectionHelpers;
        private readonly RestClientHelpersWithTenant ResourceCatalogHelpers;
        private readonly RestClientHelpersWithTenant GlossaryHelpers;
        private readonly RestClientHelpersWithTenant ApiLogsHelpers;
        private readonly RestClientHelpersWithTenant DataValidationHelpers;
        private readonly RestClientHelpersWithTenant AiCommandHelpers;
        /// <summary>
        /// Bound to api/MultiTenant; the tenant configuration, tenant listing, user lookup, token
        /// exchange, worker list and version calls go through it.
        /// </summary>
        private readonly RestClientHelpersWithTenant MultitenancyHelper;
        private readonly RestClientHelpersWithTenant EventWriterHelpers;
        /// <summary>
        /// Shares the api/AiCommand prefix with AiCommandHelpers but is built with the timeout
        /// raised by RmAiTimeoutOffset. DetectRmTemplateUsingAI is the only method that sends
        /// through it.
        /// </summary>
        private readonly RestClientHelpersWithTenant RmAiCommandHelpers;
        /// <summary>
        /// Built with the plain api prefix, the same prefix as the inherited Helpers, so LLM routes
        /// resolve at that level while going through a separate helper instance.
        /// </summary>
        private readonly RestClientHelpersWithTenant LLMHelpers;
        private readonly RestClientHelpersWithTenant VectorDbHelpers;
        private readonly RestClientHelpersWithTenant GitBookChatBotHelpers;
        /// <summary>
        /// Also bound to the plain api prefix; only GetCloudStorageConnection uses it.
        /// </summary>
        private readonly RestClientHelpersWithTenant CloudResourceClientHelpers;
        private readonly RestClientHelpersWithTenant ChatHelpers;
        private readonly RestClientHelpersWithTenant LLMClientHelper;
        private readonly RestClientHelpersWithTenant CloudUserHelpers;
        private readonly RestClientHelpersWithTenant ProjectCatalogHelpers;
        /// <summary>
        /// One of the three fields declared with the RestClientHelpers type rather than
        /// RestClientHelpersWithTenant. The crawl, text-splitting and PDF methods send through it
        /// under api/PythonFast.
        /// </summary>
        private readonly RestClientHelpers PythonFastapiHelpers;
        private readonly RestClientHelpers AiExternalApiHelpers;
        private readonly RestClientHelpers DbHelpers;
        /// <summary>
        /// Added to the constructor's timeout for RmAiCommandHelpers alone. With the default
        /// timeout of 100 that helper gets 100 + 260 = 360, in whatever unit the helper reads its
        /// timeout.
        /// </summary>
        private readonly int RmAiTimeoutOffset = 260;
        /// <summary>
        /// Cache behind the ClusterSettings property. Null means either not loaded yet or the last
        /// load failed, and in both cases the next property read asks the server again. The save
        /// methods overwrite it with a fresh read, and RefreshClusterSettings reloads it only when
        /// it already holds a value.
        /// </summary>
        private ClusterSettings _clusterSettings;
        /// <summary>
        /// Cache behind the GeneralConfigurations property. It is filled lazily on the first read
        /// and replaced by a fresh read after each save, and it has no separate refresh method of
        /// its own.
        /// </summary>
        private GeneralConfigurations _generalConfigurations;

        /// <summary>
        /// Sends the trace filter as named parameters on a GET to Job/{jobId}, with ProcessId
        /// filling the path. requestInfo.TraceFilter must be non-null, because
        /// BuildJobMonitoringInfoFilter reads its fields directly. The blocking
        /// GetJobMonitoringInfo builds the same parameters and route.
        /// </summary>
        public async Task<JobMonitoringInfoBase> GetJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {

            var filter = requestInfo.TraceFilter;

            var methodParams = BuildJobMonitoringInfoFilter(requestInfo, filter);

            var uri = UriTemplates.BuildUri("Job/{jobId}", requestInfo.ProcessId);

            return await Helpers.GetAsync<JobMonitoringInfoBase>(uri, methodParams);
        }

        /// <summary>
        /// Visual monitoring data comes from a sub-route of the same Job/{jobId} path used for
        /// monitoring, status and error info.
        /// </summary>
        public async Task<VisualMonitorDocumentInfo> GetJobMonitoringVisualInfoAsync(long jobId)
        {
            return await Helpers.GetAsync<VisualMonitorDocumentInfo>(UriTemplates.BuildUri("Job/{jobId}/Visual", jobId));
        }

        public async Task<JobStatus> GetJobStatusAsync(long processId)
        {
            return await Helpers.GetAsync<JobStatus>(UriTemplates.BuildUri("Job/{jobId}/Status", processId));
        }
        /// <summary>
        /// Uploads the local file at UserFilePath as a multipart post with four companion form
        /// fields and returns the string the server replies with. TargetFileName is URL-encoded
        /// first, so HttpUtility.UrlEncode turns a name like 'a b.csv' into 'a+b.csv'. The target
        /// path, file type and encryption flag are sent as given.
        /// </summary>
        public async Task<string> UploadFileOnCluster(FileUploadSettings fileUploadSettings)
        {
            var formData = new Dictionary<string, object>();
            formData.Add("FileType", fileUploadSettings.TargetFileExtension);
            formData.Add("TargetFilePath", fileUploadSettings.TargetFilePath);
            formData.Add("TargetFileName", HttpUtility.UrlEncode(fileUploadSettings.TargetFileName));
            formData.Add("EncryptFile", fileUploadSettings.EncryptFile);

            return await Helpers.PostFileAsync<string>(UriTemplates.BuildUri("UploadFileOnCluster"), fileUploadSettings.UserFilePath, formData);
        }

        /// <summary>
        /// Returns the helper's task without awaiting it, so a failed request surfaces only when
        /// the caller awaits the returned task. The blocking form below hits the same route.
        /// </summary>
        public Task<bool> IsClusterDbConfiguredAsync()
        {
            return Helpers.GetAsync<bool>(UriTemplates.BuildUri("IsClusterDbConfigured"));
        }

        public bool IsClusterDbConfigured()
        {
            return Helpers.Get<bool>(UriTemplates.BuildUri("IsClusterDbConfigured"), null, null);
        }

        /// <summary>
        /// Each path becomes its own parameter whose key carries a running index. For example
        /// ["x.csv", "y.csv"] is sent as TargetFilePath0 = x.csv and TargetFilePath1 = y.csv. The
        /// lambda captures the counter and post-increments it, so keys start at 0 and never repeat.
        /// An empty array sends a request with no path keys at all.
        /// </summary>
        public async Task<bool> DeleteFilesFromCluster(string[] filePaths)
        {
            var filePathIndex = 0;
            var keyValues = new Dictionary<string, object>();
            filePaths.ForEach((filePath) =>
            {
                keyValues.Add($"TargetFilePath{filePathIndex++}", filePath);
            });

            var uri = UriTemplates.BuildUri("DeleteFilesFromCluster");
            // The body is null; the indexed key-value parameters carry every path, and the boolean
            // the helper returns is passed back to the caller.
            return await Helpers.PostAsync<Dictionary<string, object>>(uri, null, keyValues);
        }

        #region Job Management

        /// <summary>
        /// Error details for a job come from the Job/{jobId}/Error sub-route; GetJobErrorInfo is
        /// the blocking twin.
        /// </summary>
        public async Task<ErrorInfo> GetJobErrorInfoAsync(long processId)
        {
            return await Helpers.GetAsync<ErrorInfo>(UriTemplates.BuildUri("Job/{jobId}/Error", processId));
        }

        #endregion

        #region Function

        public async Task<FunctionInfo[]> GetFunctionsAsync()
        {
            return await Helpers.GetAsync<FunctionInfo[]>(UriTemplates.BuildUri("Functions"));
        }

        /// <summary>
        /// The signature string fills the {functionSignature} placeholder directly.
        /// </summary>
        public async Task<FunctionInfo> GetFunctionAsync(string functionSignature)
        {
            return await Helpers.GetAsync<FunctionInfo>(UriTemplates.BuildUri("Function/{functionSignature}", functionSignature));
        }

        #endregion

        #region License Key

        /// <summary>
        /// Posts to the bare route name without going through UriTemplates.BuildUri and returns the
        /// helper's boolean result.
        /// </summary>
        public async Task<bool> SendTestEmailAsync(MailRequest mailRequest)
        {
            return await Helpers.PostAsync<MailRequest>("SendTestEmail", mailRequest);
        }

        public async Task<bool> SetLicenseKeyAsync(LicenseKeyRegistrationModel registration)
        {
            return await Helpers.PostAsync(UriTemplates.BuildUri("License/Key"), registration);
        }

        /// <summary>
        /// The flag goes into the query string through interpolation, which uses bool.ToString. A
        /// true value is therefore sent as restartTenant=True and false as restartTenant=False.
        /// </summary>
        public async Task<LicenseActivationStatus> UpdateLicenseAsync(bool restartTenant)
        {
            var queryString = $"License/Update?restartTenant={restartTenant}";
            return await Helpers.GetAsync<LicenseActivationStatus>(UriTemplates.BuildUri(queryString));
        }

        public async Task<LicenseInfo2> GetServerLicenseInfoAsync()
        {
            return await Helpers.GetAsync<LicenseInfo2>(UriTemplates.BuildUri("License/Info"));
        }

        public async Task<bool> RegisterOnlineAsync(LicenseKeyRegistrationModel registrationModel)
        {
            return await Helpers.PostAsync(UriTemplates.BuildUri("RegisterOnline"), registrationModel);
        }

        #endregion


        #region Account Management
        /// <summary>
        /// Registration, login, logout and password reset use AccountHelpers (api/account), while
        /// the user and role methods below go through AuthorizationHelpers (api/auth).
        /// </summary>
        public async Task<bool> RegisterUserAsync(RegisterModel info)
        {
            return await AccountHelpers.PostAsync(UriTemplates.BuildUri("Register"), info);
        }

        /// <summary>
        /// Clears any current session first, then posts the credentials. The returned token, name,
        /// email and super-user flag are stored in JaldaLinContext.UserAccess. Command permissions
        /// are loaded and awaited only when a current server is set; without one the method returns
        /// without loading them.
        /// </summary>
        public async Task<AuthModel> LoginUserAsync(LoginModel info)
        {
            // LogoutUserAsync clears the local user state and calls the server's Logout before the
            // new credentials are sent. If the login then fails, the previous user's state is
            // already gone.
            await LogoutUserAsync();

            var result = await AccountHelpers.PostAsync<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);
            // GetValueOrDefault stores a missing super-user flag as false. The reply's fields are
            // read directly, so the post must yield a non-null AuthModel for this step to run.
            JaldaLinContext.UserAccess.LoginUser(result.AuthToken, result.UserName, result.Email, result.IsSuperUser.GetValueOrDefault());

            if (JaldaLinContext.Client.Servers?.Current != null)
            {
                await JaldaLinContext.UserAccess.LoadCommandPermissions();
            }

            return result;
        }

        /// <summary>
        /// Local user state is cleared before the server call, so it is gone even when the Logout
        /// request fails. The blocking LogoutUser clears local state only and sends no request.
        /// </summary>
        public async Task<bool> LogoutUserAsync()
        {
            JaldaLinContext.UserAccess.LogoutUser();
            return await AccountHelpers.GetAsync<bool>(UriTemplates.BuildUri("Logout"));
        }

        public async Task<bool> ResetUserPasswordAsync(ResetPasswordModel resetPasswordModel)
        {
            return await AccountHelpers.PostAsync(UriTemplates.BuildUri("ResetPassword"), resetPasswordModel);
        }

        public async Task<User[]> GetAllUsersAsync()
        {
            return await AuthorizationHelpers.GetAsync<User[]>(UriTemplates.BuildUri("Users"));
        }

        /// <summary>
        /// Uses the same Users route as GetAllUsersAsync, but as a POST whose body is the filter,
        /// so the server can narrow the list it returns.
        /// </summary>
        public async Task<User[]> LoadUsersAsync(UserQueryFilter filter)
        {
            return await AuthorizationHelpers.PostAsync<User[], UserQueryFilter>(UriTemplates.BuildUri("Users"), filter);
        }

        public async Task<User> LoadUserAsync(long id)
        {
            return await AuthorizationHelpers.GetAsync<User>(UriTemplates.BuildUri("User/{userId}", id));
        }

        /// <summary>
        /// User and role saves are POSTs of the whole object to User or Role, while deletes send
        /// only the id in the path.
        /// </summary>
        public async Task SaveUserAsync(User user)
        {
            await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("User"), user);
        }

        public async Task DeleteUserAsync(long id)
        {
            await AuthorizationHelpers.DeleteAsync(UriTemplates.BuildUri("User/{userId}", id));
        }

        /// <summary>
        /// Activation and deactivation post the whole User to their own routes instead of changing
        /// a flag through SaveUserAsync.
        /// </summary>
        public async Task ActivateUserAsync(User user)
        {
            await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("ActivateUser"), user);
        }

        public async Task DeactivateUserAsync(User user)
        {
            await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("DeactivateUser"), user);
        }

        public async Task<Role[]> LoadRolesAsync()
        {
            return await AuthorizationHelpers.GetAsync<Role[]>(UriTemplates.BuildUri("Roles"));
        }

        public async Task<Role> LoadRoleAsync(long id)
        {
            return await AuthorizationHelpers.GetAsync<Role>(UriTemplates.BuildUri("Role/{roleId}", id));
        }

        public async Task SaveRoleAsync(Role role)
        {
            await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("Role"), role);
        }

        public async Task DeleteRoleAsync(long id)
        {
            await AuthorizationHelpers.DeleteAsync(UriTemplates.BuildUri("Role/{roleId}", id));
        }

        #endregion

        /// <summary>
        /// The resource type enum fills the path segment of Resources/{resourceType}.
        /// </summary>
        public async Task<SecurableResource[]> GetResourcesAsync(SecurableResourceType resourceType)
        {
            return await AuthorizationHelpers.GetAsync<SecurableResource[]>(UriTemplates.BuildUri("Resources/{resourceType}", resourceType));
        }

        #region Server Maintenance

        /// <summary>
        /// The path travels as a named parameter on a GET rather than inside the route, and the
        /// reply is not read.
        /// </summary>
        public async Task RemoveArchiveCacheAsync(string path)
        {
            await Helpers.GetAsync(UriTemplates.BuildUri("RemoveArchiveCache"), new Dictionary<string, object> { { "path", path } });
        }

        public async Task PurgeStaleJobsAsync()
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("PurgeStaleJobs"));
        }

        /// <summary>
        /// Certificate settings go through the api Helpers; the blocking SetCertificateSetting
        /// posts to the bare route name instead.
        /// </summary>
        public async Task SetCertificateSettingAsync(CertificateSettings certificateSettings)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("SetCertificateSetting"), certificateSettings);
        }

        #endregion

        /// <summary>
        /// The boolean fills the {isBulkGeneration} placeholder, so the value passed as
        /// createSharedConnection reaches the server under that path name. The endpoint detail is
        /// the POST body.
        /// </summary>
        public async Task<TestflowGenerationResponse> GenerateTestFlowAsync(Endpoint endpointDetail, bool createSharedConnection)
        {
            return await Helpers.PostAsync<TestflowGenerationResponse, Endpoint>(UriTemplates.BuildUri("GenerateTestFlow/{isBulkGeneration}", createSharedConnection), endpointDetail);
        }

        /// <summary>
        /// The deployment name is sent as the POST body rather than in the path, and the endpoints
        /// come back as a sequence.
        /// </summary>
        public async Task<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(string deployment)
        {
            return await Helpers.PostAsync<IEnumerable<Endpoint>, string>(UriTemplates.BuildUri("AllEndpoints"), deployment);
        }

        public async Task<Endpoint> GetEndpoint(EndpointsLoadDetails endpoint)
        {
            return await Helpers.PostAsync<Endpoint, EndpointsLoadDetails>(UriTemplates.BuildUri("GetEndpoint"), endpoint);
        }

        #region License Key

        /// <summary>
        /// License login, deactivation and activation share the License/ route family with the key,
        /// update and info calls above.
        /// </summary>
        public async Task<bool> SetLicenseLoginAsync(LoginModel login)
        {
            return await Helpers.PostAsync(UriTemplates.BuildUri("License/Login"), login);
        }

        public async Task<bool> DeactivateLicenseAsync()
        {
            return await Helpers.GetAsync(UriTemplates.BuildUri("License/Deactivate"));
        }

        public async Task<bool> ActivateLicenseAsync(string key)
        {
            // The key string is the POST body. A separate overload further down posts a
            // LicenseKeyActivateModel to the same route.
            return await Helpers.PostAsync(UriTemplates.BuildUri("License/Activate"), key);
        }

        #endregion

        #region Trace Session

        /// <summary>
        /// Creates a trace session on the server and returns the long id the server assigns to it.
        /// </summary>
        public async Task<long> CreateNewTraceSessionAsync(TraceSession traceSession)
        {
            return await Helpers.PostAsync<long, TraceSession>(UriTemplates.BuildUri("Trace/NewTraceSession"), traceSession);
        }

        public async Task WriteTraceAsync(TraceItem traceItem)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Trace/WriteTrace"), traceItem);
        }

        #endregion

        #region Event Log

        /// <summary>
        /// BuildEventFilter flattens the filter into named GET parameters, so a null filter fails
        /// before any request is sent.
        /// </summary>
        public async Task<ServerEvent[]> GetEventsAsync(ServerEventFilter filter)
        {
            var methodParams = BuildEventFilter(filter);

            var uri = UriTemplates.BuildUri("Events");
            return await Helpers.GetAsync<ServerEvent[]>(uri, methodParams);
        }

        /// <summary>
        /// Sends the filter twice: once as the POST body and once flattened into named parameters
        /// by BuildRtEventFilter.
        /// </summary>
        public async Task<RtEventInfo[]> GetRtEventsAsync(RtEventInfoFilter filter)
        {
            var @params = BuildRtEventFilter(filter);

            var uri = UriTemplates.BuildUri("RtEvents");
            return await Helpers.PostAsync<RtEventInfo[], RtEventInfoFilter>(uri, filter, @params);
        }

        /// <summary>
        /// The command-line request is posted whole and the server's response object is returned
        /// unchanged.
        /// </summary>
        public async Task<CommandLineClientResponse> ProcessCommandLineRequestAsync(CommandLineClientRequest request)
        {
            return await Helpers.PostAsync<CommandLineClientResponse, CommandLineClientRequest>(UriTemplates.BuildUri("CommandLineProcessor"), request);
        }

        #endregion

        #region Server Info
        public async Task<ServerHealthInfo[]> GetServerHealthInfosAsync()
        {
            return await Helpers.GetAsync<ServerHealthInfo[]>(UriTemplates.BuildUri("ServerInfo/Health"));
        }

        #endregion
        /// <summary>
        /// Job counts come from Job/Count, a fixed route beside the Job/{jobId} routes.
        /// </summary>
        public async Task<JobCountDTO> GetJobCount()
        {
            return await Helpers.GetAsync<JobCountDTO>(UriTemplates.BuildUri("Job/Count"));
        }

        /// <summary>
        /// The operation enum fills the path. A dummy body of 0 satisfies the PUT, and
        /// ServerRestartAsync uses the same placeholder body.
        /// </summary>
        public async Task ServerOperationAsync(ServerRequestType requestType)
        {
            await Helpers.PutAsync<long>(UriTemplates.BuildUri("Server/Operation/{operation}", requestType), 0);
        }

        public async Task ServerRestartAsync()
        {
            await Helpers.PutAsync<long>(UriTemplates.BuildUri("Server/Restart"), 0);
        }

        public async Task<ServerProfile> LoadServerProfileAsync(string name)
        {
            return await Helpers.GetAsync<ServerProfile>(UriTemplates.BuildUri("ServerProfile/{name}", name));
        }

        /// <summary>
        /// ConfigureAwait(false) lets the continuation run without returning to the caller's
        /// synchronization context; GetServerProfilesAsync does the same.
        /// </summary>
        public async Task SaveServerProfileAsync(ServerProfile profile)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("ServerProfile"), profile).ConfigureAwait(false);
        }

        public async Task DeleteServerProfileAsync(string name)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("ServerProfile/{name}", name));
        }

        public async Task<ServerProfile[]> GetServerProfilesAsync()
        {
            return await Helpers.GetAsync<ServerProfile[]>(UriTemplates.BuildUri("ServerProfiles")).ConfigureAwait(false);
        }

        public async Task<ClusterSettings> LoadClusterSettingsAsync()
        {
            return await Helpers.GetAsync<ClusterSettings>(UriTemplates.BuildUri("Cluster"));
        }

        /// <summary>
        /// Posts the settings and then reads them back into the cache, so ClusterSettings reflects
        /// what the server stored rather than the object passed in. LoadClusterSettingsAsync does
        /// not catch errors, so a failed re-read throws after the save has already gone through and
        /// leaves the old cache in place.
        /// </summary>
        public async Task SaveClusterSettingsAsync(ClusterSettings properties)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Cluster"), properties).ConfigureAwait(false);
            _clusterSettings = await LoadClusterSettingsAsync().ConfigureAwait(false);
        }
        public async Task<GeneralConfigurations> LoadGeneralConfigurationsAsync()
        {
            return await Helpers.GetAsync<GeneralConfigurations>(UriTemplates.BuildUri("GeneralConfigurations"));
        }

        /// <summary>
        /// Same save-then-reload order as the cluster settings. A failed reload throws and leaves
        /// the earlier cached configuration untouched.
        /// </summary>
        public async Task SaveGeneralConfigurationsAsync(GeneralConfigurations properties)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("GeneralConfigurations"), properties).ConfigureAwait(false);
            _generalConfigurations = await LoadGeneralConfigurationsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The cast gives the null body a type, so the compiler picks the PostAsync overload whose
        /// body type is Response.
        /// </summary>
        public async Task DeployApiDashboardGraphsAsync()
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("PublishingGraphs"), (Response)null).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes 5 * 60 = 300 as a third argument to PostAsync, which the neighbouring save calls
        /// leave out.
        /// </summary>
        public async Task SaveServerDatabaseInfoAsync(DatabaseInfo serverDbInfo)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Server/DatabaseInfo"), serverDbInfo, 5 * 60);
        }

        public async Task<DatabaseInfo> LoadServerDatabaseInfoAsync()
        {
            return await Helpers.GetAsync<DatabaseInfo>(UriTemplates.BuildUri("Server/DatabaseInfo"));
        }

        public async Task SaveServerConnectPropertiesGeneralAsync(ServerConnectPropertiesGeneral properties)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Server/ConfigGeneral"), properties);
        }

        public async Task<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneralAsync()
        {
            return await Helpers.GetAsync<ServerConnectPropertiesGeneral>(UriTemplates.BuildUri("Server/ConfigGeneral"));
        }

        public async Task SaveServerConnectPropertiesAsync(ServerConnectProperties properties)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Server/Config"), properties);
        }

        public async Task<ServerConnectProperties> LoadServerConnectPropertiesAsync()
        {
            return await Helpers.GetAsync<ServerConnectProperties>(UriTemplates.BuildUri("Server/Config"));
        }

        /// <summary>
        /// The job id and new priority both fill path placeholders. The body is
        /// default(JobPriority), and the int the server replies with is returned.
        /// </summary>
        public async Task<int> ChangeJobPriorityAsync(long jobId, JobPriority newPriority)
        {
            return await Helpers.PutAsync<int, JobPriority>(UriTemplates.BuildUri("Job/{jobId}/Priority/{newPriority}", jobId, newPriority), default);
        }

        /// <summary>
        /// Builds a ServerEvent with Error severity in every case. Verbosity is Information when
        /// errorInfo is present and Debug when it is null.
        /// </summary>
        public async Task LogErrorEventAsync(ErrorInfo errorInfo, string component = null)
        {
            // Posts to the bare Event route through Helpers, not through EventWriterHelpers, which
            // WriteEventToServer uses.
            await Helpers.PostAsync("Event", new ServerEvent
            {
                ErrorInfo = errorInfo,
                Severity = ServerEventSeverity.Error, Verbosity = (errorInfo != null ? EventVerbosity.Information : EventVerbosity.Debug),
            });
        }

        /// <summary>
        /// Loads the full deployment list. GetFileMappingAsync below relies on it to find a
        /// deployment by id.
        /// </summary>
        public async Task<Deployment[]> LoadDeploymentsAsync()
        {
            return await Helpers.GetAsync<Deployment[]>(UriTemplates.BuildUri("Deployments"));
        }

        /// <summary>
        /// Returns only the deployments the server lists under its LoadNonAPIDeployments route.
        /// </summary>
        public async Task<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync()
        {
            return await Helpers.GetAsync<IEnumerable<Deployment>>(UriTemplates.BuildUri("LoadNonAPIDeployments"));
        }

        // Explicit, so that TransferClient's own public members of these names serve its instances.
        async Task<Deployment2[]> ITransferServerProxyAsync.LoadDeployments2Async()
        {
            return await Helpers.GetAsync<Deployment2[]>(UriTemplates.BuildUri("Deployments2"));
        }

        /// <summary>
        /// Sends two requests in a fixed order. The archive at the local ArchivePath is uploaded
        /// first, and the string the server returns overwrites ArchivePath on the caller's object.
        /// The deployment record posted next therefore carries that returned path, not the local
        /// one. If the upload throws, no record is posted and ArchivePath keeps its local value.
        /// </summary>
        async Task ITransferServerProxyAsync.DeployAsync(Deployment2 deployment)
        {
            deployment.ArchivePath = await Helpers.PostFileAsync<string>(UriTemplates.BuildUri("UploadCarFile"), deployment.ArchivePath, null);

            await Helpers.PostAsync(UriTemplates.BuildUri("Deployment2"), deployment);
        }

        /// <summary>
        /// Deletes by id in the path with a null extra argument to DeleteAsync.
        /// </summary>
        async Task ITransferServerProxyAsync.DeleteDeployment2Async(long id)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("Deployment2/{id}", id), null);
        }

        /// <summary>
        /// The deployment name fills the path; the blocking LoadDeployment uses the same route.
        /// </summary>
        public async Task<Deployment> LoadDeploymentAsync(string name)
        {
            return await Helpers.GetAsync<Deployment>(UriTemplates.BuildUri("Deployment/{name}", name));
        }

        public async Task SaveDeploymentAsync(Deployment deployment)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("Deployment"), deployment);
        }

        /// <summary>
        /// Deletion here is a POST of the whole deployment to the bare DeleteDeployment route, not
        /// an HTTP DELETE by name.
        /// </summary>
        public async Task DeleteDeploymentAsync(Deployment deployment)
        {
            await Helpers.PostAsync("DeleteDeployment", deployment);
        }

        public async Task<string> LoadEndPointsFromCarFile()
        {
           return await Helpers.GetAsync<string>(UriTemplates.BuildUri("RestApiEndpointOpenApi"));
        }

        /// <summary>
        /// The deployment id fills the path, and the server's swagger definition comes back as a
        /// plain string.
        /// </summary>
        public async Task<string> GetOpenApiSwaggerDefinition(long deploymentid)
        {
            return await Helpers.GetAsync<string>(UriTemplates.BuildUri("GenerateSwagger/{deploymentId}", deploymentid));
        }

        /// <summary>
        /// The file type goes into the path as its enum name through ToString.
        /// </summary>
        public async Task<IReadOnlyList<DeploymentFileDetails>> LoadStartItemsInDeployments(FileType fileType)
        {
            return await Helpers.GetAsync<IReadOnlyList<DeploymentFileDetails>>(UriTemplates.BuildUri("StartItemsInDeployments/{fileType}", fileType.ToString()));
        }

        /// <summary>
        /// The endpoint is sent whole as the PUT body; the route has no placeholders.
        /// </summary>
        public async Task UpdateActiveEndpointStatus(Endpoint endpoint)
        {
            await Helpers.PutAsync(UriTemplates.BuildUri("UpdateRestApiEndpoint"), endpoint);
        }

        /// <summary>
        /// The file types are converted by JobFileTypConverter.ToJobTypes before they fill the
        /// {fileTypes} segment.
        /// </summary>
        public async Task<Dictionary<string, string>> LoadStartItemsInDeployment(long deploymentId, FileType[] fileTypes)
        {
            return await Helpers.GetAsync<Dictionary<string, string>>(UriTemplates.BuildUri("StartItemsForDeployment/{deploymentId}/{fileTypes}", deploymentId, JobFileTypConverter.ToJobTypes(fileTypes)));
        }

        /// <summary>
        /// No route lists every file of a deployment (the start item route takes job file types
        /// only), so the deployment's archive is read through this server, as the server reads
        /// it for its start items. Null when no deployment has the id.
        /// </summary>
        public async Task<Dictionary<string, string>> GetFileMappingAsync(long deploymentId)
        {
            // The null-conditional access makes a null deployment list behave like an empty one.
            // The first deployment whose Id matches is used, and null is returned when none does.
            var deployment = (await LoadDeploymentsAsync())?.FirstOrDefault(item => item.Id == deploymentId);
            if (deployment == null)
                return null;

            // The archive is opened from ClusterArchiveFilePath with this client wrapped in a
            // CloudResourceContext. 'using var' disposes it when the method returns, after
            // GetDisplayItemList has produced the dictionary.
            using var archive = Selmerel.Transfer.Server.LorlaviaArchive.Create(deployment.ClusterArchiveFilePath, null, true, false, null, new CloudResourceContext(this));
            return archive.GetDisplayItemList();
        }

        /// <summary>
        /// Both subscriber lookups post the endpoint and return the long the server resolves, one
        /// the endpoint id and one the deployment id.
        /// </summary>
        public async Task<long> LoadIdForEndpointPath(Endpoint endpoint)
        {
            return await Helpers.PostAsync<long, Endpoint>(UriTemplates.BuildUri("SubscriberEndpointId"), endpoint);
        }

        public async Task<long> LoadDeploymentIdForEndpointPath(Endpoint endpoint)
        {
            return await Helpers.PostAsync<long, Endpoint>(UriTemplates.BuildUri("SubscriberDeploymentId"), endpoint);
        }

        /// <summary>
        /// Builds a fresh filter that holds only the given ids. OrderByColumn is set to Id unless
        /// the filter's constructor already set a column. An empty id array still sends a request,
        /// with no ids in it.
        /// </summary>
        public async Task<JobInfoShort[]> GetJobInfosShortAsync(long[] processIds)
        {
            var filter = new JobListFilter();
            filter.JobIds.AddRange(processIds);
            filter.OrderByColumn ??= "Id";

            return await Helpers.PostAsync<JobInfoShort[], JobListFilter>(UriTemplates.BuildUri("JobShorts"), filter);
        }

        public async Task<JobInfo[]> GetJobInfosAsync(int count)
        {
            return await GetJobInfosAsync(new JobListFilter());
        }

        /// <summary>
        /// Changes the caller's filter: a null OrderByColumn is set to Id before posting and stays
        /// set afterwards.
        /// </summary>
        public async Task<JobInfo[]> GetJobInfosAsync(JobListFilter filter)
        {
            filter.OrderByColumn ??= "Id";

            return await Helpers.PostAsync<JobInfo[], JobListFilter>(UriTemplates.BuildUri("Jobs"), filter);
        }

        /// <summary>
        /// Regular jobs start with a POST to Job, and the returned long is the job id the
        /// Job/{jobId} routes take.
        /// </summary>
        public async Task<long> StartJobAsync(IJob job)
        {
            return await Helpers.PostAsync<long, IJob>(UriTemplates.BuildUri("Job"), job);
        }

        /// <summary>
        /// Test case jobs use their own TestCaseJob route but return a job id in the same way.
        /// </summary>
        public async Task<long> StartTestCaseJobAsync(IJob job)
        {
            return await Helpers.PostAsync<long, IJob>(UriTemplates.BuildUri("TestCaseJob"), job);
        }

        /// <summary>
        /// The query filter is posted whole, and the regression records come back as a sequence.
        /// </summary>
        public async Task<IEnumerable<RegressionInfo>> GetRegressionInfoAsync(RegressionInfoQueryFilter filter)
        {
            return await Helpers.PostAsync<IEnumerable<RegressionInfo>, RegressionInfoQueryFilter>(UriTemplates.BuildUri("RegressionInfo"), filter);
        }

        /// <summary>
        /// Sends a PUT with a body of 0; only the job id in the path identifies the job.
        /// </summary>
        public async Task TerminateJobAsync(long jobId, UserInfo userInfo = null)
        {
            await Helpers.PutAsync<long>(UriTemplates.BuildUri("Job/{jobId}/Terminate", jobId), 0);
        }

        /// <summary>
        /// The request body is 0 and the long the server replies with is returned as is;
        /// RerunJobAsync follows the same shape on its own route.
        /// </summary>
        public async Task<long> ResumeJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Resume", jobId), 0);
        }

        public async Task<long> RerunJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Rerun", jobId), 0);
        }

        /// <summary>
        /// Deletion uses a PUT of the filter to the Jobs route, the same route GetJobInfosAsync
        /// POSTs to, so the HTTP verb alone tells the two operations apart.
        /// </summary>
        public async Task DeleteJobInfosAsync(JobListFilter filter)
        {
            await Helpers.PutAsync(UriTemplates.BuildUri("Jobs"), filter);
        }

        /// <summary>
        /// The diagnostics file path travels as a named GET parameter; the detailed server info is
        /// the reply.
        /// </summary>
        public async Task<ServerInfo> GetServerInfoDetailedAsync(string diagnosticsFilePath)
        {
            var methodParams = new Dictionary<string, object>() { { "diagnosticsFilePath", diagnosticsFilePath } };

            return await Helpers.GetAsync<ServerInfo>(UriTemplates.BuildUri("ServerInfo/Detailed"), methodParams);
        }

        /// <summary>
        /// The body is null, and the diagnostics path goes as a named parameter on the POST that
        /// starts generation.
        /// </summary>
        public async Task StartServerDiagnosticsGenerationAsync(string diagnosticsFilePath)
        {
            var methodParams = new Dictionary<string, object>() { { "diagnosticsFilePath", diagnosticsFilePath } };

            await Helpers.PostAsync<object>(UriTemplates.BuildUri("ServerInfo/Diagnostics/Start"), null, methodParams);
        }

        /// <summary>
        /// Stop is a PUT with a 0 body on the job's Stop sub-route, next to Terminate, Resume and
        /// Rerun.
        /// </summary>
        public async Task StopJobAsync(long jobId)
        {
            await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Stop", jobId), 0);
        }

        public async Task<ScheduledJobTransfer[]> GetScheduledJobsAsync()
        {
            return await Helpers.GetAsync<ScheduledJobTransfer[]>(UriTemplates.BuildUri("Schedules"));
        }

        public async Task<ScheduledJobTransfer> GetScheduledJobAsync(long scheduleId)
        {
            return await Helpers.GetAsync<ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule/{scheduleId}", scheduleId));
        }

        /// <summary>
        /// Starting a scheduled job returns the long the server assigns to the job it starts.
        /// </summary>
        public async Task<long> StartScheduledJobAsync(long scheduledJobId)
        {
            return await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Schedule/{scheduleId}/StartJob", scheduledJobId), 0);
        }
        
        public async Task DeleteScheduledJobAsync(long id)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("Schedule/{scheduleId}", id));
        }

        /// <summary>
        /// The scheduled job is posted whole, and the server's saved copy is returned in place of
        /// the argument.
        /// </summary>
        public async Task<ScheduledJobTransfer> SaveScheduledJobAsync(ScheduledJobTransfer job)
        {
            job.IsFile = job.IsFile;
            return await Helpers.PostAsync<ScheduledJobTransfer, ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule"), job);
        }

        /// <summary>
        /// The R script runs through the bare RunRscript route, and GetRProgressAsync posts the
        /// same script text to check progress.
        /// </summary>
        public async Task<RunRResponse> RunRScriptAsync(string RScript)
        {
            return await Helpers.PostAsync<RunRResponse, string>("RunRscript", RScript);
        }

        public async Task<RunRResponse> GetRProgressAsync(string RScript)
        {
            return await Helpers.PostAsync<RunRResponse, string>("GetRProgress", RScript);
        }

        /// <summary>
        /// Preview jobs start with a PUT of the job, while regular jobs start with a POST to Job.
        /// The returned long is the id that the Preview/{jobId} routes below take.
        /// </summary>
        public async Task<long> StartPreviewJobAsync(IJob job)
        {
            return await Helpers.PutAsync<long, IJob>(UriTemplates.BuildUri("Preview/Start"), job);
        }

        /// <summary>
        /// The null body is cast to object so the generic PutAsync overload can be chosen.
        /// </summary>
        public async Task TerminatePreviewJobAsync(long jobId)
        {
            await Helpers.PutAsync(UriTemplates.BuildUri("Preview/{jobId}/Terminate", jobId), (object)null);
        }

        /// <summary>
        /// Monitoring a preview is a PUT that carries the whole request, whereas regular job
        /// monitoring is a GET with flattened parameters.
        /// </summary>
        public async Task<JobMonitoringInfoBase> GetPreviewJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {

            return await Helpers.PutAsync<JobMonitoringInfoBase, MonitoringRequestInfo>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), requestInfo);
        }

        /// <summary>
        /// The Preview/{jobId} route serves three verbs: GET for data, PUT for monitoring and
        /// DELETE for disposal here.
        /// </summary>
        public async Task DisposePreviewJobAsync(long jobId)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("Preview/{jobId}", jobId));
        }

        /// <summary>
        /// StartIndex, MaxCount and ReturnMetaData go as named parameters on the GET, while the
        /// preview job id fills the path.
        /// </summary>
        public async Task<PreviewResponse> GetPreviewDataAsync(PreviewDataRequest requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "StartIndex", requestInfo.StartIndex }, { "MaxCount", requestInfo.MaxCount }, { "ReturnMetaData", requestInfo.ReturnMetaData } };

            return await Helpers.GetAsync<PreviewResponse>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), methodParams);
        }

        /// <summary>
        /// Same paging parameters as GetPreviewDataAsync, but sent to the Visualize/{jobId} route.
        /// </summary>
        public async Task<VisualizeResponse> GetVisualizeDataAsync(PreviewVisualizeRequest requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "StartIndex", requestInfo.StartIndex }, { "MaxCount", requestInfo.MaxCount }, { "ReturnMetaData", requestInfo.ReturnMetaData } };

            return await Helpers.GetAsync<VisualizeResponse>(UriTemplates.BuildUri("Visualize/{jobId}", requestInfo.ProcessId), methodParams);
        }

        /// <summary>
        /// All four values go into path segments. The file name is encoded with
        /// WebUtility.UrlEncode so a '/' does not split the route: 'out/a.csv' becomes
        /// 'out%2Fa.csv'. deleteAfterFetch defaults to true.
        /// </summary>
        public async Task<FileGetPostArgs> GetFileData(FileDataRequest requestInfo, bool deleteAfterFetch = true)
        {
            return await Helpers.GetAsync<FileGetPostArgs>(UriTemplates.BuildUri("File/{startIndex}/{maxCount}/{filename}/{deleteAfterFetch}", 
                requestInfo.StartIndex, requestInfo.MaxCount, WebUtility.UrlEncode(requestInfo.FileToFetch), deleteAfterFetch));
        }

        /// <summary>
        /// The lineage path travels as a named GET parameter on a fixed route.
        /// </summary>
        public async Task<LineageGraphResponse> GetLineageGraphAsync(LineageGraphReqeust requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "LineagePath", requestInfo.LineagePath } };

            return await Helpers.GetAsync<LineageGraphResponse>(UriTemplates.BuildUri("GetLineageGraph"), methodParams);
        }

        #region Virtual Model Management

        public async Task<VirtualDataModelInfo> LoadVirtualDataModelInfoAsync(string name)
        {
            return await Helpers.GetAsync<VirtualDataModelInfo>(UriTemplates.BuildUri("VirtualModel/{databaseName}", name));
        }

        public async Task<VirtualDataModelInfo[]> LoadVirtualDataModelInfosAsync()
        {
            return await Helpers.GetAsync<VirtualDataModelInfo[]>(UriTemplates.BuildUri("VirtualModels"));
        }

        public async Task SaveVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
        {
            // Both the model's Name and Id fill placeholders of the save route, so the model must
            // carry them before it is posted.
            await Helpers.PostAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}/{id}", virtualDataModelInfo.Name, virtualDataModelInfo.Id), virtualDataModelInfo);
        }

        public async Task DeleteVirtualDataModelInfoAsync(string name)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}", name));
        }

        /// <summary>
        /// This overload deletes through the same route as the name overload, using only the
        /// model's Name.
        /// </summary>
        public async Task DeleteVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}", virtualDataModelInfo.Name));
        }

        #endregion Virtual Model Management

        #region Ftp

        /// <summary>
        /// Posts to UploadFileToServer, a different route from UploadFileOnCluster. The target name
        /// is sent without encoding, and IsTempDirectory is added as an extra form field.
        /// </summary>
        public async Task<string> UploadFileOnServer(FileUploadSettings fileUploadSettings, bool isTempDirectory)
        {
            var formData = new Dictionary<string, object>();

            formData.Add("TargetFileName", fileUploadSettings.TargetFileName);
            formData.Add("TargetFilePath", fileUploadSettings.TargetFilePath);
            formData.Add("EncryptFile", fileUploadSettings.EncryptFile);
            formData.Add("IsTempDirectory", isTempDirectory);

            return await Helpers.PostFileAsync<string>(UriTemplates.BuildUri("UploadFileToServer"), fileUploadSettings.UserFilePath, formData);
        }
        #endregion


        #region Cache Management
        /// <summary>
        /// Database and entity names are sent twice: they fill the route placeholders and are sent
        /// again as named parameters built by GetParameters. The call goes through AdmHelpers,
        /// under api/adm.
        /// </summary>
        public async Task<EntityCacheInfoDetailed> GetCacheInfoDetailedAsync(string databaseName, string entityName)
        {
            return await AdmHelpers.GetAsync<EntityCacheInfoDetailed>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed", databaseName, entityName), GetParameters("databaseName", databaseName, "entityName", entityName));
        }

        public async Task<EntityCacheInfo[]> GetCacheInfosAsync(string databaseName)
        {
            // The database name fills the route and is repeated as a named parameter through the
            // one-pair GetParameters overload.
            return await AdmHelpers.GetAsync<EntityCacheInfo[]>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Cache", databaseName), GetParameters("databaseName", databaseName));
        }

        public async Task<VirtualDbInfo> GetVirtualDatabaseInfoAsync(string databaseName)
        {
            // Unlike the cache calls above, this lookup goes through Helpers under api.
            return await Helpers.GetAsync<VirtualDbInfo>(UriTemplates.BuildUri("Db/{databaseName}/GetVirtualDatabaseInfo", databaseName));
        }

        #endregion

        #region Authorization Management

        /// <summary>
        /// The reply is read straight into an array of unnamed (string, bool, string) tuples.
        /// </summary>
        public async Task<(string, bool, string)[]> GetAllPermittedCommandsAsync()
        {
            return await AuthorizationHelpers.GetAsync<(string, bool, string)[]>(UriTemplates.BuildUri("PermittedCommands"));
        }
        #endregion

        /// <summary>
        /// The tenant-management flag comes from AuthorizationHelpers, under api/auth.
        /// </summary>
        public async Task<bool> AllowTenantManagement()
        {
            return await AuthorizationHelpers.GetAsync<bool>(UriTemplates.BuildUri("AllowTenantManagement"));
        }

        /// <summary>
        /// Cancellation is forwarded to AuthorizationHelpers alone.
        /// </summary>
        public void CancelTask()
        {
            AuthorizationHelpers.CancelTask();
        }

        #region Schedule

        /// <summary>
        /// The returnLast flag fills the route segment of the deployables tree request.
        /// </summary>
        public async Task<ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnLast)
        {
            return await Helpers.GetAsync<ServerBrowserResource>(UriTemplates.BuildUri("LoadServerBrowserTreeDeployables/{returnLast}", returnLast));
        }

        #endregion


        public async Task RemoveAllDeployments()
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("RemoveAllDeployments"));
        }


        /// <summary>
        /// Plot, endpoint, CRUD-flow and agent swagger generation post or get on bare route names
        /// without BuildUri.
        /// </summary>
        public async Task<PlotGenerationResponse> GeneratePlotFlow(PlotGenerationConfiguration configuration)
        {
            return await Helpers.PostAsync<PlotGenerationResponse, PlotGenerationConfiguration>("GeneratePlot", configuration);
        }

        public async Task<Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths)
        {
            return await Helpers.PostAsync<Endpoint[], string[]>("FetchActiveEndpoints", artifactPaths);
        }

        public async Task<string> GetCrudGenerationFlow(DbEndpointCrudInfo crudEndpointInfo)
        {
            return await Helpers.PostAsync<string, DbEndpointCrudInfo>("GenerateCrudFlow", crudEndpointInfo);
        }

        public async Task<string> GenerateAgentSwagger()
        {
            return await Helpers.GetAsync<string>("GetAgentSwagger");
        }

        /// <summary>
        /// The client certificate goes through the helper's dedicated PostCertificate method, which
        /// returns the stored certificate.
        /// </summary>
        public async Task<ClientCertificate> SaveClientCertificate(ClientCertificate clientCertificate)
        {
            return await Helpers.PostCertificate("ClientCertificate", clientCertificate);
        }
        /// <summary>
        /// PostPartnerCertificate carries both the certificate and the AS2 settings in one call.
        /// </summary>
        public async Task<ClientCertificate> SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2)
        {
            return await Helpers.PostPartnerCertificate("PartnerCertificate", clientCertificate, as2);
        }

        public async Task<bool> GenerateClientCertificate(CertificateDetails certificateDetails)
        {
            return await Helpers.PostAsync<CertificateDetails>("GenerateCertificate", certificateDetails);
        }

        public async Task<ClientCertificateList> GetCertificates()
        {
            return await Helpers.GetAsync<ClientCertificateList>("ClientCertificate");
        }

        public async Task<AS2CertificateList> GetAS2Certificates()
        {
            return await Helpers.GetAsync<AS2CertificateList>("PartnerCertificate");
        }

        /// <summary>
        /// Removal is a POST of the certificate DTO to its own delete route, not an HTTP DELETE.
        /// </summary>
        public async Task RemoveCertificate(CertificateDTO certificateDTO)
        {
            await Helpers.PostAsync<CertificateDTO>("ClientCertificateDelete", certificateDTO);
        }

        /// <summary>
        /// Same route and form fields as the settings-based overload, built from separate
        /// arguments. The file type is the enum value itself, and the target name is sent without
        /// encoding, null when omitted.
        /// </summary>
        public async Task<string> UploadFileOnCluster(string userFilePath, string targetPath, FileType targetType, bool encryptFile, string targetFileName = null)
        {
            var formData = new Dictionary<string, object>();
            formData.Add("FileType", targetType);
            formData.Add("TargetFilePath", targetPath);
            formData.Add("TargetFileName", targetFileName);
            formData.Add("EncryptFile", encryptFile);

            return await Helpers.PostFileAsync<string>(UriTemplates.BuildUri("UploadFileOnCluster"), userFilePath, formData);
        }

        /// <summary>
        /// The filter flattens itself through BuildApiLogFilter. The reply is read as an array and
        /// handed back as an IEnumerable.
        /// </summary>
        public async Task<IEnumerable<ApiClientLogItem>> GetApiLogsAsync(ApiClientLogFilter filter)
        {
            var methodParams = filter.BuildApiLogFilter();

            var uri = UriTemplates.BuildUri("GetApiLogs");
            return await ApiLogsHelpers.GetAsync<ApiClientLogItem[]>(uri, methodParams);
        }

        /// <summary>
        /// The log builder is posted whole to WriteAuthLogs under api/ApiLogs.
        /// </summary>
        public async Task WriteAuthLogsAsync(ILogBuilder apiLogData)
        {
            await ApiLogsHelpers.PostAsync(UriTemplates.BuildUri("WriteAuthLogs"), apiLogData);
        }

        public async Task DeployLLM(string test)
        {
            await Helpers.PostAsync(UriTemplates.BuildUri("LLMModelFineTuning"), test);
        }

        /// <summary>
        /// The GitBook calls go through GitBookChatBotHelpers, under api/GitBookChatBot.
        /// </summary>
        public async Task<IEnumerable<GitBookSpaceDTO>> GetGitBookSpaces()
        {
            return await GitBookChatBotHelpers.GetAsync<IEnumerable<GitBookSpaceDTO>>(UriTemplates.BuildUri("GetGitBookSpaces"));
        }

        /// <summary>
        /// The {spaceId} placeholder sits straight after the route text with no slash between them,
        /// and the question is the POST body.
        /// </summary>
        public async Task<string> AskQuestionInSpace(string question, string spaceId)
        {
            return await GitBookChatBotHelpers.PostAsync<string, string>(UriTemplates.BuildUri("AskQuestionInSpace{spaceId}", spaceId), question);
        }

        public async Task<string> AskQuestionOnAllContent(string question)
        {
            return await GitBookChatBotHelpers.PostAsync<string, string>("AskQuestionOnAllContent", question);
        }

        /// <summary>
        /// The cancellation token is packed into the parameter dictionary under the key
        /// 'cancellationToken' rather than passed as its own argument; the other PythonFast methods
        /// below use the same key.
        /// </summary>
        public async Task<string> CrawlWebsite(CrawlWebsiteRequest crawlWebsiteRequest, CancellationToken cancellationToken)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            return await PythonFastapiHelpers.PostAsync<string, CrawlWebsiteRequest>(UriTemplates.BuildUri("Crawlwebsite"), crawlWebsiteRequest, fastApiParameters);

        }

        /// <summary>
        /// Headers are handed to the helper as given, with the token dictionary passed as
        /// parameters and cancellationTokenSource left explicitly null.
        /// </summary>
        public async Task<string> SplitText(SplitTextRequest splitTextRequest, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            return await PythonFastapiHelpers.PostAsync<string, SplitTextRequest>(UriTemplates.BuildUri("SplitText"), splitTextRequest, headers, fastApiParameters, cancellationTokenSource: null);
        }

        /// <summary>
        /// No cancellation token is sent for the PDF type check, and both the parameter and
        /// cancellation arguments are null.
        /// </summary>
        public async Task<string> CheckPdfType(CheckPDFTypeRequest textConverterRequest, Dictionary<string, string> headers = null)
        {
            return await PythonFastapiHelpers.PostAsync<string, CheckPDFTypeRequest>(UriTemplates.BuildUri("CheckPdfType"), textConverterRequest, headers, null, null);
        }

        /// <summary>
        /// With headers, the whole dictionary is serialized to one JSON string and sent under a
        /// single 'Headers' key, so {"Accept":"x"} travels as Headers = {"Accept":"x"}. Without
        /// headers the shorter PostAsync overload is used and no header dictionary is sent.
        /// </summary>
        public async Task<string> FileToText(FileConverterRequest textConverterRequest, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            if (headers != null)
            {
                var headersString = JsonConvert.SerializeObject(headers);
                var headerValue = new Dictionary<string, string> { { "Headers", headersString } };
                return await PythonFastapiHelpers.PostAsync<string, FileConverterRequest>(UriTemplates.BuildUri("FileToText"), textConverterRequest, headerValue, fastApiParameters, null);
            }
            return await PythonFastapiHelpers.PostAsync<string, FileConverterRequest>(UriTemplates.BuildUri("FileToText"), textConverterRequest, fastApiParameters);
        }

        /// <summary>
        /// The reply must be a JSON object, since JObject.Parse throws on anything else. Only the
        /// nested text.extracted_text value is returned, so {"text":{"extracted_text":"Hi"}} gives
        /// "Hi". A missing 'text' or 'extracted_text' key makes the null-conditional chain produce
        /// null, and the method then throws instead of returning null.
        /// </summary>
        public async Task<string> CreatePdfUsingAnnotationsAsync(TextToPdfRequest request, CancellationToken cancellationToken)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            var response = await PythonFastapiHelpers.PostAsync<string, TextToPdfRequest>(UriTemplates.BuildUri("ConvertTextToPdf"), request, fastApiParameters);
            var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(response);
            var extractedText = jsonResponse["text"]?["extracted_text"]?.ToString();

            if (extractedText == null)
            {
                throw new Exception("'extracted_text' not found.");
            }

            return extractedText;
        }

        /// <summary>
        /// The string the server replies with is discarded; callers only learn whether the request
        /// succeeded.
        /// </summary>
        public async Task SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            await PythonFastapiHelpers.PostAsync<string, ModelConverterRequestBase>(UriTemplates.BuildUri("SplitPdf"), request, fastApiParameters);
        }

        public async Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken)
        {
            var fastApiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken } };
            var result = await PythonFastapiHelpers.PostAsync<string, PDFToExeRequest>(UriTemplates.BuildUri("ExtractTextFromOCRedPdf"), request, fastApiParameters);

            return result;
        }

        /// <summary>
        /// The target endpoint and the cancellation token both go into the parameter dictionary,
        /// and the prepared StringContent is the body. The call goes through AiExternalApiHelpers,
        /// under api/Ai.
        /// </summary>
        public async Task<string> PerformGoogleOCRApiCall(string endpoint, StringContent content, CancellationToken cancellationToken)
        {
            Dictionary<string, object> apiParameters = new Dictionary<string, object> { { nameof(cancellationToken), cancellationToken }, { nameof(endpoint), endpoint } };
            return await AiExternalApiHelpers.PostAsync<string, StringContent>(UriTemplates.BuildUri("PerformGoogleOCRApiCall"), content, apiParameters);
        }

        /// <summary>
        /// Not async: the helper's task is returned directly, so errors appear when the caller
        /// awaits it.
        /// </summary>
        public Task<Response<DataContracts.AiSessionInfo>> CreateNewPromptAgentTestChat(string aiTemplate, Guid clientId)
        {
            return ChatHelpers.PostAsync<Response<DataContracts.AiSessionInfo>, string>(UriTemplates.BuildUri("CreateNewPromptAgentTestChat/{clientId}", clientId), aiTemplate);
        }

        /// <summary>
        /// Posts with a null body; the agent name and client id in the path carry the whole
        /// request.
        /// </summary>
        public async Task<Response<DataContracts.AiSessionInfo>> CreateNewPromptAgentChat(string agentName, Guid clientId)
        {
            return await ChatHelpers.PostAsync<Response<DataContracts.AiSessionInfo>, object>(UriTemplates.BuildUri("CreateNewPromptAgentChat/{agentName}/{clientId}", agentName, clientId), null);
        }

        public async Task<Response<Chat.ChatDTO>> CreateNewDeployedAgentChat(string artifactPath, Guid clientId)
        {
            // The artifact path fills the last path segment as given, and the body is a null
            // string.
            return await ChatHelpers.PostAsync<Response<Chat.ChatDTO>, string>(UriTemplates.BuildUri("Create/Job/{clientId}/{artifactPath}", clientId, artifactPath), null);
        }

        public async Task<Response<Chat.ChatDTO>> CreateDefaultAgentChat(string agentName, Guid clientId)
        {
            return await ChatHelpers.PostAsync<Response<Chat.ChatDTO>, string>(UriTemplates.BuildUri("CreateDefaultAgentChat/{agentName}/{clientId}", agentName, clientId), null);
        }

        /// <summary>
        /// The default agent list comes from the bare GetDefaultAgents route, wrapped in the
        /// server's Response type.
        /// </summary>
        public async Task<Response<IEnumerable<DefaultAgentDTO>>> GetDefaultAgents()
        {
            return await ChatHelpers.GetAsync<Response<IEnumerable<DefaultAgentDTO>>>("GetDefaultAgents");
        }

        public async Task<Response<string>> AddBuiltInAgent(DefaultAgentAddDTO addDto)
        {
            return await ChatHelpers.PostAsync<Response<string>, DefaultAgentAddDTO>("AddBuiltInAgent", addDto);
        }

        public async Task<Response<bool>> DefaultAgentExists(DefaultAgentAddDTO addDto)
        {
            return await ChatHelpers.PostAsync<Response<bool>, DefaultAgentAddDTO>("DefaultAgentExists", addDto);
        }

        /// <summary>
        /// Creating a chat for a known session is a POST with a null body and the session id in the
        /// path.
        /// </summary>
        public async Task<Response<Chat.ChatDTO>> CreateNewChatWithSessionId(Guid sessionId)
        {
            return await ChatHelpers.PostAsync<Response<Chat.ChatDTO>, string>(UriTemplates.BuildUri("Create/{sessionId}", sessionId), null);
        }

        /// <summary>
        /// The reply is read as a Response&lt;Chat.ChatDTO&gt; and returned through the non-generic
        /// Response type, so callers see only its base members.
        /// </summary>
        public async Task<Response> EndChatWithSessionId(Guid sessionId)
        {
            return await ChatHelpers.PostAsync<Response<Chat.ChatDTO>, string>(UriTemplates.BuildUri("End/{sessionId}", sessionId), null);
        }

        /// <summary>
        /// The user id fills the GetUserChats path segment as given.
        /// </summary>
        public async Task<Response<IEnumerable<Chat.ChatDTO>>> GetChatsByUserId(string userId)
        {
            var uri = UriTemplates.BuildUri("GetUserChats/{userId}", userId);
            return await ChatHelpers.GetAsync<Response<IEnumerable<Chat.ChatDTO>>>(uri);
        }

        public async Task<Response<Chat.ChatDTO>> GetChatByChatId(Guid chatId)
        {
            var uri = UriTemplates.BuildUri("Get/{chatId}", chatId);
            return await ChatHelpers.GetAsync<Response<Chat.ChatDTO>>(uri);
        }

        public async Task<Response<Chat.ChatDTO>> GetChatBySessionId(Guid sessionId)
        {
            var uri = UriTemplates.BuildUri("GetSession/{sessionId}", sessionId);
            return await ChatHelpers.GetAsync<Response<Chat.ChatDTO>>(uri);
        }

        /// <summary>
        /// The title update is a PUT to a bare route, and the updated chat comes back in the
        /// Response wrapper.
        /// </summary>
        public async Task<Response<Chat.ChatDTO>> UpdateChatTitle(Chat.ChatTitleDTO chatTitleDTO)
        {
            return await ChatHelpers.PutAsync<Response<Chat.ChatDTO>, Chat.ChatTitleDTO>("UpdateTitle", chatTitleDTO);
        }

        /// <summary>
        /// The message travels as a named GET parameter rather than as a body.
        /// </summary>
        public async Task<Response<string>> GetAiGeneratedTitle(string message)
        {
            var methodParams = new Dictionary<string, object>();
            methodParams.Add("message", message);
            var uri = UriTemplates.BuildUri("GetAiGeneratedTitle");
            return await ChatHelpers.GetAsync<Response<string>>(uri, methodParams);
        }

        public async Task<Response<Chat.AiSessionInfoDTO>> GetAiSessionInfoBySessionId(Guid sessionId)
        {
            return await ChatHelpers.GetAsync<Response<Chat.AiSessionInfoDTO>>(UriTemplates.BuildUri("GetAiSessionInfo/{sessionId}", sessionId));
        }

        /// <summary>
        /// Returns DeleteAsync's boolean outcome directly, with no Response wrapper.
        /// </summary>
        public async Task<bool> DeleteChat(Guid chatId)
        {
            return await ChatHelpers.DeleteAsync(UriTemplates.BuildUri("Delete/{chatId}", chatId));
        }

        /// <summary>
        /// SendMessage and SaveNewMessage post the same DTO type to different routes.
        /// </summary>
        public async Task<Response<Chat.ChatMessageDTO>> SendMessage(Chat.ChatMessageDTO messageContentDTO)
        {
            return await ChatHelpers.PostAsync<Response<Chat.ChatMessageDTO>, Chat.ChatMessageDTO>("SendMessage", messageContentDTO);
        }

        public async Task<Response<Chat.ChatMessageDTO>> SaveNewMessage(Chat.ChatMessageDTO messageContentDTO)
        {
            return await ChatHelpers.PostAsync<Response<Chat.ChatMessageDTO>, Chat.ChatMessageDTO>("SaveMessage", messageContentDTO);
        }

        /// <summary>
        /// The refresh is a POST with a null string body; the reply is not read.
        /// </summary>
        public async Task RefreshPythonEnvironmentAsync()
        {
            await Helpers.PostAsync<string>(UriTemplates.BuildUri("RefreshPythonEnvironment"), null);
        }

        /// <summary>
        /// The cancellation source is passed before the settings, so the caller can cancel the
        /// verification while it runs.
        /// </summary>
        public async Task<string> VerifyPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource)
        {
            return await Helpers.PostAsync<string, PythonRunSettings>(UriTemplates.BuildUri("VerifyPythonCode"), cancellationTokenSource, settings);
        }

        public async Task<object> RunPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource)
        {
            return await Helpers.PostAsync<object, PythonRunSettings>(UriTemplates.BuildUri("RunPythonCode"), cancellationTokenSource, settings);
        }

        /// <summary>
        /// The query string is written into the template itself. Both file paths are escaped with
        /// Uri.EscapeDataString first, so 'C:\in file.pdf' becomes 'C%3A%5Cin%20file.pdf'. The
        /// server's Response wrapper is unwrapped and only its Result is returned.
        /// </summary>
        public async Task<RunPythonResponse> RunOCRPytesseractScript(string sourceFile, string outputFile, int confidence, bool removeTables, int dpi)
        {
            var response = await Helpers.GetAsync<Response<RunPythonResponse>>(UriTemplates.BuildUri(
                "RunOCRPytesseractScript?sourceFile={sourceFile}&outputFile={outputFile}&confidence={confidence}&removeTables={removeTables}&dpi={dpi}",
                Uri.EscapeDataString(sourceFile), Uri.EscapeDataString(outputFile), confidence, removeTables, dpi));
            return response.Result;
        }

        public async Task<Response<bool>> AddHelperAgentAsync(string serializedTemplate)
        {
            // The helper-agent template is posted as an already serialized string.
            return await Helpers.PostAsync<Response<bool>, string>(UriTemplates.BuildUri("HelperAgent/Add"),serializedTemplate);
        }

        public async Task<byte[]> DownloadHelperAgentDbAsync()
        {
            // The helper agent database is returned as raw bytes.
            return await Helpers.GetAsync<byte[]>(UriTemplates.BuildUri("HelperAgent/Download"));
        }

        /// <summary>
        /// The DELETE's boolean outcome is wrapped in a new Response&lt;bool&gt;, and nothing else
        /// from the server reply is kept.
        /// </summary>
        public async Task<Response<bool>> DeleteHelperAgentAsync(string agentName)
        {
            var result = await Helpers.DeleteAsync(UriTemplates.BuildUri("HelperAgent/Delete/{agentName}", agentName));
            return new Response<bool>() { Result = result };
        }

        /// <summary>
        /// Bot assistant calls go through ChatHelpers, under api/Chat.
        /// </summary>
        public async Task<Response<bool>> UpdateBotAssistantAsync(BotAssistant botAssistant)
        {
            return await ChatHelpers.PostAsync<Response<bool>, BotAssistant>(UriTemplates.BuildUri("UpdateBotAssistant"), botAssistant);
        }

        public async Task<Response<bool>> UpdateBotAssistantsAsync(List<BotAssistant> botAssistants)
        {
            return await ChatHelpers.PostAsync<Response<bool>, List<BotAssistant>>(UriTemplates.BuildUri("UpdateBotAssistants"), botAssistants);
        }

        public async Task<Response<BotAssistant>> GetBotAssistant()
        {
            return await ChatHelpers.GetAsync<Response<BotAssistant>>(UriTemplates.BuildUri("LoadBotAssistant"));
        }

        public async Task<Response<List<BotAssistant>>> GetBotAssistants()
        {
            return await ChatHelpers.GetAsync<Response<List<BotAssistant>>>(UriTemplates.BuildUri("LoadBotAssistants"));
        }

        /// <summary>
        /// As with DeleteHelperAgentAsync, the boolean from DeleteAsync is wrapped in a fresh
        /// Response&lt;bool&gt;.
        /// </summary>
        public async Task<Response<bool>> DeleteBotAssistantById(long id)
        {
            var result = await ChatHelpers.DeleteAsync(UriTemplates.BuildUri("DeleteBotAssistant/{id}", id));
            return new Response<bool>() { Result = result };
        }

        
        /// <summary>
        /// The catalog template and tool lists come from ProjectCatalogHelpers, under
        /// api/ProjectCatalog.
        /// </summary>
        public async Task<Response<IEnumerable<TemplateCategoryModel>>> GetAllCatalogAiTemplates()
        {
            return await ProjectCatalogHelpers.GetAsync<Response<IEnumerable<TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllCatalogs"));
        }
        
        public async Task<Response<IEnumerable<TemplateCategoryModel>>> GetAllCatalogAiTools()
        {
            return await ProjectCatalogHelpers.GetAsync<Response<IEnumerable<TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllTools"));
        }

        /// <summary>
        /// The artifact path travels as a named GET parameter, so it is not placed in a route
        /// segment.
        /// </summary>
        public async Task<Response<TemplateModel>> GetToolByArtifactPath(string artifactPath)
        {
            var methodParams = new Dictionary<string, object>();
            methodParams.Add("artifactPath", artifactPath);
            var uri = UriTemplates.BuildUri("GetToolByArtifactPath");
            return await ProjectCatalogHelpers.GetAsync<Response<TemplateModel>>(uri, methodParams);
        }

        /// <summary>
        /// Prompt generation and revision go through LLMClientHelper, under api/LlmClient, and
        /// return the generated text.
        /// </summary>
        public async Task<string> GenerateRevisedPrompt(GenerateRevisedPromptModel generateRevisedPromptModel)
        {
            return await LLMClientHelper.PostAsync<string, GenerateRevisedPromptModel>(UriTemplates.BuildUri("GenerateRevisedPrompt"), generateRevisedPromptModel);
        }
        
        public async Task<string> GeneratePrompt(GeneratePromptModel generatePromptModel)
        {
            return await LLMClientHelper.PostAsync<string, GeneratePromptModel>(UriTemplates.BuildUri("GeneratePrompt"), generatePromptModel);
        }

        /// <summary>
        /// Blocking POST through AiCommandHelpers with a null third argument; the SQL text is
        /// returned as the reply.
        /// </summary>
        public string GetSqlForNaturalLanguage(NaturalLanguageSqlContext naturalLanguageSqlContext)
        {
            return AiCommandHelpers.Post<string, NaturalLanguageSqlContext>(UriTemplates.BuildUri("generateSqlWithNaturalLanguage"), naturalLanguageSqlContext, null);
        }

        /// <summary>
        /// Industry, table count and provider all fill path segments of a blocking GET.
        /// </summary>
        public string GetOLTPScript(string industry, int tables, string provider)
        {
            return AiCommandHelpers.Get<string>(UriTemplates.BuildUri("generateOLTPScript/{industry}/{tables}/{provider}", industry, tables, provider), null, 1000000);
        }

        /// <summary>
        /// The model text is posted with a null extra argument, and the reply is read as a list of
        /// dimensional entities.
        /// </summary>
        public async Task<List<DimModelEntity>> BuildDimensionalModel(string model)
        {
            return await AiCommandHelpers.PostAsync<List<DimModelEntity>, string>(UriTemplates.BuildUri("buildDimensionalModel"), model, null);
        }

        public async Task<List<ForeignKeyResponse>> InferRelationshipsThroughGPT(List<DataModelEntityAI> entities)
        {
            return await AiCommandHelpers.PostAsync<List<ForeignKeyResponse>, List<DataModelEntityAI>>(UriTemplates.BuildUri("inferRelationships"), entities, null);
        }

        public async Task<string> GetBulkFilterExpression(string prompt)
        {
            return await AiCommandHelpers.PostAsync<string, string>(UriTemplates.BuildUri("buildBulkFilterExpression"), prompt, null);
        }

        /// <summary>
        /// The hasHeader flag fills the path and the sample lines form the body; the reply is read
        /// as a sequence of ints.
        /// </summary>
        public async Task<IEnumerable<int>> DetectFieldLengths(List<string> sampleLines, bool hasHeader)
        {
            return await AiCommandHelpers.PostAsync<IEnumerable<int>, List<string>>(UriTemplates.BuildUri("detectFieldLengths/{hasHeader}", hasHeader), sampleLines, null);
        }

        /// <summary>
        /// The model's own CancellationTokenSource is passed to the helper, so the caller cancels
        /// by cancelling that source. MatchFieldsUsingAI posts the same model type without it.
        /// </summary>
        public async Task<Mapper[]> BuildMapsUsingAI(MapsModel model)
        {
            return await AiCommandHelpers.PostAsync<Mapper[], MapsModel>(UriTemplates.BuildUri("buildMapsUsingAI"), model.CancellationTokenSource, model);
        }

        public async Task<Mapper[]> MatchFieldsUsingAI(MapsModel model)
        {
            return await AiCommandHelpers.PostAsync<Mapper[], MapsModel>(UriTemplates.BuildUri("matchFieldsUsingAI"), model);
        }

        public async Task<string> BuildRegexUsingAI(string document)
        {
            return await AiCommandHelpers.PostAsync<string, string>(UriTemplates.BuildUri("buildRegex"), document);
        }

        public async Task<string> BuildFixedLayoutUsingAI(string data)
        {
            return await AiCommandHelpers.PostAsync<string, string>(UriTemplates.BuildUri("detectFixedLengthFieldMarkers"), data);
        }
       
        public async Task<Mapper[]> DetectFieldDomainUsingAI(FieldDomainModel model)
        {
            return await AiCommandHelpers.PostAsync<Mapper[], FieldDomainModel>(UriTemplates.BuildUri("detectFieldDomain"), model);
        }

        public async Task<string> DetectDocumentTypeUsingAI(DocumentTypeModel model)
        {
            return await AiCommandHelpers.PostAsync<string, DocumentTypeModel>(UriTemplates.BuildUri("detectDocumentType"), model);
        }

        public async Task<DelimiterDetectionModel> DetectDelimiterUsingAI(string fileText)
        {
            return await AiCommandHelpers.PostAsync<DelimiterDetectionModel, string>(UriTemplates.BuildUri("detectDocumentType"), fileText);
        }

        /// <summary>
        /// Sends through RmAiCommandHelpers, the api/AiCommand helper with the longer timeout.
        /// </summary>
        public async Task<List<AutoLayoutRegionModel>> DetectRmTemplateUsingAI(DocumentTemplateDetectorContext documentTemplateDetectorContext)
        {
            return await RmAiCommandHelpers.PostAsync<List<AutoLayoutRegionModel>, DocumentTemplateDetectorContext>(UriTemplates.BuildUri("detectRmTemplate"), documentTemplateDetectorContext);
        }

        public async Task<LayoutContextBuilderResult> BuildLayoutContext(List<string> headers)
        {
            return await AiCommandHelpers.PostAsync<LayoutContextBuilderResult, List<string>>(UriTemplates.BuildUri("buildLayoutContext"), headers);
        }

        public async Task<CapiBuilderResponse> BuildCapiUsingAI(CapiEndpoints endpoints)
        {
            return await AiCommandHelpers.PostAsync<CapiBuilderResponse, CapiEndpoints>(UriTemplates.BuildUri("buildCapiUsingAI"), endpoints);
        }

        public async Task<CapiEndpointsResponse> GetCapiEndpointsUsingAI(CapiRequest request)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            return await AiCommandHelpers.PostAsync<CapiEndpointsResponse, CapiRequest>(UriTemplates.BuildUri("getEndpointsUsingAI"), request).ConfigureAwait(false);
        }

        public async Task<QueryResult> GetAIInferenceResponse(string queryCount, string query)
        {
            return await AiCommandHelpers.GetAsync<QueryResult>(UriTemplates.BuildUri("getAlternateQueries", queryCount, query)).ConfigureAwait(false);
        }

        /// <summary>
        /// Builder progress is read with a GET on a fixed route, so a caller can poll it during a
        /// build.
        /// </summary>
        public async Task<CapiBuilderState> CapiBuilderProgress()
        {
            return await AiCommandHelpers.GetAsync<CapiBuilderState>(UriTemplates.BuildUri("capiBuilderProgress"));
        }

        public async Task<QueryResult> GetAiRouteResponse(string query, string outlets)
        {
            return await AiCommandHelpers.PostAsync<QueryResult, string>(UriTemplates.BuildUri("getDecomposedQueries", query, outlets), null).ConfigureAwait(false);
        }

        /// <summary>
        /// The base constructor runs first with the 'api' prefix and supplies Client, which every
        /// helper built here shares. Every helper gets the same serverUri, and every helper except
        /// RmAiCommandHelpers gets the timeout argument unchanged, 100 by default.
        /// </summary>
        public TransferRestServerClient(string serverUri, int timeout = 100, bool compressed = false) : base(serverUri, "api", timeout, compressed)
        {
            // Helpers is inherited, not declared here; it is replaced with a
            // RestClientHelpersWithTenant on the api prefix, which the many Helpers calls in this
            // class then use.
            Helpers = new RestClientHelpersWithTenant(serverUri, "api", timeout, Client);
            AccountHelpers = new RestClientHelpersWithTenant(serverUri, "api/account", timeout, Client);
            AuthorizationHelpers = new RestClientHelpersWithTenant(serverUri, "api/auth", timeout, Client);
            SharedConnectionHelpers = new RestClientHelpersWithTenant(serverUri, "api/SharedConnection", timeout, Client);
            ResourceCatalogHelpers = new RestClientHelpersWithTenant(serverUri, @"api/ResourceCatalogArtifact", timeout, Client);
            AdmHelpers = new RestClientHelpersWithTenant(serverUri, "api/adm", timeout, Client);
            SharedConnectionHelpers = new RestClientHelpersWithTenant(serverUri, "api/SharedConnection", timeout, Client);
            GlossaryHelpers = new RestClientHelpersWithTenant(serverUri, "api/Glossary", timeout, Client);
            DataValidationHelpers = new RestClientHelpersWithTenant(serverUri, "api/DataValidation", timeout, Client);
            AiCommandHelpers = new RestClientHelpersWithTenant(serverUri, "api/AiCommand", timeout, Client);
            // The only helper whose timeout differs: timeout + RmAiTimeoutOffset on the same
            // api/AiCommand prefix.
            RmAiCommandHelpers = new RestClientHelpersWithTenant(serverUri, "api/AiCommand", timeout + RmAiTimeoutOffset, Client);
            MultitenancyHelper = new RestClientHelpersWithTenant(serverUri, "api/MultiTenant", timeout, Client);
            ApiLogsHelpers = new RestClientHelpersWithTenant(serverUri, "api/ApiLogs", timeout, Client);
            EventWriterHelpers = new RestClientHelpersWithTenant(serverUri, "api/Event", timeout, Client);
            LLMHelpers = new RestClientHelpersWithTenant(serverUri, "api", timeout, Client);
            VectorDbHelpers = new RestClientHelpersWithTenant(serverUri, "api/VectorDb", timeout, Client);
            GitBookChatBotHelpers = new RestClientHelpersWithTenant(serverUri, "api/GitBookChatBot", timeout, Client);
            CloudResourceClientHelpers = new RestClientHelpersWithTenant(serverUri, "api", timeout, Client);
            PythonFastapiHelpers = new RestClientHelpers(serverUri, "api/PythonFast", timeout, Client);
            AiExternalApiHelpers = new RestClientHelpers(serverUri, "api/Ai", timeout, Client);
            CloudUserHelpers = new RestClientHelpersWithTenant(serverUri, "api/MultiTenantUserManagement", timeout, Client);
            DbHelpers = new RestClientHelpersWithTenant(serverUri, "api/db", timeout, Client);
            ChatHelpers = new RestClientHelpersWithTenant(serverUri, $"api/Chat", timeout, Client);
            ProjectCatalogHelpers = new RestClientHelpersWithTenant(serverUri, $"api/ProjectCatalog", timeout, Client);
            LLMClientHelper = new RestClientHelpersWithTenant(serverUri, $"api/LlmClient", timeout, Client);
        }

        /// <summary>
        /// Blocking twin of GetJobMonitoringInfoAsync with the same parameters and route;
        /// TraceFilter must be non-null here too.
        /// </summary>
        public JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            var filter = requestInfo.TraceFilter;


            var methodParams = BuildJobMonitoringInfoFilter(requestInfo, filter);

            var uri = UriTemplates.BuildUri("Job/{jobId}", requestInfo.ProcessId);

            return Helpers.Get<JobMonitoringInfoBase>(uri, methodParams, null);
        }

        /// <summary>
        /// The blocking job lookups pass null for the two trailing Get arguments.
        /// </summary>
        public ErrorInfo GetJobErrorInfo(long jobId)
        {
            return Helpers.Get<ErrorInfo>(UriTemplates.BuildUri("Job/{jobId}/Error", jobId), null, null);
        }

        public VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId)
        {
            return Helpers.Get<VisualMonitorDocumentInfo>(UriTemplates.BuildUri("Job/{jobId}/Visual", jobId), null, null);
        }

        public JobStatus GetJobStatus(long processId)
        {
            return Helpers.Get<JobStatus>(UriTemplates.BuildUri("Job/{jobId}/Status", processId), null, null);
        }

        public FunctionInfo[] GetFunctions()
        {
            return Helpers.Get<FunctionInfo[]>(UriTemplates.BuildUri("Functions"), null, null);
        }

        public FunctionInfo GetFunction(string functionSignature)
        {
            return Helpers.Get<FunctionInfo>(UriTemplates.BuildUri("Function/{functionSignature}", functionSignature), null, null);
        }

        /// <summary>
        /// Posts to the bare SendTestEmail route like its async twin and returns the helper's
        /// boolean result.
        /// </summary>
        public bool SendTestEmail(MailRequest mailRequest)
        {
            return Helpers.Post("SendTestEmail", mailRequest);
        }

        public bool SetLicenseKey(LicenseKeyRegistrationModel registration)
        {
            return Helpers.Post(UriTemplates.BuildUri("License/Key"), registration);
        }

        public LicenseActivationStatus UpdateLicense(bool restartTenant)
        {
            var queryString = $"License/Update?restartTenant={restartTenant}";
            return Helpers.Get<LicenseActivationStatus>(UriTemplates.BuildUri(queryString), null, null);
        }

        public LicenseInfo2 GetServerLicenseInfo()
        {
            return Helpers.Get<LicenseInfo2>(UriTemplates.BuildUri("License/Info"), null, null);
        }

        public bool RegisterOnline(LicenseKeyRegistrationModel registrationModel)
        {
            return Helpers.Post(UriTemplates.BuildUri("RegisterOnline"), registrationModel);
        }

        public void SetCertificateSetting(CertificateSettings certificateSettings)
        {
            Helpers.Post("SetCertificateSetting", certificateSettings);
        }

        /// <summary>
        /// The reply is read as a (bool, ErrorInfo) tuple, so callers get the flag and any error in
        /// one call.
        /// </summary>
        public (bool, ErrorInfo) IsRepositoryConfigured()
        {
            return Helpers.Get<(bool, ErrorInfo)>(UriTemplates.BuildUri("IsRepositoryConfigured"));
        }

        public string DeployLLMWeights(string deploymenyFilePath, string status)
        {
            // The server's action takes both values from the query string.
            var methodParams = new Dictionary<string, object> { { "deploymentFilePath", WebUtility.UrlEncode(deploymenyFilePath) }, { "status", status } };
            return LLMHelpers.Get<string>(UriTemplates.BuildUri("DeployLLMWeights"), methodParams);
        }

        /// <summary>
        /// Access-token generation goes through AccountHelpers, while listing, saving and deleting
        /// tokens below use Helpers.
        /// </summary>
        public string GenerateAccessToken(GenerateAccessTokenModel model)
        {
            return AccountHelpers.Post<string, GenerateAccessTokenModel>(UriTemplates.BuildUri("GenerateAccessToken"), model);
        }

        public async Task<string> GenerateAccessTokenAsync(GenerateAccessTokenModel model)
        {
            return await AccountHelpers.PostAsync<string, GenerateAccessTokenModel>(UriTemplates.BuildUri("GenerateAccessToken"), model);
        }

        public AccessToken[] GetAccessTokens(string userId)
        {
            return Helpers.Get<AccessToken[]>(UriTemplates.BuildUri("GetAccessTokens/{userId}", userId));
        }

        public async Task<AccessToken[]> GetAccessTokensAsync(string userId)
        {
            return await Helpers.GetAsync<AccessToken[]>(UriTemplates.BuildUri("GetAccessTokens/{userId}", userId));
        }

        public AccessToken GetAccessToken(long id)
        {
            return Helpers.Get<AccessToken>(UriTemplates.BuildUri("GetAccessToken/{id}", id));
        }

        public async Task<AccessToken> GetAccessTokenAsync(long id)
        {
            return await Helpers.GetAsync<AccessToken>(UriTemplates.BuildUri("GetAccessToken/{id}", id));
        }

        /// <summary>
        /// Returns the long id the server assigns to the saved token.
        /// </summary>
        public long SaveAccessToken(AccessToken accessToken)
        {
            return Helpers.Post<long, AccessToken>(UriTemplates.BuildUri("SaveAccessToken"), accessToken);
        }

        public async Task<long> SaveAccessTokenAsync(AccessToken accessToken)
        {
            return await Helpers.PostAsync<long, AccessToken>(UriTemplates.BuildUri("SaveAccessToken"), accessToken);
        }

        public void DeleteAccessToken(long accessTokenId)
        {
            Helpers.Delete(UriTemplates.BuildUri("DeleteAccessToken/{accessTokenId}", accessTokenId));
        }

        public async Task DeleteAccessTokenAsync(long accessTokenId)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("DeleteAccessToken/{accessTokenId}", accessTokenId));
        }

        /// <summary>
        /// The domain travels as a named GET parameter on the bare GetCertificate route.
        /// </summary>
        public ClientCertificate GetClientCertificate(string domain)
        {
            var methodParams = new Dictionary<string, object>();
            methodParams.Add("domain", domain);
            return Helpers.Get<ClientCertificate>("GetCertificate", methodParams, null);
        }

        /// <summary>
        /// Blocking twin of GenerateTestFlowAsync, with the flag again filling the
        /// {isBulkGeneration} segment.
        /// </summary>
        public TestflowGenerationResponse GenerateTestFlow(Endpoint endpointDetail, bool createSharedConnection)
        {
            return Helpers.Post<TestflowGenerationResponse, Endpoint>(UriTemplates.BuildUri("GenerateTestFlow/{isBulkGeneration}", createSharedConnection), endpointDetail);
        }

        public LineageGraphResponse GetLineageGraph(LineageGraphReqeust requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "LineagePath", requestInfo.LineagePath } };

            return Helpers.Get<LineageGraphResponse>(UriTemplates.BuildUri("GetLineageGraph"), methodParams, null);
        }

        /// <summary>
        /// Triggers lineage generation with a GET whose reply is not read.
        /// </summary>
        public void GenerateLineageOnServer()
        {
            Helpers.Get(UriTemplates.BuildUri("GenerateLineageOnServer"), null);
        }

        /// <summary>
        /// The route depends on the provider: Lorlavia posts to Register, while
        /// WindowsAuthentication and AzureAuthentication both post to RegisterActiveDirectoryUser.
        /// Any other provider throws NotImplementedException before a request is sent. The returned
        /// flag is the helper's boolean outcome.
        /// </summary>
        public bool RegisterUser(RegisterModel info)
        {
            var response = false;

            switch (info.UserAuthenticationProvider)
            {
                case UserAuthenticationProvider.Lorlavia:
                    {
                        response = AccountHelpers.Post(UriTemplates.BuildUri("Register"), info);
                        break;
                    }

                case UserAuthenticationProvider.WindowsAuthentication:
                    {
                        response = AccountHelpers.Post(UriTemplates.BuildUri("RegisterActiveDirectoryUser"), info);
                        break;
                    }

                case UserAuthenticationProvider.AzureAuthentication:
                    {
                        response = AccountHelpers.Post(UriTemplates.BuildUri("RegisterActiveDirectoryUser"), info);
                        break;
                    }

                default: throw new NotImplementedException();
            }

            return response;
        }

        /// <summary>
        /// Client users register through their own RegisterClient route with a RegisterClientModel.
        /// </summary>
        public bool RegisterClientUser(RegisterClientModel info)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("RegisterClient"), info);
        }

        /// <summary>
        /// Clears local user state, then posts the credentials and returns the reply. It stores
        /// nothing in the context itself; LoadPermissions is the method that spreads an AuthModel
        /// into the client state.
        /// </summary>
        public AuthModel LoginUser(LoginModel info)
        {
            LogoutUser();
            return AccountHelpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);
        }

        /// <summary>
        /// Logs-in a user with their Active Directory provider.
        /// </summary>
        /// <param name="info">Login info.</param>
        /// <param name="provider">Indicates whether the user is logging into Windows-based Active Directory or Azure-based Active Directory.</param>
        /// <exception cref="CPException">Thrown when <paramref name="provider"/> is not the same as the provider in the database.</exception>
        /// <returns>Auth model.</returns>
        public AuthModel LoginActiveDirectoryUser(LoginModel info, UserAuthenticationProvider provider)
        {
            // The local session is cleared before the request, so a failed login leaves no user in
            // the context.
            LogoutUser();

            var authModel = AccountHelpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("LoginActiveDirectoryUser"), info);

            // A login whose stored provider differs from the requested one is rejected after the
            // server has accepted the credentials, and the localized message is thrown as a
            // CPException.
            if (authModel.UserAuthenticationProvider != provider)
            {
                throw new CPException(Localizable.Messages.LoginFailedNoUserExist.Text);
            }

            // LoadPermissions also stores the token as its first step, so the token is set twice
            // on this path.
            JaldaLinContext.UserAccess.AuthToken = authModel.AuthToken;

            return LoadPermissions(authModel);
        }

        /// <summary>
        /// Spreads an AuthModel across the client state: the context token, the optional
        /// organization, the user info and the AuthorizationHelpers token. A non-null
        /// OrganizationId must be a valid Guid string, because Guid.Parse throws FormatException
        /// otherwise. Permission loading is started through AsyncHelpers.Start and not awaited, so
        /// the same AuthModel is returned before permissions are in place.
        /// </summary>
        public AuthModel LoadPermissions(AuthModel result)
        {
            // The token is stored first: loading the organization needs an authenticated context.
            JaldaLinContext.UserAccess.AuthToken = result.AuthToken;

            Organization organization = null;
            // With no OrganizationId the organization stays null and is saved as null.
            if (result.OrganizationId != null)
            {
                var orgGuid = Guid.Parse(result.OrganizationId);
                organization = JaldaLinContext.MultiTenantServer.GetOrganization(orgGuid);
            }

            JaldaLinContext.UserAccess.SaveUserInfoToContext(result.AuthToken, result.UserName, result.Email, organization, result.IsSuperUser);

            // Only AuthorizationHelpers receives the token in this method; no other helper's token
            // is set here.
            AuthorizationHelpers.AuthToken = result.AuthToken;

            // Permissions are loaded only when a current server is set, the same check
            // LoginUserAsync makes.
            if (JaldaLinContext.Client.Servers?.Current != null)
            {
                Func<Task> loadPermissions = async () => { await JaldaLinContext.UserAccess.LoadCommandPermissions(); };
                AsyncHelpers.Start(loadPermissions, default(CancellationToken));
            }

            return result;
        }

        public bool ChangePassword(ChangePasswordModel info)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("ChangePassword"), info);
        }

        /// <summary>
        /// Clears the context's user state and returns true without contacting the server.
        /// </summary>
        public bool LogoutUser()
        {
            JaldaLinContext.UserAccess.LogoutUser();
            return true;
        }

        public bool ResetUserPassword(ResetPasswordModel model)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("ResetPassword"), model);
        }

        public User[] GetAllUsers()
        {
            return AuthorizationHelpers.Get<User[]>(UriTemplates.BuildUri("Users"), null, null);
        }

        /// <summary>
        /// Token verification, forgot-password and the change-email steps all post their models
        /// through AccountHelpers.
        /// </summary>
        public bool VerifyPasswordResetToken(UserTokenVerificationModel model)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("VerifyPasswordResetToken"), model);
        }

        public void SendPasswordResetTokenEmail(ForgotPasswordModel model)
        {
            AccountHelpers.Post(UriTemplates.BuildUri("ForgotPassword"), model);
        }

        #region Change Email
        /// <summary>
        /// Change-email runs in three steps over separate routes: request a token, verify it, then
        /// change the address.
        /// </summary>
        public void SendChangeEmailTokenEmail(ChangeEmailTokenRequestModel model)
        {
            AccountHelpers.Post(UriTemplates.BuildUri("ChangeEmailTokenRequest"), model);
        }

        public bool VerifyChangeEmailToken(UserTokenVerificationChangeEmailModel model)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("VerifyChangeEmailToken"), model);
        }

        public bool ChangeUserEmail(ChangeEmailModel model)
        {
            return AccountHelpers.Post(UriTemplates.BuildUri("ChangeEmail"), model);
        }
        #endregion


        public void RemoveArchiveCache(string path)
        {
            Helpers.Get(UriTemplates.BuildUri("RemoveArchiveCache"), new Dictionary<string, object> { { "path", path } });
        }

        public void PurgeStaleJobs()
        {
            Helpers.Delete(UriTemplates.BuildUri("PurgeStaleJobs"));
        }

        /// <summary>
        /// The helper's boolean GET result is returned as the deactivation outcome.
        /// </summary>
        public bool DeactivateLicense()
        {
            return Helpers.Get(UriTemplates.BuildUri("License/Deactivate"));
        }

        /// <summary>
        /// Returns the helper's task directly; the model overload posts to the same
        /// License/Activate route as the string-key overload.
        /// </summary>
        public Task<bool> ActivateLicenseAsync(LicenseKeyActivateModel model)
        {
            return Helpers.PostAsync(UriTemplates.BuildUri("License/Activate"), model);
        }

        #region User Management

        /// <summary>
        /// The blocking user and role methods mirror the async ones above, route for route, through
        /// AuthorizationHelpers.
        /// </summary>
        public User[] LoadUsers(UserQueryFilter filter)
        {
            return AuthorizationHelpers.Post<User[], UserQueryFilter>(UriTemplates.BuildUri("Users"), filter);
        }

        public User LoadUser(long id)
        {
            return AuthorizationHelpers.Get<User>(UriTemplates.BuildUri("User/{userId}", id), null, null);
        }

        public void SaveUser(User user)
        {
            AuthorizationHelpers.Post(UriTemplates.BuildUri("User"), user);
        }

        public void DeleteUser(long id)
        {
            AuthorizationHelpers.Delete(UriTemplates.BuildUri("User/{userId}", id));
        }

        public void ActivateUser(User user)
        {
            AuthorizationHelpers.Post(UriTemplates.BuildUri("ActivateUser"), user);
        }

        public void DeactivateUser(User user)
        {
            AuthorizationHelpers.Post(UriTemplates.BuildUri("DeactivateUser"), user);
        }

        public Role[] LoadRoles()
        {
            return AuthorizationHelpers.Get<Role[]>(UriTemplates.BuildUri("Roles"), null, null);
        }

        public Role LoadRole(long id)
        {
            return AuthorizationHelpers.Get<Role>(UriTemplates.BuildUri("Role/{roleId}", id), null, null);
        }

        public void SaveRole(Role role)
        {
            AuthorizationHelpers.Post(UriTemplates.BuildUri("Role"), role);
        }

        public void DeleteRole(long id)
        {
            AuthorizationHelpers.Delete(UriTemplates.BuildUri("Role/{roleId}", id));
        }

        /// <summary>
        /// The provider enum fills the path, and the directory user names come back as strings.
        /// </summary>
        public IEnumerable<string> GetAllUsersInActiveDirectory(UserAuthenticationProvider provider)
        {
            return Helpers.Get<IEnumerable<string>>(UriTemplates.BuildUri("GetAllUsersInActiveDirectory/{provider}", provider), null, null);
        }

        /// <summary>
        /// Asks the server to authenticate against the given provider and returns its boolean
        /// reply.
        /// </summary>
        public bool AuthenticateUser(UserAuthenticationProvider provider)
        {
            return Helpers.Get<bool>(UriTemplates.BuildUri("AuthenticateUser/{provider}", provider), null, null);
        }

        #endregion

        public SecurableResource[] GetResources(SecurableResourceType resourceType)
        {
            return AuthorizationHelpers.Get<SecurableResource[]>(UriTemplates.BuildUri("Resources/{resourceType}", resourceType), null, null);
        }

        #region Authorization Management

        public (string, bool, string)[] GetAllPermittedCommands()
        {
            return AuthorizationHelpers.Get<(string, bool, string)[]>(UriTemplates.BuildUri("PermittedCommands"), null, null);
        }

        #endregion

        #region Trace Session

        /// <summary>
        /// Blocking trace-session calls share the Trace/ routes with their async twins.
        /// </summary>
        public long CreateNewTraceSession(TraceSession traceSession)
        {
            return Helpers.Post<long, TraceSession>(UriTemplates.BuildUri("Trace/NewTraceSession"), traceSession);
        }

        public void WriteTrace(TraceItem traceItem)
        {
            Helpers.Post(UriTemplates.BuildUri("Trace/WriteTrace"), traceItem);
        }

        #endregion

        #region Server Management

        /// <summary>
        /// Invokes method on the server to reload server configurations
        /// </summary>
        public void ReloadServerConfigurations()
        {
            // The reply of the reload request is not read.
            Helpers.Get(UriTemplates.BuildUri("ReloadServerConfigurations"));
        }

        #endregion

        #region Server Profile Interface

        /// <summary>
        /// The profile upgrade calls post database info or the upgrade request to bare routes
        /// without BuildUri.
        /// </summary>
        public bool IsUpgradedRepository(DatabaseInfo dbInfo)
        {
            return Helpers.Post<bool, DatabaseInfo>("IsUpgradedRepo", dbInfo);
        }

        public List<LegacyServerProfile> GetLegacyServerProfiles(DatabaseInfo dbInfo)
        {
            return Helpers.Post<List<LegacyServerProfile>, DatabaseInfo>("GetLegacyServerProfiles", dbInfo);
        }

        public void UpgradeServerProfile(ServerProfileUpgradeRequest request)
        {
            Helpers.Post("UpgradeServerProfile", request);
        }

        #endregion

        /// <summary>
        /// Flattens monitoring options into named values. ReturnActionLevelInfo comes from the
        /// request, the rest from the trace filter, and SerializeOrderbyList turns OrderByList into
        /// one string, or null when the filter has no order list.
        /// </summary>
        private Dictionary<string, object> BuildJobMonitoringInfoFilter(MonitoringRequestInfo requestInfo, TraceItemFilter filter)
        {
            return new Dictionary<string, object>
            {
                { "ReturnActionLevelInfo", requestInfo.ReturnActionLevelInfo },
                { "TraceSessionId", filter.TraceSessionId },
                { "MinTraceId", filter.MinTraceId },
                { "MaxTraceId", filter.MaxTraceId },
                { "Orientation", filter.Orientation },
                { "MaxItems", filter.MaxItems },
                { "OrderByList", SerializeOrderbyList(filter.OrderByList) },
                { "Severity", filter.Severity },
                { "SearchText", filter.SearchText }
            };
        }

        /// <summary>
        /// Keeps the message and puts the original exception inside a ServiceException;
        /// PortalManager throws the result.
        /// </summary>
        private ServiceException ConvertNotImplementedException(NotImplementedException ex)
        {
            return new ServiceException(ex.Message, ex);
        }

        public bool SetLicenseLogin(LoginModel login)
        {
            return Helpers.Post(UriTemplates.BuildUri("License/Login"), login);
        }

        /// <summary>
        /// Builds a one-entry parameter dictionary. The four-argument overload builds two entries
        /// and, because a collection initializer calls Add, throws ArgumentException when both keys
        /// are equal.
        /// </summary>
        private Dictionary<string, object> GetParameters(string pKey, string pValue)
        {
            return new Dictionary<string, object> { { pKey, pValue } };
        }

        private Dictionary<string, object> GetParameters(string pKey2, string pValue2, string pKey3, string pValue3)
        {
            return new Dictionary<string, object> { { pKey2, pValue2 }, { pKey3, pValue3 } };
        }

        public ServerEvent[] GetEvents(ServerEventFilter filter)
        {
            var methodParams = BuildEventFilter(filter);

            var uri = UriTemplates.BuildUri("Events");
            return Helpers.Get<ServerEvent[]>(uri, methodParams, null);
        }

        /// <summary>
        /// Posts the whole request to EventsWithCount, unlike GetEvents, which flattens its filter
        /// into GET parameters.
        /// </summary>
        public ServerLogsResponseDTO GetEventsWithCount(ServerLogsRequestDTO filter)
        {
            var uri = UriTemplates.BuildUri("EventsWithCount");
            return Helpers.Post<ServerLogsResponseDTO, ServerLogsRequestDTO>(uri, filter);
        }

        /// <summary>
        /// ServerNames become one comma-separated string, so ["node1","node2"] gives "node1,node2",
        /// and a missing or empty list gives an empty string. The order list is serialized by
        /// SerializeOrderbyList, and the other values are passed as they are.
        /// </summary>
        private Dictionary<string, object> BuildEventFilter(ServerEventFilter filter)
        {
            return new Dictionary<string, object>
            {
                { "MaxItems", filter.MaxItems },
                { "ServerNames", SerializeList(filter.ServerNames) },
                { "FromId", filter.FromId },
                { "FromIdDescending", filter.FromIdDescending },
                { "Severity", filter.Severity },
                { "DataRange", filter.DataRange },
                { "FromDate", filter.FromDate },
                { "ToDate", filter.ToDate },
                { "StartAt", filter.StartAt },
                { "OrderByList", SerializeOrderbyList(filter.OrderByList) },
                { "SearchText", filter.SearchText }
            };
        }

        /// <summary>
        /// Null and empty lists both yield an empty string, never null. The Count() check may
        /// enumerate the sequence once before string.Join enumerates it again.
        /// </summary>
        private string SerializeList(IEnumerable<string> list)
        {
            if (list == null || list.Count() <= 0)
            {
                return string.Empty;
            }

            return string.Join(",", list);
        }

        /// <summary>
        /// Flattens the real-time event filter into six named values, which GetRtEventsAsync sends
        /// next to the same filter posted as the body.
        /// </summary>
        private Dictionary<string, object> BuildRtEventFilter(RtEventInfoFilter filter)
        {
            return new Dictionary<string, object>
            {
                { "Subscriber", filter.Subscriber },
                { "MaxCount", filter.MaxCount },
                { "SortOrder", filter.SortOrder },
                { "From", filter.From },
                { "To", filter.To },
                { "RangeType", filter.RangeType }
            };
        }

        public CommandLineClientResponse ProcessCommandLineRequest(CommandLineClientRequest request)
        {
            return Helpers.Post<CommandLineClientResponse, CommandLineClientRequest>(UriTemplates.BuildUri("CommandLineProcessor"), request);
        }

        /// <summary>
        /// Each OrderBy is written as FieldName|SortOrder and the entries are joined with commas,
        /// so Name then Id, when their sort orders print as Ascending and Descending, give
        /// 'Name|Ascending,Id|Descending'. A null list gives null, while an empty list still goes
        /// through the join.
        /// </summary>
        private string SerializeOrderbyList(List<OrderBy> orderBys)
        {
            if (orderBys == null)
            {
                return null;
            }

            return orderBys.Select(item => $"{item.FieldName}|{item.SortOrder}").ToDelimitedString(",");
        }

        public ServerHealthInfo[] GetServerHealthInfos()
        {
            return Helpers.Get<ServerHealthInfo[]>(UriTemplates.BuildUri("ServerInfo/Health"), null, null);
        }

        /// <summary>
        /// Blocking twins of the server operation and restart calls, with the same placeholder body
        /// of 0.
        /// </summary>
        public void ServerOperation(ServerRequestType requestType)
        {
            Helpers.Put<long>(UriTemplates.BuildUri("Server/Operation/{operation}", requestType), 0);
        }

        public void ServerRestart()
        {
            Helpers.Put<long>(UriTemplates.BuildUri("Server/Restart"), 0);
        }

        public ServerProfile LoadServerProfile(string name)
        {
            return Helpers.Get<ServerProfile>(UriTemplates.BuildUri("ServerProfile/{name}", name), null, null);
        }

        public void SaveServerProfile(ServerProfile profile)
        {
            Helpers.Post(UriTemplates.BuildUri("ServerProfile"), profile);
        }

        public void DeleteServerProfile(string name)
        {
            Helpers.Delete(UriTemplates.BuildUri("ServerProfile/{name}", name));
        }

        public ServerProfile[] GetServerProfiles()
        {
            return Helpers.Get<ServerProfile[]>(UriTemplates.BuildUri("ServerProfiles"), null, null);
        }

        /// <summary>
        /// Any exception from the request is caught and null returned, so a failed load and a null
        /// reply look the same to the caller. SaveClusterSettings and RefreshClusterSettings store
        /// that null into the cache.
        /// </summary>
        public ClusterSettings LoadClusterSettings()
        {
            try
            {
                return Helpers.Get<ClusterSettings>(UriTemplates.BuildUri("Cluster"), null, null);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same catch-all as LoadClusterSettings: any failure gives null, which the save method
        /// then caches.
        /// </summary>
        public GeneralConfigurations LoadGeneralConfigurations()
        {
            try
            {
                return Helpers.Get<GeneralConfigurations>(UriTemplates.BuildUri("GeneralConfigurations"), null, null);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the async form, a failed re-read does not throw here. LoadClusterSettings returns
        /// null, the cache becomes null, and the next ClusterSettings read asks the server again.
        /// </summary>
        public void SaveClusterSettings(ClusterSettings properties)
        {
            Helpers.Post(UriTemplates.BuildUri("Cluster"), properties);
            _clusterSettings = LoadClusterSettings();
        }

        /// <summary>
        /// Same order as the cluster save: post first, then replace the cache with what the server
        /// now returns, or with null on failure.
        /// </summary>
        public void SaveGeneralConfigurations(GeneralConfigurations properties)
        {
            Helpers.Post(UriTemplates.BuildUri("GeneralConfigurations"), properties);
            _generalConfigurations = LoadGeneralConfigurations();
        }

        public DatabaseInfo LoadServerDatabaseInfo()
        {
            return Helpers.Get<DatabaseInfo>(UriTemplates.BuildUri("Server/DatabaseInfo"), null, null);
        }

        public void SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties)
        {
            Helpers.Post(UriTemplates.BuildUri("Server/ConfigGeneral"), properties);
        }

        public ServerConnectPropertiesGeneral LoadServerConnectPropertiesGeneral()
        {
            return Helpers.Get<ServerConnectPropertiesGeneral>(UriTemplates.BuildUri("Server/ConfigGeneral"), null, null);
        }

        public void SaveServerConnectProperties(ServerConnectProperties properties)
        {
            Helpers.Post(UriTemplates.BuildUri("Server/Config"), properties);
        }

        public ServerConnectProperties LoadServerConnectProperties()
        {
            return Helpers.Get<ServerConnectProperties>(UriTemplates.BuildUri("Server/Config"), null, null);
        }

        /// <summary>
        /// Blocking twin of ChangeJobPriorityAsync, with the id and priority in the path and a
        /// default body.
        /// </summary>
        public int ChangeJobPriority(long jobId, JobPriority newPriority)
        {
            return Helpers.Put<int, JobPriority>(UriTemplates.BuildUri("Job/{jobId}/Priority/{newPriority}", jobId, newPriority), default);
        }

        /// <summary>
        /// Every read throws a ServiceException wrapping a NotImplementedException, since the
        /// getter has no other path.
        /// </summary>
        public IServerComponentPortalManager PortalManager
        {
            get
            {
                throw ConvertNotImplementedException(new NotImplementedException());
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the inherited IsLinuxServer.
        /// </summary>
        bool ITransferServerProxy.IsLinuxServer => IsLinuxServer;

        /// <summary>
        /// Blocking twin of LogErrorEventAsync, with the same severity and the same verbosity
        /// choice based on errorInfo.
        /// </summary>
        public void LogErrorEvent(ErrorInfo errorInfo, string component = null)
        {
            Helpers.Post("Event", new ServerEvent
            {
                ErrorInfo = errorInfo,
                Severity = ServerEventSeverity.Error, Verbosity = (errorInfo != null ? EventVerbosity.Information : EventVerbosity.Debug),
            });
        }

        /// <summary>
        /// Posts the caller's event unchanged to the same Event route.
        /// </summary>
        public void LogEvent(ServerEvent serverEvent)
        {
            Helpers.Post("Event", serverEvent);
        }

        public Deployment[] LoadDeployments()
        {
            return Helpers.Get<Deployment[]>(UriTemplates.BuildUri("Deployments"), null, null);
        }

        public Deployment LoadDeployment(string name)
        {
            return Helpers.Get<Deployment>(UriTemplates.BuildUri("Deployment/{name}", name), null, null);
        }

        /// <summary>
        /// The prefix fills its own Deployment/Prefix/{prefix} route, separate from the lookup by
        /// name.
        /// </summary>
        public Deployment LoadDeploymentByPrefix(string prefix)
        {
            return Helpers.Get<Deployment>(UriTemplates.BuildUri("Deployment/Prefix/{prefix}", prefix), null, null);
        }

        public void SaveDeployment(Deployment deployment)
        {
            Helpers.Post(UriTemplates.BuildUri("Deployment"), deployment);
        }

        /// <summary>
        /// The name or path and the item type both fill route segments, and the server's boolean
        /// reply is returned.
        /// </summary>
        public bool DoesRecordExistInRepository(string nameOrPath, MonitorableItemTypes itemType)
        {
            return Helpers.Get<bool>(UriTemplates.BuildUri("DoesRecordExistInRepository/{nameOrPath}/{itemType}", nameOrPath, itemType), null, null);
        }

        /// <summary>
        /// Saves the deployment and generates the test flow in one request, returning the
        /// generation response.
        /// </summary>
        public TestflowGenerationResponse SaveDeploymentAndGenerateTestflow(Deployment deployment)
        {
            return Helpers.Post<TestflowGenerationResponse, Deployment>(UriTemplates.BuildUri("DeploymentAndFlowGeneration"), deployment);
        }

        /// <summary>
        /// Returns the helper's task directly, without awaiting it.
        /// </summary>
        public Task<FunctionDefinition[]> GetLlmFunctionsAsync()
        {
            return Helpers.GetAsync<FunctionDefinition[]>(UriTemplates.BuildUri("GetLlmFunctions"));
        }

        #region Cluster Settings
        /// <summary>
        /// Lazy read-through cache: the first read loads from the server, and later reads return
        /// the cached object. When the load fails, ??= stores null, the field stays null, and the
        /// next read tries again, so a failure is never kept. Reading this property while nothing
        /// is cached sends a request.
        /// </summary>
        public ClusterSettings ClusterSettings
        {
            get
            {
                ClusterSettings LoadSettings()
                {
                    try
                    {
                        return LoadClusterSettings();
                    }
                    catch (Exception) { return null; }
                }
                return _clusterSettings ??= LoadSettings();
            }
        }

        /// <summary>
        /// Same lazy pattern as ClusterSettings, backed by _generalConfigurations: a null result is
        /// not kept, and each later read retries.
        /// </summary>
        public GeneralConfigurations GeneralConfigurations
        {
            get
            {
                GeneralConfigurations LoadGeneralSettings()
                {
                    try
                    {
                        return LoadGeneralConfigurations();
                    }
                    catch (Exception) { return null; }
                }
                return _generalConfigurations ??= LoadGeneralSettings();
            }
        }

        public Dictionary<string, string> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes)
        {
            // The file types are converted with ToJobTypes before being placed in the path. The
            // async variant does the same.
            return Helpers.Get<Dictionary<string, string>>(UriTemplates.BuildUri("StartItemsForDeployment/{deploymentId}/{fileTypes}", deploymentId, JobFileTypConverter.ToJobTypes(fileTypes)));
        }

        #endregion

        #region Jobs
        /// <summary>
        /// Blocking twin of GetJobInfosShortAsync: a fresh filter holding only the given ids,
        /// ordered by Id unless the constructor set a column.
        /// </summary>
        public JobInfoShort[] GetJobInfosShort(long[] processIds)
        {
            {
                var filter = new JobListFilter();
                filter.JobIds.AddRange(processIds);
                filter.OrderByColumn ??= "Id";

                return Helpers.Post<JobInfoShort[], JobListFilter>(UriTemplates.BuildUri("JobShorts"), filter);
            }

        }

        public JobInfo[] GetJobInfos(int count)
        {
            return GetJobInfos(new JobListFilter());
        }

        /// <summary>
        /// Changes the caller's filter the same way the async twin does, setting a null
        /// OrderByColumn to Id.
        /// </summary>
        public JobInfo[] GetJobInfos(JobListFilter filter)
        {
            {
                filter.OrderByColumn ??= "Id";

                return Helpers.Post<JobInfo[], JobListFilter>(UriTemplates.BuildUri("Jobs"), filter);
            }

        }

        /// <summary>
        /// Starts a job on the server
        /// </summary>
        /// <param name="job">Job Information</param>
        /// <returns>Job Instance ID</returns>
        public long StartJob(IJob job)
        {
            return Helpers.Post<long, IJob>(UriTemplates.BuildUri("Job"), job);
        }

        /// <summary>
        /// Starts a test case job on the server
        /// </summary>
        /// <param name="job">Job Information</param>
        /// <returns>Job Instance ID</returns>
        public long StartTestCaseJob(IJob job)
        {
            return Helpers.Post<long, IJob>(UriTemplates.BuildUri("TestCaseJob"), job);
        }

        public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            return Helpers.Post<IEnumerable<RegressionInfo>, RegressionInfoQueryFilter>(UriTemplates.BuildUri("RegressionInfo"), filter);
        }

        /// <summary>
        /// Blocking terminate: a PUT with body 0 on the job's Terminate sub-route.
        /// </summary>
        public void TerminateJob(long jobId, UserInfo userInfo = null)
        {
            Helpers.Put<long>(UriTemplates.BuildUri("Job/{jobId}/Terminate", jobId), 0);
        }

        public long ResumeJob(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Resume", jobId), 0);
        }

        public long RerunJob(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Rerun", jobId), 0);
        }

        /// <summary>
        /// Blocking delete by filter, again a PUT to the Jobs route.
        /// </summary>
        public void DeleteJobInfos(JobListFilter filter)
        {
            Helpers.Put(UriTemplates.BuildUri("Jobs"), filter);
        }

        public ServerInfo GetServerInfoDetailed(string diagnosticsFilePath)
        {
            var methodParams = new Dictionary<string, object>() { { "diagnosticsFilePath", diagnosticsFilePath } };
            return Helpers.Get<ServerInfo>(UriTemplates.BuildUri("ServerInfo/Detailed"), methodParams, null);
        }

        public void StartServerDiagnosticsGeneration(string diagnosticsFilePath)
        {
            var methodParams = new Dictionary<string, object>() { { "diagnosticsFilePath", diagnosticsFilePath } };
            Helpers.Post<object>(UriTemplates.BuildUri("ServerInfo/Diagnostics/Start"), null, methodParams);
        }

        public void StopJob(long jobId)
        {
            Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Stop", jobId), 0);
        }

        #endregion

        #region Schedule

        public ScheduledJobTransfer[] GetScheduledJobs()
        {
            return Helpers.Get<ScheduledJobTransfer[]>(UriTemplates.BuildUri("Schedules"), null, null);
        }

        public ScheduledJobTransfer GetScheduledJob(long scheduleId)
        {
            return Helpers.Get<ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule/{scheduleId}", scheduleId), null, null);
        }

        /// <summary>
        /// Returns the long the server gives for the job it starts from the schedule.
        /// </summary>
        public long StartScheduledJob(long scheduledJobId)
        {
            return Helpers.Put<long, long>(UriTemplates.BuildUri("Schedule/{scheduleId}/StartJob", scheduledJobId), 0);
        }

        public void DeleteScheduledJob(long id)
        {
            Helpers.Delete(UriTemplates.BuildUri("Schedule/{scheduleId}", id));
        }

        /// <summary>
        /// The scheduled job is posted whole, and the server's saved copy is returned.
        /// </summary>
        public ScheduledJobTransfer SaveScheduledJob(ScheduledJobTransfer job)
        {
            job.IsFile = job.IsFile;
            return Helpers.Post<ScheduledJobTransfer, ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule"), job);
        }

        #endregion

        /// <summary>
        /// Blocking preview start, a PUT of the job whose reply is the preview id.
        /// </summary>
        public long StartPreviewJob(IJob job)
        {
            return Helpers.Put<long, IJob>(UriTemplates.BuildUri("Preview/Start"), job);
        }

        /// <summary>
        /// Runs the r script.
        /// </summary>
        /// <param name="RScript">The r script.</param>
        public RunRResponse RunRScript(string RScript)
        {
            return Helpers.Post<RunRResponse, string>("RunRscript", RScript);
        }

        public RunRResponse GetRProgress(string RScript)
        {
            return Helpers.Post<RunRResponse, string>("GetRProgress", RScript);
        }

        /// <summary>
        /// The Python script calls mirror the R ones, on bare RunPyscript and GetPyProgress routes.
        /// </summary>
        public RunPyResponse RunPyScript(string PyScript)
        {
            return Helpers.Post<RunPyResponse, string>("RunPyscript", PyScript);
        }

        public RunPyResponse GetPyProgress(string PyScript)
        {
            return Helpers.Post<RunPyResponse, string>("GetPyProgress", PyScript);
        }

        /// <summary>
        /// Posts the model file path as the body and reads the reply as an R response.
        /// </summary>
        public RunRResponse GetRModelHeaders(string RDSPath)
        {
            return Helpers.Post<RunRResponse, string>("GetRModelHeaders", RDSPath);
        }

        public void TerminatePreviewJob(long jobId)
        {
            // Terminate sends a null object body through a PUT.
            Helpers.Put<object>(UriTemplates.BuildUri("Preview/{jobId}/Terminate", jobId), null);
        }

        /// <summary>
        /// Preview monitoring again PUTs the whole request to Preview/{jobId}.
        /// </summary>
        public JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            return Helpers.Put<JobMonitoringInfoBase, MonitoringRequestInfo>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), requestInfo);
        }

        public void DisposePreviewJob(long jobId)
        {
            Helpers.Delete(UriTemplates.BuildUri("Preview/{jobId}", jobId));
        }

        /// <summary>
        /// Blocking paging request with the same three named parameters as the async form.
        /// </summary>
        public PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "StartIndex", requestInfo.StartIndex }, { "MaxCount", requestInfo.MaxCount }, { "ReturnMetaData", requestInfo.ReturnMetaData } };

            return Helpers.Get<PreviewResponse>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), methodParams, null);
        }

        public VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo)
        {
            var methodParams = new Dictionary<string, object>() { { "StartIndex", requestInfo.StartIndex }, { "MaxCount", requestInfo.MaxCount }, { "ReturnMetaData", requestInfo.ReturnMetaData } };

            return Helpers.Get<VisualizeResponse>(UriTemplates.BuildUri("Visualize/{jobId}", requestInfo.ProcessId), methodParams, null);
        }

        #region Virtual Model Management

        public VirtualDataModelInfo LoadVirtualDataModelInfo(string name)
        {
            return Helpers.Get<VirtualDataModelInfo>(UriTemplates.BuildUri("VirtualModel/{databaseName}", name), null, null);
        }

        public VirtualDataModelInfo[] LoadVirtualDataModelInfos()
        {
            return Helpers.Get<VirtualDataModelInfo[]>(UriTemplates.BuildUri("VirtualModels"), null, null);
        }

        /// <summary>
        /// Name and Id fill the route, matching the async save.
        /// </summary>
        public void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
        {
            Helpers.Post(UriTemplates.BuildUri("VirtualModel/{databaseName}/{id}", virtualDataModelInfo.Name, virtualDataModelInfo.Id), virtualDataModelInfo);
        }

        public void DeleteVirtualDataModelInfo(string name)
        {
            Helpers.Delete(UriTemplates.BuildUri("VirtualModel/{databaseName}", name));
        }

        public void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
        {
            Helpers.Delete(UriTemplates.BuildUri("VirtualModel/{databaseName}", virtualDataModelInfo.Name));
        }

        #endregion

        #region Cache Management
        /// <summary>
        /// Blocking form of the detailed cache lookup, sending the names both in the path and as
        /// parameters.
        /// </summary>
        public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
        {
            return AdmHelpers.Get<EntityCacheInfoDetailed>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed", databaseName, entityName), GetParameters("databaseName", databaseName, "entityName", entityName), null);
        }

        public EntityCacheInfo[] GetCacheInfos(string databaseName)
        {
            return AdmHelpers.Get<EntityCacheInfo[]>(UriTemplates.BuildUri("Cache/Db/{databaseName}/Cache", databaseName), GetParameters("databaseName", databaseName), null);
        }

        public VirtualDbInfo GetVirtualDatabaseInfo(string databaseName)
        {
            return Helpers.Get<VirtualDbInfo>(UriTemplates.BuildUri("Db/{databaseName}/GetVirtualDatabaseInfo", databaseName), null, null);
        }

        #endregion


        /// <summary>
        /// Used to obtain an access token programmatically
        /// </summary>
        /// <param name="info"></param>
        public AuthModel GetAccessToken(LoginModel info, string serviceUri, int port)
        {
            // Logs in against the given service URI and port rather than this client's server. A
            // new FSRestHelper and connection properties with WebAuthentication and the
            // api/account prefix are built for this one call, and the AuthModel is returned
            // without touching JaldaLinContext.
            var helper = new FSRestHelper(serviceUri, port);
            var proxy = new CPServerConnectionProperties(new WebAuthentication(), serviceUri, port, "api/account");
            return helper.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), proxy, info);
        }

        /// <summary>
        /// The returned Guid identifies the reader on the server and is what FetchNextAtl and
        /// GetReaderMetadata take.
        /// </summary>
        public Guid ExecuteAtlReader(IAtlContext query)
        {
            return Helpers.Post<Guid, IAtlContext>("TestApi", query);
        }

        /// <summary>
        /// The reader id and the row count both fill path segments of the fetch route.
        /// </summary>
        public AtlServerDataObject[] FetchNextAtl(Guid id, int count)
        {
            return Helpers.Get<AtlServerDataObject[]>(UriTemplates.BuildUri("FetchNextAtl/{id}/{count}", id, count), null, null);
        }

        /// <summary>
        /// The reader's schema comes from the Reader/{id}/Schema sub-route.
        /// </summary>
        public AtlReaderMetadata GetReaderMetadata(Guid id)
        {
            return Helpers.Get<AtlReaderMetadata>(UriTemplates.BuildUri("Reader/{id}/Schema", id), null, null);
        }

        public RunPythonResponse RunAutoLayoutScript(string sourceFile, string outputFile, PythonScriptType scriptType)
        {
            // Both file paths are encoded with WebUtility.UrlEncode so each fits in one path
            // segment; 'in dir/a.png' becomes 'in+dir%2Fa.png'. Timeout.Infinite (-1) is passed as
            // the last argument.
            return Helpers.Get<RunPythonResponse>(UriTemplates.BuildUri("RunAutoLayoutScript/{SourceFile}/{OutputFile}/{scriptType}", WebUtility.UrlEncode(sourceFile), WebUtility.UrlEncode(outputFile), scriptType), null, System.Threading.Timeout.Infinite);
        }


        #region Connections

        #region Single
        /// <summary>
        /// Shared connections are read through SharedConnectionHelpers under api/SharedConnection,
        /// with the name filling the path.
        /// </summary>
        public FtpConnectInfo GetCloudConnection(string name, string username = null)
        {
            return SharedConnectionHelpers.Get<FtpConnectInfo>(UriTemplates.BuildUri("CloudConnectionList/{name}", name), null, null);
        }

        #endregion

        #region Multi


        /// <summary>
        /// Each list method GETs its own fixed route under api/SharedConnection, and the connection
        /// type decides both the route and the reply type.
        /// </summary>
        public FtpConnectInfo[] GetCloudConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<FtpConnectInfo[]>(UriTemplates.BuildUri("CloudConnectionList"), null, null);
        }

        public EmailConnectInfo[] GetEmailConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<EmailConnectInfo[]>(UriTemplates.BuildUri("EmailConnectionList"), null, null);
        }

        /// <summary>
        /// Single database connections are looked up by name on DbConnectionList/{name}.
        /// </summary>
        public DatabaseInfo GetDatabaseConnection(string name, string username = null)
        {
            return SharedConnectionHelpers.Get<DatabaseInfo>(UriTemplates.BuildUri("DbConnectionList/{name}", name), null, null);
        }

        public DatabaseInfo[] GetDatabaseConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<DatabaseInfo[]>(UriTemplates.BuildUri("DbConnectionList"), null, null);
        }

        public LLMConnectInfo[] GetLLMConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<LLMConnectInfo[]>(UriTemplates.BuildUri("LLMConnectionList"), null, null);
        }

        public DatabaseInfo[] GetNoSqlConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<DatabaseInfo[]>(UriTemplates.BuildUri("NoSqlConnectionList"), null, null);
        }

        public RestApiConnectInfo[] GetRestApiConnections(string username = null)
        {
            return SharedConnectionHelpers.Get<RestApiConnectInfo[]>(UriTemplates.BuildUri("RestApiConnectionList"), null, null);
        }
        #endregion

        #endregion



        /// <summary>
        /// Serializes the events here rather than letting the helper do it. TypeNameHandling.Auto
        /// writes a $type entry for each event whose runtime type differs from the declared
        /// BaseEvent, so derived events keep their type information in the JSON.
        /// </summary>
        public bool WriteEventToServer(List<BaseEvent> eventDb)
        {
            var uriAddress = UriTemplates.BuildUri("write");

            var json = JsonConvert.SerializeObject(eventDb, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Formatting = Formatting.None
            });

            // The pre-built JSON string goes through PostSerializedJson under api/Event, and its
            // boolean result is returned.
            return EventWriterHelpers.PostSerializedJson(uriAddress, json);
        }

        /// <summary>
        /// Posts a null typed as Response, like DeployApiDashboardGraphsAsync, and does not read
        /// the reply.
        /// </summary>
        public void DeployApiDashboardGraphs()
        {
            Helpers.Post<Response>(UriTemplates.BuildUri("PublishingGraphs"), null);
        }

        /// <summary>
        /// Writes the default AI prompts with a null body to WriteDefaultAiPrompts.
        /// </summary>
        public void AddDefaultAiPrompts()
        {
            Helpers.Post<Response>(UriTemplates.BuildUri("WriteDefaultAiPrompts"), null);
        }

        /// <summary>
        /// The date range is posted whole to a bare route, and the generated query text is
        /// returned.
        /// </summary>
        public string GenerateQueryFromDate(DateFromTo fromTo)
        {
            return Helpers.Post<string, DateFromTo>("TGenerateDateQuery", fromTo);
        }

        public IEnumerable<string> GetIPAddressFromRequest()
        {
            return Helpers.Get<IEnumerable<string>>("FetchIPAddresses", null, null);
        }

        /// <summary>
        /// The filter dictionary is posted as the body, and the generated query string is returned.
        /// </summary>
        public string GenerateQueryFromAdvancedFilterParams(Dictionary<string, string> filterObj)
        {
            return Helpers.Post<string, Dictionary<string, string>>("GenerateAdvancedFilterQuery", filterObj);
        }

        /// <summary>
        /// Single REST API connections are looked up by name, like the other connection lookups.
        /// </summary>
        public RestApiConnectInfo GetRestApiConnection(string name, string username = null)
        {
            return SharedConnectionHelpers.Get<RestApiConnectInfo>(UriTemplates.BuildUri("RestApiConnectionList/{name}", name), null, null);
        }

        /// <summary>
        /// Reloads only when a value is already cached. With nothing cached it returns at once and
        /// leaves the first load to the ClusterSettings property. A failed reload sets the cache to
        /// null, which the property then retries.
        /// </summary>
        public void RefreshClusterSettings()
        {
            if (_clusterSettings == null)
                return;

            _clusterSettings = LoadClusterSettings();
        }

        /// <summary>
        /// A DELETE on a bare route clears the server's etag cache.
        /// </summary>
        public void ClearEtagsCache()
        {
            Helpers.Delete("ClearEtagsCache");
        }

        /// <summary>
        /// Catalog calls go through ResourceCatalogHelpers under api/ResourceCatalogArtifact.
        /// </summary>
        public IEnumerable<string> GetDeploymentItems(long id)
        {
            return ResourceCatalogHelpers.Get<IEnumerable<string>>(UriTemplates.BuildUri("Deployments/{id}", id), null, null);
        }

        public List<ResourceCatalogArtifact> GetArtifacts()
        {
            return ResourceCatalogHelpers.Get<List<ResourceCatalogArtifact>>(UriTemplates.BuildUri("AllArtifacts"), null, null);
        }

        public List<ResourceCatalogArtifact> GetArtifactsForDataSourceBrowser()
        {
            return ResourceCatalogHelpers.Get<List<ResourceCatalogArtifact>>(UriTemplates.BuildUri("AllArtifactsDataSourceBrowser"), null, null);
        }

        public ResourceCatalogArtifact GetArtifactById(long id, string username = null)
        {
            // The artifact id fills the path of the lookup route.
            return ResourceCatalogHelpers.Get<ResourceCatalogArtifact>(UriTemplates.BuildUri("Artifacts/{id}", id), null, null);
        }

        public ResourceCatalogArtifact GetArtifactByPath(string path, string username = null)
        {
            // HttpUtility.UrlEncode keeps the path in one route segment, turning 'Folder/My Flow'
            // into 'Folder%2fMy+Flow'.
            return ResourceCatalogHelpers.Get<ResourceCatalogArtifact>(UriTemplates.BuildUri("Artifacts/Path/{path}", HttpUtility.UrlEncode(path)), null, null);
        }

        /// <summary>
        /// The filter flattens itself through BuildCatalogArtifactFilter into GET parameters;
        /// GetArtifactDeployment uses the same flattening on another route.
        /// </summary>
        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username = null)
        {
            var methodParams = filter.BuildCatalogArtifactFilter();

            var uri = UriTemplates.BuildUri("GetArtifacts");
            return ResourceCatalogHelpers.Get<IEnumerable<ResourceCatalogArtifact>>(uri, methodParams, null);
        }

        public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null)
        {
            var methodParams = filter.BuildCatalogArtifactFilter();

            var uri = UriTemplates.BuildUri("GetArtifactDeployment");
            return ResourceCatalogHelpers.Get<Deployment>(uri, methodParams, null);
        }

        /// <summary>
        /// The catalog id and tool flag travel as a dictionary that is the POST body.
        /// </summary>
        public void DeployArtifactToLandlord(Guid catalogId, bool isToolDeployment)
        {
            var formData = new Dictionary<string, object> { 
                { "ProjectCatalogId",catalogId },
                { "IsTool", isToolDeployment } };

            ResourceCatalogHelpers.Post("DeployToLandlord", formData);
        }

        /// <summary>
        /// Uses the same path encoding as GetArtifactByPath but returns the artifact's XML as a
        /// string.
        /// </summary>
        public string GetArtifactXmlByPath(string path, string userName = null)
        {
            return ResourceCatalogHelpers.Get<string>(UriTemplates.BuildUri("ArtifactsXml/Path/{path}", HttpUtility.UrlEncode(path)), null, null);
        }

        /// <summary>
        /// Each file path is URL-encoded through a lazy Select, so encoding happens when the helper
        /// enumerates the sequence. The deployment id travels as a named parameter next to the
        /// body.
        /// </summary>
        public void SaveArtifacts(ICollection<string> filePaths, long deploymentId)
        {
            var methodParams = new Dictionary<string, object> { { "DeploymentId", deploymentId } };
            ResourceCatalogHelpers.Post("Artifacts", filePaths.Select(HttpUtility.UrlEncode), methodParams);
        }

        /// <summary>
        /// The encoded path fills the Artifacts/{path} segment of the DELETE.
        /// </summary>
        public void DeleteArtifactByPath(string path)
        {
            ResourceCatalogHelpers.Delete(UriTemplates.BuildUri("Artifacts/{path}", HttpUtility.UrlEncode(path)));
        }

        /// <summary>
        /// The update model is sent whole as a PUT to a fixed route.
        /// </summary>
        public void UpdateArtifact(ResourceCatalogArtifactUpdateModel model)
        {
            ResourceCatalogHelpers.Put(UriTemplates.BuildUri("Artifacts/Artifact"), model);
        }

        public void RunDataValidation(DataValidationParameterInfo validationObject)
        {
            DataValidationHelpers.Post(UriTemplates.BuildUri("RunDataValidation"), validationObject);
        }

        /// <summary>
        /// AI prompt management uses AiCommandHelpers: a PUT to update, a POST to add, and GETs by
        /// name or for all prompts.
        /// </summary>
        public void UpdateAiPrompt(AIPromptInfo aiPrompt)
        {
            AiCommandHelpers.Put(UriTemplates.BuildUri("updateAiPrompt"), aiPrompt);
        }

        public AIPromptInfo GetAiPrompt(string promptName)
        {
            return AiCommandHelpers.Get<AIPromptInfo>(UriTemplates.BuildUri("getAiPrompt/{promptName}", promptName));
        }

        public void AddAiPrompt(AIPromptInfo aiPrompt)
        {
            AiCommandHelpers.Post(UriTemplates.BuildUri("addAiPrompt"), aiPrompt);
        }

        public List<AIPromptInfo> GetAllAiPrompts()
        {
            return AiCommandHelpers.Get<List<AIPromptInfo>>(UriTemplates.BuildUri("getAllAiPrompts"));
        }

        /// <summary>
        /// The cache key fills the path segment of the cache lookup.
        /// </summary>
        public AiCacheResponseModel GetCacheResult(string key)
        {
            return AiCommandHelpers.Get<AiCacheResponseModel>(UriTemplates.BuildUri("tryGetCacheResult/{key}", key));
        }

        public bool SetCacheResult(AiCache result)
        {
            return AiCommandHelpers.Get<bool>(UriTemplates.BuildUri("trySetCacheResult", result));
        }

        /// <summary>
        /// Counts tables through Helpers, while the vector count below uses VectorDbHelpers.
        /// </summary>
        public int GetCountOfTablesInDatabase(DatabaseInfo dbInfo)
        {
            return Helpers.Post<int, DatabaseInfo>("CountOfTablesInDb", dbInfo);
        }
         
        /// <summary>
        /// Blocking post through VectorDbHelpers that returns the int count directly.
        /// </summary>
        public int GetCountOfVectorTablesInDatabaseAsync(DatabaseInfo dbInfo)
        {
            return VectorDbHelpers.Post<int, DatabaseInfo>("CountOfTablesVectorInDb", dbInfo);
        }

        /// <summary>
        /// The access token and provider type fill the path segments in that order.
        /// </summary>
        public List<string> GetEmbeddings(VectorEmbeddingInfo embeddingInfo)
        {
            return VectorDbHelpers.Get<List<string>>(UriTemplates.BuildUri("GetEmbeddings/{AccessToken}/{EmbeddingProviderType}",
                embeddingInfo.EmbeddingAuthentication.AccessToken, embeddingInfo.EmbeddingProviderType));
        }

        /// <summary>
        /// Adds the model name as a third path segment after the token and provider type.
        /// </summary>
        public int GetModelDimension(VectorEmbeddingInfo embeddingInfo)
        {
            return VectorDbHelpers.Get<int>(UriTemplates.BuildUri("GetModelDimension/{AccessToken}/{EmbeddingProviderType}/{ModelName}",
                embeddingInfo.EmbeddingAuthentication.AccessToken, embeddingInfo.EmbeddingProviderType, embeddingInfo.EmbeddingModelName));
        }


        /// <summary>
        /// Token, provider type and environment fill the three path segments in that order.
        /// </summary>
        public List<string> GetIndices(VectorDatabaseInfo vectorDbInfo)
        {
            return VectorDbHelpers.Get<List<string>>(UriTemplates.BuildUri("GetIndexes/{AccessToken}/{ProviderType}/{Enviroment}",
                vectorDbInfo.VectorDbAuthentication.AccessToken, vectorDbInfo.ProviderType, vectorDbInfo.Enviroment));
        }

        public bool TestVectorDbConnection(VectorDatabaseInfo vectorDbInfo)
        {
            return VectorDbHelpers.Get<bool>(UriTemplates.BuildUri("VectorDbTestConnection/{AccessToken}/{ProviderType}/{Enviroment}",
                vectorDbInfo.VectorDbAuthentication.AccessToken, vectorDbInfo.ProviderType, vectorDbInfo.Enviroment));
        }

        /// <summary>
        /// Uses the VectorDbTestConnection route like TestVectorDbConnection, but with two segments
        /// taken from the embedding settings instead of three.
        /// </summary>
        public bool TestEmbeddingConnection(VectorEmbeddingInfo vectorEmbeddingInfo)
        {
            return VectorDbHelpers.Get<bool>(UriTemplates.BuildUri("VectorDbTestConnection/{AccessToken}/{EmbeddingProviderType}",
                vectorEmbeddingInfo.EmbeddingAuthentication.AccessToken, vectorEmbeddingInfo.EmbeddingProviderType));
        }

        /// <summary>
        /// The vector database info is loaded with a null parameter dictionary through
        /// VectorDbHelpers.
        /// </summary>
        public async Task<DatabaseInfo> LoadVectorDatabaseInfoAsync()
        {
            return await VectorDbHelpers.GetAsync<DatabaseInfo>(UriTemplates.BuildUri("LoadVectorDbInfo"), null);
        }

        /// <summary>
        /// Vector schema save, create and upgrade each post the database info to their own route
        /// and return the helper's boolean result.
        /// </summary>
        public async Task<bool> SaveVectorDatabaseInfoAsync(DatabaseInfo vectorDbInfo)
        {
            return await VectorDbHelpers.PostAsync<DatabaseInfo>(UriTemplates.BuildUri("SaveVectorDbInfo"), vectorDbInfo);
        }

        public async Task<bool> CreateVectorDbSchemaAsync(DatabaseInfo vectorDbInfo)
        {
            return await VectorDbHelpers.PostAsync<DatabaseInfo>(UriTemplates.BuildUri("CreateVectorDbSchema"), vectorDbInfo);
        }

        public async Task<bool> UpgradeVectorDbSchemaAsync(DatabaseInfo vectorDbInfo)
        {
            return await VectorDbHelpers.PostAsync<DatabaseInfo>(UriTemplates.BuildUri("UpgradeVectorDbSchema"), vectorDbInfo);
        }
        
        /// <summary>
        /// The database info is wrapped in a TemplateEmbeddingRequest, and the int the server
        /// returns is passed back.
        /// </summary>
        public async Task<int> UpdateTemplateEmbeddingsAsync(DatabaseInfo dbInfo)
        {
            var request = new TemplateEmbeddingRequest()
            {
                VectorDbInfo = dbInfo
            };

            return await VectorDbHelpers.PostAsync<int, TemplateEmbeddingRequest>(UriTemplates.BuildUri("UpdateTemplateEmbeddings"), request);
        }

        /// <summary>
        /// On a cloud deployment this returns true without contacting the server; otherwise the
        /// server answers.
        /// </summary>
        public async Task<bool> IsVectorDbConfiguredAsync()
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                return true;
            }

            return await VectorDbHelpers.GetAsync<bool>(UriTemplates.BuildUri("IsVectorDbConfigured"));
        }

        /// <summary>
        /// Unlike the other vector lookups, the four values go as named GET parameters rather than
        /// path segments.
        /// </summary>
        public VectorDbIndex DescribeIndex(VectorDatabaseInfo vectorDbInfo)
        {
            var methodParams = new Dictionary<string, object> {  { "AccessToken", vectorDbInfo.VectorDbAuthentication.AccessToken },
                                                                 { "ProviderType", vectorDbInfo.ProviderType },
                                                                 { "Enviroment", vectorDbInfo.Enviroment },
                                                                 { "IndexName", vectorDbInfo.IndexName }};
            return VectorDbHelpers.Get<VectorDbIndex>(UriTemplates.BuildUri("describeIndex"), methodParams, null);
        }

        /// <summary>
        /// The cloud file connection comes from CloudResourceClientHelpers on the plain api prefix.
        /// </summary>
        public FtpConnectInfo GetCloudStorageConnection()
        {
            return CloudResourceClientHelpers.Get<FtpConnectInfo>(UriTemplates.BuildUri("GetCloudFileConnection"), null, null);
        }

        /// <summary>
        /// Repository building goes through DbHelpers, under api/db.
        /// </summary>
        public void BuildRepo(DatabaseInfo dbInfo)
        {
            DbHelpers.Post(UriTemplates.BuildUri("BuildRepo"), dbInfo);
        }

        /// <summary>
        /// GetClientUsers and GetClientUser use the same apiproduct/{...} route shape, with a role
        /// name or an email in the one segment.
        /// </summary>
        public IEnumerable<User> GetClientUsers(string roleName)
        {
            return AuthorizationHelpers.Get<List<User>>(UriTemplates.BuildUri("apiproduct/{roleName}", roleName));
        }

        public User GetClientUser(string emailAddress)
        {
            return AuthorizationHelpers.Get<User>(UriTemplates.BuildUri("apiproduct/{emailAddress}", emailAddress));
        }

        /// <summary>
        /// Client user updates are a PUT of the whole user to apiproduct, and invitations post the
        /// email model to apiproduct/invite.
        /// </summary>
        public void UpdateClientUser(User user)
        {
            AuthorizationHelpers.Put(UriTemplates.BuildUri("apiproduct"), user);
        }

        public bool InviteUserThroughEmail(EmailModel emailModel)
        {
            return AuthorizationHelpers.Post(UriTemplates.BuildUri("apiproduct/invite"), emailModel);
        }

        /// <summary>
        /// The application id fills the ClientApplication/{Id} route of the DELETE.
        /// </summary>
        public void DeleteAPIProduct(long id)
        {
            AuthorizationHelpers.Delete(UriTemplates.BuildUri("ClientApplication/{Id}", id));
        }

        public List<ClientRolesPermission> GetAllClientRolesPermissions()
        {
            return AuthorizationHelpers.Get<List<ClientRolesPermission>>("getclientRolepermissions", null, null);
        }

        public void DeleteRequestPermission(long Id)
        {
            AuthorizationHelpers.Delete(UriTemplates.BuildUri("requestapiproduct/{Id}", Id));
        }

        #region Multi Tenancy
        /// <summary>
        /// Multitenant configuration is read and written on the same MultiTenantConfig route
        /// through MultitenancyHelper.
        /// </summary>
        public MultitenantConfig GetMultiTenantConfig()
        {
            return MultitenancyHelper.Get<MultitenantConfig>(UriTemplates.BuildUri("MultiTenantConfig"), null, null);
        }

        public void SetMultiTenantConfig(MultitenantConfig multiTenantConfig)
        {
            MultitenancyHelper.Post(UriTemplates.BuildUri("MultiTenantConfig"), multiTenantConfig);

        }

        #region Tenant = Landlord and Organization = Client

        public async Task<bool> CheckIfUserExistsInTenant(string tenantName, string email)
        {
            return await MultitenancyHelper.GetAsync<bool>(UriTemplates.BuildUri("CheckUserExistsInTenant", tenantName, email));
        }
        /// <summary>
        /// Both values are escaped with Uri.EscapeDataString into the query string, so either being
        /// null throws ArgumentNullException before the request is sent.
        /// </summary>
        public async Task<bool> CheckIfUserAuthorizeForTenant(string tenantName, string email)
        {
            string queryString = $"{"CheckUserAuthorizeForTenant"}" +
                $"?tenantName={Uri.EscapeDataString(tenantName)}&email={Uri.EscapeDataString(email)}";

            return await MultitenancyHelper.GetAsync<bool>(queryString);
        }

        /// <summary>
        /// New organizations are posted whole to the Organization route.
        /// </summary>
        public void CreateOrganization(Organization organizationInfo)
        {
            MultitenancyHelper.Post(UriTemplates.BuildUri("Organization"), organizationInfo);
        }

        /// <summary>
        /// nameof gives the route text 'GetOrganization'. The escaped id goes into the query, and
        /// the request goes through Helpers (api), not MultitenancyHelper.
        /// </summary>
        public Organization GetOrganization(Guid id)
        {
            string queryString = $"{nameof(GetOrganization)}" +
                $"?id={Uri.EscapeDataString(id.ToString())}";
            return Helpers.Get<Organization>(queryString, null, null);
        }

        /// <summary>
        /// Token exchange and access-token refresh post the token request through
        /// MultitenancyHelper.
        /// </summary>
        public AzureToken AuthenticateAzureUser(TokenRequest tokenRequest)
        {
            return MultitenancyHelper.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("GetAzureToken"), tokenRequest);
        }

        public AzureToken RefreshAzureAuthTokenWithAccessToken(TokenRequest tokenRequest)
        {
            return MultitenancyHelper.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("RefreshAzureAuthTokenUsingAccessToken"), tokenRequest);
        }

        /// <summary>
        /// The flag and policy name are interpolated into the query string, with the bool printing
        /// as True or False. The request goes through Helpers rather than MultitenancyHelper.
        /// </summary>
        public AzureToken RefreshAzureAuthToken(TokenRequest tokenRequest, bool IsLocalAccount = false, string policyName = "B2C_1_signin_local_account")
        {
            string queryString = $"{"RefreshAzureAuthToken"}?isLocalAccount={IsLocalAccount}&policyName={policyName}";
            return Helpers.Post<AzureToken, TokenRequest>(queryString, tokenRequest);
        }

        /// <summary>
        /// The public-client refresh also goes through Helpers on the plain api prefix.
        /// </summary>
        public AzureToken RefreshPublicClientAzureAuthToken(TokenRequest tokenRequest)
        {
            return Helpers.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("RefreshPublicClientAzureAuthToken"), tokenRequest);
        }

        /// <summary>
        /// Blocking and async tenant listings post the same filter to AllTenants.
        /// </summary>
        public TenantInfoDTO[] LoadTenants(TenantInfoFilter filter)
        {
            return MultitenancyHelper.Post<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        public async Task<TenantInfoDTO[]> LoadTenantsAsync(TenantInfoFilter filter)
        {
            return await MultitenancyHelper.PostAsync<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        /// <summary>
        /// The email address is the POST body, not part of the route.
        /// </summary>
        public User GetUser(string email)
        {
            return MultitenancyHelper.Post<User, string>(UriTemplates.BuildUri("GetUser"), email);
        }

        /// <summary>
        /// The tenant id and the delete-database flag both fill path segments of the DELETE.
        /// </summary>
        public async Task DeleteTenantInfoAsync(string tenantId, bool deleteDatabase)
        {
            await MultitenancyHelper.DeleteAsync(UriTemplates.BuildUri("DeleteTenantInfo/{name}/{deleteDb}", tenantId, deleteDatabase));
        }

        /// <summary>
        /// A null access token or username is replaced by an empty string before escaping, so
        /// unlike the other query builders here null values don't throw.
        /// </summary>
        public async Task<User> AuthenticateUserForPortalAsync(string accessToken, Platform platform, string username = null)
        {
            string queryString = $"{"AuthenticateAzureUser"}" +
                $"?accessToken={Uri.EscapeDataString(accessToken ?? string.Empty)}&platform={platform}&username={Uri.EscapeDataString(username ?? string.Empty)}";

            return await MultitenancyHelper.GetAsync<User>(queryString);
        }

        /// <summary>
        /// The tenant name is escaped into the query string and the user is the body. These calls
        /// go through CloudUserHelpers under api/MultiTenantUserManagement, and a null tenant name
        /// makes Uri.EscapeDataString throw.
        /// </summary>
        public async Task<User> RegisterOnPremUserAsync(User user, string tenantName)
        {
            var data = $"addUser?tenantName={Uri.EscapeDataString(tenantName)}";
            return await CloudUserHelpers.PostAsync<User, User>(data, user);
        }

        public async Task<User> UpdateOnPremUserAsync(User user, string tenantName)
        {
            var data = $"updateUser?tenantName={Uri.EscapeDataString(tenantName)}";
            return await CloudUserHelpers.PutAsync<User, User>(data, user);
        }

        /// <summary>
        /// Deletion is a POST of the user to deleteUser, not an HTTP DELETE.
        /// </summary>
        public async Task DeleteOnPremUserAsync(User user, string tenantName)
        {
            var data = $"deleteUser?tenantName={Uri.EscapeDataString(tenantName)}";
            await CloudUserHelpers.PostAsync<User>(data, user);
        }

        /// <summary>
        /// The interpolated "{"changePassword"}" yields plain 'changePassword'. The tenant name and
        /// user name or email are both escaped into the query.
        /// </summary>
        public async Task ChangeOnPremUserPasswordAsync(ChangePasswordModel model, string tenantName, string usernameOrEmail)
        {
            var queryString = $"{"changePassword"}" +
                $"?tenantName={Uri.EscapeDataString(tenantName)}&usernameOrEmail={Uri.EscapeDataString(usernameOrEmail)}";

            await CloudUserHelpers.PostAsync<ChangePasswordModel>(queryString, model);
        }

        public async Task SendEmailChangeOTPAsync(ChangeEmailTokenRequestModel model, string tenantName)
        {
            var queryString = $"sendEmailChangeOtp?tenantName={Uri.EscapeDataString(tenantName)}";
            await CloudUserHelpers.PostAsync<ChangeEmailTokenRequestModel>(queryString, model);
        }

        /// <summary>
        /// Verification carries no tenant name and posts the model alone.
        /// </summary>
        public async Task VerifyEmailChangeOTPAsync(UserTokenVerificationChangeEmailModel model)
        {
            var queryString = $"verifyEmailChangeOTP";
            await CloudUserHelpers.PostAsync<UserTokenVerificationChangeEmailModel>(queryString, model);
        }

        public async Task ChangeEmailAsync(ChangeEmailModel model, string tenantName)
        {
            var queryString = $"changeEmail?tenantName={Uri.EscapeDataString(tenantName)}";
            await CloudUserHelpers.PostAsync<ChangeEmailModel>(queryString, model);
        }

        public async Task ForgotPasswordAsync(ForgotPasswordModel model, string tenantName)
        {
            var queryString = $"forgotPassword?tenantName={Uri.EscapeDataString(tenantName)}";
            await CloudUserHelpers.PostAsync<ForgotPasswordModel>(queryString, model);
        }

        public async Task VerifyPasswordResetTokenAsync(UserTokenVerificationModel model)
        {
            await CloudUserHelpers.PostAsync<UserTokenVerificationModel>("verifyForgotPasswordToken", model);
        }

        /// <summary>
        /// Returns the helper's task directly; the version request has no parameters.
        /// </summary>
        public Task<ServerVersionResponse> GetServerVersionAsync()
        {
            return MultitenancyHelper.GetAsync<ServerVersionResponse>(UriTemplates.BuildUri("Version"), null);
        }

        /// <summary>
        /// The worker list comes from MultitenancyHelper as a sequence of service entries.
        /// </summary>
        public IEnumerable<ServiceInfo> GetAllWorkers()
        {
            return MultitenancyHelper.Get<IEnumerable<ServiceInfo>>(UriTemplates.BuildUri("GetAllWorkers"), null, null);
        }

        /// <summary>
        /// Like the other tenant-scoped user calls, the escaped tenant name rides in the query and
        /// the model is the body.
        /// </summary>
        public async Task ResetPasswordAsync(ResetPasswordModel model, string tenantName)
        {
            var queryString = $"resetPassword?tenantName={Uri.EscapeDataString(tenantName)}";
            await CloudUserHelpers.PostAsync<ResetPasswordModel>(queryString, model);
        }
        #endregion
        #endregion

        #region LLM Deployment        
        /// <summary>
        /// VM information is read through LLMHelpers on the plain api prefix.
        /// </summary>
        public VMSystemInfo GetVMSystemInfo()
        {
            return LLMHelpers.Get<VMSystemInfo>(UriTemplates.BuildUri("GetVMSystemInfo"), null, null);
        }

        /// <summary>
        /// The dictionary holding the model name and output directory is the POST body, not a query
        /// string, and the id fills the path. The reply is the server's string result.
        /// </summary>
        public string DownloadLLMWeights(long id, string llmName, string outputDirectory)
        {
            var queryString = new Dictionary<string, object>()
            {
                { "llmName",llmName },
                { "outputDirectory",outputDirectory }
            };

            return Helpers.Post<string, Dictionary<string, object>>(UriTemplates.BuildUri("DownloadLLMWeights/{id}", id), queryString);
        }

        /// <summary>
        /// Packs the prompt and the weight properties into one dictionary that is sent as the body.
        /// </summary>
        public string PredictLLM(string prompt, IHasLLMWeights properties)
        {
            return LLMHelpers.Post<string, Dictionary<string, object>>(UriTemplates.BuildUri("PredictLLM"), new Dictionary<string, object>() { { "prompt", prompt }, { "properties", properties } });
        }

        public MonitoringInfoLLM MonitorLLM(long id)
        {
            return LLMHelpers.Get<MonitoringInfoLLM>(UriTemplates.BuildUri("MonitorLLM"), null, null);
        }

        /// <summary>
        /// Posts false as the body and returns the server's boolean reply.
        /// </summary>
        public bool ShutDownRemoteServer()
        {
            return LLMHelpers.Post<bool>(UriTemplates.BuildUri("ShutDownRemoteServer"), false);
        }

        /// <summary>
        /// nameof gives the route text 'StopContainer', and the container info is the body.
        /// </summary>
        public bool StopContainer(ContainerInfo containerInfo)
        {
            return LLMHelpers.Post<bool, ContainerInfo>(nameof(StopContainer), containerInfo);
        }

        /// <summary>
        /// The port fills the TrainingRequests/{port} path segment.
        /// </summary>
        public string GetTrainingRequests(int port)
        {
            return LLMHelpers.Get<string>(UriTemplates.BuildUri("TrainingRequests/{port}", port), null, null);
        }

        /// <summary>
        /// The reply string from the environment setup post is not returned.
        /// </summary>
        public void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo)
        {
            LLMHelpers.Post<string, VMConnectInfo>(UriTemplates.BuildUri("SetUpTrainingEnvironment"), vMConnectInfo);
        }

        /// <summary>
        /// The namespace travels as the NamespaceKey GET parameter.
        /// </summary>
        public IEnumerable<string> LoadDeploymentVersions(string namespaceName)
        {
            var methodParams = new Dictionary<string, object>() { { "NamespaceKey", namespaceName } };

            var uri = UriTemplates.BuildUri("LoadDeploymentVersions");
            return Helpers.Get<IEnumerable<string>>(uri, methodParams, null);
        }

        /// <summary>
        /// The whole array of versions is posted in one request.
        /// </summary>
        public void SaveDeploymentVersion(DeploymentVersion[] deploymentVersion)
        {
            Helpers.Post(UriTemplates.BuildUri("SaveDeploymentVersion"), deploymentVersion);
        }

        public IEnumerable<DeploymentVersion> LoadAllCatalogVersions()
        {
            return Helpers.Get<IEnumerable<DeploymentVersion>>(UriTemplates.BuildUri("LoadAllCatalogVersions"), null, null);
        }

        /// <summary>
        /// Returns the long the server assigns to the training request.
        /// </summary>
        public long TrainLLM(TrainingRequest trainingInfo)
        {
            return LLMHelpers.Post<long, TrainingRequest>(UriTemplates.BuildUri("Train"), trainingInfo);
        }

        public bool CanMakeLlmCalls()
        {
            return Helpers.Get<bool>(UriTemplates.BuildUri("CanMakeLlmCall"), null, null);
        }
        #endregion

        #region Transformation Shell
        /// <summary>
        /// Blocking Python verification and run post the same settings to the routes the async
        /// forms use, without a cancellation source.
        /// </summary>
        public string VerifyPythonCode(PythonRunSettings settings)
        {
            return Helpers.Post<string, PythonRunSettings>(UriTemplates.BuildUri("VerifyPythonCode"), settings);
        }

        public object RunPythonCode(PythonRunSettings settings)
        {
            return Helpers.Post<object, PythonRunSettings>(UriTemplates.BuildUri("RunPythonCode"), settings);
        }
        #endregion

        /// <summary>
        /// Retrieves the Prompt Agent from LLM Server for the given catalog path.
        /// </summary>
        /// <param name="catalogPath">Created and used only in the deployed AI Templates to use LLM agents</param>
        public Task<object> GetDeployedAiTemplate(string catalogPath)
        {
            // The POST runs synchronously before Task.FromResult wraps its result, so the caller
            // is blocked for the whole request and receives an already completed task.
            return Task.FromResult(Helpers.Post<object, string>(UriTemplates.BuildUri("GetDeployedAiTemplate"), catalogPath));
        }
    }

}
