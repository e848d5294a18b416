/*
 * Wraps the server's REST routes in typed blocking and asynchronous calls. Most members build a
 * relative route with UriTemplates.BuildUri, passing their arguments in the order of the route's
 * placeholders, then hand it with an optional body or query dictionary to one of four
 * RestClientHelpers, which performs the GET, POST, PUT or DELETE. The four helpers are the
 * inherited Helpers, AccountHelpers, AuthorizationHelpers and AdmHelpers. Filters are flattened
 * into query dictionaries by private builders that both twins of a call share, so the blocking and
 * async forms send the same keys. Besides the helpers, the only instance state is a cluster
 * settings cache that is refreshed after each save. Login first logs out locally and on the
 * server, and loads permissions only after the new login returns; deployment first uploads the
 * archive and then posts the record that carries the path returned by the upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Deployment = Selmerel.Core.Deployment;
using Deployment2 = Selmerel.Core.Deployment2;

namespace Selmerel.Sdk
{
	/// <summary>
	/// Client for the server's REST interface. The base class addresses routes under "api"; the
	/// three helper sets below address "api/account", "api/auth" and "api/adm". Each blocking
	/// member has an asynchronous twin that builds the same route and the same query parameters, so
	/// a change to one should be made to both. Members not declared here are those of
	/// TransferRestServerClient.
	/// </summary>
	public class TransferClient : TransferRestServerClient, ITransferServerProxy, ITransferServerProxyAsync, ISchedulerServerAsync<ScheduledJobTransfer>
	{
		/// <summary>
		/// Set once in the constructor and never reassigned. Account routes (register, login,
		/// logout, password reset) go through AccountHelpers, user, role and resource routes
		/// through AuthorizationHelpers, and entity cache routes through AdmHelpers; everything
		/// else uses the inherited Helpers.
		/// </summary>
		private readonly RestClientHelpers AccountHelpers;
		private readonly RestClientHelpers AuthorizationHelpers;
		private readonly RestClientHelpers AdmHelpers;
		/// <summary>
		/// Backing field for the ClusterSettings property. Only SaveClusterSettings and
		/// SaveClusterSettingsAsync write it, from a fresh load after their post, so it is null on
		/// a new instance until one of them succeeds; LoadClusterSettings returns its result
		/// without touching it.
		/// </summary>
		private ClusterSettings _clusterSettings;

        public TransferClient(string serverUri, int timeout = 100, bool compressed = false) 
           : base(serverUri, timeout, compressed)
        {
			// Each helper gets the same serverUri, timeout and inherited Client and differs only
			// in its route prefix, so the same relative route resolves under a different prefix
			// depending on which helper sends it; for example, "Login" sent through AccountHelpers
			// lands under api/account.
			AccountHelpers = new RestClientHelpers(serverUri, "api/account", timeout, Client);
			AuthorizationHelpers = new RestClientHelpers(serverUri, "api/auth", timeout, Client);
			AdmHelpers = new RestClientHelpers(serverUri, "api/adm", timeout, Client);
        }

		#region IJobMonitoringProxy Members

		/// <summary>
		/// The job id fills the route, and the request options and trace filter go as query
		/// parameters on a GET. GetJobMonitoringInfoAsync uses the same builder and route.
		/// </summary>
		public JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
		{
			var filter = requestInfo.TraceFilter;
			var serializableDictionary = BuildJobMonitoringInfoFilter(requestInfo, filter);
			var request = UriTemplates.BuildUri("Job/{jobId}", requestInfo.ProcessId);
			var info = Helpers.Get<JobMonitoringInfoBase>(request, serializableDictionary);

			return info;
		}

		/// <summary>
		/// filter is dereferenced for every trace entry, so a request whose TraceFilter is null
		/// throws NullReferenceException here, before any request is sent. The first five keys are
		/// literal strings and the rest come from nameof, which yields only the member name
		/// (nameof(filter.MaxItems) is "MaxItems"). Renaming one of those properties therefore
		/// renames its query parameter, while the literal keys stay fixed.
		/// </summary>
		private Dictionary<string, object> BuildJobMonitoringInfoFilter(MonitoringRequestInfo requestInfo, TraceItemFilter filter)
		{
			return
				new Dictionary<string, object>
				{
					            { "ReturnActionLevelInfo", requestInfo.ReturnActionLevelInfo },
					            { "TraceSessionId", filter.TraceSessionId },
					            { "MinTraceId", filter.MinTraceId },
					            { "MaxTraceId", filter.MaxTraceId },
					            { "Orientation", filter.Orientation },
					            { nameof(filter.MaxItems), filter.MaxItems },
					            { nameof(filter.OrderByList), SerializeOrderbyList(filter.OrderByList) },
					            { nameof(filter.Severity), filter.Severity },
					            { nameof(filter.SearchText), filter.SearchText },
				};
		}

		/// <summary>
		/// Error, status and visual info for a job share the Job/{jobId} prefix and differ only in
		/// the last segment; none of them sends query parameters.
		/// </summary>
		public ErrorInfo GetJobErrorInfo(long jobId)
		{
			var result = Helpers.Get<ErrorInfo>(UriTemplates.BuildUri("Job/{jobId}/Error", jobId));
			return result;
		}

		public VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId)
		{
			var info = Helpers.Get<VisualMonitorDocumentInfo>(UriTemplates.BuildUri("Job/{jobId}/Visual", jobId));

			return info;
		}

		public JobStatus GetJobStatus(long processId)
		{
			var info = Helpers.Get<JobStatus>(UriTemplates.BuildUri("Job/{jobId}/Status", processId));

			return info;
		}
		#endregion

        #region ISelmerelServerProxy Members

		/// <summary>
		/// The filter is sent only as query parameters on a GET. GetEventsAsync builds the
		/// identical dictionary.
		/// </summary>
		public ServerEvent[] GetEvents(ServerEventFilter filter)
		{
			var queryParams = BuildEventFilter(filter);
			var uri = UriTemplates.BuildUri("Events");

			return Helpers.Get<ServerEvent[]>(uri, queryParams);
		}

		/// <summary>
		/// Every key is the ServerEventFilter property name taken through nameof, so renaming a
		/// property also renames the query parameter the server sees. A null filter throws
		/// NullReferenceException on the first entry. Values are stored as objects; how dates,
		/// enums and nulls become query text is left to the helper.
		/// </summary>
		private Dictionary<string, object> BuildEventFilter(ServerEventFilter filter)
		{
			return new Dictionary<string, object>
			{
				{ nameof(ServerEventFilter.MaxItems), filter.MaxItems },
				{ nameof(ServerEventFilter.FromId), filter.FromId },
				{ nameof(ServerEventFilter.FromIdDescending), filter.FromIdDescending },
				{ nameof(ServerEventFilter.Severity), filter.Severity },
				{ nameof(ServerEventFilter.DataRange), filter.DataRange },
				{ nameof(ServerEventFilter.FromDate), filter.FromDate },
				{ nameof(ServerEventFilter.ToDate), filter.ToDate },
				{ nameof(ServerEventFilter.StartAt), filter.StartAt },
				{ nameof(ServerEventFilter.OrderByList), SerializeOrderbyList(filter.OrderByList) },
				{ nameof(ServerEventFilter.SearchText), filter.SearchText },
			};
		}

		/// <summary>
		/// A new dictionary is returned on every call, so a caller may add keys to it, as
		/// GetMeasureDataAsnyc does with ReportName, without affecting other calls. Keys are the
		/// RtEventInfoFilter property names through nameof.
		/// </summary>
		private Dictionary<string, object> BuildRtEventFilter(RtEventInfoFilter filter)
		{
			return new Dictionary<string, object>
			{
				{ nameof(RtEventInfoFilter.Subscriber), filter.Subscriber },
				{ nameof(RtEventInfoFilter.MaxCount), filter.MaxCount },
				{ nameof(RtEventInfoFilter.SortOrder), filter.SortOrder },
				{ nameof(RtEventInfoFilter.From), filter.From },
				{ nameof(RtEventInfoFilter.To), filter.To },
				{ nameof(RtEventInfoFilter.RangeType), filter.RangeType },
			};
		}

		public CommandLineClientResponse ProcessCommandLineRequest(CommandLineClientRequest request)
		{
			var result = Helpers.Post<CommandLineClientResponse, CommandLineClientRequest>(UriTemplates.BuildUri("CommandLineProcessor"), request);
			return result;
		}

		/// <summary>
		/// Each entry becomes "FieldName|SortOrder" and the entries are joined with commas; for
		/// example, fields Name and Id with sort orders Ascending and Descending give
		/// "Name|Ascending,Id|Descending" when SortOrder prints as its enum name. A null list gives
		/// null, so the query entry still exists but has no value.
		/// </summary>
		private string SerializeOrderbyList(List<OrderBy> orderBys)
		{
			if (orderBys == null)
			{
				return null;
			}
			return orderBys.Select(item => $"{item.FieldName}|{item.SortOrder}").ToDelimitedString(",");
		}

		#endregion

		#region ISelmerelDynamicServerProxy Members

		public ServerHealthInfo[] GetServerHealthInfos()
		{
			var uri = UriTemplates.BuildUri("ServerInfo/Health");

			return Helpers.Get<ServerHealthInfo[]>(uri);
		}

		/// <summary>
		/// requestType fills the {operation} placeholder, so the route alone selects the operation
		/// and the PUT carries no body; the long the helper returns is not passed on.
		/// </summary>
		public void ServerOperation(ServerRequestType requestType)
		{
			var uri = UriTemplates.BuildUri("Server/Operation/{operation}", requestType);

			Helpers.Put<long>(uri);
		}

		public void ServerRestart()
		{
			var uri = UriTemplates.BuildUri("Server/Restart");

			Helpers.Put<long>(uri);
		}

		#endregion

		#region ISelmerelServerProxyAdmin Members

		/// <summary>
		/// The profile name is a route segment, so loading and deleting address the same path,
		/// ServerProfile/{name}. Saving posts the whole profile to "ServerProfile" without a name
		/// segment.
		/// </summary>
		public ServerProfile LoadServerProfile(string name)
		{
			var uri = UriTemplates.BuildUri("ServerProfile/{name}", name);

			return Helpers.Get<ServerProfile>(uri);
		}

		public void SaveServerProfile(ServerProfile profile)
		{
			Helpers.Post(UriTemplates.BuildUri("ServerProfile"), profile);
		}

		public void DeleteServerProfile(string name)
		{
			Helpers.Delete(UriTemplates.BuildUri("ServerProfile/{name}", name), null);
		}

		public ServerProfile[] GetServerProfiles()
		{
			var uri = UriTemplates.BuildUri("ServerProfiles");

			return Helpers.Get<ServerProfile[]>(uri);
		}

		public ClusterSettings LoadClusterSettings()
		{
			var uri = UriTemplates.BuildUri("Cluster");

			return Helpers.Get<ClusterSettings>(uri);
		}
		
		/// <summary>
		/// Posts the settings, then reads them back with a second GET instead of caching the
		/// argument, so the cache holds what the server returns after the save. If the post throws,
		/// the reload never runs and the cache keeps its old value; if the reload throws, the post
		/// has already been made but the cache still holds the old value.
		/// </summary>
		public void SaveClusterSettings(ClusterSettings properties)
		{
			var uri = UriTemplates.BuildUri("Cluster");

			Helpers.Post(uri, properties);

			_clusterSettings = LoadClusterSettings();
		}

		public void SaveServerConnectProperties(ServerConnectProperties properties)
		{
			var uri = UriTemplates.BuildUri("Server/Config");

			Helpers.Post(uri, properties);
		}

		public ServerConnectProperties LoadServerConnectProperties()
		{
			var uri = UriTemplates.BuildUri("Server/Config");
			return Helpers.Get<ServerConnectProperties>(uri);
		}

		/// <summary>
		/// Both the job id and the requested priority are written into the route, in that order;
		/// the int from the PUT is returned to the caller.
		/// </summary>
		public int ChangeJobPriority(long jobId, JobPriority newPriority)
		{
			var uri = UriTemplates.BuildUri("Job/{jobId}/Priority/{newPriority}", jobId, newPriority);

			return Helpers.Put<int, JobPriority>(uri, JobPriority.Low);
		}

		public IServerComponentPortalManager  PortalManager
		{
			get
			{
				throw ConvertNotImplementedException(new NotImplementedException());
			}
		}

		/// <summary>
		/// Explicit implementation that forwards to the inherited IsLinuxServer, so callers using
		/// ITransferServerProxy see the same value as callers of the class.
		/// </summary>
		bool ITransferServerProxy.IsLinuxServer => IsLinuxServer;

		/// <summary>
		/// Returns the cached copy without making a request; call LoadClusterSettings to fetch the
		/// current value.
		/// </summary>
		public ClusterSettings ClusterSettings
		{
			get
			{
				return _clusterSettings;
			}
		}
		/// <summary>
		/// Wraps the error in a new ServerEvent with severity Error and posts it to the Event
		/// route.
		/// </summary>
		public void LogErrorEvent(ErrorInfo errorInfo, string component = null)
		{
			Helpers.Post("Event", new ServerEvent { ErrorInfo = errorInfo, Severity = ServerEventSeverity.Error });
		}

		public Deployment[] LoadDeployments()
		{
			var uri = UriTemplates.BuildUri("Deployments");

			Deployment[] result = Helpers.Get<Deployment[]>(uri);

			return result;
		}

		/// <summary>
		/// Deployments are addressed by name. Load and delete share Deployment/{name}, while save
		/// posts to "Deployment" with the name carried in the body.
		/// </summary>
		public Deployment LoadDeployment(string name)
		{
			var uri = UriTemplates.BuildUri("Deployment/{name}", name);

			Deployment result = Helpers.Get<Deployment>(uri);

			return result;
		}

		public void SaveDeployment(Deployment deployment)
		{
			var uri = UriTemplates.BuildUri("Deployment");

			Helpers.Post(uri, deployment);
		}

		public void DeleteDeployment(string name)
		{
			var uri = UriTemplates.BuildUri("Deployment/{name}", name);

			Helpers.Delete(uri, null);
		}

        #endregion

        #region IJobMonitoringProxy Members

        /// <summary>
        /// Builds a fresh JobListFilter that holds only the given ids and sorts by "Id" if its
        /// OrderByColumn is still null. The filter is posted as the body, so the id list travels in
        /// the request body rather than in the URI.
        /// </summary>
        public JobInfoShort[] GetJobInfosShort(long[] processIds)
        {
            var filter = new JobListFilter();
            filter.JobIds.AddRange(processIds);
			if(filter.OrderByColumn == null)
			{
				filter.OrderByColumn = "Id";
			}

            var uri = UriTemplates.BuildUri("JobShorts");
            
            return Helpers.Post<JobInfoShort[], JobListFilter>(uri, filter);
        }

        /// <summary>
        /// Delegates to the filter overload with a new JobListFilter, so the request sends that
        /// filter's defaults.
        /// </summary>
        public JobInfo[] GetJobInfos(int count) => GetJobInfos(new JobListFilter());

        /// <summary>
        /// When OrderByColumn is null, it is set to "Id" on the caller's own filter object, so the
        /// caller sees the change after the call returns. A non-null value, including an empty
        /// string, is kept.
        /// </summary>
        public JobInfo[] GetJobInfos(JobListFilter filter)
        {
            if(filter.OrderByColumn == null)
            {
                filter.OrderByColumn = "Id";
            }
            var uri = UriTemplates.BuildUri("Jobs");
            
            return Helpers.Post<JobInfo[], JobListFilter>(uri, filter);
        }
        #endregion

        #region IJobProxy Members

        /// <summary>
        /// Job and test-case starts post the job to different routes and return the long from the
        /// response.
        /// </summary>
        public long StartJob(IJob job) => Helpers.Post<long, IJob>(UriTemplates.BuildUri("Job"), job);

		public long StartTestCaseJob(IJob job) => Helpers.Post<long, IJob>(UriTemplates.BuildUri("TestCaseJob"), job);
		
		public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
		{
			return Helpers.Post<IEnumerable<RegressionInfo>, RegressionInfoQueryFilter>(UriTemplates.BuildUri("RegressionInfo"), filter);
		}

		public void TerminateJob(long jobId, UserInfo userInfo = null)
        {
            var result = Helpers.Put<long>(UriTemplates.BuildUri("Job/{jobId}/Terminate", jobId));
        }

        /// <summary>
        /// Resume and rerun are bodiless PUTs on Job/{jobId}/Resume and Job/{jobId}/Rerun; each
        /// returns the long the helper yields.
        /// </summary>
        public long ResumeJob(long jobId, long parentId = 0, UserInfo userInfo = null) => Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Resume", jobId));

		public long RerunJob(long jobId, long parentId = 0, UserInfo userInfo = null) => Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Rerun", jobId));

		#endregion

        #region IJobMonitoringProxy Members

        /// <summary>
        /// Deletion is a PUT of the filter to "Jobs", the same route GetJobInfos posts to, so only
        /// the HTTP verb tells the two requests apart.
        /// </summary>
        public void DeleteJobInfos(JobListFilter filter)
        {
            var uri = UriTemplates.BuildUri("Jobs");

            Helpers.Put(uri, filter);
        }

        /// <summary>
        /// The path is sent as the query parameter diagnosticsFilePath on a GET; a null path is
        /// still placed in the dictionary.
        /// </summary>
        public ServerInfo GetServerInfoDetailed(string diagnosticsFilePath)
        {
            var queryParams = new Dictionary<string, object>
            { { "diagnosticsFilePath", diagnosticsFilePath },
            };

            var serverInfo = Helpers.Get<ServerInfo>(UriTemplates.BuildUri("ServerInfo/Detailed"), queryParams);

            return serverInfo;   
        }
        #endregion

        #region IJobProxy Members

        public void StopJob(long jobId)
		{
			var result = Helpers.Put<long, long>(UriTemplates.BuildUri("Job/{jobId}/Stop", jobId));
		}

		#region IJobSchedulerProxy Members

		#region IJobSchedulerProxy Members

		public ScheduledJobTransfer[] GetScheduledJobs()
		{
			var scheduledJobs = Helpers.Get<ScheduledJobTransfer[]>(UriTemplates.BuildUri("Schedules"));

			return scheduledJobs;
		}

		/// <summary>
		/// Get, start and delete of a schedule all put the id into Schedule/{scheduleId}; GET reads
		/// it, DELETE removes it, and PUT on the extra StartJob segment starts it.
		/// </summary>
		public ScheduledJobTransfer GetScheduledJob(long scheduleId)
		{
			var uri = UriTemplates.BuildUri("Schedule/{scheduleId}", scheduleId);

			ScheduledJobTransfer result = Helpers.Get<ScheduledJobTransfer>(uri);

			return result;
		}
		
		/// <summary>
		/// Bodiless PUT that returns the long the helper yields from the StartJob route.
		/// </summary>
		public long StartScheduledJob(long scheduledJobId)
		{
			var uri = UriTemplates.BuildUri("Schedule/{scheduleId}/StartJob", scheduledJobId);

			long result = Helpers.Put<long, long>(uri);

			return result;
		}
		
		public void DeleteScheduledJob(long id)
		{
			var uri = UriTemplates.BuildUri("Schedule/{scheduleId}", id);

			Helpers.Delete(uri, null);
		}

		public ScheduledJobTransfer SaveScheduledJob(ScheduledJobTransfer job)
		{
			job.IsFile = job.IsFile;
			// Posts the job to "Schedule" and returns the ScheduledJobTransfer the helper produces
			// from the response.
			return Helpers.Post<ScheduledJobTransfer, ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule"), job);
		}
		#endregion
		#endregion

		#endregion

		public FunctionInfo[] GetFunctions()
		{
			var uri = UriTemplates.BuildUri("Functions");

			return Helpers.Get<FunctionInfo[]>(uri);
		}

		/// <summary>
		/// The signature string fills {functionSignature}; escaping of characters such as
		/// parentheses or commas is left to UriTemplates.BuildUri.
		/// </summary>
		public FunctionInfo GetFunction(string functionSignature)
		{
			var uri = UriTemplates.BuildUri("Function/{functionSignature}", functionSignature);
			return Helpers.Get<FunctionInfo>(uri);
		}

		#region IEntityBasedJobProxy Members

		
		/// <summary>
		/// Preview jobs use PUT to start, terminate and fetch monitoring, GET for data and DELETE
		/// to dispose. Starting sends the job as the PUT body and returns a long.
		/// </summary>
		public long StartPreviewJob(IJob job) => Helpers.Put<long, IJob>(UriTemplates.BuildUri("Preview/Start"), job);

		public void TerminatePreviewJob(long jobId) => Helpers.Put<object>(UriTemplates.BuildUri("Preview/{jobId}/Terminate", jobId));
	
		/// <summary>
		/// Unlike GetJobMonitoringInfo, which sends the request as query parameters on a GET, this
		/// sends the whole MonitoringRequestInfo as a PUT body, with its ProcessId also in the
		/// route.
		/// </summary>
		public JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo) => Helpers.Put<JobMonitoringInfoBase, MonitoringRequestInfo>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), requestInfo);

		
		public void DisposePreviewJob(long jobId) => Helpers.Delete(UriTemplates.BuildUri("Preview/{jobId}", jobId), null);

		/// <summary>
		/// Only StartIndex, MaxCount and ReturnMetaData are sent as query parameters, and ProcessId
		/// fills the route. This GET shares Preview/{jobId} with the monitoring PUT and the dispose
		/// DELETE; only the verb separates the three.
		/// </summary>
		public PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
		{
			Dictionary<string, object> serializableDictionary = new Dictionary<string, object>
			{
				{ "StartIndex", requestInfo.StartIndex },
				{ "MaxCount", requestInfo.MaxCount },
				{ "ReturnMetaData", requestInfo.ReturnMetaData },
			};

			var result = Helpers.Get<PreviewResponse>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), serializableDictionary);
			return result;
		}

		#endregion

		#region IDatabaseAdministrationProxy Members

		public VirtualDataModelInfo LoadVirtualDataModelInfo(string name)
		{
			var task = Helpers.Get<VirtualDataModelInfo>(UriTemplates.BuildUri("VirtualModel/{databaseName}", name));

			return task;
		}

		public VirtualDataModelInfo[] LoadVirtualDataModelInfos()
		{
			var info = Helpers.Get<VirtualDataModelInfo[]>(UriTemplates.BuildUri("VirtualModels"));

			return info;
		}

		/// <summary>
		/// The model's Name and Id both fill the route and the whole model is the body. Load and
		/// delete address the model by name alone.
		/// </summary>
		public void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
		{
			Helpers.Post(UriTemplates.BuildUri("VirtualModel/{databaseName}/{id}", virtualDataModelInfo.Name, virtualDataModelInfo.Id), virtualDataModelInfo);
		}

		public void DeleteVirtualDataModelInfo(string name)
		{
			Helpers.Delete(UriTemplates.BuildUri("VirtualModel/{databaseName}", name), null);
		}

		/// <summary>
		/// Sends the same DELETE as the string overload, using the model's Name; Id is not part of
		/// the route.
		/// </summary>
		public void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
		{
			Helpers.Delete(UriTemplates.BuildUri("VirtualModel/{databaseName}", virtualDataModelInfo.Name), null);
		}

		#endregion

		#region IEntityCacheProxy Members

		/// <summary>
		/// Goes through AdmHelpers, so the route falls under api/adm. databaseName and entityName
		/// are sent twice: once in the route and once as query parameters keyed "databaseName" and
		/// "entityName" through nameof.
		/// </summary>
		public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
		{
			var info = AdmHelpers.Get<EntityCacheInfoDetailed>(
				UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed", databaseName, entityName),
				GetParameters(nameof(databaseName), databaseName, nameof(entityName), entityName)
				);

			return info;
		}

		/// <summary>
		/// Same pattern as GetCacheInfoDetailed with the database name only; the one-pair
		/// GetParameters overload builds the query.
		/// </summary>
		public EntityCacheInfo[] GetCacheInfos(string databaseName)
		{
			var info = AdmHelpers.Get<EntityCacheInfo[]>(
				UriTemplates.BuildUri("Cache/Db/{databaseName}/Cache", databaseName),
				GetParameters(nameof(databaseName), databaseName)
				);

			return info;
		}
		#endregion

		#region IVirtualDbInfoProxy Members

		public VirtualDbInfo GetVirtualDatabaseInfo(string databaseName)
		{
			var info = Helpers.Get<VirtualDbInfo>(UriTemplates.BuildUri("Db/{databaseName}/GetVirtualDatabaseInfo", databaseName));

			return info;
		}

		#endregion

		/// <summary>
		/// Passes the original message and the exception itself to the ServiceException
		/// constructor, so callers receive a ServiceException instead of a NotImplementedException.
		/// </summary>
		private ServiceException ConvertNotImplementedException(NotImplementedException ex)
		{
			return new ServiceException(ex.Message, ex);
		}

		#region ISelmerelLicenseProxy Members

		public bool SendTestEmail(MailRequest mailRequest)
		{
			bool result = Helpers.Post<MailRequest>("SendTestEmail", mailRequest);
			return result;
		}
		#endregion
		
		/// <summary>
		/// The single-type-argument Post returns a bool, so the license and account calls built
		/// this way hand back the helper's bool rather than a typed response object.
		/// </summary>
		public bool SetLicenseKey(LicenseKeyRegistrationModel registration)
		{
			bool result = Helpers.Post<LicenseKeyRegistrationModel>(UriTemplates.BuildUri("License/Key"), registration);

			return result;
		}

		public bool SetLicenseLogin(LoginModel login)
		{
			bool result = Helpers.Post<LoginModel>(UriTemplates.BuildUri("License/Login"), login);

			return result;
		}

		/// <summary>
		/// Deactivation is a GET with no body and no query; the helper's bool result is returned
		/// unchanged.
		/// </summary>
		public bool DeactivateLicense()
		{
			bool result = Helpers.Get(UriTemplates.BuildUri("License/Deactivate"));

			return result;
		}

		public LicenseActivationStatus UpdateLicense()
		{
			var result = Helpers.Get<LicenseActivationStatus>(UriTemplates.BuildUri("License/Update"));
			
			return result;
		}

		/// <summary>
		/// The key string itself is the post body, not a query parameter or route segment.
		/// </summary>
		public bool ActivateLicense(string key)
		{
			var uri = UriTemplates.BuildUri("License/Activate");
			var result = Helpers.Post<string>(uri, key);
			return result;
		}

		public LicenseInfo2 GetServerLicenseInfo()
		{
			LicenseInfo2 licenseInfo =
				Helpers.Get<LicenseInfo2>(UriTemplates.BuildUri("License/Info"));

			return licenseInfo;
		}

		#region ISelmerelLicenseProxy Members

		/// <summary>
		/// Unlike the License/... calls, this posts to a top-level RegisterOnline route through the
		/// inherited Helpers.
		/// </summary>
		public bool RegisterOnline(LicenseKeyRegistrationModel registrationModel)
		{
			var result = Helpers.Post<LicenseKeyRegistrationModel>(UriTemplates.BuildUri("RegisterOnline"), registrationModel);

			return result;
		}
		#endregion

		#region ISelmerelAccountProxy Members

		public bool RegisterUser(RegisterModel info)
		{
			var result = AccountHelpers.Post<RegisterModel>(UriTemplates.BuildUri("Register"), info);

			return result;
		}
		
		/// <summary>
		/// Order matters. LogoutUser first clears the local user access and ends the server
		/// session, then the login is posted, and only then does LoadPermissions receive the
		/// returned AuthModel. If the login post throws, the earlier logout has already taken
		/// effect and no permissions are loaded.
		/// </summary>
		public AuthModel LoginUser(LoginModel info)
		{
			LogoutUser();
			AuthModel result = AccountHelpers.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);

			LoadPermissions(result);
			return result;
		}

		/// <summary>
		/// The local logout on JaldaLinContext.UserAccess runs before the server is contacted, so
		/// it has taken effect even if the GET then throws.
		/// </summary>
		public bool LogoutUser()
		{
			JaldaLinContext.UserAccess.LogoutUser();
			var result = AccountHelpers.Get<bool>(UriTemplates.BuildUri("Logout"));
            return result;
		}

		public bool ResetUserPassword(ResetPasswordModel resetPasswordModel)
		{
			var result = AccountHelpers.Post<ResetPasswordModel>(UriTemplates.BuildUri("ResetPassword"), resetPasswordModel);

			return result;
		}
		

		#endregion

		#region ISelmerelAuthorizationProxy Members

		/// <summary>
		/// Users are queried by posting the filter as the body, while roles are listed with a plain
		/// GET.
		/// </summary>
		public User[] LoadUsers(UserQueryFilter filter)
		{
			User[] users = AuthorizationHelpers.Post<User[], UserQueryFilter>(UriTemplates.BuildUri("Users"), filter);

			return users;
		}

		public User LoadUser(long id)
		{
			User result = AuthorizationHelpers.Get<User>(UriTemplates.BuildUri("User/{userId}", id));

			return result;
		}

		/// <summary>
		/// Save, activate and deactivate each post the whole User object; only the route differs.
		/// </summary>
		public void SaveUser(User user)
		{
			AuthorizationHelpers.Post(UriTemplates.BuildUri("User"), user);
		}

		public void DeleteUser(long id)
		{
			AuthorizationHelpers.Delete(UriTemplates.BuildUri("User/{userId}", id), null);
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
			var roles = AuthorizationHelpers.Get<Role[]>(UriTemplates.BuildUri("Roles"));

			return roles;
		}

		/// <summary>
		/// Role and user records follow the same scheme: the numeric id fills {roleId} or {userId},
		/// GET loads and DELETE removes, and saving posts without an id segment.
		/// </summary>
		public Role LoadRole(long id)
		{
			Role result = AuthorizationHelpers.Get<Role>(UriTemplates.BuildUri("Role/{roleId}", id));

			return result;
		}

		public void SaveRole(Role role)
		{
			AuthorizationHelpers.Post(UriTemplates.BuildUri("Role"), role);
		}

		public void DeleteRole(long id)
		{
			AuthorizationHelpers.Delete(UriTemplates.BuildUri("Role/{roleId}", id), null);
		}
		
		/// <summary>
		/// resourceType fills the {resourceType} placeholder, so each resource type is a separate
		/// GET.
		/// </summary>
		public SecurableResource[] GetResources(SecurableResourceType resourceType)
		{
			SecurableResource[] assignable = AuthorizationHelpers.Get<SecurableResource[]>(
				UriTemplates.BuildUri("Resources/{resourceType}", resourceType)
				);

			return assignable;
		}

		/// <summary>
		/// The element names name, enabled and message exist only at compile time, so returning the
		/// array as an unnamed (string, bool, string)[] needs no conversion.
		/// </summary>
		public (string, bool, string)[] GetAllPermittedCommands()
		{
			var result = AuthorizationHelpers.Get<(string name, bool enabled, string message)[]>(UriTemplates.BuildUri("PermittedCommands"));

			return result;
		}

		#endregion

       /// <summary>
       /// Posts the session and returns the long from the response.
       /// </summary>
       public long CreateNewTraceSession(TraceSession traceSession)
       {
            var result = Helpers.Post<long, TraceSession>(UriTemplates.BuildUri("Trace/NewTraceSession"), traceSession);
            return result;
        }

        public void WriteTrace(TraceItem traceItem)
        {
            Helpers.Post(UriTemplates.BuildUri("Trace/WriteTrace"), traceItem);
        }

		/// <summary>
		/// One-entry query dictionary. Callers pass nameof(argument) as the key, so the key follows
		/// the C# parameter name.
		/// </summary>
		private Dictionary<string, object> GetParameters(string pKey, string pValue) => 
			new Dictionary<string, object> { { pKey, pValue } };

		/// <summary>
		/// Two-entry query dictionary. The collection initializer calls Add, so equal keys throw
		/// ArgumentException.
		/// </summary>
		private Dictionary<string, object> GetParameters(
			string pKey2, string pValue2, 
			string pKey3, string pValue3) => 
		
		new Dictionary<string, object> 
			{ 
				{ pKey2, pValue2 }, 
				{ pKey3, pValue3 }
			};

		/// <summary>
		/// path goes as the query parameter "path" on a GET, and the helper's bool is returned.
		/// </summary>
		public bool RemoveArchiveCache(string path)
		{
			return Helpers.Get(UriTemplates.BuildUri("RemoveArchiveCache"), new Dictionary<string, object> { { "path", path } });
		}

		/// <summary>
		/// DELETE with no body; the route alone names the action.
		/// </summary>
		public void PurgeStaleJobs()
		{
			Helpers.Delete(UriTemplates.BuildUri("PurgeStaleJobs"), null);
		}

		#region IJobMonitoringProxy Members

		/// <summary>
		/// Same query dictionary and route as GetJobMonitoringInfo, so a null TraceFilter throws
		/// here too before anything is awaited.
		/// </summary>
		public async Task<JobMonitoringInfoBase> GetJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
		{
			var filter = requestInfo.TraceFilter;
			var serializableDictionary = BuildJobMonitoringInfoFilter(requestInfo, filter);
			var request = UriTemplates.BuildUri("Job/{jobId}", requestInfo.ProcessId);
			var info = await Helpers.GetAsync<JobMonitoringInfoBase>(request, serializableDictionary);

			return info;
		}

		public async Task<VisualMonitorDocumentInfo> GetJobMonitoringVisualInfoAsync(long jobId)
		{
			return await Helpers.GetAsync<VisualMonitorDocumentInfo>(UriTemplates.BuildUri("Job/{jobId}/Visual", jobId));
		}

		public async Task<JobStatus> GetJobStatusAsync(long processId)
		{
			return await Helpers.GetAsync<JobStatus>(UriTemplates.BuildUri("Job/{jobId}/Status", processId));
		}

		public async Task<ErrorInfo> GetJobErrorInfoAsync(long processId)
		{
			return await Helpers.GetAsync<ErrorInfo>(UriTemplates.BuildUri("Job/{jobId}/Error", processId));
		}
		#endregion

		#region ISelmerelServerProxy Members

		/// <summary>
		/// Uses the same BuildEventFilter as GetEvents, so both twins send identical query keys.
		/// </summary>
		public async Task<ServerEvent[]> GetEventsAsync(ServerEventFilter filter)
		{
			var queryParams = BuildEventFilter(filter);
			var uri = UriTemplates.BuildUri("Events");

			return await Helpers.GetAsync<ServerEvent[]>(uri, queryParams);
		}

		#endregion

		#region ISelmerelDynamicServerProxy Members

		/// <summary>
		/// The filter is sent twice, as the POST body and, flattened by BuildRtEventFilter, as
		/// query parameters.
		/// </summary>
		public async Task<RtEventInfo[]> GetRtEventsAsync(RtEventInfoFilter filter)
		{
			var queryParams = BuildRtEventFilter(filter);
			var uri = UriTemplates.BuildUri("RtEvents");

			return await Helpers.PostAsync<RtEventInfo[], RtEventInfoFilter>(uri, filter, queryParams);
		}

		/// <summary>
		/// Adds ReportName to the shared dictionary; Add succeeds because BuildRtEventFilter
		/// produces no such key, but it would throw ArgumentException if that builder ever did. The
		/// filter also goes as the body.
		/// </summary>
		public async Task<MeasureValueDataSet> GetMeasureDataAsnyc(RtEventInfoFilter filter, string reportName)
		{
			var queryParams = BuildRtEventFilter(filter);
			queryParams.Add("ReportName", reportName);
			var uri = UriTemplates.BuildUri("MeasureData");

			return await Helpers.PostAsync<MeasureValueDataSet, RtEventInfoFilter>(uri, filter, queryParams);
		}
		#endregion

		public async Task<CommandLineClientResponse> ProcessCommandLineRequestAsync(
			CommandLineClientRequest request)
		{
			return await Helpers.PostAsync<CommandLineClientResponse, CommandLineClientRequest>(
				UriTemplates.BuildUri("CommandLineProcessor"), request);
		}

		#region ISelmerelDynamicServerProxy Members

		public async Task<ServerHealthInfo[]> GetServerHealthInfosAsync()
		{
			var uri = UriTemplates.BuildUri("ServerInfo/Health");

			return await Helpers.GetAsync<ServerHealthInfo[]>(uri);
		}

		public async Task ServerOperationAsync(ServerRequestType requestType)
		{
			var uri = UriTemplates.BuildUri("Server/Operation/{operation}", requestType);

			await Helpers.PutAsync<long>(uri);
		}

		public async Task ServerRestartAsync()
		{
			var uri = UriTemplates.BuildUri("Server/Restart");

			await Helpers.PutAsync<long>(uri);
		}

		#endregion

		#region ISelmerelServerProxyAdmin Members

		public async Task<ServerProfile> LoadServerProfileAsync(string name)
		{
			var uri = UriTemplates.BuildUri("ServerProfile/{name}", name);

			return await Helpers.GetAsync<ServerProfile>(uri);
		}

		public async Task SaveServerProfileAsync(ServerProfile profile)
		{
			// ConfigureAwait(false) lets the continuation run without the caller's synchronization
			// context. Most other async members here await without it and resume on the captured
			// context.
			await Helpers.PostAsync(UriTemplates.BuildUri("ServerProfile"), profile).ConfigureAwait(false);
		}

		public async Task DeleteServerProfileAsync(string name)
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("ServerProfile/{name}", name));
		}

		public async Task<ServerProfile[]> GetServerProfilesAsync()
		{
			var uri = UriTemplates.BuildUri("ServerProfiles");

			return await Helpers.GetAsync<ServerProfile[]>(uri).ConfigureAwait(false);
		}

		public async Task<ClusterSettings> LoadClusterSettingsAsync()
		{
			var uri = UriTemplates.BuildUri("Cluster");

			return await Helpers.GetAsync<ClusterSettings>(uri);
		}

		/// <summary>
		/// Mirrors SaveClusterSettings: post first, then reload into the cache. Both awaits use
		/// ConfigureAwait(false), so the assignment to _clusterSettings may run on a thread-pool
		/// thread rather than the caller's context.
		/// </summary>
		public async Task SaveClusterSettingsAsync(ClusterSettings properties)
		{
			var uri = UriTemplates.BuildUri("Cluster");

			await Helpers.PostAsync(uri, properties).ConfigureAwait(false);
			var asyncClusterSettings = await LoadClusterSettingsAsync().ConfigureAwait(false);
			_clusterSettings = asyncClusterSettings;
		}

		public async Task SaveServerConnectPropertiesAsync(ServerConnectProperties properties)
		{
			var uri = UriTemplates.BuildUri("Server/Config");

			await Helpers.PostAsync(uri, properties);
		}

		public async Task<ServerConnectProperties> LoadServerConnectPropertiesAsync()
		{
			var uri = UriTemplates.BuildUri("Server/Config");

			return await Helpers.GetAsync<ServerConnectProperties>(uri);
		}

		/// <summary>
		/// Twin of ChangeJobPriority with the same route; the int from the PUT is returned.
		/// </summary>
		public async Task<int> ChangeJobPriorityAsync(long jobId, JobPriority newPriority)
		{
			var uri = UriTemplates.BuildUri("Job/{jobId}/Priority/{newPriority}", jobId, newPriority);

			return await Helpers.PutAsync<int, JobPriority>(uri, JobPriority.Low);
		}

		#endregion

		#region ISelmerelServerLogProxy Members

		/// <summary>
		/// Same request as LogErrorEvent: a new ServerEvent with severity Error is posted to Event.
		/// </summary>
		public async Task LogErrorEventAsync(ErrorInfo errorInfo, string component = null)
		{
			await Helpers.PostAsync("Event", new ServerEvent { ErrorInfo = errorInfo, Severity = ServerEventSeverity.Error });
		}
		#endregion

		#region IDeploymentProxy
		public async Task<Deployment[]> LoadDeploymentsAsync()
		{
			var uri = UriTemplates.BuildUri("Deployments");

			Deployment[] result = await Helpers.GetAsync<Deployment[]>(uri);

			return result;
		}

		public async Task<Deployment> LoadDeploymentAsync(string name)
		{
			var uri = UriTemplates.BuildUri("Deployment/{name}", name);

			Deployment result = await Helpers.GetAsync<Deployment>(uri);

			return result;
		}

		public async Task SaveDeploymentAsync(Deployment deployment)
		{
			var uri = UriTemplates.BuildUri("Deployment");

			await Helpers.PostAsync(uri, deployment);
		}

		public async Task DeleteDeploymentAsync(string name)
		{
			var uri = UriTemplates.BuildUri("Deployment/{name}", name);

			await Helpers.DeleteAsync(uri, null);
		}
		#endregion

		/// <summary>
		/// Deployment2 records use their own routes and are addressed by a numeric id, whereas
		/// Deployment records are addressed by name.
		/// </summary>
		public async Task<Deployment2[]> LoadDeployments2Async()
        {
            var uri = UriTemplates.BuildUri("Deployments2");

            Deployment2[] result = await Helpers.GetAsync<Deployment2[]>(uri);

            return result;
        }

        /// <summary>
        /// Two requests in order. The file at deployment.ArchivePath is uploaded first, the string
        /// the upload returns replaces ArchivePath on the caller's object, and the modified
        /// deployment is then posted. If the upload throws, nothing is posted and ArchivePath is
        /// unchanged.
        /// </summary>
        public async Task DeployAsync(Deployment2 deployment)
        {
            var result = await Helpers.PostFileAsync<string>(UriTemplates.BuildUri("UploadCarFile"), deployment.ArchivePath, null);
            deployment.ArchivePath = result;

            await Helpers.PostAsync(UriTemplates.BuildUri("Deployment2"), deployment);
        }

        /// <summary>
        /// DELETE on Deployment2/{id} with no body.
        /// </summary>
        public async Task DeleteDeployment2Async(long id)
        {
            await Helpers.DeleteAsync(UriTemplates.BuildUri("Deployment2/{id}", id), null);
        }

        public async Task<Deployment2> LoadDeployment2Async(long id)
        {
            var result = await Helpers.GetAsync<Deployment2>(UriTemplates.BuildUri("Deployment2/{id}", id));
            return result;
        }

		/// <summary>
		/// Both config loads put the deployment id into an {id} placeholder but use different
		/// routes: one returns DeploymentConfigRestApi items, the other DeploymentConfigBase items.
		/// </summary>
		public async Task<DeploymentConfigRestApi[]> LoadDeploymentConfigsRestApi(long deploymentId)
		{
			return await Helpers.GetAsync<DeploymentConfigRestApi[]>(UriTemplates.BuildUri("DeploymentConfigsRestApi/{id}", deploymentId));
		}

		public async Task<DeploymentConfigBase[]> LoadDeploymentConfigs(long deploymentId)
		{
			var result = await Helpers.GetAsync<DeploymentConfigBase[]>(UriTemplates.BuildUri("DeploymentConfigs/{id}", deploymentId));

			return result;
		}

		/// <summary>
		/// Posts the endpoint details and returns the long from the response.
		/// </summary>
		public async Task<long> LoadIdForEndpointPath(EndpointDetails details)
		{
			var result = await Helpers.PostAsync<long, EndpointDetails>(UriTemplates.BuildUri("SubscriberEndpointId"), details);
			return result;
		}

		/// <summary>
		/// Twin of GetJobInfosShort: a fresh filter holding only these ids, sorted by "Id" when
		/// OrderByColumn is null, sent as the POST body.
		/// </summary>
		public async Task<JobInfoShort[]> GetJobInfosShortAsync(long[] processIds)
        {
            var filter = new JobListFilter();
            filter.JobIds.AddRange(processIds);
            if (filter.OrderByColumn == null)
            {
                filter.OrderByColumn = "Id";
            }

            var uri = UriTemplates.BuildUri("JobShorts");

            return await Helpers.PostAsync<JobInfoShort[], JobListFilter>(uri, filter);
        }

        /// <summary>
        /// Delegates to the filter overload with a new JobListFilter, as the blocking form does.
        /// </summary>
        public async Task<JobInfo[]> GetJobInfosAsync(int count) => await GetJobInfosAsync(new JobListFilter());

        /// <summary>
        /// Sets OrderByColumn to "Id" on the caller's filter when it is null, exactly as
        /// GetJobInfos does, so the caller's object is changed before the request.
        /// </summary>
        public async Task<JobInfo[]> GetJobInfosAsync(JobListFilter filter)
        {
            if (filter.OrderByColumn == null)
            {
                filter.OrderByColumn = "Id";
            }
            var uri = UriTemplates.BuildUri("Jobs");

            return await Helpers.PostAsync<JobInfo[], JobListFilter>(uri, filter);
        }

        public async Task<long> StartJobAsync(IJob job)
        {
            return await Helpers.PostAsync<long, IJob>(UriTemplates.BuildUri("Job"), job);
        }

		public async Task<long> StartTestCaseJobAsync(IJob job)
		{
			return await Helpers.PostAsync<long, IJob>(UriTemplates.BuildUri("TestCaseJob"), job);
		}

		#region IValidationProxy Members

		public async Task<IEnumerable<RegressionInfo>> GetRegressionInfoAsync(RegressionInfoQueryFilter filter)
		{
			return await Helpers.PostAsync<IEnumerable<RegressionInfo>, RegressionInfoQueryFilter>(UriTemplates.BuildUri("RegressionInfo"), filter);
		}
		#endregion

		#region IJobProxy Members

		/// <summary>
		/// Bodiless PUT on Job/{jobId}/Terminate; the awaited long is not returned.
		/// </summary>
		public async Task TerminateJobAsync(long jobId, UserInfo userInfo = null)
		{
			await Helpers.PutAsync<long>(UriTemplates.BuildUri("Job/{jobId}/Terminate", jobId));
		}

		public async Task<long> ResumeJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
		{
			var result = await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Resume", jobId));

			return result;
		}

		public async Task<long> RerunJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
		{
			var result = await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Rerun", jobId));

			return result;
		}

		#endregion

		#region IJobMonitoringProxy Members

		/// <summary>
		/// PUT of the filter to "Jobs"; the verb, not the route, separates this from
		/// GetJobInfosAsync.
		/// </summary>
		public async Task DeleteJobInfosAsync(JobListFilter filter)
		{
			var uri = UriTemplates.BuildUri("Jobs");

			await Helpers.PutAsync(uri, filter);
		}

		/// <summary>
		/// Same single query parameter, diagnosticsFilePath, as the blocking twin.
		/// </summary>
		public async Task<ServerInfo> GetServerInfoDetailedAsync(string diagnosticsFilePath)
		{
			var queryParams = new Dictionary<string, object>
			{
				{ "diagnosticsFilePath", diagnosticsFilePath },
			};

			var serverInfo = await Helpers.GetAsync<ServerInfo>(UriTemplates.BuildUri("ServerInfo/Detailed"), queryParams);

			return serverInfo;
		}
		#endregion

		#region IJobProxy Members

		public async Task StopJobAsync(long jobId)
		{
			var result = await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Job/{jobId}/Stop", jobId));
		}

		#endregion

		#region IJobSchedulerProxy Members

		public async Task<ScheduledJobTransfer[]> GetScheduledJobsAsync()
		{
			var scheduledJobs = await Helpers.GetAsync<ScheduledJobTransfer[]>(UriTemplates.BuildUri("Schedules"));
			return scheduledJobs;
		}

		public async Task<ScheduledJobTransfer> GetScheduledJobAsync(long scheduleId)
		{
			var result = await Helpers.GetAsync<ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule/{scheduleId}", scheduleId));
			return result;
		}

		/// <summary>
		/// Bodiless PUT to the StartJob segment; the long from the helper is returned.
		/// </summary>
		public async Task<long> StartScheduledJobAsync(long scheduledJobId)
		{
			var result = await Helpers.PutAsync<long, long>(UriTemplates.BuildUri("Schedule/{scheduleId}/StartJob", scheduledJobId));
			return result;
		}

		public async Task DeleteScheduledJobAsync(long id)
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("Schedule/{scheduleId}", id), null);
		}

		public async Task<ScheduledJobTransfer> SaveScheduledJobAsync(ScheduledJobTransfer job)
		{
			job.IsFile = job.IsFile;
			// Posts to "Schedule" and returns the awaited ScheduledJobTransfer, as
			// SaveScheduledJob does.
			var result = await Helpers.PostAsync<ScheduledJobTransfer, ScheduledJobTransfer>(UriTemplates.BuildUri("Schedule"), job);
			return result;
		}
		#endregion

		#region IFunctionProxy Members

		public async Task<FunctionInfo[]> GetFunctionsAsync()
		{
			var result = await Helpers.GetAsync<FunctionInfo[]>(UriTemplates.BuildUri("Functions"));

			return result;
		}

		/// <summary>
		/// The signature fills {functionSignature} exactly as in GetFunction.
		/// </summary>
		public async Task<FunctionInfo> GetFunctionAsync(string functionSignature)
		{
			var result = await Helpers.GetAsync<FunctionInfo>(UriTemplates.BuildUri("Function/{functionSignature}", functionSignature));
			return result;
		}
		#endregion

		#region IEntityBasedJobProxy Members

		public async Task<long> StartPreviewJobAsync(IJob job)
		{
			return await Helpers.PutAsync<long, IJob>(UriTemplates.BuildUri("Preview/Start"), job);
		}

		public async Task TerminatePreviewJobAsync(long jobId)
		{
			await Helpers.PutAsync<object>(UriTemplates.BuildUri("Preview/{jobId}/Terminate", jobId));
		}

		/// <summary>
		/// Sends the whole request as a PUT body, with ProcessId also in the route, unlike
		/// GetJobMonitoringInfoAsync's GET with query parameters.
		/// </summary>
		public async Task<JobMonitoringInfoBase> GetPreviewJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
		{
			return await Helpers.PutAsync<JobMonitoringInfoBase, MonitoringRequestInfo>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), requestInfo);
		}

		public async Task DisposePreviewJobAsync(long jobId)
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("Preview/{jobId}", jobId), null);
		}

		/// <summary>
		/// Same three query keys and route as GetPreviewData.
		/// </summary>
		public async Task<PreviewResponse> GetPreviewDataAsync(PreviewDataRequest requestInfo)
		{
			Dictionary<string, object> serializableDictionary = new Dictionary<string, object>
			{
				{ "StartIndex", requestInfo.StartIndex },
				{ "MaxCount", requestInfo.MaxCount },
				{ "ReturnMetaData", requestInfo.ReturnMetaData },
			};

			var result = await Helpers.GetAsync<PreviewResponse>(UriTemplates.BuildUri("Preview/{jobId}", requestInfo.ProcessId), serializableDictionary);
			return result;
		}

		#endregion

		#region IDatabaseAdministrationProxy Members

		public async Task<VirtualDataModelInfo> LoadVirtualDataModelInfoAsync(string name)
		{
			var task = await Helpers.GetAsync<VirtualDataModelInfo>(UriTemplates.BuildUri("VirtualModel/{databaseName}", name));

			return task;
		}

		public async Task<VirtualDataModelInfo[]> LoadVirtualDataModelInfosAsync()
		{
			var info = await Helpers.GetAsync<VirtualDataModelInfo[]>(UriTemplates.BuildUri("VirtualModels"));

			return info;
		}

		/// <summary>
		/// Name and Id fill the route and the model is the body, as in the blocking twin.
		/// </summary>
		public async Task SaveVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
		{
			await Helpers.PostAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}/{id}", virtualDataModelInfo.Name, virtualDataModelInfo.Id), virtualDataModelInfo);
		}

		public async Task DeleteVirtualDataModelInfoAsync(string name)
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}", name), null);
		}

		public async Task DeleteVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("VirtualModel/{databaseName}", virtualDataModelInfo.Name), null);
		}
		#endregion

		#region IEntityCacheProxy Members

		/// <summary>
		/// AdmHelpers again, with the database and entity names in both the route and the query.
		/// </summary>
		public async Task<EntityCacheInfoDetailed> GetCacheInfoDetailedAsync(string databaseName, string entityName)
		{
			var info = await AdmHelpers.GetAsync<EntityCacheInfoDetailed>(
				UriTemplates.BuildUri("Cache/Db/{databaseName}/Entity/{entityName}/CacheDetailed", databaseName, entityName),
				GetParameters(nameof(databaseName), databaseName, nameof(entityName), entityName)
				);

			return info;
		}

		public async Task<EntityCacheInfo[]> GetCacheInfosAsync(string databaseName)
		{
			var info = await AdmHelpers.GetAsync<EntityCacheInfo[]>(
				UriTemplates.BuildUri("Cache/Db/{databaseName}/Cache", databaseName),
				GetParameters(nameof(databaseName), databaseName)
				);

			return info;
		}
		#endregion

		#region IVirtualDbInfoProxy Members

		public async Task<VirtualDbInfo> GetVirtualDatabaseInfoAsync(string databaseName)
		{
			var info = await Helpers.GetAsync<VirtualDbInfo>(
				UriTemplates.BuildUri("Db/{databaseName}/GetVirtualDatabaseInfo", databaseName)
				);

			return info;
		}
		#endregion

		#region ISelmerelLicenseProxy Members

		public async Task<bool> SendTestEmailAsync(MailRequest mailRequest)
		{
			// The route is passed as the string "SendTestEmail" and the helper's bool is returned.
			bool result = await Helpers.PostAsync<MailRequest>("SendTestEmail", mailRequest);
			return result;
		}
		#endregion

		public async Task<bool> SetLicenseKeyAsync(LicenseKeyRegistrationModel registration)
		{
			bool result = await Helpers.PostAsync<LicenseKeyRegistrationModel>(UriTemplates.BuildUri("License/Key"), registration);

			return result;
		}

		public async Task<bool> SetLicenseLoginAsync(LoginModel login)
		{
			bool result = await Helpers.PostAsync<LoginModel>(UriTemplates.BuildUri("License/Login"), login);

			return result;
		}

		public async Task<bool> DeactivateLicenseAsync()
		{
			bool result = await Helpers.GetAsync(UriTemplates.BuildUri("License/Deactivate"));

			return result;
		}

		public async Task<LicenseActivationStatus> UpdateLicenseAsync()
		{
			var result = await Helpers.GetAsync<LicenseActivationStatus>(UriTemplates.BuildUri("License/Update"));

			return result;
		}

		/// <summary>
		/// Posts the key string as the body of License/Activate.
		/// </summary>
		public async Task<bool> ActivateLicenseAsync(string key)
		{
			var result = await Helpers.PostAsync<string>(UriTemplates.BuildUri("License/Activate"), key);
			return result;
		}

		public async Task<LicenseInfo2> GetServerLicenseInfoAsync()
		{
			LicenseInfo2 licenseInfo = await Helpers.GetAsync<LicenseInfo2>(UriTemplates.BuildUri("License/Info"));

			return licenseInfo;
		}

		#region ISelmerelLicenseProxy Members

		public async Task<bool> RegisterOnlineAsync(LicenseKeyRegistrationModel registrationModel)
		{
			var result = await Helpers.PostAsync<LicenseKeyRegistrationModel>(UriTemplates.BuildUri("RegisterOnline"), registrationModel);

			return result;
		}
		#endregion

		#region ISelmerelAccountProxy Members

		public async Task<bool> RegisterUserAsync(RegisterModel info)
		{
			var result = await AccountHelpers.PostAsync<RegisterModel>(UriTemplates.BuildUri("Register"), info);

			return result;
		}

		/// <summary>
		/// The logout is awaited to completion before the login is posted, then LoadPermissions
		/// receives the returned AuthModel. If the login throws, the logout has already happened
		/// and no permissions are loaded.
		/// </summary>
		public async Task<AuthModel> LoginUserAsync(LoginModel info)
		{
			await LogoutUserAsync();
			AuthModel result = await AccountHelpers.PostAsync<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);

			LoadPermissions(result);
			return result;
		}

		public async Task<bool> LogoutUserAsync()
		{
			// The local logout runs synchronously before the first await, so it is done before
			// LogoutUserAsync returns its task.
			JaldaLinContext.UserAccess.LogoutUser();
			var result = await AccountHelpers.GetAsync<bool>(UriTemplates.BuildUri("Logout"));
			return result;
		}

		public async Task<bool> ResetUserPasswordAsync(ResetPasswordModel resetPasswordModel)
		{
			var result = await AccountHelpers.PostAsync<ResetPasswordModel>(UriTemplates.BuildUri("ResetPassword"), resetPasswordModel);

			return result;
		}
		#endregion

		#region ISelmerelAuthorizationProxy Members

		/// <summary>
		/// The filter is posted as the body, as in LoadUsers.
		/// </summary>
		public async Task<User[]> LoadUsersAsync(UserQueryFilter filter)
		{
			User[] users = await AuthorizationHelpers.PostAsync<User[], UserQueryFilter>(UriTemplates.BuildUri("Users"), filter);

			return users;
		}

		public async Task<User> LoadUserAsync(long id)
		{
			User result = await AuthorizationHelpers.GetAsync<User>(UriTemplates.BuildUri("User/{userId}", id));

			return result;
		}

		public async Task SaveUserAsync(User user)
		{
			await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("User"), user);
		}

		public async Task DeleteUserAsync(long id)
		{
			await AuthorizationHelpers.DeleteAsync(UriTemplates.BuildUri("User/{userId}", id), null);
		}
		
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
			var roles = await AuthorizationHelpers.GetAsync<Role[]>(UriTemplates.BuildUri("Roles"));

			return roles;
		}

		public async Task<Role> LoadRoleAsync(long id)
		{
			Role result = await AuthorizationHelpers.GetAsync<Role>(UriTemplates.BuildUri("Role/{roleId}", id));

			return result;
		}

		public async Task SaveRoleAsync(Role role)
		{
			await AuthorizationHelpers.PostAsync(UriTemplates.BuildUri("Role"), role);
		}

		public async Task DeleteRoleAsync(long id)
		{
			await AuthorizationHelpers.DeleteAsync(UriTemplates.BuildUri("Role/{roleId}", id), null);
		}
		
		/// <summary>
		/// resourceType fills the route through AuthorizationHelpers, the same request as
		/// GetResources.
		/// </summary>
		public async Task<SecurableResource[]> GetResourcesAsync(SecurableResourceType resourceType)
		{
			SecurableResource[] assignable = await AuthorizationHelpers.GetAsync<SecurableResource[]>(
				UriTemplates.BuildUri("Resources/{resourceType}", resourceType)
				);
			return assignable;
		}
        #endregion

        /// <summary>
        /// Posts the session and returns the awaited long, as CreateNewTraceSession does.
        /// </summary>
        public async Task<long> CreateNewTraceSessionAsync(TraceSession traceSession)
        {
            var result = await Helpers.PostAsync<long, TraceSession>(UriTemplates.BuildUri("Trace/NewTraceSession"), traceSession);
            return result;
        }

        public async Task WriteTraceAsync(TraceItem traceItem)
        {
            await Helpers.PostAsync<TraceItem>(UriTemplates.BuildUri("Trace/WriteTrace"), traceItem);
        }

		/// <summary>
		/// GET with the query parameter "path"; the helper's bool is returned.
		/// </summary>
		public async Task<bool> RemoveArchiveCacheAsync(string path)
		{
			return await Helpers.GetAsync(UriTemplates.BuildUri("RemoveArchiveCache"), new Dictionary<string, object> { { "path", path } });
		}

		/// <summary>
		/// DELETE with no body on PurgeStaleJobs, as in the blocking twin.
		/// </summary>
		public async Task PurgeStaleJobsAsync()
		{
			await Helpers.DeleteAsync(UriTemplates.BuildUri("PurgeStaleJobs"), null);
		}
	}
}
