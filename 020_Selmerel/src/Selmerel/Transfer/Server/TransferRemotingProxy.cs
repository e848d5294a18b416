/*
 * Exposes a client-facing server interface by forwarding each call to a TransferServer held in
 * Server, or to its Admin component, so local callers can use the same surface as a remote client.
 * Most calls pass through ServerResponseHandlers.Run or RunAndReturn. A few wrap the call in
 * try/catch and rethrow whatever BuildServerException returns. Others call the server directly and
 * let exceptions propagate unchanged. Many operations pass a freshly built UserInfo(true) rather
 * than an identity from the caller. The async region wraps each synchronous method in Task.Run, so
 * both forms share one code path and the same error handling.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Tools;

namespace Selmerel.Transfer.Server
{
    public partial class TransferRemotingProxy : TransferServerClientBase<TransferServer>, ITransferServerProxy
    {
        /// <summary>
        /// Hands the URI, connect flag and timeout to the base constructor. ClusterInfo is filled
        /// in only when the base has left _server non-null; otherwise it stays unset. The block
        /// reads ServerInfo, so it depends on ServerInfo being populated whenever _server is set.
        /// </summary>
        public TransferRemotingProxy(string serverUri, bool forceConnect = false, int timeout = 100) : base(serverUri, forceConnect, timeout)
        {
            if (_server != null)
            {
                // Copies the two cluster names from ServerInfo so later callers can read
                // ClusterInfo without asking the server again.
                ClusterInfo = new ClusterInfo
                {
                    DisplayName = ServerInfo.ClusterDisplayName,
                    FullName = ServerInfo.ClusterName
                };
            }
        }
        /// <summary>
        /// Please do not use for remote proxy.
        /// </summary>
        public TransferRemotingProxy(string serverUri, TransferServer server) : base(server)
        {
            // Server must be assigned before the next line, which calls through it.
            Server = server;
            // Result blocks the constructor until the server info task completes; a faulted task
            // surfaces here as an AggregateException rather than through the response handlers.
            ServerInfo = Server.GetServerInfo().Result;
            ClusterInfo = new ClusterInfo
            {
                DisplayName = ServerInfo.ClusterDisplayName,
                FullName = ServerInfo.ClusterName
            };
        }

        /// <summary>
        /// Returns the server's function list; the lambda defers the call so it runs inside
        /// ServerResponseHandlers.Run.
        /// </summary>
        public FunctionInfo[] GetFunctions()
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.GetFunctionList();
            });
        }

        /// <summary>
        /// The signature string is passed to the server unchanged; any lookup or validation happens
        /// there.
        /// </summary>
        public FunctionInfo GetFunction(string functionSignature)
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.GetFunction(functionSignature);
            });
        }

        /// <summary>
        /// The fixed service name this proxy reports through the base class.
        /// </summary>
        protected override string ServiceName => "Selmerel Integration Server 8";

        /// <summary>
        /// The profile is saved with a new UserInfo(true) rather than an identity from the caller;
        /// the value returned by Run is discarded.
        /// </summary>
        public void SaveServerProfile(ServerProfile profile)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.SaveServerProfile(profile, new UserInfo(true));
            });
        }

        public void DeleteServerProfile(string name)
        {
            ServerResponseHandlers.Run(() =>
             {
                 return Admin.DeleteServerProfile(name, new UserInfo(true));
             });
        }

        public void LogErrorEvent(ErrorInfo errorInfo, string component = null)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Server.LogErrorEvent(errorInfo, component);
            });
        }

        /// <summary>
        /// Uses the method-group form of RunAndReturn, which receives the server method and its two
        /// arguments and returns the server's int result.
        /// </summary>
        public int ChangeJobPriority(long jobId, JobPriority newPriority)
        {
            return ServerResponseHandlers.RunAndReturn(Server.ChangeJobPriority, jobId, newPriority);
        }

        public void SaveClusterSettings(ClusterSettings properties)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.SaveClusterSettings(properties, new UserInfo(true));
            });
        }

        /// <summary>
        /// Writes the connect properties to Server.AdminFilePath. LoadServerConnectProperties reads
        /// from the same path, so a save followed by a load returns the stored values.
        /// </summary>
        public void SaveServerConnectProperties(ServerConnectProperties properties)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.SaveServerConnectProperties(Server.AdminFilePath, properties);
            });
        }

        public ServerConnectProperties LoadServerConnectProperties()
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Admin.LoadServerConnectProperties(Server.AdminFilePath);
            });
        }

        /// <summary>
        /// Forwards the request type together with a new UserInfo(true), so the operation does not
        /// carry the calling user.
        /// </summary>
        public void ServerOperation(ServerRequestType requestType)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Server.ServerOperation(requestType, new UserInfo(true));
            });
        }

        public void ServerRestart()
        {
            ServerResponseHandlers.Run(() =>
            {
                return Server.ServerRestart();
            });
        }

        /// <summary>
        /// Starts the preview job async.
        /// </summary>
        /// <param name="job">The job.</param>
        public long StartPreviewJob(IJob job)
        {
            return ServerResponseHandlers.RunAndReturn(Server.StartPreviewJob, (Job)job, new UserInfo(true));
        }

        /// <summary>
        /// Terminates the preview job.
        /// </summary>
        public void TerminatePreviewJob(long jobId)
        {
            // Preview termination goes to TerminatePreviewProcess, which is separate from
            // TerminateProcess used for ordinary jobs.
            ServerResponseHandlers.Run(Server.TerminatePreviewProcess, jobId, new UserInfo(true));

        }

        /// <summary>
        /// Gets the monitoring info.
        /// </summary>
        /// <param name="requestInfo">The request info.</param>
        public JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            // Preview monitoring uses its own server method; ordinary jobs use
            // GetJobMonitoringInfo.
            return ServerResponseHandlers.Run(Server.GetPreviewJobMonitoringInfo, requestInfo);
        }

        public void DisposePreviewJob(long jobId)
        {
            // Releases the preview process on the server; this is a separate step from
            // TerminatePreviewJob.
            ServerResponseHandlers.Run(Server.DisposePreviewProcess, jobId);
        }

        public PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
        {
            // Overwrites UserInfo on the caller's own request object before forwarding, so the
            // caller sees this change after the call returns.
            requestInfo.UserInfo = new UserInfo(true);
            return ServerResponseHandlers.Run(Server.GetPreviewData, requestInfo);
        }

        public void DeleteDeployment(string name)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.DeleteDeployment(name);
            });
        }

        /// <summary>
        /// Calls the server directly without the response handlers, so exceptions reach the caller
        /// unchanged.
        /// </summary>
        internal IServiceContext ProcessRestRequest(IntegrationService.ServiceContext context)
        {
            return Server.ProcessRestRequest(context);
        }

        /// <summary>
        /// Read through Server on each access, so it requires Server to be set.
        /// </summary>
        public IServerComponentPortalManager PortalManager => Server.PortalManager;

        public long StartJob(IJob job)
        {
            // "as" yields null when the IJob is not a Job.
            var jd = job as Job;
            // CheckLocalServer dereferences the job when the server runs in-process, so in that
            // case the job must be a Job.
            CheckLocalServer(jd);

            // Unlike the preview and stop paths, this passes the job's own UserInfo, which may be
            // null.
            return ServerResponseHandlers.RunAndReturn(Server.StartJob, job as Job, job.UserInfo);
        }

        public void TerminateJob(long jobId, UserInfo userInfo = null)
        {
            // A null userInfo is forwarded as is; the default is not replaced here.
            ServerResponseHandlers.Run(Server.TerminateProcess, jobId, userInfo);
        }

        public long ResumeJob(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            // parentId defaults to 0 and userInfo to null; both reach the server unchanged.
            return ServerResponseHandlers.RunAndReturn(Server.ResumeJob, jobId, parentId, userInfo);
        }

        public long RerunJob(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return ServerResponseHandlers.RunAndReturn(Server.RerunJob, jobId, parentId, userInfo);
        }

        /// <summary>
        /// Stopping uses StopProcess with a new UserInfo(true), unlike TerminateJob, which forwards
        /// the caller's userInfo.
        /// </summary>
        public void StopJob(long jobId)
        {
            ServerResponseHandlers.Run(Server.StopProcess, jobId, new UserInfo(true));
        }

        /// <summary>
        /// Adjusts a job before it starts. This applies only when IsInprocServer is true; jobs sent
        /// to a non-in-process server are left as the caller set them.
        /// </summary>
        private void CheckLocalServer(Job job)
        {
            if (!IsInprocServer) return;

            // For in-process execution the job is forced to be multi-threaded, overriding any
            // IsSingleThreaded value the caller set.
            job.IsSingleThreaded = false;
        }

        /// <summary>
        /// Get the Process Id of a Job.
        /// </summary>
        /// <returns>Process Id</returns>
        public long GetRunningProcessId(string filePath)
        {
            // Uses its own try/catch instead of ServerResponseHandlers. Any exception is converted
            // by BuildServerException and the result is thrown.
            try
            {
                return Server.FindRunningProcess(filePath);
            }
            catch (Exception ex)
            {
                throw BuildServerException(ex);
            }
        }

        public Response<long> Process(long processId, string objectData)
        {
            try
            {
                // The single string is wrapped in a one-element object array, because
                // ProcessObject takes an array of objects.
                return Server.ProcessObject(processId, new object[] { objectData });
            }
            catch (Exception ex)
            {
                throw BuildServerException(ex);
            }
        }

        /// <summary>
        /// Asks for a number of job infos with a new UserInfo(true); the overload below takes a
        /// filter instead of a count.
        /// </summary>
        public JobInfo[] GetJobInfos(int count)
        {
            return ServerResponseHandlers.RunAndReturn(Server.GetJobInfos, count, new UserInfo(true));
        }

        public JobInfo[] GetJobInfos(JobListFilter filter)
        {
            return ServerResponseHandlers.RunAndReturn(Server.GetJobInfos, filter, new UserInfo(true));
        }

        public JobInfoShort[] GetJobInfosShort(long[] processIds)
        {
            // Receives an array of process ids and returns the short form for each; no user
            // identity is passed.
            return ServerResponseHandlers.RunAndReturn(Server.GetJobInfosShort, processIds);
        }

        public void DeleteJobInfos(JobListFilter filter)
        {
            // The server call returns nothing, so this method uses try/catch rather than a handler
            // that expects a result.
            try
            {
                Server.DeleteJobInfos(filter, new UserInfo(true));
            }
            catch (Exception ex)
            {
                throw BuildServerException(ex);
            }
        }

        public ServerInfo GetServerInfoDetailed(string diagnosticsFilePath)
        {
            // The diagnostics path goes to the server together with a new UserInfo(true).
            return ServerResponseHandlers.Run(() =>
            {
                return Server.GetServerInfoDetailed(new UserInfo(true), diagnosticsFilePath);
            });
        }

        public JobStatus GetJobStatus(long processId)
        {
            try
            {
                // With no server the status is reported as Running without any call. For example,
                // a proxy whose Server is null reports Running for process id 42.
                if (Server == null) return JobStatus.Running;
                return Server.GetJobStatus(processId);
            }
            catch (Exception ex)
            {
                throw BuildServerException(ex);
            }
        }

        public JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            // Forwards the request object unchanged; the preview counterpart uses a separate
            // server method.
            return ServerResponseHandlers.Run(Server.GetJobMonitoringInfo, requestInfo);
        }


        public VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId)
        {
            // The proxy method and the server method have differently ordered names; the job id
            // passes straight through.
            return ServerResponseHandlers.Run(Server.GetJobVisualMonitoringInfo, jobId);

        }

        public ErrorInfo GetJobErrorInfo(long jobId)
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.GetJobErrorInfo(jobId);
            });
        }

        public ServerHealthInfo[] GetServerHealthInfos()
        {
            // Health infos are requested with a new UserInfo(true).
            return ServerResponseHandlers.Run(Server.GetServerHealthInfos, new UserInfo(true));
        }

        public ServerEvent[] GetEvents(ServerEventFilter filter)
        {
            // The filter reaches GetServerEvents unchanged.
            return ServerResponseHandlers.Run(Server.GetServerEvents, filter);
        }

        public ScheduledJobTransfer[] GetScheduledJobs()
        {
            return ServerResponseHandlers.Run(Server.GetScheduledJobs, new UserInfo(true));
        }

        public ScheduledJobTransfer GetScheduledJob(long scheduledJobId)
        {
            return ServerResponseHandlers.RunAndReturn(Server.GetScheduledJob, scheduledJobId, new UserInfo(true));
        }

        public void DeleteScheduledJob(long id)
        {
            // RunAndReturn is used here, and its result is discarded because the method returns
            // void.
            ServerResponseHandlers.RunAndReturn(Server.DeleteScheduledJob, id, new UserInfo(true));
        }

        public ScheduledJobTransfer SaveScheduledJob(ScheduledJobTransfer job)
        {
            // A non-null job must be a ScheduledJob, or the cast throws InvalidCastException. A
            // null job passes the cast, yields null from ?., and so is saved with a new
            // UserInfo(true).
            return ServerResponseHandlers.RunAndReturn(Server.SaveScheduledJob, job, ((ScheduledJob)job)?.UserInfo ?? new UserInfo(true));
        }

        public long StartScheduledJob(long scheduledJobId)
        {
            try
            {
                // IsRuntime is set on the persister before LoadJob is called.
                var scheduler = new ScheduledJobTransferPersister { IsRuntime = true };
                // The loaded scheduled-job data is wrapped in a new Job, which is started below.
                var job = new Job(scheduler.LoadJob(scheduledJobId));
                // Calls Server.StartJob directly and blocks on Result, bypassing the response
                // handlers. If the loaded job has no UserInfo, a new UserInfo(true) is used.
                return Server.StartJob(job, job?.UserInfo ?? new UserInfo(true)).Result;
            }
            catch (Exception ex)
            {
                throw BuildServerException(ex);
            }
        }

        /// <summary>
        /// This method is used for to save the Cloud shared connections. 
        /// </summary>
        public void SaveCloudConnections(CloudConnectionManager connections)
        {
            // This call and the three cloud-connection calls below go straight to Server without
            // handlers or try/catch, so exceptions propagate unchanged.
            Server.SaveCloudConnections(connections);
        }
        /// <summary>
        /// This method is used for to add cloud connection in the Cloud shared connections. 
        /// </summary>
        public void AddCloudConnection(string key, FtpConnectInfo connection)
        {
            Server.AddCloudConnectionInfo(key, connection);
        }
        /// <summary>
        /// This method is used for to remove a particular cloud connection from the Cloud shared connections.
        /// </summary>
        public void RemoveCloudConnection(string sharedConnectionName)
        {
            Server.RemoveCloudConnection(sharedConnectionName);
        }
        /// <summary>
        /// This method is used for retrieving a cloud connection which is saved as FSConnection.
        /// </summary>
        public IFSConnection GetCloudConnection(string sharedConnectionName)
        {
            return Server.GetCloudConnection(sharedConnectionName);
        }

        /// <summary>
        /// This Method is used get all the types for the FS connections.
        /// </summary>

        public string[] GetCloudProviderList()
        {
            // Computed locally from the FSProviderType enum descriptions; the server is not
            // called.
            return EnumProcessor.GetDescriptions(typeof(FSProviderType));

        }

        /// <summary>
        /// Always null for this proxy.
        /// </summary>
        public FtpConnectInfo ConnectInfo => null;
        /// <summary>
        /// Tests the liked service to make sure the connections lead to success.
        /// </summary>
        /// <param name="sharedConnectionName">The shared connection name to test</param>
        public bool TestFSConnection(string sharedConnectionName)
        {
            // Returns the server's result for the named shared connection.
            return Server.TestFSConnection(sharedConnectionName);
        }

        /// <summary>
        /// Every Admin-based method reads Server.Admin at call time, so Server must be set before
        /// any of them is used.
        /// </summary>
        protected IServerComponentConfigUiSupport Admin => Server.Admin;

        public bool RegisterUser(RegisterModel info)
        {
            throw new NotImplementedException();
        }

        public AuthModel LoginUser(LoginModel info)
        {
            throw new NotImplementedException();
        }

        public bool LogoutUser()
        {
            throw new NotImplementedException();
        }

        public bool ResetUserPassword(ResetPasswordModel resetPasswordModel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// User and role loading goes to the Admin component, not to Server.
        /// </summary>
        public User[] LoadUsers(UserQueryFilter filter)
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Admin.LoadUsers(filter);
            });
        }

        public User LoadUser(long id)
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Admin.LoadUser(id);
            });
        }

        public void SaveUser(User user)
        {
            ServerResponseHandlers.Run(() =>
            {
                // Users are saved with a new UserInfo(true), not an identity from the caller.
                return Admin.SaveUser(user, new UserInfo(true));
            });
        }

        public void DeleteUser(long id)
        {
            ServerResponseHandlers.Run(() =>
             {
                 return Admin.DeleteUser(id, new UserInfo(true));
             });
        }

        public Role[] LoadRoles()
        {
            return ServerResponseHandlers.Run(() =>
             {
                 return Admin.LoadRoles();
             });
        }

        public Role LoadRole(long id)
        {
            return ServerResponseHandlers.Run(() =>
             {
                 return Admin.LoadRole(id);
             });
        }

        public void SaveRole(Role role)
        {
            ServerResponseHandlers.Run(() =>
             {
                 // As with users, role saves and deletes carry a new UserInfo(true).
                 return Admin.SaveRole(role, new UserInfo(true));
             });
        }

        public void DeleteRole(long id)
        {
            ServerResponseHandlers.Run(() =>
             {
                 return Admin.DeleteRole(id, new UserInfo(true));
             });
        }

        public void PurgeStaleJobs()
        {
            // Called directly, without handlers.
            Server.PurgeStaleJobs();
        }

        public SecurableResource[] GetResources(SecurableResourceType resourceType)
        {
            throw new NotImplementedException();
        }

        public (string Name, bool IsEnabled, string ParentName)[] GetAllPermittedCommands()
        {
            throw new NotImplementedException();
        }


        public void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.SaveVirtualDataModelInfo(virtualDataModelInfo, new UserInfo(true));
            });
        }

        public void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
        {
            ServerResponseHandlers.Run(() =>
            {
                // Only the Name is passed on; a null argument throws NullReferenceException when
                // the lambda runs inside Run.
                return Admin.DeleteVirtualDataModelInfo(virtualDataModelInfo.Name, new UserInfo(true));
            });
        }

        public void DeleteVirtualDataModelInfo(string name)
        {
            ServerResponseHandlers.Run(() =>
            {
                return Admin.DeleteVirtualDataModelInfo(name, new UserInfo(true));
            });
        }

        public EntityCacheInfo[] GetCacheInfos(string databaseName)
        {
            // Uses the method-group overload of Run with the database name as its only argument.
            return ServerResponseHandlers.Run(Server.GetCacheInfos, databaseName);
        }

        /// <summary>
        /// Fixed at false for this proxy.
        /// </summary>
        public bool IsLinuxServer => false;

        public ClusterSettings ClusterSettings => throw new NotImplementedException();

        public void DeleteVirtualDataModelInfo(string name, UserInfo userInfo)
        {
            throw new NotImplementedException();
        }

        public bool SendTestEmail(MailRequest mailRequest)
        {
            return ServerResponseHandlers.Run(() =>
            {
                // The mail request goes to the server unchanged, and the server's boolean result
                // is returned.
                return Server.SendTestEmail(mailRequest);
            });
        }

        /// <summary>
        /// Used to remove an Archive from cach
        /// </summary>
        public bool RemoveArchiveCache(string projectFilePath)
        {
            // Handled locally through JaldaLinContext.ArchiveCache instead of Server, passing
            // false as the second argument; the boolean comes straight from RemoveArchive.
            return JaldaLinContext.ArchiveCache.RemoveArchive(projectFilePath, false);
        }

        public bool SetLicenseKey(LicenseKeyRegistrationModel registration)
        {
            return ServerResponseHandlers.Run(() =>
            {
                // License registration, deactivation, update, activation and info retrieval each
                // go to Server through Run.
                return Server.SetLicense(registration);
            });
        }

        public bool DeactivateLicense()
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.DeactivateLicense();
            });
        }

        public LicenseActivationStatus UpdateLicense()
        {

            return ServerResponseHandlers.Run(() =>
            {
                return Server.UpdateLicense();
            });
        }

        public bool ActivateLicense(string key)
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.ActivateLicense(key);
            });
        }

        public LicenseInfo2 GetServerLicenseInfo()
        {
            return ServerResponseHandlers.Run(() =>
            {
                return Server.GetServerLicenseInfo();
            });
        }

        public bool RegisterOnline(LicenseKeyRegistrationModel registration)
        {
            throw new NotImplementedException();
        }

        public void ActivateUser(User user)
        {
            throw new NotImplementedException();
        }

        public void DeactivateUser(User user)
        {
            throw new NotImplementedException();
        }

        public long StartTestCaseJob(IJob job)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            throw new NotImplementedException();
        }

        public IArchive LoadArchiveRestApiDeployment(string name)
        {
            throw new NotImplementedException();
        }

        public IArchive[] LoadArchiveRestApiDeployments()
        {
            throw new NotImplementedException();
        }

        public void SaveArchiveRestApiDeployment(IArchive apiDeployment)
        {
            throw new NotImplementedException();
        }

        public void DeleteArchiveRestApiDeployment(string name)
        {
            throw new NotImplementedException();
        }

        public void DeleteArchvieRestApiDeployment(IArchive apiDeployment)
        {
            throw new NotImplementedException();
        }

        public RestApiDeployment LoadRestApiDeployment(string name)
        {
            throw new NotImplementedException();
        }

        public RestApiDeployment[] LoadRestApiDeployments()
        {
            throw new NotImplementedException();
        }

        public void SaveRestApiDeployment(RestApiDeployment apiDeployment)
        {
            throw new NotImplementedException();
        }

        public void DeleteRestApiDeployment(long id)
        {
            throw new NotImplementedException();
        }

        public void DeleteRestApiDeployment(RestApiDeployment apiDeployment)
        {
            throw new NotImplementedException();
        }

        #region Async implementation

        /// <summary>
        /// Each wrapper in this region starts its synchronous counterpart with Task.Run, so the
        /// blocking server call runs on a thread-pool thread. Any exception it throws is rethrown
        /// when the returned task is awaited.
        /// </summary>
        public async Task<JobMonitoringInfoBase> GetJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {
            return await Task.Run(() => GetJobMonitoringInfo(requestInfo));
        }

        public async Task<JobInfo[]> GetJobInfosAsync(int count)
        {
            return await Task.Run(() => GetJobInfos(count));
        }

        public async Task<JobInfo[]> GetJobInfosAsync(JobListFilter filter)
        {
            return await Task.Run(() => GetJobInfos(filter));
        }

        public async Task<JobInfoShort[]> GetJobInfosShortAsync(long[] processIds)
        {
            return await Task.Run(() => GetJobInfosShort(processIds));
        }

        public async Task<long> StartJobAsync(IJob job)
        {
            return await Task.Run(() => StartJob(job));
        }

        public async Task<long> StartTestCaseJobAsync(IJob job)
        {
            return await Task.Run(() => StartTestCaseJob(job));
        }

        public async Task<IEnumerable<RegressionInfo>> GetRegressionInfoAsync(RegressionInfoQueryFilter filter)
        {
            return await Task.Run(() => GetRegressionInfo(filter));
        }

        public async Task TerminateJobAsync(long jobId, UserInfo userInfo = null)
        {
            await Task.Run(() => TerminateJob(jobId, userInfo));
        }

        public async Task<long> ResumeJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return await Task.Run(() => ResumeJob(jobId, parentId, userInfo));
        }

        public async Task<long> RerunJobAsync(long jobId, long parentId = 0, UserInfo userInfo = null)
        {
            return await Task.Run(() => RerunJob(jobId, parentId, userInfo));
        }

        public async Task<long> StartPreviewJobAsync(IJob job)
        {
            return await Task.Run(() => StartPreviewJob(job));
        }

        public async Task TerminatePreviewJobAsync(long jobId)
        {
            await Task.Run(() => TerminatePreviewJob(jobId));
        }

        public async Task<JobMonitoringInfoBase> GetPreviewJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {
            return await Task.Run(() => GetPreviewJobMonitoringInfo(requestInfo));
        }

        public async Task<PreviewResponse> GetPreviewDataAsync(PreviewDataRequest requestInfo)
        {
            return await Task.Run(() => GetPreviewData(requestInfo));
        }

        public async Task DisposePreviewJobAsync(long jobId)
        {
            await Task.Run(() => DisposePreviewJob(jobId));
        }

        public async Task<int> ChangeJobPriorityAsync(long jobId, JobPriority newPriority)
        {
            return await Task.Run(() => ChangeJobPriority(jobId, newPriority));
        }

        public async Task DeleteJobInfosAsync(JobListFilter filter)
        {
            await Task.Run(() => DeleteJobInfos(filter));
        }

        public async Task<JobStatus> GetJobStatusAsync(long processId)
        {
            return await Task.Run(() => GetJobStatus(processId));
        }

        public async Task<ErrorInfo> GetJobErrorInfoAsync(long processId)
        {
            return await Task.Run(() => GetJobErrorInfo(processId));
        }

        public async Task<ServerMonitoringInfo> GetServerInfoAsync()
        {
            // Passes GetServerInfo as a method group to Task.Run; the same pattern is used for
            // other parameterless calls below.
            return await Task.Run(GetServerInfo);
        }

        public async Task CheckServerHealthAsync()
        {
            // CheckServerHealth runs on the thread pool, and any failure surfaces when the
            // returned task is awaited.
            await Task.Run(CheckServerHealth);
        }

        public async Task<ServerInfo> GetServerInfoDetailedAsync(string diagnosticsFilePath)
        {
            return await Task.Run(() => GetServerInfoDetailed(diagnosticsFilePath));
        }

        public async Task<ServerHealthInfo[]> GetServerHealthInfosAsync()
        {
            return await Task.Run(GetServerHealthInfos);
        }

        public async Task<ServerEvent[]> GetEventsAsync(ServerEventFilter filter)
        {
            return await Task.Run(() => GetEvents(filter));
        }

        public async Task<VisualMonitorDocumentInfo> GetJobMonitoringVisualInfoAsync(long jobId)
        {
            return await Task.Run(() => GetJobMonitoringVisualInfo(jobId));
        }

        public Task SaveServerConnectPropertiesAsync(ServerConnectProperties properties)
        {
            // Returns the Task.Run task directly instead of awaiting it; exceptions still surface
            // when the caller awaits the result.
            return Task.Run(() => SaveServerConnectProperties(properties));
        }

        public async Task<ServerConnectProperties> LoadServerConnectPropertiesAsync()
        {
            return await Task.Run(LoadServerConnectProperties);
        }

        public async Task StopJobAsync(long jobId)
        {
            await Task.Run(() => StopJob(jobId));
        }

        public async Task ServerOperationAsync(ServerRequestType requestType)
        {
            await Task.Run(() => ServerOperation(requestType));
        }

        public async Task ServerRestartAsync()
        {
            await Task.Run(ServerRestart);
        }

        public async Task LogErrorEventAsync(ErrorInfo errorInfo, string component = null)
        {
            await Task.Run(() => LogErrorEvent(errorInfo, component));
        }

        public async Task<FunctionInfo[]> GetFunctionsAsync()
        {
            return await Task.Run(GetFunctions);
        }

        public async Task<FunctionInfo> GetFunctionAsync(string functionSignature)
        {
            return await Task.Run(() => GetFunction(functionSignature));
        }

        public async Task<bool> ResetUserPasswordAsync(ResetPasswordModel resetPasswordModel)
        {
            return await Task.Run(() => ResetUserPassword(resetPasswordModel));
        }

        public async Task<bool> RegisterUserAsync(RegisterModel info)
        {
            return await Task.Run(() => RegisterUser(info));
        }

        public async Task<AuthModel> LoginUserAsync(LoginModel info)
        {
            return await Task.Run(() => LoginUser(info));
        }

        public async Task<bool> LogoutUserAsync()
        {
            return await Task.Run(LogoutUser);
        }

        public async Task<bool> SendTestEmailAsync(MailRequest mailRequest)
        {
            return await Task.Run(() => SendTestEmail(mailRequest));
        }

        public async Task<bool> RemoveArchiveCacheAsync(string projectFilePath)
        {
            return await Task.Run(() => RemoveArchiveCache(projectFilePath));
        }

        public async Task<bool> SetLicenseKeyAsync(LicenseKeyRegistrationModel key)
        {
            return await Task.Run(() => SetLicenseKey(key));
        }

        public async Task<LicenseActivationStatus> UpdateLicenseAsync()
        {
            return await Task.Run(UpdateLicense);
        }

        public async Task<bool> RegisterOnlineAsync(LicenseKeyRegistrationModel registrationModel)
        {
            return await Task.Run(() => RegisterOnline(registrationModel));
        }

        public async Task<LicenseInfo2> GetServerLicenseInfoAsync()
        {
            return await Task.Run(GetServerLicenseInfo);
        }

        public async Task<ScheduledJobTransfer[]> GetScheduledJobsAsync()
        {
            return await Task.Run(GetScheduledJobs);
        }

        public async Task<ScheduledJobTransfer> GetScheduledJobAsync(long jobId)
        {
            return await Task.Run(() => GetScheduledJob(jobId));
        }

        public async Task<long> StartScheduledJobAsync(long scheduledJobId)
        {
            // Runs the blocking StartScheduledJob, including its Result wait, on a thread-pool
            // thread.
            return await Task.Run(() => StartScheduledJob(scheduledJobId));
        }

        public async Task DeleteScheduledJobAsync(long id)
        {
            await Task.Run(() => DeleteScheduledJob(id));
        }

        public async Task<ScheduledJobTransfer> SaveScheduledJobAsync(ScheduledJobTransfer job)
        {
            // Carries the same cast rule as SaveScheduledJob: a non-null job must be a
            // ScheduledJob.
            return await Task.Run(() => SaveScheduledJob(job));
        }

        public async Task<ServerProfile[]> GetServerProfilesAsync()
        {
            // Wraps GetServerProfiles.
            return await Task.Run(GetServerProfiles);
        }

        public async Task<ServerProfile> LoadServerProfileAsync(string name)
        {
            return await Task.Run(() => LoadServerProfile(name));
        }

        public async Task SaveServerProfileAsync(ServerProfile profile)
        {
            await Task.Run(() => SaveServerProfile(profile));
        }

        public async Task DeleteServerProfileAsync(string name)
        {
            await Task.Run(() => DeleteServerProfile(name));
        }

        public async Task<ClusterSettings> LoadClusterSettingsAsync()
        {
            return await Task.Run(LoadClusterSettings);
        }

        public async Task SaveClusterSettingsAsync(ClusterSettings properties)
        {
            await Task.Run(() => SaveClusterSettings(properties));
        }

        public async Task<Deployment[]> LoadDeploymentsAsync()
        {
            // Wraps LoadDeployments; the save and delete wrappers below follow the same pattern.
            return await Task.Run(LoadDeployments);
        }

        public async Task<Deployment> LoadDeploymentAsync(string name)
        {
            return await Task.Run(() => LoadDeployment(name));
        }

        public async Task SaveDeploymentAsync(Deployment deployment)
        {
            await Task.Run(() => SaveDeployment(deployment));
        }

        public async Task DeleteDeploymentAsync(string name)
        {
            await Task.Run(() => DeleteDeployment(name));
        }

        public async Task<User[]> LoadUsersAsync(UserQueryFilter filter)
        {
            return await Task.Run(() => LoadUsers(filter));
        }

        public async Task<User> LoadUserAsync(long id)
        {
            return await Task.Run(() => LoadUser(id));
        }

        public async Task SaveUserAsync(User user)
        {
            await Task.Run(() => SaveUser(user));
        }

        public async Task DeleteUserAsync(long id)
        {
            await Task.Run(() => DeleteUser(id));
        }

        public async Task ActivateUserAsync(User user)
        {
            await Task.Run(() => ActivateUser(user));
        }

        public async Task DeactivateUserAsync(User user)
        {
            await Task.Run(() => DeactivateUser(user));
        }

        public async Task<Role[]> LoadRolesAsync()
        {
            return await Task.Run(LoadRoles);
        }

        public async Task<Role> LoadRoleAsync(long id)
        {
            return await Task.Run(() => LoadRole(id));
        }

        public async Task SaveRoleAsync(Role role)
        {
            await Task.Run(() => SaveRole(role));
        }

        public async Task DeleteRoleAsync(long id)
        {
            await Task.Run(() => DeleteRole(id));
        }

        public async Task<SecurableResource[]> GetResourcesAsync(SecurableResourceType resourceType)
        {
            return await Task.Run(() => GetResources(resourceType));
        }

        public async Task PurgeStaleJobsAsync()
        {
            await Task.Run(PurgeStaleJobs);
        }

        public async Task<VirtualDataModelInfo> LoadVirtualDataModelInfoAsync(string name)
        {
            // The virtual data model loads are wrapped the same way as the other Task.Run calls.
            return await Task.Run(() => LoadVirtualDataModelInfo(name));
        }

        public async Task<VirtualDataModelInfo[]> LoadVirtualDataModelInfosAsync()
        {
            return await Task.Run(LoadVirtualDataModelInfos);
        }

        public async Task SaveVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
        {
            await Task.Run(() => SaveVirtualDataModelInfo(virtualDataModelInfo));
        }

        public async Task DeleteVirtualDataModelInfoAsync(string name)
        {
            await Task.Run(() => DeleteVirtualDataModelInfo(name));
        }

        public async Task DeleteVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
        {
            // Runs the object overload, which deletes the model by its Name.
            await Task.Run(() => DeleteVirtualDataModelInfo(virtualDataModelInfo));
        }

        public async Task<EntityCacheInfoDetailed> GetCacheInfoDetailedAsync(string databaseName, string entityName)
        {
            // Wraps GetCacheInfoDetailed with both names passed unchanged.
            return await Task.Run(() => GetCacheInfoDetailed(databaseName, entityName));
        }

        public async Task<EntityCacheInfo[]> GetCacheInfosAsync(string databaseName)
        {
            return await Task.Run(() => GetCacheInfos(databaseName));
        }

        public async Task<VirtualDbInfo> GetVirtualDatabaseInfoAsync(string databaseName)
        {
            // Wraps GetVirtualDatabaseInfo for the named database.
            return await Task.Run(() => GetVirtualDatabaseInfo(databaseName));
        }

        #endregion
    }
}
