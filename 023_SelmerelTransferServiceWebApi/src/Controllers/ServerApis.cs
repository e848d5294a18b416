/*
 * Exposes the transfer server's job, schedule, monitoring, preview, profile, cluster, deployment,
 * licensing and event operations as REST endpoints under the api route. Nearly every action turns
 * query, route or body input into the server's request types, then hands a lambda calling the
 * shared TransferServer, or its Admin component, to the base class's RunAsync or RunAsyncV. The
 * injected user is cast once per controller instance and passed into most server calls or request
 * objects, so the server knows who is calling. Private helpers turn loosely typed query strings
 * into filters. Enum text is parsed with TryParse and left at its default when parsing fails, and
 * sort lists use a comma-and-pipe format. Access is governed by a class-level policy; some actions
 * are opened with AllowAnonymous and others are narrowed with a second policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Transfer.Server;
using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.Scheduler;
using Selmerel.Transfer;
using Selmerel.TransferServiceWebApi.Startup;
using Selmerel.Sdk;
using IUserInfo = Selmerel.Core.IUserInfo;
using UserInfo = Selmerel.Core.UserInfo;
using ProfileManagement = Selmerel.Admin.ProfileManagement.ProfileManagement;
using Selmerel.EncodingManagement;
using Selmerel.JobManager.ApiStartup;
using Selmerel.Transfer.Server.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    /// <summary>
    /// Every action needs the SelmerelUserRequirement policy unless it carries AllowAnonymous.
    /// ASP.NET Core requires all stacked Authorize policies to pass, so actions that add
    /// VdmRequirement need both policies.
    /// </summary>
    [Route ("api")]
    [ApiController]
    [Authorize (Policy = "SelmerelUserRequirement")]
    public class ServerApis : ApiControllerBase {
        /// <summary>
        /// Read from the static Bootstrap.TransferServer when each controller instance is built.
        /// ASP.NET Core creates a controller per request, so all requests act on that one shared
        /// server object.
        /// </summary>
        private readonly TransferServer Server = Bootstrap.TransferServer;

        /// <summary>
        /// Re-read from Server on every access rather than cached, so it follows whatever Admin
        /// component the shared server exposes at call time.
        /// </summary>
        private IServerComponentConfigUiSupport Admin => Server.Admin;

        /// <summary>
        /// Holds the per-request caller. It is attached to server calls and request objects so the
        /// server can attribute and filter work by user.
        /// </summary>
        readonly UserInfo user;

        #region Constructor(s)

        /// <summary>
        /// The explicit cast throws InvalidCastException if the container supplies an IUserInfo
        /// that is not a UserInfo, so construction depends on that registration.
        /// </summary>
        public ServerApis (IUserInfo _user) {
            user = ( UserInfo )_user;
        }

        #endregion

        #region Diagnostics/Testability REST Service APIs

        /// <summary>
        /// Anonymous probe returning two localized strings, usable to check that routing works
        /// without credentials.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public IEnumerable<string> Get ()
        {
            return new string[] { Localization.Localizable.Strings.value1, Localization.Localizable.Strings.value2 };
        }

        #endregion

        #region Job Monitoring REST Service APIs

        /// <summary>
        /// Query parameters are collected by BuildMonitoringRequest. Note that the argument order
        /// it expects (searchText before severity and orderBy) differs from the order of this
        /// method's own parameters.
        /// </summary>
        [HttpGet ("Job/{jobId}")]
        public async Task<ActionResult<JobMonitoringInfoBase>> GetJobMonitoringInfo (long jobId,
            long traceSessionId, bool returnActionLevelInfo,
            long minTraceId, long maxTraceId, int maxItems, string orientation, string orderBy, string severity, string searchText)
        {
            // The request is built before RunAsync so parsing and clamping happen on the request
            // thread; only the server call runs inside the wrapper.
            MonitoringRequestInfo requestInfo =
                BuildMonitoringRequest (jobId, traceSessionId, returnActionLevelInfo, minTraceId, maxTraceId, maxItems, orientation, searchText, severity, orderBy);

            return await RunAsync (() => Server.GetJobMonitoringInfo (requestInfo));
        }

        /// <summary>
        /// Excluded from API discovery; it is a private helper that assembles the monitoring
        /// request from raw query values.
        /// </summary>
        [ApiExplorerSettings (IgnoreApi = true)]
        private MonitoringRequestInfo BuildMonitoringRequest (long processId, long traceSessionId,
            bool returnActionLevelInfo,  long minTraceId, long maxTraceId, int maxTraceCount, string orientation, 
            string searchText, string severity, string orderByList)
        {
            var requestInfo = new MonitoringRequestInfo ();

            var filter = new TraceItemFilter
            {
                MaxItems = Math.Min (maxTraceCount, 500),
                MinTraceId = minTraceId,
                MaxTraceId = maxTraceId,
                TraceSessionId = traceSessionId
            };

            // Case-sensitive parse. Null, unknown or empty text leaves the filter's default
            // orientation. Enum.TryParse also accepts numeric strings.
            if(Enum.TryParse(orientation, out FilterOrientation parsedOrientation))
            {
                filter.Orientation = parsedOrientation;
            }

            // Sort fields use the comma-and-pipe text format handled by DeserializeOrderByList; an
            // empty or missing value yields an empty list, not null.
            filter.OrderByList = DeserializeOrderByList(orderByList);

            // Same rule as orientation: a failed case-sensitive parse keeps the filter's default
            // severity.
            if (Enum.TryParse (severity, out TraceSeverity parsedSeverity))
            {
                filter.Severity = parsedSeverity;
            }

            filter.SearchText = searchText;
            requestInfo.ProcessId = processId;
            filter.SearchText = searchText;
            requestInfo.ReturnActionLevelInfo = returnActionLevelInfo;
            requestInfo.TraceFilter = filter;
            // The caller is stamped onto the request here, so clients cannot choose the identity
            // through query parameters.
            requestInfo.UserInfo = user;

            return requestInfo;
        }

        [HttpGet ("Job/{jobId}/Visual")]
        public async Task<ActionResult<VisualMonitorDocumentInfo>> GetJobMonitoringVisualInfo (long jobId)
        {
            return await RunAsync (() => Server.GetJobVisualMonitoringInfo (jobId));
        }

        /// <summary>
        /// Responds with 404 when the server reports Unknown, for example for an id it does not
        /// know.
        /// </summary>
        [HttpGet ("Job/{jobId}/Status")]
        public async Task<ActionResult<JobStatus>> GetJobStatus (long jobId)
        {
            // Calls the server directly through Task.Run instead of RunAsync, so errors from
            // GetJobStatus are not handled by the base-class wrapper.
            var status = await Task.Run (() => Server.GetJobStatus (jobId));
            // The cast gives both branches of the conditional the common type
            // ActionResult<JobStatus>. A known status converts implicitly to a 200 result.
            return status == JobStatus.Unknown ? ( ActionResult<JobStatus> )NotFound () : status;
        }

        [HttpGet ("Job/{jobId}/Error")]
        public async Task<ActionResult<ErrorInfo>> GetJobErrorInfo (long jobId)
        {
            // A null ErrorInfo from the server becomes 404, so a job with no recorded error looks
            // the same as a missing one.
            var error = await Task.Run (() => Server.GetJobErrorInfo (jobId));
            return error == null ? ( ActionResult<ErrorInfo> )NotFound () : error;
        }

        #endregion

        #region JobList Related APIs

        /// <summary>
        /// Query-string form of the job list. Scalar values are copied onto a JobListFilter and
        /// then follow the same path as the POST variant.
        /// </summary>
        [HttpGet("Jobs")]
        public async Task<ActionResult<JobInfo[]>> GetJobs(
            int page,
            long startJobId,
            long endJobId,
            string jobLevel,
            string jobStatus,
            string jobType,
            int count,
            string orderByColumn,
            SortOrder sortOrder,
            DateRangeType jobStartDateRange,
            string serverName,
            int StartAt,
            string ownerType)
        {
            // The literal "All" (exact, case-sensitive match) is turned into null so the filter
            // does not restrict by server name.
            if (serverName == "All") { serverName = null; }
            // BuildJobFilter sets only the id range and the parsed enum filters; paging, sorting
            // and server fields are added on the following lines.
            var filter = BuildJobFilter(startJobId, endJobId, jobLevel, jobStatus, jobType);
            filter.Page = page;
            filter.Count = count;
            filter.OrderByColumn = orderByColumn;
            filter.SortOrder = sortOrder;
            filter.JobStartDateRange = jobStartDateRange;
            filter.ServerName = serverName;
            filter.StartAt = StartAt;

            return await GetJobs(filter);
        }

        /// <summary>
        /// Body form of the job list. It applies the same "All"-to-null rule as the query form
        /// before sharing the GetJobs helper.
        /// </summary>
        [HttpPost("Jobs")]
        public async Task<ActionResult<JobInfo[]>> GetJobsService([FromBody] JobListFilter filter)
        {
            if (filter.ServerName == "All") { filter.ServerName = null; }
            return await GetJobs(filter);
        }

        /// <summary>
        /// Returns short job records. Only the filter's JobIds reach the server through
        /// GetJobShorts.
        /// </summary>
        [HttpPost ("JobShorts")]
        public async Task<ActionResult<JobInfoShort[]>> GetJobsShortsService ([FromBody] JobListFilter filter)
        {
            if (filter.ServerName == "All") { filter.ServerName = null; }
            return await GetJobShorts(filter);
        }


        /// <summary>
        /// The job comes from the request body and runs under the current user; the response
        /// carries the id returned by the server.
        /// </summary>
        [HttpPost ("Job")]
        public async Task<ActionResult<long>> StartJob ([FromBody] Job job)
        {
            return await RunAsync (() => Server.StartJob (job, user));
        }

        [HttpPost("TestCaseJob")]
        public async Task<ActionResult<long>> StartTestCaseJob([FromBody] Job job)
        {
            return await RunAsync(() => Server.StartTestCaseJob(job, user));
        }

        [HttpPost ("RegressionInfo")]
        public async Task<ActionResult<IEnumerable<RegressionInfo>>> GetRegressionInfo([FromBody] RegressionInfoQueryFilter filter)
        {
            return await RunAsync (() => Server.GetRegressionInfo(filter, user));
        }
        
        /// <summary>
        /// Stop and Terminate send different server calls (StopProcess and TerminateProcess) for
        /// the same job id.
        /// </summary>
        [HttpPut ("Job/{jobId}/Stop")]
        public async Task<ActionResult> StopJob (long jobId)
        {
            return await RunAsyncV (() => Server.StopProcess (jobId, user));
        }

        [HttpPut ("Job/{jobId}/Terminate")]
        public async Task<ActionResult> TerminateJob (long jobId)
        {
            return await RunAsyncV (() => Server.TerminateProcess (jobId, user));
        }

        /// <summary>
        /// parentId defaults to 0 when the query omits it. Resume and Rerun both pass it to the
        /// server with the user.
        /// </summary>
        [HttpPut ("Job/{jobId}/Resume")]
        public async Task<ActionResult<long>> ResumeJob (long jobId, long parentId = 0)
        {
            return await RunAsync (() => Server.ResumeJob (jobId, parentId, user));
        }

        [HttpPut ("Job/{jobId}/Rerun")]
        public async Task<ActionResult<long>> RerunJob (long jobId, long parentId = 0)
        {
            return await RunAsync (() => Server.RerunJob (jobId, parentId, user));
        }

        /// <summary>
        /// A PUT on Jobs deletes the job records matching the body filter. Unlike the list
        /// endpoints, no "All" server-name rewrite is applied.
        /// </summary>
        [HttpPut ("Jobs")]
        public async Task<ActionResult> DeleteJobInfos ([FromBody] JobListFilter filter)
        {
            return await RunAsyncV (() => Server.DeleteJobInfos (filter, user));
        }

        #endregion

        #region Realtime Schedule APIs

        [HttpPost ("Schedule")]
        public async Task<ActionResult<ScheduledJobTransfer>> SaveScheduledJob ([FromBody] ScheduledJobTransfer ScheduledJob)
        {
            ScheduledJob.IsFile = ScheduledJob.IsFile;
            return await RunAsync (() => Server.SaveScheduledJob (ScheduledJob, user));
        }

        /// <summary>
        /// Route wrapper; loading the stored schedule and starting it are done in
        /// StartScheduledJobInternal.
        /// </summary>
        [HttpPut ("Schedule/{scheduledJobId}/StartJob")]
        public async Task<ActionResult<long>> StartScheduledJob (long scheduledJobId)
        {
            return await StartScheduledJobInternal (scheduledJobId);
        }

        [HttpDelete ("Schedule/{scheduleId}")]
        public async Task<ActionResult> DeleteScheduledJob (long scheduleId)
        {
            return await RunAsyncV (() => Server.DeleteScheduledJob (scheduleId, user));
        }

        [HttpGet ("Schedule/{scheduleId}")]
        public async Task<ActionResult<ScheduledJobTransfer>> GetScheduledJob (long scheduleId)
        {
            return await RunAsync (() => Server.GetScheduledJob (scheduleId, user));
        }

        [HttpGet ("Schedules")]
        public async Task<ActionResult<ScheduledJobTransfer[]>> GetScheduledJobs ()
        {
            return await RunAsync (() => Server.GetScheduledJobs (user));
        }

        #endregion

        #region Server Info APIs

        /// <summary>
        /// Anonymous summary endpoint. The detailed form below requires the policy and takes an
        /// optional diagnostics file path.
        /// </summary>
        [HttpGet ("ServerInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo ()
        {
            return await RunAsync (() => Server.GetServerInfo ());
        }

        [HttpGet ("ServerInfo/Detailed")]
        public async Task<ActionResult<ServerInfo>> GetServerInfoDetailed (string diagnosticsFilePath)
        {
            return await RunAsync (() => Server.GetServerInfoDetailed (user, diagnosticsFilePath));
        }

        /// <summary>
        /// Anonymous, yet still passes user; the injected instance is whatever the container
        /// supplies for an unauthenticated request.
        /// </summary>
        [HttpGet ("ServerInfo/Health")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerHealthInfo[]>> GetServerHealthInfos ()
        {
            return await RunAsync (() => Server.GetServerHealthInfos (user));
        }

        #endregion

        #region Profile Support APIs

        /// <summary>
        /// Profile actions go to the Admin component rather than the transfer server. Saves and
        /// deletes carry the user; loads do not.
        /// </summary>
        [HttpGet ("ServerProfile/{name}")]
        public async Task<ActionResult<ServerProfile>> LoadServerProfile (string name)
        {
            return await RunAsync (() => Admin.LoadServerProfile (name));
        }

        [HttpPost ("ServerProfile")]
        public async Task<ActionResult> SaveServerProfile ([FromBody] ServerProfile profile)
        {
            return await RunAsyncV (() => Admin.SaveServerProfile (profile, user));
        }

        [HttpDelete ("ServerProfile/{name}")]
        public async Task<ActionResult> DeleteServerProfile (string name)
        {
            return await RunAsyncV (() => Admin.DeleteServerProfile (name, user));
        }

        [HttpGet ("ServerProfiles")]
        public async Task<ActionResult<ServerProfile[]>> GetServerProfiles ()
        {
            return await RunAsync (() => Admin.GetServerProfiles ());
        }

        #endregion

        #region Cluster Management APIs

        /// <summary>
        /// Cluster settings can be read anonymously but need the policy to save.
        /// </summary>
        [HttpGet ("Cluster")]
        [AllowAnonymous]
        public async Task<ActionResult<ClusterSettings>> LoadClusterSettings ()
        {
            return await RunAsync (() => Admin.LoadClusterSettings ());
        }

        [HttpPost ("Cluster")]
        public async Task<ActionResult> SaveClusterSettings ([FromBody] ClusterSettings properties)
        {
            return await RunAsyncV (() => Admin.SaveClusterSettings (properties, user));
        }

        #endregion

        #region Server Process APIs

        /// <summary>
        /// Maps a route segment to a ServerRequestType by name, ignoring case. For example,
        /// "serverrestart" parses to ServerRestart, the value the Restart endpoint sends.
        /// </summary>
        [HttpPut ("Server/Operation/{operation}")]
        public async Task<ActionResult> ServerOperation (string operation)
        {
            if (Enum.TryParse (operation, true, out ServerRequestType requestType)) {
                return await RunAsyncV (() => Server.ServerOperation (requestType, user));
            }

            // Unparseable operation names return 400 without reaching the server. Numeric text
            // that TryParse accepts is still forwarded.
            return BadRequest ();
        }

        [HttpPut ("Server/Restart")]
        public async Task<ActionResult> ServerRestart ()
        {
            return await RunAsyncV (() => Server.ServerOperation (ServerRequestType.ServerRestart, user));
        }

        #endregion

        #region Server Connect Settings Management

        /// <summary>
        /// This Authorize repeats the class-level policy and adds no further requirement.
        /// </summary>
        [HttpPost ("Server/Config")]
        [Authorize (Policy = "SelmerelUserRequirement")]
        public async Task<ActionResult> SaveServerConnectProperties ([FromBody] ServerConnectProperties properties)
        {
            // Settings are written to the file at Server.AdminFilePath; no user is passed, unlike
            // the other Admin saves.
            return await RunAsyncV (() => Admin.SaveServerConnectProperties (Server.AdminFilePath, properties));
        }

        [HttpGet ("Server/Config")]
        [AllowAnonymous] // Can work without authentication, TO AVOID EXCEPTION ON API-SERVER HOME PAGE
        public async Task<ActionResult<ServerConnectProperties>> LoadServerConnectProperties ()
        {
            // Reads the same AdminFilePath that SaveServerConnectProperties writes, so a save is
            // visible to later anonymous loads.
            return await RunAsync (() => Admin.LoadServerConnectProperties (Server.AdminFilePath));
        }

        #endregion

        #region Event Log APIs

        /// <summary>
        /// Query values are copied into ServerEventFilter as given. Unlike job monitoring, MaxItems
        /// is not capped here.
        /// </summary>
        [HttpGet ("Events")]
        public async Task<ActionResult<ServerEvent[]>> GetServerEvents (int MaxItems, long FromId, long FromIdDescending,
            ServerEventSeverity Severity, DateRangeType DataRange, int StartAt, string OrderByList, string SearchText, DateTime? FromDate, DateTime? ToDate)
        {
            // FromDate and ToDate are nullable, so an omitted bound stays null instead of becoming
            // DateTime.MinValue.
            var filter = new ServerEventFilter
            {
                MaxItems = MaxItems,
                FromId = FromId,
                FromIdDescending = FromIdDescending,
                Severity = Severity,
                DataRange = DataRange,
                StartAt = StartAt,
                SearchText = SearchText,
                FromDate = FromDate,
                ToDate = ToDate,
                OrderByList = DeserializeOrderByList(OrderByList)
            };

            return await RunAsync (() => Server.GetServerEvents (filter));
        }

        #endregion

        #region Private APIs

        /// <summary>
        /// Parses sort text of the form "field|order,field|order" into OrderBy entries, keeping
        /// input order. Used by the monitoring and event endpoints.
        /// </summary>
        [ApiExplorerSettings (IgnoreApi = true)]
        private List<OrderBy> DeserializeOrderByList(string orderByList)
        {
            var list = new List<OrderBy>();

            // Null, empty or whitespace input gives an empty list, so callers always receive a
            // non-null list.
            if (string.IsNullOrWhiteSpace(orderByList))
            {
                return list;
            }

            // Drops blank segments. For example, "Name|X,,Id" yields two items, "Name|X" and "Id".
            // Segments are not trimmed, so "Name, Id" keeps the leading space in " Id".
            var items = orderByList.Split(',').Where(item => !string.IsNullOrWhiteSpace(item)).ToArray();
            
            foreach (var item in items)
            {
                // For "Name|X", array[0] is the field and array[1] the order. Any text after a
                // second pipe is ignored.
                var array = item.Split('|');
                // Segments with an empty field such as "|X" are skipped entirely.
                if (!string.IsNullOrWhiteSpace(array[0]))
                {
                    var orderBy = new OrderBy{ FieldName = array[0] };
                    // Case-sensitive parse. A missing or unrecognized order leaves OrderBy's
                    // default SortOrder while still adding the field, as with "Id" in the example
                    // above.
                    if (array.Length > 1 && Enum.TryParse(array[1], out SortOrder sortOrder))
                    {
                        orderBy.SortOrder = sortOrder;
                    }
                    
                    list.Add(orderBy);
                }
            }

            return list;
        }

        #endregion

        #region Job Priority APIs

        /// <summary>
        /// newPriority is bound from the route segment, and the server's int result is returned as
        /// the body.
        /// </summary>
        [HttpPut ("Job/{jobId}/Priority/{newPriority}")]
        public async Task<ActionResult<int>> ChangeJobPriority (long jobId, JobPriority newPriority)
        {
            return await RunAsync (() => Server.ChangeJobPriority (jobId, newPriority));
        }

        #endregion

        #region Deployment APIs

        [HttpGet ("Deployments")]
        public async Task<ActionResult<Deployment[]>> LoadDeployments ()
        {
            return await RunAsync (() => Admin.LoadDeployments ());
        }

        [HttpGet ("Deployment/{name}")]
        public async Task<ActionResult<Deployment>> LoadDeployment (string name)
        {
            return await RunAsync (() => Admin.LoadDeployment (name));
        }

        [HttpPost ("Deployment")]
        public async Task<ActionResult> SaveDeployment ([FromBody] Deployment deployment)
        {
            return await RunAsyncV (() => Admin.SaveDeployment (deployment, user));
        }

        [HttpDelete ("Deployment/{name}")]
        public async Task<ActionResult> DeleteDeployment (string name)
        {
            return await RunAsyncV (() => Admin.DeleteDeployment (name));
        }

        #endregion

        #region Remote Trace APIs

        /// <summary>
        /// Without [FromBody], [ApiController] still reads complex-type parameters such as the
        /// session from the request body.
        /// </summary>
        [HttpPost ("Trace/NewTraceSession")]
        public async Task<ActionResult<long>> CreateNewTraceSession (TraceSession traceSession)
        {
            return await RunAsync (() => Admin.CreateNewTraceSession (traceSession));
        }

        [HttpPost ("Trace/WriteTrace")]
        public async Task<ActionResult> WriteTrace (TraceItem traceItem)
        {
            return await RunAsyncV (() => Admin.WriteTrace (traceItem));
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Builds the id range and the optional enum filters shared by the query-string job list.
        /// </summary>
        [ApiExplorerSettings (IgnoreApi = true)]
        private static JobListFilter BuildJobFilter(
        long startJobId,
        long endJobId,
        string jobLevel,
        string jobStatus,
        string jobType)
        {
            var filter = new JobListFilter
            {
                StartJobId = startJobId,
                EndJobId = endJobId
            };

            // jobLevel is parsed ignoring case, while jobStatus and jobType below are
            // case-sensitive. For example, "abc" leaves JobLevelType unset, and whitespace-only
            // text fails the parse too.
            if (!string.IsNullOrEmpty(jobLevel) && Enum.TryParse(jobLevel, true, out JobLevelType parsedJobLevel))
            {
                filter.JobLevelType = parsedJobLevel;
            }

            // The status text maps to the JobStatusGroups enum, not to JobStatus.
            if (!string.IsNullOrEmpty(jobStatus) && Enum.TryParse(jobStatus, out JobStatusGroups parsedJobStatus))
            {
                filter.JobStatus = parsedJobStatus;
            }

            if (!string.IsNullOrEmpty(jobType) && Enum.TryParse(jobType, out BatchJobType parsedJobType))
            {
                filter.JobType = parsedJobType;
            }

            return filter;
        }

        /// <summary>
        /// Shared by the GET and POST job-list endpoints, so both reach the server through
        /// GetJobInfos with the user.
        /// </summary>
        [ApiExplorerSettings (IgnoreApi = true)]
        private async Task<ActionResult<JobInfo[]>> GetJobs(JobListFilter filter)
        {
            return await RunAsync(() => Server.GetJobInfos(filter, user));
        }

        [ApiExplorerSettings (IgnoreApi = true)]
        private async Task<ActionResult<JobInfoShort[]>> GetJobShorts (JobListFilter filter)
        {
            // Only filter.JobIds is passed on, copied to an array; paging, sorting and server
            // fields have no effect on short results.
            return await RunAsync (() => Server.GetJobInfosShort (filter.JobIds.ToArray()));
        }

        /// <summary>
        /// Starts a stored schedule as a normal job: load it, wrap it in Job, then use the same
        /// StartJob call as the Job endpoint.
        /// </summary>
        [ApiExplorerSettings (IgnoreApi = true)]
        private async Task<ActionResult<long>> StartScheduledJobInternal (long scheduledJobId)
        {
            try {
                // The persister is created fresh for each call with IsRuntime set before LoadJob
                // runs, so the load happens in runtime mode.
                IScheduledJobPersister<ScheduledJobTransfer> serializer = new ScheduledJobTransferPersister { IsRuntime=true };
                // If loading or Job construction throws, the catch below turns the failure into a
                // 400.
                Job job = new Job (serializer.LoadJob (scheduledJobId));

                return await RunAsync (() => Server.StartJob (job, user));
            } catch (Exception ex) {
                // Because the RunAsync call is also inside the try, any exception that escapes it
                // is reported as 400 with an ErrorInfo body as well.
                return BadRequest (new ErrorInfo (ex));
            }
        }

        #endregion

        #region Preview
        /// <summary>
        /// Preview jobs have their own lifecycle: start, poll monitoring, read data, terminate and
        /// dispose, each keyed by the returned id.
        /// </summary>
        [HttpPut ("Preview/Start")]
        public async Task<ActionResult<long>> StartPreviewJob ([FromBody] Job job)
        {
            return await RunAsync (() => Server.StartPreviewJob (job, user));
        }

        [HttpPut ("Preview/{jobId}/Terminate")]
        public async Task TerminatePreviewJob (long jobId)
        {
            await RunAsync(() => Server.TerminatePreviewProcess(jobId, user));
        }

        /// <summary>
        /// The route's jobId is not bound to a parameter; the process comes from the body's
        /// MonitoringRequestInfo.
        /// </summary>
        [HttpPut ("Preview/{jobId}")]
        public async Task<ActionResult<JobMonitoringInfoBase>> GetPreviewJobMonitoringInfo([FromBody]MonitoringRequestInfo requestInfo)
        {
            // Overwrites any UserInfo the client sent, so the server sees the injected caller
            // instead.
            requestInfo.UserInfo = user;

            return await RunAsync(() => Server.GetPreviewJobMonitoringInfo(requestInfo));
        }

        [HttpDelete ("Preview/{jobId}")]
        public async Task<ActionResult> DisposePreviewJob (long jobId)
        {
            return await RunAsyncV (() => Server.DisposePreviewProcess (jobId));
        }

        /// <summary>
        /// Paging of preview rows comes from startIndex and maxCount as given; metadata is returned
        /// only when requested.
        /// </summary>
        [HttpGet ("Preview/{jobId}")]
        public async Task<ActionResult<PreviewResponse>> GetPreviewData(long jobId, int startIndex,
            int maxCount, bool returnMetaData)
        {
            var request = new PreviewDataRequest
            {
                ProcessId = jobId,
                StartIndex = startIndex,
                MaxCount = maxCount,
                ReturnMetaData = returnMetaData,
                UserInfo = user
            };

            return await RunAsync(() =>Server.GetPreviewData(request));
        }
        #endregion Preview

        #region Virtual Data Model

        /// <summary>
        /// Virtual model endpoints need both the class policy and VdmRequirement.
        /// </summary>
        [Authorize (Policy = "VdmRequirement")]
        [HttpGet ("VirtualModel/{databaseName}")]
        public async Task<ActionResult<VirtualDataModelInfo>> LoadVirtualModelInfo (string databaseName)
        {
            return await RunAsync (() => Admin.LoadVirtualDataModelInfo (databaseName));
        }

        [Authorize (Policy = "VdmRequirement")]
        [HttpGet ("VirtualModels")]
        public async Task<ActionResult<VirtualDataModelInfo[]>> LoadVirtualModelInfos()
        {
            return await RunAsync(() => Admin.LoadVirtualDataModelInfos(user));
        }

        /// <summary>
        /// The databaseName and id route segments are not bound; the model arrives in the body
        /// through [ApiController] inference.
        /// </summary>
        [Authorize (Policy = "VdmRequirement")]
        [HttpPost ("VirtualModel/{databaseName}/{id}")]
        public async Task<ActionResult> SaveVirtualDataModelInfo (VirtualDataModelInfo info)
        {
            return await RunAsyncV (() => Admin.SaveVirtualDataModelInfo(info, user));
        }

        [Authorize (Policy = "VdmRequirement")]
        [HttpDelete ("VirtualModel/{databaseName}")]
        public async Task<ActionResult> DeleteVirtualDataModelInfo (string databaseName)
        {
            return await RunAsyncV (() => Admin.DeleteVirtualDataModelInfo (databaseName, user));
        }

        #endregion
        #region Event

        [HttpPost ("Event")]
        public async Task<ActionResult> LogEvent([FromBody]ServerEvent serverEvent)
        {
            // Raises the event through JaldaLinContext.Host instead of the transfer server used by
            // the other endpoints.
            return await RunAsyncV(() => JaldaLinContext.Host.RaiseServerEvent(serverEvent));
        }

        #endregion

        #region Function Repository

        /// <summary>
        /// The function list and single-function lookup are open to anonymous callers.
        /// </summary>
        [HttpGet ("Functions")]
        [AllowAnonymous] // Can work without authentication
        public async Task<ActionResult<FunctionInfo[]>> GetFunctions()
        {
            return await RunAsync (() => Server.GetFunctionList ());
        }

        [HttpGet ("Function/{signature}")]
        [AllowAnonymous] // Can work without authentication
        public async Task<ActionResult<FunctionInfo>> GetFunction (string signature)
        {
            return await RunAsync (() => Server.GetFunction (signature));
        }

        #endregion

        #region License Related Methods

        /// <summary>
        /// License changes go straight to the server without the user; only reading info and online
        /// registration are anonymous.
        /// </summary>
        [HttpPost ("License/Key")]
        public async Task<ActionResult> SetLicenseKey ([FromBody] LicenseKeyRegistrationModel registration)
        {
            return await RunAsyncV (() => Server.SetLicense (registration));
        }

        [HttpGet ("License/Deactivate")]
        public async Task<ActionResult> DeactivateLicense ()
        {
            return await RunAsyncV (() => Server.DeactivateLicense ());
        }

        [HttpGet ("License/Update")]
        public async Task<ActionResult<LicenseActivationStatus>> UpdateLicense ()
        {
            return await RunAsync (() => Server.UpdateLicense ());
        }

        [HttpPost ("License/Activate")]
        public async Task<ActionResult> ActivateLicense ([FromBody] string key)
        {
            return await RunAsyncV (() => Server.ActivateLicense (key));
        }

        [HttpGet ("License/Info")]
        [AllowAnonymous]
        public async Task<ActionResult<LicenseInfo2>> GetServerLicenseInfo()
        {
            return await RunAsync (() => Server.GetServerLicenseInfo ());
        }

        [HttpPost ("RegisterOnline")]
        [AllowAnonymous]
        public async Task<ActionResult<bool>> ActivateServerWithLogin ([FromBody] LicenseKeyRegistrationModel registrationModel)
        {
            return await RunAsync (() => Server.ActivateServerWithLogin (registrationModel));
        }

        /// <summary>
        /// A new processor is built per request around the shared server. The request is read from
        /// the body through [ApiController] inference, and the endpoint is anonymous.
        /// </summary>
        [HttpPost ("CommandLineProcessor")]
        [AllowAnonymous]
        public async Task<ActionResult<CommandLineClientResponse>> ProcessCommandLineRequest(CommandLineClientRequest request)
        {
            var requestProcessor = new CommandLineRequestProcessor(Server);

            return await RunAsync(() => requestProcessor.ProcessRequest(request));
        }

        [HttpPost ("SendTestEmail")]
        public async Task<ActionResult<bool>> SendTestEmail([FromBody] MailRequest mailRequest)
        {
            return await RunAsyncV(() => Server.SendTestEmail(mailRequest));
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// The path to clear comes from the query string, and the server's bool result is returned.
        /// </summary>
        [HttpGet ("RemoveArchiveCache")]
        public async Task<ActionResult<bool>> RemoveArchiveCache (string path)
        {
            return await RunAsync (() => Server.RemoveArchiveCache (path));
        }

        /// <summary>
        /// Returns the server's long result from purging stale jobs.
        /// </summary>
        [HttpDelete ("PurgeStaleJobs")]
        public async Task<ActionResult<long>> PurgeStaleJobs ()
        {
            return await RunAsync (() => Server.PurgeStaleJobs ());
        }
        #endregion        

        #region Rest API Deployments

        /// <summary>
        /// REST API deployment actions go to Admin; listing, saving and deleting are scoped by the
        /// user, while loading by id is not.
        /// </summary>
        [HttpGet("RestApiDeployment/{id}")]
        public async Task<ActionResult<RestApiDeployment>> LoadRestApiDeployment(long id)
        {
            return await RunAsync (()=>Admin.LoadRestApiDeployment(id));
        }

        [HttpGet("RestApiDeployments")]
        public async Task<ActionResult<RestApiDeployment[]>> LoadRestApiDeployments()
        {
            return await RunAsync (()=>Admin.LoadRestApiDeployments (user));
        }

        /// <summary>
        /// The deployment is read from the body through [ApiController] inference even without
        /// [FromBody].
        /// </summary>
        [HttpPost("RestApiDeployment")]
        public async Task<ActionResult> SaveRestApiDeployment (
            RestApiDeployment apiDeployment)
        {
            return await RunAsyncV (()=>Admin.SaveRestApiDeployment (apiDeployment, user));
        }

        [HttpDelete("RestApiDeployment/{deploymentId}")]
        public async Task<ActionResult> DeleteRestApiDeployment (long deploymentId)
        {
            return await RunAsyncV (()=>Admin.DeleteRestApiDeployment (deploymentId, user));
        }
        #endregion
	}
}
