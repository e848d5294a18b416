using Selmerel.Services;
using System.Data;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using MultitenantLandlordService.Common;

namespace MultitenantLandlordService.Controllers;

using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using Selmerel.Oql;
using MultitenantLandlordService.Services;
using MultitenantLandlordService.Models;
using MultitenantLandlordService.Persisters;
using UserManager = Selmerel.ApiFramework.Services.AUserManager;
using Platform = global::Platform;
using static Selmerel.Localization.Localizable;
using System.Net.Http.Json;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.AspNetCore.Mvc;


/// <summary>
/// Manage tenants
/// </summary>
[ApiController]
        [Route("MultiTenant")]
        public class MultiTenancyController : ApiControllerBase
        {
            /// <summary>
            /// Read only by GetUserName, which takes the identity name of the current request's
            /// user from it.
            /// </summary>
            private readonly IHttpContextAccessor _contextAccessor;
            /// <summary>
            /// Supplies the Prometheus port, the repository "Vector" database settings, the Redis
            /// config, the Python server address, the QA/debug flag and the file path substitution
            /// container that the endpoints below depend on.
            /// </summary>
            private readonly AppConfig _appConfig;
            /// <summary>
            /// Used for user lookups by email or name, and for creating and updating users in
            /// GetOrCreateUserInfo and AddUserToTenant.
            /// </summary>
            private readonly UserManager _selmerelUserManager;
            private readonly ITenantManagementService _tenantManagementService;
            private readonly TenantLicenseManagementService _tenantLicenseManagementService;
            private readonly OrganizationService _organizationService;
            /// <summary>
            /// Used only to create the named client for the Prometheus query in
            /// ValidatePodDeletion.
            /// </summary>
            private readonly IHttpClientFactory _httpClientFactory;
            /// <summary>
            /// Loads and deletes a tenant's cloud storage resources, creates storage for new
            /// tenants and saves cloud resource rows.
            /// </summary>
            private readonly TenantStorageCreationService  _tenantStorageCreationService;
            private readonly IInvitationService _invitationService;
            private readonly IConfiguration _configuration;
            /// <summary>
            /// Holds "busy:{podName}" entries. An entry is set whenever a deletion is denied for
            /// being busy and is removed when the job count for that pod comes back as zero. Only
            /// busy verdicts are ever stored.
            /// </summary>
            private readonly IMemoryCache _cache;
            /// <summary>
            /// Lifetime of a cached busy verdict. Within five seconds of a denial, repeated
            /// admission calls for the same pod are denied straight from the cache, without
            /// Prometheus or database work.
            /// </summary>
            private static readonly TimeSpan BusyTtl = TimeSpan.FromSeconds(5);
            
            /// <summary>
            /// Constructors
            /// </summary>
            /// <param name="appConfig"></param>
            /// <param name="organizationService"></param>
            /// <param name="tenantManagementService"></param>
            /// <param name="tenantLicenseManagementService"></param>
            /// <param name="selmerelUserManager"></param>
            /// <param name="contextAccessor"></param>
            /// <param name="tenantStorageCreationService"></param>
            /// <param name="httpClientFactory"></param>
            /// <param name="invitationService"></param>
            public MultiTenancyController(AppConfig appConfig, 
                OrganizationService organizationService, 
                ITenantManagementService tenantManagementService, 
                TenantLicenseManagementService tenantLicenseManagementService, 
                UserManager selmerelUserManager, 
                IHttpContextAccessor contextAccessor, 
                TenantStorageCreationService tenantStorageCreationService,
                IHttpClientFactory httpClientFactory,
                IInvitationService invitationService,
                IConfiguration configuration, 
                IMemoryCache cache)
            {
                _tenantManagementService = tenantManagementService;
                _tenantLicenseManagementService = tenantLicenseManagementService;
                _organizationService = organizationService;
                _contextAccessor = contextAccessor;
                _selmerelUserManager = selmerelUserManager;
                _appConfig = appConfig;
                _tenantStorageCreationService = tenantStorageCreationService;
                _httpClientFactory = httpClientFactory;
                _invitationService = invitationService;
                _configuration = configuration;
                _cache = cache;
            }
            
            /// <summary>
            /// HttpPost method for validating pod deletion
            /// </summary>
            /// <param name="admissionReview"></param>
            /// <returns></returns>
            [HttpPost("validate")]
            public async Task<IActionResult> ValidatePodDeletion([FromBody] AdmissionReview admissionReview)
            {
                // The admission request must carry the old object, the pod that is about to be
                // deleted. The null-conditional chain also routes a null body here. That case
                // answers with a plain 400 text rather than an AdmissionReview.
                if (admissionReview?.Request?.OldObject == null)
                {
                    JaldaLinContext.EventManager.RaiseEvent(
                        new HandledExceptionEvent(new SelmerelApiBadRequestException(Messages.InvalidAdmissionReview.Text), this));
                    return BadRequest(Messages.InvalidAdmissionReview.Text);
                }

                // The verdict starts as allowed with a default warning, and each later branch
                // overwrites Allowed and Warnings on this same object. Uid is echoed from the
                // request so the API server can match the response to its request.
                var admissionResponse = new AdmissionResponse
                {
                    Uid = admissionReview.Request.Uid,
                    Allowed = true,
                    Warnings = new[] { Messages.DefaultValidationAllowed.Text }
                };

                // The reply echoes apiVersion and kind, and it holds a reference to
                // admissionResponse. Changes made to the response after this point still appear in
                // the returned review.
                var responseAdmissionReview = new AdmissionReview
                {
                    ApiVersion = admissionReview.ApiVersion,
                    Kind = admissionReview.Kind,
                    Response = admissionResponse
                };
                
                var oldPod = admissionReview.Request.OldObject;
                // Metadata may be absent, so podName can be null here as well as empty.
                var podName = oldPod.Metadata?.Name;

                // The namespace comes from the POD_NAMESPACE environment variable and falls back
                // to "default". It only feeds the Prometheus service host name built below.
                var podNamespace = Environment.GetEnvironmentVariable("POD_NAMESPACE") ?? "default";

                // Without a pod name, neither the cache key nor the job query can be built, so the
                // deletion is allowed at once. The event is logged under the name "Unknown".
                if (string.IsNullOrEmpty(podName))
                {
                    admissionResponse.Warnings = new[] { Messages.PodNameMissing.Text };
                    admissionResponse.Allowed = true;
                    var requestEvent = new KubernetesRequestEvent(admissionResponse, "Unknown");
                    JaldaLinContext.EventManager.RaiseEvent(requestEvent);

                    return Ok(responseAdmissionReview);
                }
                
                // Check in-memory cache for recent "busy" verdict
                var cacheKey = $"busy:{podName}";
                // Any cache hit means a busy verdict under five seconds old, so the request is
                // denied without a fresh check. The "(cached)" suffix tells these denials apart
                // from freshly computed ones.
                if (_cache.TryGetValue(cacheKey, out _))
                {
                    admissionResponse.Allowed = false;
                    admissionResponse.Warnings = new[] { $"{Messages.WorkerPodIsBusy.Text} (cached)" };
                    JaldaLinContext.EventManager.RaiseEvent(
                        new KubernetesRequestEvent(admissionResponse, podName));
                    return Ok(responseAdmissionReview);
                }

                // Every failure in the Prometheus path, including timeouts, DNS errors and
                // exceptions from the response, drops to the database job count in the catch block
                // below.
                try
                {
                    // The named client is created from the factory on each call, and the
                    // ten-second timeout is set on that instance only.
                    var httpClient = _httpClientFactory.CreateClient(Messages.PodStatusClient.Text); // Named client from startup configuration

                    // Set timeout or other configurations
                    httpClient.Timeout = TimeSpan.FromSeconds(10);

                    // ok_to_shutdown: -1 = busy
                    var query = $"worker_ok_to_shutdown{{pod=\"{Uri.EscapeDataString(podName)}\"}}";

                    // For pod "worker-0" the query parameter becomes
                    // worker_ok_to_shutdown{pod="worker-0"}, sent to the in-cluster service
                    // prometheus.<namespace>.svc.cluster.local on the configured port.
                    var prometheusUrl =
                        $"http://prometheus.{podNamespace}.svc.cluster.local:{_appConfig.PrometheusConfig.PrometheusPort}/api/v1/query?query={query}";

                    // A non-success HTTP status is not treated as busy. It falls through to the
                    // database check.
                    var prometheusResponse = await httpClient.GetAsync(prometheusUrl);

                    if (prometheusResponse.IsSuccessStatusCode)
                    {
                        var metricsContent = await prometheusResponse.Content.ReadAsStringAsync();
                        // ParseMetric returns null when the status is not "success", when no
                        // series named worker_ok_to_shutdown is present, or when the value is not
                        // an integer.
                        var okToShutdown = ParseMetric(metricsContent, "worker_ok_to_shutdown");
                        // Only the exact value -1 denies deletion directly and starts the
                        // five-second busy cache entry.
                        if (okToShutdown == -1)
                        {
                            admissionResponse.Allowed = false;
                            admissionResponse.Warnings = new[] { Messages.WorkerPodIsBusy.Text };
                            _cache.Set(cacheKey, true, BusyTtl);
                        }
                        else
                        {
                            // Any other value, null included, does not allow deletion by itself.
                            // Open jobs in the tenant databases have the final say.
                            ValidateActiveJobsForPodDeletion(podName, admissionResponse, cacheKey);
                        }
                    }
                    else
                    {
                        ValidateActiveJobsForPodDeletion(podName, admissionResponse, cacheKey);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged as handled, and the verdict is then computed from
                    // the database as if Prometheus had been unreachable.
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex, this));
                    ValidateActiveJobsForPodDeletion(podName, admissionResponse, cacheKey);
                }

                // Every path that reaches this point raises one verdict event. The missing-name
                // and cached paths returned earlier after raising their own.
                var kubernetesRequestEvent = new KubernetesRequestEvent(admissionResponse, podName);
                JaldaLinContext.EventManager.RaiseEvent(kubernetesRequestEvent);

                // The HTTP status is 200 even for a denial, because the admission outcome travels
                // in Response.Allowed.
                return Ok(responseAdmissionReview);
            }

            /// <summary>
            /// Writes its verdict into the caller's admissionResponse. More than zero open jobs for
            /// the worker denies deletion and caches the busy state, zero allows it and clears the
            /// cache entry. With no qualifying tenants the response keeps whatever it held, which
            /// on every calling path is the initial allowed verdict. Any exception allows deletion
            /// with the error message as the warning and raises a critical event.
            /// </summary>
            private void ValidateActiveJobsForPodDeletion(string podName, AdmissionResponse admissionResponse, string cacheKey)
            {
                var query = BuildActiveJobsQuery(podName);
                try
                {
                    // Only active tenants whose name has no space character are queried, and only
                    // their server database info is kept. A tenant with a null Name throws here
                    // and ends up in the allow-by-default catch.
                    var tenants = _tenantManagementService.GetTenants(new TenantInfoFilter { IsActive = true })
                        .Where(tenant => !tenant.Name.Contains(' '))
                        .Select(tenant => tenant.ServerDbInfo)
                        .ToList();

                    if ((tenants?.Count ?? 0) > 0)
                    {
                        // The persister receives every selected tenant's database info, while the
                        // connection passed to it is opened on the first tenant's database. The
                        // Count values of all returned rows are added up.
                        var persister = new MultiTenantDbPersisterWithParams<RunningJobsCount>(tenants, true);
                        using (var connection = tenants.First().CreateAndOpenConnection())
                        {
                            // For example, rows with Count 2 and 1 give total 3, which produces
                            // "Worker has 3 running jobs".
                            var total = persister.RunSqlQuery(query, connection, null).ToList().Sum(rj => rj.Count);
                            if (total > 0)
                            {
                                admissionResponse.Allowed = false;
                                admissionResponse.Warnings = new[] { $"Deletion denied. Worker has {total} running jobs" };

                                _cache.Set(cacheKey, true, BusyTtl);
                            }
                            else
                            {
                                // Zero open jobs allows deletion and removes any busy entry for
                                // this pod so no stale denial outlives the fresh count.
                                admissionResponse.Allowed = true;
                                admissionResponse.Warnings = new[] { "Deletion allowed. Worker has 0 running jobs" };
                                _cache.Remove(cacheKey);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The check fails open: an error during the query allows deletion. The
                    // exception text is put into the warning returned to the API server.
                    List<string> warnings = new List<string>
                    {
                        $"An error occurred: {ex.Message}. Allowing by default"
                    };
                    admissionResponse.Warnings = warnings.ToArray();
                    admissionResponse.Allowed = true;
                    JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(ex, this) { IsCritical = true });
                }
            }
            
            /// <summary>
            /// Row shape for the job query result. The property name matches the "Count" alias
            /// given to COUNT(*) in BuildActiveJobsQuery.
            /// </summary>
            private class RunningJobsCount
            {
                public int Count { get; set; }
            }

            /// <summary>
            /// Builds SELECT COUNT(*) AS Count FROM JobInfo WHERE Status IN (...) AND WorkerName =
            /// podName. The pod name is added as a constant expression node rather than spliced
            /// into SQL text.
            /// </summary>
            private static SqlQuery BuildActiveJobsQuery(string podName)
            {
                var query = new SqlQuery("JobInfo");
                query.Select.AddColumn(new SqlFunction("COUNT", new SqlSnippetExpression("*")), "Count");
                // These five statuses mark a job as still tied to the worker, and any other
                // JobStatus value does not count. Each one is converted with
                // EnumProcessor.GetDescription, so the Status column is compared against
                // description strings.
                var statusesToConsider = new List<JobStatus>
                {
                    JobStatus.Running,
                    JobStatus.Ready,
                    JobStatus.Added,
                    JobStatus.Requested,
                    JobStatus.Confirmed
                };
                var statusCondition = new SqlBinaryOperator(
                    new SqlColumn("Status"),
                    new SqlInList(
                        statusesToConsider.Select(status => EnumProcessor.GetDescription(typeof(JobStatus), status))),
                    SqlBinaryOperatorType.In);
                var workerNameCondition = new SqlBinaryOperator(
                    new SqlColumn("WorkerName"), new SqlConstant(podName), SqlBinaryOperatorType.Equal);

                // Both conditions are joined with And, so a job counts only when it is in one of
                // the listed statuses and is assigned to this exact worker name.
                query.Where.AddExpression(statusCondition, SqlBinaryOperatorType.And);
                query.Where.AddExpression(workerNameCondition, SqlBinaryOperatorType.And);

                return query;
            }
            
            /// <summary>
            /// Rest method to build multitenant repository
            /// </summary>
            /// <param name="dbInfo"></param>
            /// <returns></returns>
            [HttpPost("BuildMultitenantRepo")]
            [Authorize(PortalPolicy.AllUsers)]
            public async Task<ActionResult> BuildMultitenantRepo([FromBody] DatabaseInfo dbInfo)
            {
                try
                {
                    // Only the failure path is handled here. An exception from the service or
                    // wrapper is turned into a response by ExceptionHandler.
                    return await RunAsyncV(() => _tenantManagementService.BuildMultitenantRepo(dbInfo));
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }

            /// <summary>
            /// Gets the multitenancy configuration settings and returns <see cref="MultitenantConfig"/> object.
            /// If the application is running in a cloud environment, an empty <see cref="MultitenantConfig"/> object is returned.
            /// </summary>
            /// <returns>
            /// A <see cref="MultitenantConfig"/> object containing the multitenancy configuration settings.
            /// </returns>
            [HttpGet("MultiTenantConfig")]
            [Authorize(PortalPolicy.AllUsers)]
            public ActionResult<MultitenantConfig> GetMultiTenantConfig()
            {
                // Cloud deployments get an empty config instead of the stored one, so the
                // connection settings in it are not returned there.
                if (JaldaLinContext.IsCloudDeployment) return new MultitenantConfig();
                return JaldaLinContext.MultitenantConfig;
            }
            
            /// <summary>
            /// HttpGet method to check the health of server 'Landlord Service'
            /// </summary>
            /// <returns>Returns <see cref="CloudServiceHealthInfo"/>.</returns>
            [HttpGet("HealthCheck")]
            public ActionResult<CloudServiceHealthInfo> HealthCheck()
            {
                // Checks the landlord database named in the multitenant config. An open connection
                // marks it valid, and a DbProviderException marks it invalid. Other exception
                // types are not caught and leave the endpoint.
                var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
                var primaryDbInfo = new MinimalDatabaseInfo(dbInfo);
                try
                {
                    using var connection = dbInfo.CreateAndOpenConnection();
                    primaryDbInfo.IsConnectionValid = connection.State == ConnectionState.Open;
                }
                catch (DbProviderException)
                {
                    primaryDbInfo.IsConnectionValid = false;
                }

                // The second check targets the repository "Vector" settings. The provider name is
                // turned into DataProviderType by its description outside any try, so an unknown
                // provider name throws from this endpoint.
                var vector = _appConfig.RepoDbInfo.Vector;

                var config = new DatabaseInfo
                {
                    Server = vector.Server,
                    Database = vector.DefaultDbName,
                    User = vector.User,
                    Password = vector.Password,
                    DataProvider = (DataProviderType)EnumProcessor.GetValueForDescription(typeof(DataProviderType), vector.DataProvider)
                };

                var defaultDbInfo = new MinimalDatabaseInfo(config);

                // When this connection fails, the error is only logged, and IsConnectionValid
                // keeps whatever value MinimalDatabaseInfo gave it at construction.
                try
                {
                    using var connection = config.CreateAndOpenConnection();
                    defaultDbInfo.IsConnectionValid = connection.State == ConnectionState.Open;
                }
                catch (Exception ex)
                {
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex, null));
                }

                // Redis is verified only on cloud deployments that have a Redis config.
                // Short-circuiting skips VerifyConnection otherwise, and the result is then false.
                bool redisConnectionEstablished = JaldaLinContext.IsCloudDeployment && _appConfig.RedisConfig != null &&
                                               _appConfig.RedisConfig.VerifyConnection();


                // The Python server check runs synchronously while this argument list is
                // evaluated, so its response time adds to the health check's own.
                return new CloudServiceHealthInfo(JaldaLinContext.ServiceName, primaryDbInfo, defaultDbInfo, _appConfig,
                    redisConnectionEstablished, IsPythonServerConnected());
            }

            /// <summary>
            /// Builds a new HttpClient from the configured IP address and port and sends the health
            /// request synchronously, waiting only for the headers. Any 2xx status counts as
            /// connected, and any exception is logged and reported as false.
            /// </summary>
            private bool IsPythonServerConnected()
            {
                var httpClient = new HttpClient
                {
                    BaseAddress = new Uri(
                        $"http://{_appConfig.PythonServerConfigInput.ipAddress}:{_appConfig.PythonServerConfigInput.port}")
                };

                var request = PythonServerMonitorComponent.CreateHealthCheckRequest();

                try
                {
                    var response = httpClient.Send(request, HttpCompletionOption.ResponseHeadersRead);
                    return response.IsSuccessStatusCode;
                }
                catch (Exception ex)
                {
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex, this));
                    return false;
                }
            }

            /// <summary>
            /// Gets Trial Days
            /// </summary>
            /// <param name="organizationId"></param>
            /// <returns></returns>
            [HttpGet("GetTrialDays")]
            [Authorize(PortalPolicy.AllUsers)]
            public Task<ActionResult> GetTrialDays([FromQuery] Guid organizationId)
            {
                // Passes the organization id straight to the service. A missing or malformed query
                // value binds to Guid.Empty.
                return RunAsyncV(() => _tenantManagementService.GetTrialDays(organizationId));
            }

            /// <summary>
            /// Rest method to Save Multitenant Configurations i:e <see cref="MultitenantConfig"/>
            /// </summary>
            /// <param name="multiTenantConfig"></param>
            /// <returns></returns>
            [HttpPost("MultiTenantConfig")]
            [Authorize(PortalPolicy.AllUsers)]
            public Task<ActionResult> SetMultiTenantConfig([FromBody] MultitenantConfig multiTenantConfig)
            {
                // Saving is left entirely to the service, and no exception handling is added here.
                return RunAsyncV(() => _tenantManagementService.SaveMultiTenantConfig(multiTenantConfig));
            }

            /// <summary>
            /// Http Post method for updating Tenant Info
            /// </summary>
            /// <param name="data"></param>
            /// <param name="configureRepo"></param>
            /// <returns></returns>
            [HttpPost("UpdateTenantInfo")]
            [Authorize(Policy = PortalPolicy.Admin)]
            public async Task<ActionResult> UpdateTenantInfo([FromBody] TenantInfoDTO data, bool configureRepo)
            {
                try
                {
                    // Only Name, Description and IsActive are copied from the DTO, and all other
                    // stored tenant fields are kept. UpdateTenant runs before license activation,
                    // so activation sees the new name as the subdomain.
                    var tenantInfo = _tenantManagementService.GetTenantById(data.Id);
                    tenantInfo.Name = data.Name;
                    tenantInfo.Description = data.Description;
                    tenantInfo.IsActive = data.IsActive;
                    _tenantManagementService.UpdateTenant(tenantInfo, configureRepo);

                    // The license key comes from the stored tenant. When there is no license or no
                    // key, the activation step is skipped.
                    var tenantActivationModel = new TenantActivationModel { Key = tenantInfo?.License?.Key, Subdomain = tenantInfo?.Name };

                    if (tenantActivationModel.Key != null)
                    {
                        _tenantLicenseManagementService.ActivateLicense(tenantActivationModel);
                    }
                    return Ok();
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }

            /// <summary>
            /// Http Delete method for deleting Tenant Info and verify that there is always at least one server.
            /// </summary>
            /// <param name="name"></param>
            /// <param name="deleteDb"></param>
            /// <returns></returns>
            [HttpDelete("DeleteTenantInfo/{name}/{deleteDb}")]
            [Authorize(Policy = PortalPolicy.Admin)]
            public async Task<ActionResult> DeleteTenantInfo([FromRoute]string name, [FromRoute]bool deleteDb)
            {
                try
                {
                    // Tenants are looked up by domain using the route name. An unknown name throws
                    // here, and the catch turns it into an error response.
                    var tenantToDelete = _tenantManagementService.GetTenantByDomain(name)
                        ?? throw new Exception(string.Format(Messages.TenantNotFound.Text, name));

                    // Counts all tenants of the same organization, including the one being
                    // deleted. With 2 tenants deletion proceeds, and with 1 it is refused, so an
                    // organization always keeps at least one.
                    var tenants = _tenantManagementService.GetTenants(new TenantInfoFilter { OrganizationId = tenantToDelete.OrganizationId.ToString() });

                    if (tenants.Length <= 1)
                    {
                        throw new CPException(Messages.YouCanNotDeleteLastServer.Text);
                    }
                    
                    // Storage cleanup happens only on cloud and outside QA/debug. It runs before
                    // the tenant record is deleted, so a failure here leaves the tenant in place.
                    if (JaldaLinContext.IsCurrentlyRunningOnCloud && !_appConfig.IsQaOrDebug)
                    {
                        var resource = _tenantStorageCreationService.LoadCloudResource(tenantToDelete);

                        // The resource's Data is XML describing FTP-style access. Its RootPath
                        // names the container, and its consumer key is passed to the deletion.
                        var ftpConnectionInfo = resource.Data.XmlToClassObject<FtpConnectInfo>();
                        // A container whose RootPath equals the configured shared container is
                        // never deleted by this endpoint.
                        if (_appConfig.FilePathSubstitution?.Container != ftpConnectionInfo.RootPath)
                        {
                            await _tenantStorageCreationService.DeleteCloudStorageContainer(resource.ResourceGroupName, ftpConnectionInfo.Authentication.ConsumerKey.Value, ftpConnectionInfo.RootPath);
                        }
                      
                    }
                    // deleteDb is passed on, and the service decides whether the tenant's database
                    // is removed as well.
                    _tenantManagementService.DeleteTenant(name, deleteDb);
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }

                return Ok();
            }

            /// <summary>
            /// Http Post method to retrieve all Tenant Info
            /// </summary>
            /// <param name="tenantInfoFilter"></param>
            /// <returns></returns>
            [HttpPost("AllTenants")]
            [Authorize(Policy = PortalPolicy.AllUsers)]
            public ActionResult<TenantInfoDTO[]> GetAllTenants(TenantInfoFilter tenantInfoFilter)
            {
                try
                {
                    // Unlike most endpoints here, errors become a BadRequest carrying the
                    // exception message rather than going through ExceptionHandler.
                    var tenants =_tenantManagementService.GetTenants(tenantInfoFilter).Select(info=>new TenantInfoDTO(info));
                    return (Ok(tenants));
                }
                catch (Exception ex)
                {
                    return BadRequest(ex.Message);
                }
            }


            [HttpPost("AliveWorkers")]
            [Authorize("CloudPortalAdminOrRootPolicy")]
            public async Task<ActionResult<IEnumerable<string>>> GetAliveWorkers()
            {
                try
                {
                    // The service method is passed as a method group, so RunAsync calls it without
                    // arguments.
                    return await RunAsync(_tenantManagementService.GetAliveWorkers);
                }
                catch (Exception e)
                {

                    return ExceptionHandler.HandleExceptions(e);
                }
            }

            /// <summary>
            /// Http Post method to retrieve all Tenant with Organization
            /// </summary>
            /// <param name="tenantInfoFilter"></param>
            /// <returns></returns>
            [HttpPost("AllTenantsWithOrganization")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public ActionResult<TenantOrganizationDTO[]> GetAllTenantsWithOrganization([FromBody] TenantInfoFilter tenantInfoFilter)
            {
                try
                {
                    // Each entry from the service is wrapped in a TenantOrganizationDTO before
                    // being returned.
                    var tenants = _tenantManagementService.GetTenantsWithOrganization(tenantInfoFilter).Select(info => new TenantOrganizationDTO(info));
                    return (Ok(tenants));
                }
                catch (Exception ex)
                {
                   return ExceptionHandler.HandleExceptions(ex);
                }
            }

            /// <summary>
            /// Landlord/MultiTenant/ServerInfo - Get server info
            /// </summary>
            /// <returns></returns>
            [HttpGet("ServerInfo")]
            [AllowAnonymous]
            public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo()
            {
                try
                {
                    // Reports a fixed Running status and name without checking anything, and
                    // anonymous access is allowed, so it only shows that the service answers.
                    return await RunAsync(() => new ServerMonitoringInfo
                    {
                        Status = ServerMonitoringStatus.Running,
                        IsRestServer = true,
                        ServerName = $"LandlordServer",
                    });
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }
            
            /// <summary>
            /// Method to Activate License
            /// </summary>
            /// <param name="tenantActivationModel"></param>
            /// <returns></returns>
            [HttpPost("License/Activate")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<ActionResult> ActivateLicense([FromBody] TenantActivationModel tenantActivationModel)
            {
                try
                {
                    // The activation model goes unchanged to the license service, the same call
                    // UpdateTenantInfo makes after an update.
                    return await RunAsyncV(() => _tenantLicenseManagementService.ActivateLicense(tenantActivationModel));
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }
            
            /// <summary>
            /// Endpoint to manage the organizatgions
            /// </summary>
            /// <param name="organizationFilter"></param>
            ///  <returns></returns>
            [HttpPost("GetOrganizations")]
            public async Task<ActionResult<Organization[]>> GetOrganizations([FromBody] OrganizationFilter organizationFilter)
            {
                try
                {
                    // The filter is passed straight to the organization service.
                    return await RunAsync(()=>_organizationService.GetOrganizations(organizationFilter));
                }
                catch (Exception e)
                {
                    return ExceptionHandler.HandleExceptions(e);
                }
            }
            
            /// <summary>
            /// Updates Organization 
            /// </summary>
            /// <param name="organization"></param>
            /// <returns></returns>
            [HttpPut("Organization")]
            [Authorize(Policy = PortalPolicy.SuperAdmin)]
            public async Task<ActionResult> UpdateOrganization([FromBody] Organization organization)
            {
                try
                {
                    // Applies the whole organization object as sent. Any validation is left to the
                    // service.
                    return await RunAsyncV(() => _organizationService.UpdateOrganization(organization));
                }
                catch (Exception e)
                {
                    return ExceptionHandler.HandleExceptions(e);
                }
            }

            /// <summary>
            /// Http Get method to get organization for <paramref name="id"/>
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            [HttpGet("Organization")]
            [Authorize(Policy = PortalPolicy.AllUsers)]
            public async Task<ActionResult> GetOrganization([FromQuery]Guid id)

            {
                try
                {
                    // Runs synchronously even though the method is async. A null result is still
                    // wrapped in Ok.
                    return Ok(_organizationService.GetOrganizationById(id));
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }

            }


            /// <summary>
            /// Http Delete method to delete Organization
            /// </summary>
            /// <param name="organizationId"></param>
            /// <returns>BadRequest/Ok</returns>
            /// <exception cref="SelmerelApiBadRequestException">If organization has tenants</exception>
            /// <exception cref="SelmerelApiForbiddenException">If user does not have permission to delete organization</exception>
            [HttpDelete("Organization/{organizationId}")]
            [Authorize(Policy = PortalPolicy.SuperAdmin)]
            public async Task<ActionResult> DeleteOrganization(Guid organizationId)
            {
                try
                {
                    // Rules such as refusing organizations that still have tenants are enforced
                    // inside the service. Its exceptions become responses here.
                    await _organizationService.DeleteOrganization(organizationId);
                    return Ok();
                }
                catch (Exception e)
                {
                    return ExceptionHandler.HandleExceptions(e);
                }
            }

            /// <summary>
            /// Http Get method to check multitenant repo existence
            /// </summary>
            /// <returns>Bool</returns>
            [HttpGet("CheckMultiTenantRepoExistence")]
            public async Task<ActionResult<bool>> CheckMultiTenantRepoExistence()
            {
                try
                {
                    // Reports whether the multitenant repository database exists, as decided by
                    // the service.
                    return await RunAsync(()=>_tenantManagementService.CheckIfMultiTenantDbExists());
                }
                catch (Exception e)
                {
                    return ExceptionHandler.HandleExceptions(e);
                }
            }

            /// <summary>
            /// Http Post method for saving tenantInfo
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            [HttpPost("TenantInfo")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> SaveTenantInfo([FromBody] SaveTenantInfoRequest data)
            {
                try
                {
                    // Get the username from the current user context
                    var usernameFromToken = GetUserName();

                    // A missing identity name raises a generic exception, which the general catch
                    // turns into a response rather than a 403.
                    if (string.IsNullOrEmpty(usernameFromToken))
                    {
                        throw new Exception(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                    }
                    
                    // Verify the authenticated user is a member of the organization they're
                    // trying to create a tenant in. This prevents cross-org tenant creation.
                   await ThrowIfUserNotInOrganizationAsync(usernameFromToken, data.Tenant.OrganizationId ?? Guid.Empty);

                    // A request without an organization id was checked as Guid.Empty above, which
                    // passes only for LandlordAdmin users or users whose organization id equals
                    // Guid.Empty. The tenant is built with CreateDtTm set to DateTime.MinValue and
                    // empty ServerConnectProperties.
                    var tenantInfo = new TenantInfo
                    {
                        Name = data.Tenant.Name,
                        IsActive = data.Tenant.IsActive,
                        Description = data.Tenant.Description,
                        OrganizationId = data.Tenant?.OrganizationId,
                        CreatedBy = usernameFromToken,
                        CreateDtTm = DateTime.MinValue,
                        ServerConnectProperties = new ServerConnectProperties()
                    };
                    

                    // The platform sent in the request decides how the owning user is found or
                    // created. See GetOrCreateUserInfo.
                    var userInfo = await GetOrCreateUserInfo(data.Email, usernameFromToken, tenantInfo.OrganizationId, data.Platform);
                    
                    // Outside cloud, or in QA/debug, a tenant with an organization gets a default
                    // cloud resource built from config. In cloud production CloudResource stays
                    // null, which selects AddCloudStorageForTenant below.
                    if (!JaldaLinContext.IsCurrentlyRunningOnCloud || _appConfig.IsQaOrDebug)
                    {
                        if (tenantInfo.OrganizationId.HasValue)
                        {
                            tenantInfo.CloudResource = MultitenantRepositoryBuilder.CreateDefaultCloudResourceFromConfig(tenantInfo.OrganizationId.Value, _appConfig);
                        }
                    }

                    await _tenantManagementService.SaveTenant(tenantInfo, userInfo, data.UsersList);
                    // A null resource means storage must be created for the organization's default
                    // storage account. Otherwise the prepared resource is only written to the
                    // tenant's database.
                    if (tenantInfo.CloudResource == null)
                    {
                        await AddCloudStorageForTenant(tenantInfo);
                    }
                    else
                    {

                        _tenantStorageCreationService.SaveToDatabase(tenantInfo.ServerDbInfo, tenantInfo.CloudResource);
                    }

                    return Ok(true);
                }
                catch (SelmerelApiForbiddenException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions( ex);
                }
            }
            
            /// <summary>
            /// Ensures <paramref name="username"/> resolves to a <see cref="Selmerel.Core.User"/>
            /// whose <see cref="Selmerel.Core.User.OrganizationId"/> matches <paramref name="organizationId"/>.
            /// Throws <see cref="SelmerelApiForbiddenException"/> otherwise.
            /// </summary>
            private async Task ThrowIfUserNotInOrganizationAsync(string username, Guid organizationId)
            {
                // GetUser throws a bad-request exception for an unknown username, so such callers
                // get that error rather than the forbidden one. LandlordAdmin users pass for any
                // organization.
                var user = await GetUser(username);
                if (user.OrganizationId != organizationId && user.Platform != Platform.LandlordAdmin)
                {
                    throw new SelmerelApiForbiddenException(
                        $"User '{username}' does not belong to organization '{organizationId}'.");
                }
            }

            private async Task AddCloudStorageForTenant(TenantInfo tenantInfo)
            {
                // A tenant without an organization asks for the default storage account of
                // Guid.Empty.
                var resource = _organizationService.GetDefaultStorageAccount(tenantInfo.OrganizationId ?? Guid.Empty);
                await _tenantStorageCreationService.AddCloudStorageForNewTenant(tenantInfo, resource);
            }


            /// <summary>
            /// Writes a cloud resource row through a CloudResourcePersister on a connection opened
            /// on the given database. The connection is disposed on exit.
            /// </summary>
            private static void SaveToDatabase(DatabaseInfo dbInfo, CloudResource cloudResource)
            {
                var cloudResourcePersister = new CloudResourcePersister(dbInfo);
                using var connection = dbInfo.CreateAndOpenConnection();
                cloudResourcePersister.Save(cloudResource, connection);
            }

            /// <summary>
            /// Http Get method for fetching Organization users
            /// </summary>
            /// <param name="organizationId"></param>
            /// <returns>The users</returns>
            [HttpGet("GetOrganizationServerUsers")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> GetOrganizationUsers([FromQuery] string organizationId)
            {
                try
                {
                    // RunAsync yields an ActionResult, so its Value is unwrapped and wrapped again
                    // in Ok.
                    var users = await RunAsync(()=>_tenantManagementService.GetOrganizationUsers(organizationId));
                    return Ok(users.Value);
                }
                catch (Exception e)
                {
                    return ExceptionHandler.HandleExceptions(e);
                }
            }

            /// <summary>
            /// Returns all the user in an Organization for <paramref name="organizationId"/>
            /// </summary>
            /// <param name="organizationId"></param>
            /// <returns>List<User></returns>
            [HttpGet("GetUsersInOrganization")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public IActionResult GetUsersInOrganization([FromQuery] string organizationId)
            {
                // Only null is rejected, and an empty string reaches the service. The exception is
                // not caught in this method.
                if (organizationId == null)
                {
                    throw new SelmerelApiBadRequestException(Messages.OrganizationIdMustValid.Text);
                }

                var usersInTenants = _organizationService.GetOrganizationUsers(organizationId);
                return Ok(usersInTenants);
            }

            /// <summary>
            /// Returns all the invitations of an organization
            /// </summary>
            /// <param name="organizationId"></param>
            /// <returns></returns>
            [HttpGet("GetInvitedUsers")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public IActionResult GetInvitedUsers([FromQuery] string organizationId)
            {
                // No check of the organization id is made here, and a null or empty value goes to
                // the service as is.
                var invitations = _invitationService.GetAllInvitationOfOrganization(organizationId);
                return Ok(invitations);
            }
            
            /// <summary>
            /// Returns the invitation for a token
            /// </summary>
            /// <param name="token"></param>
            /// <returns></returns>
            [HttpGet("GetInvitation")]
            public IActionResult GetInvitationByToken([FromQuery] Guid token)
            {
                // The token comes from the query string. A missing or malformed value binds to
                // Guid.Empty.
                var invitations = _invitationService.GetInvitationByToken(token);
                return Ok(invitations);
            }

            /// <summary>
            /// Http Post method for adding user in a tenant
            /// </summary>
            /// <param name="tenantUser"></param>
            /// <returns></returns>
            [HttpPost("AddUserInTenant")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> AddUserInTenant([FromBody] TenantUserDTO tenantUser)
            {
                // Lookup, creation and duplicate errors from AddUserToTenant are not caught here,
                // so they reach the framework as exceptions.
                await AddUserToTenant(tenantUser);

                return Ok();
            }

            /// <summary>
            /// Checks if user exists in tenant.
            /// </summary>
            /// <param name="tenantName"></param>
            /// <param name="email"></param>
            /// <returns></returns>
            [HttpGet("CheckUserExistsInTenant")]
            public IActionResult CheckUserInTenant([FromQuery] string tenantName, [FromQuery] string email)
            {
                // The tenant is not checked for null before being passed to the service.
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                var isUserExist = _tenantManagementService.CheckIfUserExistsInTenant(tenant, email);
                
                return Ok(isUserExist);
            }
            
            /// <summary>
            /// Checks if user is authorize for tenant.
            /// </summary>
            /// <param name="tenantName"></param>
            /// <param name="email"></param>
            /// <returns></returns>
            [HttpGet("CheckUserAuthorizeForTenant")]
            public IActionResult CheckIfUserAuthorizeForTenant([FromQuery] string tenantName, [FromQuery] string email)
            {
                // The tenant is not checked for null before being passed to the service.
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                var isUserExist = _tenantManagementService.CheckIfUserIsAuthorizeForTenant(tenant, email);
                
                return Ok(isUserExist);
            }

            /// <summary>
            /// Handles the HTTP POST request to send an invitation to a user.
            /// </summary>
            /// <param name="request">The <see cref="InviteUserRequest"/> containing the details required to invite a user.</param>
            /// <returns>
            /// Returns an <see cref="IActionResult"/> that indicates the result of the operation.
            /// If invitation sending is successful, returns a 200 OK response with the invitation status anda message containing result. 
            /// If invitation sending fails, returns a 500 Internal Server Error
            /// </returns>
            [HttpPost("SendInvite")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> InviteUser([FromBody] InviteUserRequest request)
            {
                // An anonymous object with Item1 and Item2 mirrors the JSON shape of a two-item
                // tuple: the invitation service result, then the success message.
                var result = new { Item1 = await _invitationService.SendInvitation(request),Item2 = Messages.InvitationSentSuccessfully.Text };

                return Ok(result);
            }

            /// <summary>
            /// Resend Invitation email, Only when invite email fails.
            /// </summary>
            /// <param name="token"></param>
            /// <returns></returns>
            [HttpGet("ResendInvitationEmail")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> ResendInvitationEmail([FromQuery]Guid token)
            {
                // Sends the invitation email again for the invitation identified by the token.
                await _invitationService.ResendInvitationEmail(token);
                return Ok();
            }

            /// <summary>
            /// Accepts Invitation
            /// </summary>
            /// <param name="token"></param>
            /// <returns></returns>
            [HttpPost("AcceptInvite")]
            public async Task<IActionResult> AcceptInvitation([FromQuery]Guid token)
            {
                // The invitation is found by token alone, and no user or role check is applied
                // here.
                await _invitationService.AcceptInvitation(token);

                return Ok(Messages.InvitationAcceptedSuccessfully.Text);
            }

            [HttpPost("UpdateInvitationStatus")]
            [Authorize(Policy = PortalPolicy.AdminOrRoot)]
            public async Task<IActionResult> UpdateInvitationStatus([FromQuery] Guid token,
                [FromQuery] InvitationRequestStatus status)
            {
                 // Sets the given status on the invitation found by the token.
                 await _invitationService.UpdateInvitationStatus(token, status);
                 
                 return Ok(Messages.InvitationAcceptedSuccessfully.Text);
            }


            private string? GetUserName()
            {
                // Null when there is no current HttpContext or no authenticated identity.
                // SaveTenantInfo treats null and empty the same.
                var username = _contextAccessor.HttpContext?.User?.Identity?.Name;
                return username;
            }

            private async Task<User> GetUser(string userName, bool throwExceptionIfNull = true)
            {
                // A name shaped like an email is looked up by email, otherwise by username. Not
                // found throws a bad-request exception unless throwExceptionIfNull is false, in
                // which case null is returned.
                var aUser = userName.IsValidEmail()
                    ? await _selmerelUserManager.FindByEmailAsync(userName)
                    : await _selmerelUserManager.FindByNameAsync(userName);

                if (aUser == null && throwExceptionIfNull)
                {
                    throw new SelmerelApiBadRequestException(Messages.UserNotFoundTenant.Text);
                }
                
                return aUser;
            }

            /// <summary>
            /// Reads a Prometheus instant-query JSON reply. The top-level status must be "success",
            /// and result is scanned for the first series named metricName whose value parses as an
            /// integer. For a value of [1677579569.781, "-1"] it returns -1.
            /// </summary>
            private int? ParseMetric(string metricsContent, string metricName)
            {
                try
                {
                    using var doc = JsonDocument.Parse(metricsContent);
                    var root = doc.RootElement;
            
                    // Check if the response format is what we expect
                    if (root.GetProperty("status").GetString() != "success")
                        return null;
            
                    var data = root.GetProperty("data");
                    var result = data.GetProperty("result");
            
                    // Loop through each metric result
                    foreach (var item in result.EnumerateArray())
                    {
                        var metric = item.GetProperty("metric");
                        // Series without a __name__ label, or with a different name, are skipped.
                        if (metric.TryGetProperty("__name__", out var name) && name.GetString() == metricName)
                        {
                            // Prometheus returns [timestamp, value_string]
                            var value = item.GetProperty("value");
                            // Value is an array: [ 1677579569.781, "42" ]
                            var valueString = value[1].GetString();
                            // A non-integer value such as "1.5" fails TryParse, and the loop moves
                            // on to the next series. If none parses, null is returned.
                            if (int.TryParse(valueString, out var jobCount))
                                return jobCount;
                        }
                    }
                }
                catch (JsonException jsonEx)
                {
                    // Missing properties or malformed JSON end up in these catches. The handler's
                    // result is discarded, and the method falls through to null.
                    ExceptionHandler.HandleExceptions(jsonEx);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.HandleExceptions(ex);
                }
                return null;
            }

            /// <summary>
            /// Retrieves or creates user information based on platform type and email.
            /// </summary>
            /// <param name="email">Email address of the user.</param>
            /// <param name="usernameFromToken">Name of the user from the token.</param>
            /// <param name="organizationId">Guid of organization.</param>
            /// <param name="platform">Platform type (LandlordAdmin or others).</param>
            /// <returns>A task representing the asynchronous operation, returning user information.</returns>
            /// <exception cref="InvalidOperationException">Thrown when the user information cannot be retrieved or created.</exception>
            private async Task<User> GetOrCreateUserInfo(string email, string usernameFromToken, Guid? organizationId, Platform platform)
            {
                // SysAdmin and every other platform resolve the user from the token name and throw
                // if it is unknown. LandlordAdmin looks up the email without throwing and builds a
                // new SysAdmin-platform user when it is absent. In every case the user's
                // organization is then set and saved.
                var isNewUser = false;
                User? user;

                switch (platform)
                {
                    case Platform.SysAdmin:
                        user = await GetUser(usernameFromToken);
                        break;

                    case Platform.LandlordAdmin:
                        // Example: a LandlordAdmin creating a tenant for an unknown email gets a
                        // built user with isNewUser set, which is then created and updated below.
                        user = await GetUser(email, false) ?? CreateDefaultUser();
                        break;

                    default:
                        user = await GetUser(usernameFromToken);
                        break;
                }

                // Guards the nullable result. The lookups above either throw or, on the
                // LandlordAdmin path, fall back to a built user.
                var userInfo = user ?? throw new InvalidOperationException("Failed to retrieve or create user information.");

                // Existing users also get their OrganizationId replaced by the tenant's
                // organization, which may be null.
                userInfo.OrganizationId = organizationId;

                // isNewUser is captured by the local function, so it is true only when
                // CreateDefaultUser ran.
                if (isNewUser)
                {
                    await _selmerelUserManager.CreateAsync(userInfo);
                }

                // UpdateAsync runs for every path, including directly after CreateAsync for a new
                // user.
                await _selmerelUserManager.UpdateAsync(userInfo);

                return userInfo;
            
                // Helper method to create a default user
                User CreateDefaultUser()
                {
                    isNewUser = true;
                    // A new user's platform is set to SysAdmin, whatever platform the request
                    // named.
                    return UserProcessingUtility.BuildDefaultUser(email, organizationId, Platform.SysAdmin);
                }
            }

            /// <summary>
            /// Finds the global user by email, then by username. The tenant must exist. A missing
            /// user is created from a clone of the DTO user with the root role, the tenant's
            /// organization, active and unlocked. A user already in the tenant is rejected, and
            /// otherwise the DTO user is saved into the tenant's own database.
            /// </summary>
            private async Task AddUserToTenant(TenantUserDTO tenantUser)
            {
                
                
                var tenantName = tenantUser.TenantName;
                var userInfo = tenantUser.User;
                
                var user = await _selmerelUserManager.FindByEmailAsync(userInfo.EmailAddress);
                user ??= await _selmerelUserManager.FindByNameAsync(userInfo.UserName);
                
                var tenant = _tenantManagementService.GetTenantByName(tenantName);

                // An unknown tenant is reported before any user is created.
                if (tenant == null)
                {
                    throw new SelmerelApiBadRequestException(string.Format(Messages.TenantNotFound.Text, tenantName));
                }

                if (user == null)
                {
                    var newUserInfo = userInfo.CloneObject<User>();

                    newUserInfo.XmlData = UserProcessingUtility.RootRole;
                    newUserInfo.OrganizationId = tenant.OrganizationId;
                    
                    newUserInfo.IsActive = true;
                    newUserInfo.IsLockedOut = false;

                    await _selmerelUserManager.CreateAsync(newUserInfo);
                }

                // This duplicate check runs after any global user creation above, so that creation
                // stays in place even when the request is then rejected.
                if (_tenantManagementService.CheckIfUserExistsInTenant(tenant, userInfo.EmailAddress))
                    throw new SelmerelApiBadRequestException(Messages.UserAlreadyRegisteredInTenant.Text);

                var tenantUserPersister = new TenantUserPersister(tenant.ServerDbInfo);

                using var connection = tenant.ServerDbInfo.CreateAndOpenConnection();
                // The DTO's user object is saved, not the clone created above, on a connection to
                // the tenant's server database that is disposed on exit.
                tenantUserPersister.Save(userInfo, connection);
            }

            /// <summary>
            /// Upgrades db schema of all tenant except the root
            /// </summary>
            /// <returns></returns>
            [HttpGet("UpgradeAllTenantsRepo")]
            [Authorize(Policy = PortalPolicy.SuperAdmin)]
            public async Task<IActionResult> UpgradeAllTenantRepo()
            {
                try
                {
                    // Every tenant repository is upgraded by the service. Any failure becomes a
                    // response through ExceptionHandler.
                    await _tenantManagementService.UpgradeAllTenantRepositoriesAsync();
                    return Ok("All tenant repositories upgraded successfully.");
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }
            
            /// <summary>
            /// Upgrades db schema of root tenant only
            /// </summary>
            /// <returns></returns>
            [HttpGet("UpgradeLandlordDb")]
            [Authorize(Policy = PortalPolicy.SuperAdmin)]
            public ActionResult UpgradeLandlordDatabase()
            {
                try
                {
                    // Only the landlord database schema is upgraded. The tenant repositories are
                    // left to UpgradeAllTenantRepo.
                    _tenantManagementService.UpgradeLandlordDatabase();
                    return Ok("Landlord Database upgraded successfully.");
                }
                catch (Exception ex)
                {
                    return ExceptionHandler.HandleExceptions(ex);
                }
            }

            /// <summary>
            /// Get all workers from the ServiceInfo table in the landlord database.
            /// Workers are identified where IsRestServer = 0 and WorkerName is not null.
            /// </summary>
            /// <returns></returns>
            [HttpGet("GetAllWorkers")]
            public IActionResult GetAllWorkers()
            {
                // Reads from the landlord database named by the multitenant config's TenantDbInfo.
                var persister = new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
                var workers = persister.GetAllWorkers();
                return Ok(workers);
            }

            /// <summary>
            /// Reset the shared per-tenant job counter and job set for a specific tenant.
            /// </summary>
            /// <param name="tenantName">The tenant name whose counter should be reset.</param>
            /// <returns></returns>
            [HttpGet("ResetCounter")]
            [Authorize(Policy = PortalPolicy.SuperAdmin)]
            public async Task<IActionResult> ResetCounter([FromQuery] string tenantName)
            {
                // Blank or whitespace names get a 400 result before any lookup.
                if (string.IsNullOrWhiteSpace(tenantName))
                {
                    return BadRequest("tenantName is required.");
                }

                var tenant = _tenantManagementService.GetTenantByName(tenantName);

                if (tenant == null)
                {
                    // Unlike the blank-name case, an unknown tenant is thrown as an exception
                    // rather than returned as a result.
                    throw new SelmerelApiBadRequestException(String.Format(Messages.TenantNotFound.Text, tenantName));
                }

                // For tenant "t1" the counter key is "running-jobs:t1". It is set to zero first,
                // and then the matching set key "jobset:{running-jobs:t1}" is removed.
                await JaldaLinContext.CacheService.SetCounterToZeroAsync("running-jobs:" + tenantName);

                await JaldaLinContext.CacheService.RemoveAsync("jobset:{running-jobs:" + tenantName + "}");

                return Ok($"Counter for tenant '{tenantName}' has been reset.");
            }
        }
