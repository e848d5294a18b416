/*
 * Records server events and health snapshots in the repository and answers monitoring queries
 * about them. Events raised by the host are stamped in UTC and queued on an unbounded
 * single-reader channel. A consumer task started in OnStart drains that channel through AddEvent,
 * which filters, enriches and persists each event; when persisting fails, it falls back to a
 * throttled machine event log. Each Pulse saves this server's health info, refreshes
 * IsClusterDbConfigured and at most once a day deletes inactive servers, while the static GetInfo,
 * also used by the null monitor, adds client version data cached for 15 minutes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

internal class ServerComponentServerHealthMonitor : ServerComponentBase, IServerHealthMonitor
{
    /// <summary>
    /// Caps how many errors go to the machine event log when inserts fail. The call that brings the
    /// count to ten writes a notice instead, and nothing more is written until a successful insert
    /// resets the counter.
    /// </summary>
    private const int MaxErrorsToWrite = 10;
    private const int VERSION_CACHE_MINUTES = 15;
    private readonly ServerEventPersister EventPersister;
    private readonly ServerHealthInfoPersister InfoPersister;
    private readonly string[] IpAddresses;
    /// <summary>
    /// Counts fallback attempts since the last successful insert. LastWritten starts a day back so
    /// the first fallback error is not held back by the two-minute spacing.
    /// </summary>
    private int ErrorLogWrittenCount;
    private DateTime LastWritten = DateTime.Now.AddDays(-1);
    private DateTime LastPurge;
    /// <summary>
    /// Holds the last error written to the machine log; a new error with the same message is
    /// skipped without touching the counter.
    /// </summary>
    private ErrorInfo PreviousMachineLogError;
    private readonly Channel<ServerEvent> _eventChannel;
    private readonly CancellationTokenSource _consumerCts;
    private Task _consumerTask;

    private static string VERSION_INFO_URL => DeploymentConfiguration.GetVersionUrl();
    /// <summary>
    /// Version fields are static and guarded by _versionLock, so all monitors share one cached
    /// result. MinValue forces a fetch on the first call.
    /// </summary>
    private static DateTime _lastVersionCheck = DateTime.MinValue;
    private static string _cachedLatestVersion = string.Empty;
    private static string _cachedRequiredVersion = string.Empty;
    private static readonly object _versionLock = new object();

    public bool IsClusterDbConfigured { get; private set; }
    protected override bool IsDisabledForCloud => true;

    public ServerComponentServerHealthMonitor(IServerComponentHost host) : base(host)
    {
        EventPersister = new ServerEventPersister(host);
        InfoPersister = new ServerHealthInfoPersister(host.DbInfo);
        // Subscribing in the constructor means events raised before OnStart wait in the channel
        // and are persisted once the consumer starts.
        host.ServerEvent += host_ServerEvent;
        PulseCount = MaxErrorsToWrite;
        IpAddresses = GetIpAddresses();
        // SingleReader matches the one consumer task, so queued events are persisted one at a
        // time.
        _eventChannel = Channel.CreateUnbounded<ServerEvent>(new UnboundedChannelOptions { SingleReader = true });
        _consumerCts = new CancellationTokenSource();
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ServerHealthMonitor;

    public void AddEvent(ServerEvent serverEvent)
    {
        try
        {
            // While a cloud deployment is not ready, plain Info events are dropped; warnings and
            // anything carrying ErrorInfo still go through.
            if (JaldaLinContext.IsCloudDeployment && !JaldaLinContext.IsReady && serverEvent.Severity == ServerEventSeverity.Info && serverEvent.ErrorInfo == null)
                return;

            serverEvent.ServerName = JaldaLinContext.IsCloudDeployment ? Host.Name : ServerNameResolver.ServerNameWithPort;
            
            if (serverEvent.ErrorInfo != null && string.IsNullOrWhiteSpace(serverEvent.Message))
                serverEvent.Message = serverEvent.ErrorInfo.Message;

            // Any event with ErrorInfo is stored as an error, whatever severity it was raised
            // with.
            if (serverEvent.ErrorInfo != null)
                serverEvent.Severity = ServerEventSeverity.Error;

            // Skips this method's own frame. For events arriving through the queue, the captured
            // stack is the consumer task's, not that of the code that raised the event.
            serverEvent.EventCallStack = new StackTrace(1).ToString();

            // Compares enum values numerically. Events below the profile's configured severity are
            // neither stored nor sent to the machine log.
            if (serverEvent.Severity < Host.ServerProfile.EventSeverity)
                return;

            using (var con = Host.CreateAndOpenConnection())
            {
                EventPersister.InsertWithParameters(serverEvent, false, con);
            }

            // A successful insert resets the throttle, so after the next repository failure up to
            // nine errors can again be written, at least two minutes apart, with the first one
            // written immediately.
            ErrorLogWrittenCount = 0;
            LastWritten = DateTime.Now.AddDays(-1);
        }
        catch (Exception ex)
        {
            // Only events with ErrorInfo fall back to the machine log. WriteToMachineEventLog
            // relies on this, since it reads ErrorInfo.Message without a null check.
            if (serverEvent.ErrorInfo != null)
                WriteToMachineEventLog(serverEvent);
        }
    }

    /// <summary>
    /// Repository failures, already wrapped as TransferException by the list helper, become an
    /// Error response here.
    /// </summary>
    public Response<ServerHealthInfo[]> GetServerHealthInfos(UserInfo userInfo)
    {
        var response = new Response<ServerHealthInfo[]>();

        try
        {
            var result = GetServerHealthInfoList();
            response.Result = result.ToArray();
        }
        catch (Exception ex)
        {
            response.ResponseType = CommandResponseType.Error;
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<ServerEvent[]> GetServerEvents(ServerEventFilter filter)
    {
        var response = new Response<ServerEvent[]>();

        try
        {
            response.Result = GetEventList(filter).ToArray();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;
        }

        return response;
    }
    
    /// <summary>
    /// Translates the paged grid request into a ServerEventFilter, then runs two queries: the total
    /// count for the filter, and the page selected by Start and Limit.
    /// </summary>
    public Response<ServerLogsResponseDTO> GetServerEventsWithCount(ServerLogsRequestDTO obj)
    {
        var response = new Response<ServerLogsResponseDTO>();

        try
        {
            var filter = new ServerEventFilter();
            filter.OrderByList.Add(new OrderBy(obj.SortColumnName, obj.SortOrder));
            if (!string.IsNullOrEmpty(obj.FromDate))
                filter.FromDate = DateTime.ParseExact(obj.FromDate, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(obj.ToDate))
                filter.ToDate = DateTime.ParseExact(obj.ToDate, "dd/MM/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
            if (obj.Search != null)
                filter.SearchText = obj.Search;
            
            // All is widened to the combination of Info, Warning and Error so the filter covers
            // each of the three levels.
            if (obj.Severity == ServerEventSeverity.All)
                filter.Severity = ServerEventSeverity.Info | ServerEventSeverity.Warning | ServerEventSeverity.Error;
            else
                filter.Severity = obj.Severity;

            filter.StartAt = obj.Start;
            filter.MaxItems = obj.Limit;
            // The count uses the tenant database connection, while the page is read through the
            // host's ServerMonitoring connection.
            var count = GetEventCount(filter);
            var result = GetEventList(filter).ToArray();
            response.Result = new ServerLogsResponseDTO(result, count);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;
        }

        return response;
    }

    public Response<ServerMonitoringInfo> GetServerInfo()
    {
        return GetInfo(Host, IpAddresses);
    }
    
    public Response<ServerInfo> GetServerInfoDetailed(UserInfo userInfo, string diagnosticsFilePath)
    {
        return GetInfoDetailed(Host, userInfo, diagnosticsFilePath);
    }

    public void StartServerDiagnosticsGeneration(UserInfo userInfo, string diagnosticsFilePath)
    {
        // Returns at once. The outcome is reported only as server events raised by
        // GenerateDiagnosticsAsync, which come back through this monitor's own queue.
        Task.Run(() =>
        {
            GenerateDiagnosticsAsync(userInfo, diagnosticsFilePath);
        });
    }

    /// <summary>
    /// Runs synchronously on the worker thread. An error arrives either as ErrorInfo on the
    /// response or as an exception; both are raised as Error events carrying the user name, and
    /// success raises an Info event naming the path.
    /// </summary>
    private void GenerateDiagnosticsAsync(UserInfo userInfo, string diagnosticsFilePath)
    {
        try
        {
            var response = GetInfoDetailed(Host, userInfo, diagnosticsFilePath);
            
            if (response.ErrorInfo != null)
            {
                Host.RaiseServerEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Error,
                    Message = string.Format(Localizable.Messages.ServerDiagnosticsGenerationFailedP0.Text, response.ErrorInfo.Message),
                    UserName = userInfo?.UserName
                });
                return;
            }

            Host.RaiseServerEvent(new ServerEvent
            {
                Severity = ServerEventSeverity.Info,
                Message = string.Format(Localizable.Messages.ServerDiagnosticsFileWasSavedToP0.Text, diagnosticsFilePath),
                UserName = userInfo?.UserName
            });
        }
        catch (Exception e)
        {
            Host.RaiseServerEvent(new ServerEvent
            {
                Severity = ServerEventSeverity.Error,
                Message = string.Format(Localizable.Messages.ServerDiagnosticsGenerationFailedP0.Text, e.Message),
                ErrorInfo = new ErrorInfo(e),
                UserName = userInfo?.UserName
            });
        }
    }

    /// <summary>
    /// Updates this server's row or inserts it. A failure is reported through RaiseErrorEvent
    /// instead of propagating, so the rest of Pulse still runs.
    /// </summary>
    private void SaveServerHealthInfo(ServerHealthInfo info)
    {
        try
        {
            using (var con = Host.CreateAndOpenConnection())
            {
                InfoPersister.UpdateElseInsertWithParams(info, false, con);
            }
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    private void WriteToMachineEventLog(ServerEvent serverEvent)
    {
        // Suppresses consecutive duplicates by message text; only the last written error is
        // remembered.
        if (PreviousMachineLogError != null && PreviousMachineLogError.Message == serverEvent.ErrorInfo.Message)
            return;

        // Take failures with different messages at 0:00, 0:30 and 2:30 after a reset. They raise
        // the count to 1, 2 and 3, and only the first and third are written, because the second
        // comes within two minutes of the first.
        bool canWriteMorePulse = (DateTime.Now - LastWritten).TotalMinutes > 2;
        // Exact equality makes the notice appear once. From the eleventh attempt on, neither
        // branch writes.
        if (Interlocked.Increment(ref ErrorLogWrittenCount) == MaxErrorsToWrite)
        {
            Host.EventLogWriter.Write(
                new UnhandledErrorEventArgs
                {
                    ErrorInfo = new ErrorInfo(Localizable.Messages.LorlaviaRepositoryMayBeInaccessible_NoMoreErrorsWillBeWrittenToMachineEventLogTillRepositoryIsAccessible.Text)
                });
        }
        else if (ErrorLogWrittenCount < MaxErrorsToWrite && canWriteMorePulse)
        {
            Host.EventLogWriter.Write(
                new UnhandledErrorEventArgs
                {
                    ErrorInfo = serverEvent.ErrorInfo
                });

            LastWritten = DateTime.Now;
            PreviousMachineLogError = serverEvent.ErrorInfo;
        }
    }

    /// <summary>
    /// Fetches the version file and reads two "Key: value" lines. Any attempt, successful or
    /// failed, within the last 15 minutes is answered from the cache without a request.
    /// </summary>
    private static (string latest, string required) GetClientVersionInfo()
    {
        lock (_versionLock)
        {
            // Return cached values if they're still valid (15 minutes)
            if ((DateTime.Now - _lastVersionCheck).TotalMinutes < VERSION_CACHE_MINUTES)
            {
                return (_cachedLatestVersion, _cachedRequiredVersion);
            }

            try
            {
                using (var client = new HttpClient())
                {
                    // Blocks on the HTTP call while holding the lock, so concurrent callers wait
                    // and then get this fetch's cached result.
                    var versionFileContent = client.GetStringAsync(VERSION_INFO_URL).Result;
                    var latestVersion = string.Empty;
                    var requiredVersion = string.Empty;

                    using var reader = new System.IO.StringReader(versionFileContent);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("LatestClientVersion:"))
                        {
                            // Split keeps the text between the first and second colon, so
                            // "LatestClientVersion: 5.1 " yields "5.1". A key missing from the
                            // file stays empty, and a later matching line overwrites an earlier
                            // one.
                            latestVersion = line.Split(':')[1].Trim();
                        }
                        else if (line.StartsWith("RequiredClientVersion:"))
                        {
                            requiredVersion = line.Split(':')[1].Trim();
                        }
                    }

                    // Cache the results
                    _cachedLatestVersion = latestVersion;
                    _cachedRequiredVersion = requiredVersion;
                    _lastVersionCheck = DateTime.Now;

                    return (latestVersion, requiredVersion);
                }
            }
            catch (Exception)
            {
                // A failed check is timed too, so the next try waits for the cache period.
                _lastVersionCheck = DateTime.Now;
                // If version check fails, use cached values if available, otherwise return empty strings
                if (!string.IsNullOrEmpty(_cachedLatestVersion) || !string.IsNullOrEmpty(_cachedRequiredVersion))
                {
                    return (_cachedLatestVersion, _cachedRequiredVersion);
                }
                return (string.Empty, string.Empty);
            }
        }
    }

    /// <summary>
    /// Static so the null monitor can report the same snapshot. The repository configuration check
    /// decides both Status and ErrorInfo.
    /// </summary>
    internal static Response<ServerMonitoringInfo> GetInfo(IServerComponentHost host, string[] ipAddresses)
    {
        var response = new Response<ServerMonitoringInfo>();

        try
        {
            var (isRepositoryConfigured, errorInfo) = host.IsRepositoryConfigured();
            var (latestClientVersion, requiredClientVersion) = GetClientVersionInfo();

            // ClusterName joins cluster name, database and server with underscores: cluster A on
            // database B at server C gives A_B_C. When the repository is not configured, Status is
            // RepositoryUnavailable and ErrorInfo is the check's error rather than the connect
            // error.
            response = new Response<ServerMonitoringInfo>()
            {
                Result = new ServerMonitoringInfo()
                {
                    ServerName = JaldaLinContext.IsCloudDeployment ? host.Name : ServerNameResolver.ServerNameWithPort,
                    RunningProcessesCount = host.RunningProcesses,
                    NonAiRunningProcessesCount = host.NonAiRunningProcesses,
                    StagingDirectory = host.ClusterSettings.StagingDirectory.UncPath,
                    ClusterDisplayName = host.ClusterSettings.Name,
                    ClusterName = (host.ClusterSettings.Name + "_" + host.DbInfo.Database + "_" + host.DbInfo.Server),
                    Status = isRepositoryConfigured ? host.Status : ServerMonitoringStatus.RepositoryUnavailable,
                    IpAddresses = ipAddresses,
                    ErrorInfo = isRepositoryConfigured ? host.GetRepositoryConnectError() : errorInfo,
                    IsRestServer = JaldaLinContext.IsServer,
                    ServerPathMappings = host.ClusterSettings.ServerPathMappings,
                    IsLinuxServer = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows),
                    CurrentTime = DateTime.UtcNow,
                    ServiceName = JaldaLinContext.ServiceName,
                    ProductServiceType = ServerConstants.ProductServiceType,
                    BuildVersion = System.Environment.GetEnvironmentVariable("BUILD_VERSION"),
                    LatestClientVersion = latestClientVersion,
                    RequiredClientVersion = requiredClientVersion
                }
            };

            // With all three parts null, the join yields just "__", so a localized not-configured
            // label replaces it.
            if (host.ClusterSettings.Name == null &&
                host.DbInfo.Database == null &&
                host.DbInfo.Server == null)
            {
                response.Result.ClusterName = Localizable.Messages.ClusterNotConfigured.Text;
            }

            // The display name falls back to ClusterName, which may by now be the not-configured
            // label.
            if (string.IsNullOrEmpty(response.Result.ClusterDisplayName))
            {
                response.Result.ClusterDisplayName = response.Result.ClusterName;
            }
        }
        catch (Exception ex)
        {
            // Only ErrorInfo is set here. If the exception came while building the result, the
            // response is the empty one created above.
            response.ErrorInfo = new ErrorInfo(ex);
        }
        
        return response;
    }

    /// <summary>
    /// Passes whether the caller lacks server-admin permission to ServerInfoHelper.Create. When a
    /// path is given it also writes the diagnostics file and records the resolved path, or null, on
    /// the result.
    /// </summary>
    internal Response<ServerInfo> GetInfoDetailed(IServerComponentHost Host, UserInfo userInfo, string diagnosticsFilePath)
    {
        var response = new Response<ServerInfo>();

        try
        {
            var permission = Host.ClusterSettings.GetPermission(userInfo);

            response = new Response<ServerInfo>()
            {
                Result = ServerInfoHelper.Create(Host, !permission.IsServerAdmin)
            };
            
            response.Result.LastDiagnosticsFileWrittenTo = WriteServerDiagnostics(userInfo, response.Result, diagnosticsFilePath);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    private string WriteServerDiagnostics(UserInfo user, ServerInfo info, string diagnosticsFilePath)
    {
        if (string.IsNullOrWhiteSpace(diagnosticsFilePath))
            return null;

        // The caller receives the path as mapped by FilePath.ToServer, which is the one the file
        // is saved to.
        diagnosticsFilePath = FilePath.ToServer(Host, diagnosticsFilePath);
        DiagnosticsInfo.SaveTo(Host, user, diagnosticsFilePath, info);
        return diagnosticsFilePath;
    }

    private void host_ServerEvent(object sender, ServerEventArgs e)
    {
        // Stamped when the event is raised, so the stored time does not depend on how long the
        // event waits in the queue.
        e.ServerEvent.CreateDtTm = DateTime.UtcNow;
        // Non-blocking enqueue - never waits, always returns immediately
        _eventChannel.Writer.TryWrite(e.ServerEvent);
    }

    private async Task ProcessEventQueue()
    {
        try
        {
            // Ends when the writer is completed and the channel drained, or when the token is
            // cancelled.
            await foreach (var evt in _eventChannel.Reader.ReadAllAsync(_consumerCts.Token))
            {
                AddEvent(evt);
            }
        }
        catch (OperationCanceledException)
        {
            // Expected during shutdown
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribes first so nothing is enqueued after Complete. It then cancels the consumer
        // and waits up to five seconds for it before disposing the token source.
        Host.ServerEvent -= host_ServerEvent;
        _eventChannel.Writer.Complete();
        _consumerCts.Cancel();
        _consumerTask?.Wait(TimeSpan.FromSeconds(5));
        _consumerCts.Dispose();
        base.Dispose(disposing);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Starts draining events queued since construction, then runs a first Pulse straight away.
        _consumerTask = Task.Run(ProcessEventQueue);
        Pulse();
    }

    protected override void Pulse()
    {
        var info = ServerInfoHelper.CreateHealthInfo(Host);

        SaveServerHealthInfo(info);

        try
        {
            // Item1 is the configured flag; any exception from the check counts as not configured.
            IsClusterDbConfigured = Host.IsRepositoryConfigured().Item1;
        }
        catch
        {
            IsClusterDbConfigured = false;
        }

        PurgeStaleServers();
    }

    private void PurgeStaleServers()
    {
        try
        {
            // LastPurge starts at DateTime.MinValue, so the first pulse purges. It is stamped
            // before the delete, so a failed delete is not retried for a day.
            if ((DateTime.UtcNow - LastPurge).TotalDays < 1) // Run once a day
                return;

            LastPurge = DateTime.UtcNow;

            using (var con = Host.DbInfo.CreateAndOpenConnection())
            {
                InfoPersister.DeleteInactiveServers(con);
            }
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    /// <summary>
    /// Compares text forms exactly, so the address must be written the way DNS returns it. A lookup
    /// failure answers false.
    /// </summary>
    internal static bool IsMyIpAddress(string myAddress)
    {
        try
        {
            var host = Dns.GetHostEntry(Environment.MachineName);
            return host.AddressList.Any(address => address.ToString() == myAddress);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Resolved once in the constructor. A DNS failure leaves the monitor reporting an empty
    /// address list.
    /// </summary>
    private string[] GetIpAddresses()
    {
        try
        {
            var host = Dns.GetHostEntry(Environment.MachineName);
            return host.AddressList.Select(item => item.ToString()).ToArray();
        }
        catch (Exception)
        {
            return [];
        }
    }

    /// <summary>
    /// Uses a default ServerHealthInfoFilter. Errors are rethrown as TransferException for the
    /// public wrapper to turn into an Error response.
    /// </summary>
    private IEnumerable<ServerHealthInfo> GetServerHealthInfoList()
    {
        try
        {
            var filter = new ServerHealthInfoFilter();

            using (var con = Host.DbInfo.CreateAndOpenConnection())
            {
                return InfoPersister.Query(filter, con);
            }
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }

    private long GetEventCount(ServerEventFilter filter)
    {
        try
        {
            using (var con = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                return EventPersister.QueryCount(filter, con);
            }
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }
    
    private IEnumerable<ServerEvent> GetEventList(ServerEventFilter filter)
    {
        try
        {
            using (var con = Host.CreateAndOpenConnection(HostConnectionUsage.ServerMonitoring))
            {
                return EventPersister.Query(filter, con);
            }
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }

    public bool IsInfraComponent => false;
}
