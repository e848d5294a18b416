using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Licensing.NetCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using Selmerel.DataTransfer.REST;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Transfer.UiSupport;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Core.Python;
using Selmerel.Edi;
using Selmerel.Transfer.Dataflow;
using System.Diagnostics;
using System.ComponentModel;
using Selmerel.Persistence;
using Selmerel.DataContracts;
using Selmerel.Core.Multitenancy;
using System.Threading;
using Selmerel.Core.Files;
using Selmerel.DataContracts.Python;
using Microsoft.Win32;
using System.Threading.Tasks.Dataflow;
using Timer = System.Timers.Timer;
using Selmerel.DataContracts.Cloud;
using Selmerel.DataContracts.Server;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Packaging;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events.ServerEvents;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataContracts.Interfaces;
using Selmerel.VisualizationDashboard;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataContracts.Licensing;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.DataTransfer.Server;
using Selmerel.DataTransfer.Server.ResourceCatalog;
using Selmerel.Database;
using Selmerel.Oql;
using Selmerel.Transfer.Log;
using Selmerel.VectorDb.Embedding;
using Selmerel.Visualization;
using GemBox.Spreadsheet;
using Newtonsoft.Json;
using OpenAI.GPT3.Extensions;
using Serilog;
using IExpression = Selmerel.Core.IExpression;
using Common = Selmerel.Core.Common;
using Fields = Selmerel.Core.Fields;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;
using RestConnectionInfoBuilder = Selmerel.DataTransfer.REST.REST_Flows.RestConnectionInfoBuilder;
using Microsoft.AspNetCore.Mvc;
using Python.Runtime;
using RestSharp;
using Selmerel.Scheduler;
using Selmerel.DataContracts.Server.Server_Entities;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer.PythonNet;
using Selmerel.VectorDb;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Components receive this instance as their host (every Create method passes this) and call
    /// back into it for database connections, archives, settings, licensing and events, which is
    /// why it implements so many host interfaces at once.
    /// </summary>
    public class TransferServer: TransferServerBase, IHasVectorDb, IServerComponentHost, IServer, INamed, ICreatesConnection, IHasLicenseManager, IHasDbProviderManager, IDisposable, IHasAuthorizationServer
    {
        /// <summary>
        /// Backing field for the lazily created SwaggerStore property; read it through the property
        /// so it is never seen unset.
        /// </summary>
        private SwaggerStore _swaggerStore;
        private ServerComponentAgent Agent;
        /// <summary>
        /// Backing field for the lazily created Store property, which queues endpoint requests for
        /// polling agents.
        /// </summary>
        private AgentStore _store;
        private ServerComponentAiToolFlow _serverComponentAiToolFlow;

        /// <summary>
        /// Registry of registered components keyed by their Name. StartComponents, the loop pulse,
        /// Pause, Resume, Status, GetComponentStatusInfos and safe shutdown all walk this
        /// dictionary. A component that never calls Register is therefore skipped by those walks,
        /// even when a field of this class holds it.
        /// </summary>
        private readonly ConcurrentDictionary<string, IServerComponent> Components =
            new ConcurrentDictionary<string, IServerComponent>();

        internal ServerComponentDbAgent DbAgent;
        public IServerComponentPortalManager PortalManager;
        private IServerComponent VirtualDataModel;
        internal readonly ICloudConnectionManager CloudConnectionManager;
        private LastChangeDateLoader LastChangeDateLoader;
        private DeploymentVersionPersister _DeploymentVersionPersister;
        internal ServerComponentFailoverProcessor FailoverProcessor;
        public IServerResourceMonitor ResourceMonitor;
        public IServerHealthMonitor HealthMonitor;
        public IJobManager JobManager;
        public ServerComponentPurgeManager PurgeManager;
        internal ILLMComponent LLMManager;
        /// <summary>
        /// Built once per server instance from the fixed limits in GetReaderOptions, which runs
        /// during field initialization before either constructor body.
        /// </summary>
        public ReaderCache Cache { get; } = new ReaderCache(GetReaderOptions());
        public IDataModelCache DataModelCache { get; } = new QueryDataModelCache();
        public IEtagCache EtagCache { get; set; } = new EtagsCache();
        private ServerComponentApiEndpointManager EndpointManager;
        private ServerComponentAS2Manager AS2Manager;
        private ServerComponentCapiManager CapiManager;

        /// <summary>
        /// Null while the repository is reachable. It holds the last connection error otherwise and
        /// is swapped atomically in ReportConnectivityError. IsRepositoryWorking, Status,
        /// StartServer's pending flag and several null-component fallbacks read it.
        /// </summary>
        private ErrorInfo LastRepositoryError;
        private GeneralConfigurations _generalConfigurations;
        private LastUpdateDates _lastUpdateDates;
        /// <summary>
        /// Starts as an empty object, so the ClusterSettings getter lazily reloads only after
        /// something has stored null through the setter.
        /// </summary>
        private ClusterSettings _clusterSettings = new ClusterSettings();
        private ServerConnectProperties _connectProperties = new ServerConnectProperties();

        internal JobAutomationComponents<ScheduledJobTransfer> JobAutomationComponents;
        public IScheduledJobManager ScheduledJobManager;
        internal IServerComponentRequestProcessor RequestProcessor;

        private IServerComponentConnectionVaultFirewall _connectionVaultFirewall;
        private ServerProfile _serverProfile = new ServerProfile();
        /// <summary>
        /// Serializes pause, resume, restart and shutdown requests, so that the status read and the
        /// change based on it happen as one step.
        /// </summary>
        private readonly object _serverStateOperationLock = new object();
        /// <summary>
        /// Stays true until a StartServer run finishes with the repository reachable.
        /// HandlRepositoryUnavailability reruns StartServer from the loop while it is true.
        /// </summary>
        private bool ServerStartPending = true;
        /// <summary>
        /// Edge flag for ScheduledPause: it flips only when the pause window is entered or left, so
        /// the pause and resume events are raised once per transition. JobPulse also skips while it
        /// is set.
        /// </summary>
        private bool _IsScheduledPaused;
        /// <summary>
        /// A long used as a boolean through Interlocked (1 suspended, 0 running), so threads read
        /// and write the flag atomically.
        /// </summary>
        private long _PulseSuspended;
        public bool IsUserPaused;

        public const string ServiceName = "Selmerel Integration Server 8";
        /// <summary>
        /// Counts loop iterations and is passed to each active component's Pulse. It runs from 1 up
        /// to 86400 (24*60*60) and then wraps back to 0 after that iteration.
        /// </summary>
        private int PulseCount;
        /// <summary>
        /// Set from the options in the constructor. The ServerProfile setter may replace it
        /// off-cloud, but components already created are not rebuilt when that happens.
        /// </summary>
        private ServerComponentTypes[] ComponentTypes;
        private IPublishingLogsQueue _PublishingLogsQueue;
        private TestingServer TestingServer;
        public CPMetaModel MetaModel;
        /// <summary>
        /// Set at the start of safe shutdown. The loop iteration then returns early and Status
        /// reports SafeShutdownInProgress.
        /// </summary>
        private bool ShutdownRequested;
        internal IServerLineageManager LineageManager;
        private IArchiveCache _archiveCache;
        /// <summary>
        /// Cached answer of NeedsRepository, computed on its first read and never recomputed.
        /// </summary>
        private bool? _usesRepository;
        private PubFileActionPath _pubFileActionPath;
        private IPersistableFileCache _persistableFileCache;
        private ClientCertificateStore _clientCertificates;
        /// <summary>
        /// Reentrancy guard for JobPulse: 1 while a pulse runs, 0 otherwise, set with
        /// CompareExchange so overlapping timer ticks are dropped instead of queued.
        /// </summary>
        private int _isJobPulsing;
        public AiCacheManager AiCacheManager;
        private AiPromptManager _aiPromptsInfoManager;
        private ArtifactSchedulerManager _artifactSchedulerManager;
        private CatalogDataQualityRuleManager _mainManager;
        private DataValidationManager _dataValidationManager;
        public IServerComponentDbItemCache ServerComponentDbItemCache;
        public ServerComponentProjectDeployment ServerComponentProjectDeployment;
        private IServerComponentResourceCatalog _resourceCatalogFirewall;
        private ResourceCatalogPathHandler _pathHandler;
        private ResourceCatalogArtifactRequestsManager _RCARequestsManager;
        private UserRolesManager _userRoleManager;

        /// <summary>
        /// Time of the last real repository probe. MinValue makes the first
        /// GetRepositoryConnectError call probe instead of returning the cached error.
        /// </summary>
        private DateTime LastRepositoryCheck { get; set; } = DateTime.MinValue;

        public Response RemoveArchiveCache(string repositoryPath)
        {
            // The repository path is mapped to its server-side form before eviction. Success is
            // reported without any condition; exceptions from the removal propagate to the caller.
            ArchiveCache.RemoveArchive(FilePath.ToServer(this, repositoryPath), true);
            return new Response()
            {
                ResponseType = CommandResponseType.Success
            };
        }

        private void StartConfigUiSupport(IEnumerable<ServerComponentTypes> componentTypes)
        {
            // Disposing the previous instance first keeps a restart from leaving two Admin
            // components alive.
            Admin?.Dispose();
            // With the ConfigUiSupport flag this creates the real Admin and, when Authorization is
            // also set, the authorization server. Without the flag a null object is used, so Admin
            // is non-null after this call. Auth is assigned only in this branch.
            if (componentTypes.HasFlag(ServerComponentTypes.ConfigUiSupport))
            {
                Admin = new ServerComponentConfigUiSupport(this);
                Admin.UnhandledException += ConfigUiSupport_UnhandledException;
                if (ComponentTypes.HasFlag(ServerComponentTypes.Authorization))
                    Auth = new ServerComponentAuthorization(this);
            }
            else
            {
                Admin = new NullServerComponentConfigUiSupport(this);
            }
        }


        private void ConfigUiSupport_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {

        }

        public IServerComponentConfigUiSupport Admin { get; private set; }

        /// <summary>
        /// Subscribed in the constructor and run synchronously by RaiseConfigInfoModified. It
        /// reloads the settings area named by e.ConfigInfoType, blocking on each async load through
        /// .Result. Any failure is reported as an error event and skips the "refreshed" notice.
        /// </summary>
        private void TransferServer_ConfigInfoModified(object sender, ConfigInfoEventArgs e)
        {
            try
            {
                switch (e.ConfigInfoType)
                {
                    // A deleted profile falls back to defaults. Assigning through the property
                    // setter re-applies the profile's component types and its concurrent-job
                    // limit.
                    case ConfigInfoType.ServerProfile:

                        ServerProfile = e.Action == ConfigInfoAction.Deleted
                            ? ServerProfile = new ServerProfile()
                            : ServerComponentConfigUiSupport.LoadServerProfile(this);
                        break;
                    case ConfigInfoType.ClusterSettings:
                        ClusterSettings = Admin.LoadClusterSettings().Result;
                        break;
                    // Reloads the database info and cluster settings, sets up multitenancy for
                    // non-monolith products, recreates the Python environment off-cloud, and then
                    // re-runs licensing, because the license persister depends on the tenant
                    // database.
                    case ConfigInfoType.ServerDatabaseInfo:
                        UpdateServerDatabaseInfo();
                        if (JaldaLinContext.ProductType != ProductType.MonolithServer)
                        {
                            InitializeMultiTenancy();
                        }

                        if (!JaldaLinContext.IsCloudDeployment)
                        {
                            JaldaLinContext.PythonEnvironmentManager = new PythonEnvironmentManager(new PythonServerEnvironmentLogger());
                            // The constructor is called for its side effects; this handler keeps
                            // no reference to the instance.
                            _ = new PythonNetManager(null, new PythonServerEnvironmentLogger());
                        }

                        InitializeLicense();
                        break;
                    case ConfigInfoType.ServerConnectPropertiesGeneral:
                        // Both the general and the full connect properties are reloaded, so the
                        // shared ConfigParameters match the new settings.
                        JaldaLinContext.ServerConnectPropertiesGeneral = Admin.LoadServerConnectPropertiesGeneral().Result;
                        JaldaLinContext.ConfigParameters = Admin.LoadServerConnectProperties().Result.ConfigParameters;
                        break;
                    
                    case ConfigInfoType.GeneralConfigurations:
                        GeneralConfigurations = Admin.LoadGeneralConfigurations().Result;
                        break;
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
                return;
            }

            // The confirmation event is raised only off-cloud and only after the switch completed
            // without an exception.
            if (!JaldaLinContext.IsCloudDeployment)
            {
                RaiseEvent($"{e.ConfigInfoType.GetDescription()} info refreshed.");
            }
        }

        public void RaiseConfigInfoModified(ConfigInfoType infoType, ConfigInfoAction action)
        {
            // Handlers run on the caller's thread before this returns, including this class's own
            // TransferServer_ConfigInfoModified.
            ConfigInfoModified?.Invoke(this, new ConfigInfoEventArgs { ConfigInfoType = infoType, Action = action });
        }

        public event EventHandler<ConfigInfoEventArgs> ConfigInfoModified;

        private void UpdateServerDatabaseInfo()
        {
            // Reloads the database info from the default file path and then reads the cluster
            // settings from that database.
            DbInfo = Admin.LoadServerDatabaseInfo(DefaultServerDbInfoFilepath).Result;
            using (var conn = DbInfo.CreateAndOpenConnection())
            {
                // A null expression queries every cluster-settings row and the first one wins.
                // With no rows, ClusterSettings becomes null: its setter then only raises the
                // staging-directory warning, and the next getter read reloads.
                var clusters = new ClusterSettingsPersister(DbInfo).Query((SqlExpression)null, conn);
                ClusterSettings = clusters.FirstOrDefault();
            }
        }

        private void InitializeMultiTenancy()
        {
            // The order is needed: the service row is written to the tenant repository first, then
            // the tenant manager is initialized, and only then is this server announced as an
            // added tenant.
            InitializeServiceInfoPersister();
            InitializeTenantManager();
            NotifyTenantAdded();
        }
        private void InitializeServiceInfoPersister()
        {
            var serviceInfoPersister = new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            serviceInfoPersister.InsertServiceIntoRepository();
        }
        private void InitializeTenantManager()
        {
            JaldaLinContext.TenantManager.InitializeMultitenancy();
        }

        private void NotifyTenantAdded()
        {
            // Announces this server to the tenant receiver as a TenantInfo built from AppConfig
            // and named after the server Name.
            JaldaLinContext.TenantManager.TenantInfoReceiver.OnTenantAdded(new TenantInfo(AppConfig)
            {
                Name = Name
            });
        }

        private void CreateAdminComponents()
        {
            // The virtual data model is created only with its flag and reports crashes through
            // Component_UnhandledException, which keeps it in place rather than swapping in a null
            // object.
            if (ComponentTypes.HasFlag(ServerComponentTypes.VirtualDataModel))
            {
                VirtualDataModel = new ServerComponentVirtualDataModel(this, ServerComponentProjectDeployment);
                VirtualDataModel.UnhandledException += Component_UnhandledException;
            }
        }

        /// <summary>
        /// Load both the server profile and cluster settings since both need to be reloaded on the service 
        /// when a change is made to either one.
        /// </summary>
        public Response ReloadClusterSettingAndServerProfiles()
        {
            // Exceptions turn into an Error response plus an error event, so callers receive a
            // status rather than an exception.
            try
            {
                ServerProfile = ServerComponentConfigUiSupport.LoadServerProfile(this);
                ClusterSettings = ServerComponentConfigUiSupport.LoadClusterSettings(this);
                return new Response { ResponseType = CommandResponseType.Success };
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
                return new Response { ResponseType = CommandResponseType.Error };
            }
        }

        /// <summary>
        /// Created on first use and then reused, so requests queued by EnqueueAgentRequest remain
        /// visible to later GetRequestsToRun calls.
        /// </summary>
        private AgentStore Store => _store ??= new AgentStore(this);

        private SwaggerStore SwaggerStore => _swaggerStore ??= new SwaggerStore(this);

        public SecurableResourceList GetAgentAuth()
        {
            var agentResources = new SecurableResourceList();
            var swaggerKeys = SwaggerStore?.Keys;
            swaggerKeys.ForEach(agentName => agentResources.Add(
                new SecurableResource
                {
                    ResourceType = SecurableResourceType.Agent,
                    Name = agentName,
                    Uri = "Agent://" + agentName
                }));
            return agentResources;
        }

        private void CreateAgent()
        {
            // The agent exists only with the APIServiceAgent flag. Its crashes are reported under
            // that component's description, and the field stays null otherwise, which is why
            // UpdateEndpointStatus uses ?. on it.
            if (ComponentTypes.HasFlag(ServerComponentTypes.APIServiceAgent))
            {
                Agent = new ServerComponentAgent(this);
                Agent.UnhandledException += (_, ex) =>
                {
                    RaiseErrorEvent(ex.ErrorInfo, ServerComponentTypes.APIServiceAgent.GetDescription());
                };
            }
        }

        public void EnqueueAgentRequest(Selmerel.DataTransfer.REST.EndpointRequest request)
        {
            // Queues the request in the agent store; an agent collects it when it polls
            // GetRequestsToRun with its service name.
            Store.Add(request);
        }

        public AgentPingResponse GetRequestsToRun(Selmerel.Transfer.EndpointSwaggerInfoList swagger, string serviceName)
        {
            // Agents that push their swagger have it stored before their pending requests are
            // returned.
            SwaggerStore.UpdateSwagger(swagger, serviceName);
            return new AgentPingResponse
            {
                EndpointRequestList = Store.Get(serviceName)
            };
        }

        /// <summary>
        /// Poll without a swagger. The result of TryUpdateCreatedDtm is returned to the agent as
        /// ResendSwagger, together with the pending requests for that service.
        /// </summary>
        public AgentPingResponse GetRequestsToRun(string serviceName)
        {
            var pingResponse = new AgentPingResponse
            {
                ResendSwagger = SwaggerStore.TryUpdateCreatedDtm(serviceName),
                EndpointRequestList = Store.Get(serviceName)
            };

            return pingResponse;
        }

        public Response WriteJobResult(AsyncEndpointResult epResponse)
        {
            // The agent hands back the result of an async endpoint request, and the store releases
            // it to the waiting response. An empty Response is returned in any case.
            Store.ReleaseResponse(epResponse);
            return new Response();
        }

        public Response<string> GenerateAgentSwagger()
        {
            var response = new Response<string>();
            try
            {
                // Failures are returned in ErrorInfo rather than thrown, so callers must check it
                // before using Result.
                response.Result = new AgentSwaggerGenerator(this, SwaggerStore).Generate(0);
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
            }
            return response;
        }

        private void CreateAiToolFlowServerComponent()
        {
            // A null-object component is used without the flag, so _serverComponentAiToolFlow is
            // non-null after this call.
            if (ComponentTypes.HasFlag(ServerComponentTypes.AiToolFlow))
            {
                _serverComponentAiToolFlow = new ServerComponentAiToolFlow(this);
            }
            else
            {
                _serverComponentAiToolFlow = new NullServerComponentAiToolFlow(this);
            }

            // Every call adds one more subscription to OnPersistableItemChanged.
            SetupAiToolFlowCacheInvalidation();
        }

        private void SetupAiToolFlowCacheInvalidation()
        {
            // Register cache invalidation handler for AI Tool Flow cache
            OnPersistableItemChanged += HandleAiToolFlowCacheInvalidation;
        }

        /// <summary>
        /// Evicts the AI tool-flow cache entry of an API-publishing artifact when its catalog row
        /// is added or updated. Deletes, other tables and other artifact types are ignored. Errors
        /// are reported under the AiToolFlow component instead of being thrown to the publisher of
        /// the change.
        /// </summary>
        private void HandleAiToolFlowCacheInvalidation(PersistableItemChangeMessage message)
        {
            try
            {
                // Only handle adds and updates for artifacts
                if (message.ChangeType != PersistableItemChangeType.Add && 
                    message.ChangeType != PersistableItemChangeType.Update)
                {
                    return;
                }

                if (message.TableName != PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>())
                    return;

                // The changed row arrives as XML and is deserialized back into an artifact.
                var ra = XmlConverter.XmlToClassObject<ResourceCatalogArtifact>(message.SerializedItem);

                // The property pattern also rejects a null result from the XML conversion.
                if (ra is not { ArtifactType: CatalogArtifactType.ApiPublishing })
                    return;

                // The cache key is the function name derived from the artifact path, so entries
                // are matched by path and not by artifact id.
                var tn = Selmerel.AI.Tools.CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(ra.ArtifactPath);
                _serverComponentAiToolFlow.InvalidateCache(tn);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo($"Failed to handle AI Tool Flow cache invalidation for artifact ID {message.Id}: {ex.Message}"),
                    ServerComponentTypes.AiToolFlow.ToString());
            }
        }

        public void ProcessAiToolFlowCall(IAiToolCallRequest request)
        {
            // The cast requires the concrete AiToolCallRequest; other implementations throw
            // InvalidCastException.
            _serverComponentAiToolFlow.Process((AiToolCallRequest)request);
        }

        /// <summary>
        /// An expression-bodied property: every access builds a new manager over the DbInfo current
        /// at that moment.
        /// </summary>
        private ApiLogManager _ApiLogManager => new(DbInfo);

        public Response SaveApiLogs(AuthLogsBuilder apiLogData)
        {
            return _ApiLogManager.SaveApiLogs(apiLogData);
        }

        public Response<IEnumerable<ApiClientLogItem>> GetApiLogs(ApiClientLogFilter filter)
        {
            return _ApiLogManager.GetApiLogs(filter);
        }

        /// <summary>
        /// Assigned once in the public constructor.
        /// </summary>
        private AtlServer Atl { get; }

        public Response<Guid> ExecuteReader(IAtlContext query)
        {
            // Returns a Guid reader handle; pass it to FetchNext and GetReaderMetadata.
            return new Response<Guid>
            {
                Result = Atl.ExecuteReader(query)
            };
        }

        public Response<AtlServerDataObject[]> FetchNext(Guid id, int count)
        {
            // Returns the next batch from the reader named by id, with count sent as the batch
            // size.
            return new Response<AtlServerDataObject[]>
            {
                Result = Atl.FetchNext(id, count)
            };
        }

        public Response<AtlReaderMetadata> GetReaderMetadata(Guid id)
        {
            return new Response<AtlReaderMetadata>
            {
                Result = Atl.GetReaderMetadata(id)
            };
        }
        /// <summary>
        /// Order matters. The job manager is registered first. DbItemCache and ProjectDeployment
        /// exist before the resource-catalog and connection-vault firewalls that take them. The
        /// resource-catalog firewall exists before the realtime components that receive it. Auth,
        /// which both firewalls take, comes from StartConfigUiSupport, which runs earlier.
        /// </summary>
        private void CreateComponents(ServerComponentTypes[] componentTypes)
        {
            CreateJobManager(componentTypes);
            CreateJobAutomationComponents(componentTypes);
            CreateScheduledJobManager(componentTypes);
            CreateRequestProcessor(componentTypes);
            CreateFailoverProcessor(componentTypes);
            CreateAdminComponents();
            CreateDbItemCache();
            CreateProjectDeployment();
            CreateResourceCatalogComponents();
            CreateCatalogDataQualityRule();
            CreateServerSharedConnectionComponents();
            CreateRealtimeComponents(_resourceCatalogFirewall);
            CreateAgent();
            CreateDataValidationResources();
            CreateAiPromptsResources();
            CreateArtifactSchedulerResources();
            CreateLLMManager();
            CreateVectorDbResources();
            CreateResourceCatalogArtifactRequests();
            CreateMcpServer();
        }

        private void Component_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            // Forwards the crash to the global event manager. The component is not replaced,
            // unlike the job-manager and monitor handlers.
            JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(e.ErrorInfo));
        }

        private void RaiseComponentTerminatedEvent(object sender, UnhandledErrorEventArgs e)
        {
            // The sender must be an IServerComponent, or the cast throws. The message is prefixed
            // with the component name in place, so the caller's ErrorInfo is changed too.
            var name = ((IServerComponent) sender).Name;
            e.ErrorInfo.Message = $"{name} terminated with error. {e.ErrorInfo.Message}";
            RaiseErrorEvent(e.ErrorInfo, name);
        }

        private void StartServerComponents()
        {
            // Startup failures become an error event instead of propagating, so StartServer still
            // goes on to the DB agent and AdmDbServer.
            try
            {
                CreateAndStartComponents();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        private void DisposeComponents()
        {
            // ReSharper disable once InconsistentlySynchronizedField
            foreach (var component in Components.Values)
            {
                // Each component is stopped before it is disposed, and the dictionary is cleared
                // afterwards so a later start begins empty.
                component.Stop();
                component.Dispose();
            }
            Components.Clear();
        }

        private void CreateAndStartComponents()
        {
            StartHealthMonitor();
            if (!JaldaLinContext.IsEmbeddedServer())
            {
                // Embedded servers skip the loader. The loop iteration then falls back to an empty
                // LastUpdateDates.
                LastChangeDateLoader = new LastChangeDateLoader(this, 2500);
            }

            CreateAiCommunicationManager();
            StartConfigUiSupport(ComponentTypes); //Admin UI needs DbOps so must follow health monitor creation. Needs to start early though
            // Started early and again after the components. Each call disposes the previous
            // preview manager before creating the next.
            StartPreviewJobManager();
            // When the repository is needed but unreachable, IsDbInfoValid may install null
            // components and startup stops here. The server loop later reruns StartServer while
            // ServerStartPending stays true.
            if (UsesRepository && !IsDbInfoValid())
                return;

            // Embedded and single-job servers keep their current profile and cluster settings and
            // load no LLM configurations.
            var maySetServerProfile = !JaldaLinContext.IsEmbeddedServer() && !LicenseManager.SingleJobServer;
            if(UsesRepository && maySetServerProfile)
            {
                LoadServerAndRepositoryProfiles();
                LoadLlmConfigurations();
            }
            if (JaldaLinContext.ProductServiceType != ProductServiceType.AgentService)
            {
                RaiseEvent(Localization.Localizable.Messages.ServerComponentsStarting.Text);
            }

            CreateComponents(ComponentTypes); //Create them
            StartComponents(); //Then start them
            StartPreviewJobManager();
            if (JaldaLinContext.ProductServiceType != ProductServiceType.AgentService)
            {
                RaiseEvent(Localization.Localizable.Messages.ServerComponentStartupCompleted.Text);
            }

            // The catalog auto-adder is created after every component has started.
            CreateCatalogAutoAdder();
        }

        private void StartComponents()
        {
            // ReSharper disable once InconsistentlySynchronizedField
            foreach (var component in Components.Values)
            {
                // Starts only registered components; those kept only in fields are not started
                // here.
                component.Start();
            }
        }

        private void StartDbAgent()
        {
            // The DB agent is created only with its flag and is not added to Components here.
            if (ComponentTypes.HasFlag(ServerComponentTypes.DbAgent))
            {
                DbAgent = new ServerComponentDbAgent(this);
            }
		}

        /// <summary>
        /// All new or restarted component must register themselves with the host
        /// </summary>
        public void Register(IServerComponent component)
        {
            // Replacing a component with the same name disposes the old instance without stopping
            // it. A new name is simply added.
            Components.TryRemove(component.Name, out var existing);
            existing?.Dispose();
            Components.TryAdd(component.Name, component);
        }

        /// <summary>
        /// Set only by StartConfigUiSupport when both the ConfigUiSupport and Authorization flags
        /// are present; LimitAllows and DoesRecordExistInRepository dereference it.
        /// </summary>
        public IAuthorizationServer Auth { get; private set; }
        IAuthPersister IHasAuthorizationServer.Auth => Auth;
        
        public ServerComponentBase PythonServerMonitor { get; private set; }

        
        private void CloudConnectionManager_OnConnectionsChanged(object sender, EventArgs e)
        {
            // Every change to the cloud connections rewrites the whole connection manager to the
            // cloud connection file.
            CloudInfoPersister.SaveCloudConnectionManager(CloudConnectionManager as CloudConnectionManager, CloudConnectionFilePath);
        }

        private void CreatePythonServerMonitor(IEnumerable<ServerComponentTypes> componentTypes)
        {
            // The real monitor requires both the StartPythonServer setting and its component flag.
            // Otherwise a null monitor is used, so PythonServerMonitor is non-null after this
            // call.
            if ((JaldaLinContext.ServerConnectPropertiesGeneral?.StartPythonServer ?? false) &&
                componentTypes.HasFlag(ServerComponentTypes.PythonServerMonitor))
            {
                PythonServerMonitor = new PythonServerMonitorComponent(this);
                PythonServerMonitor.UnhandledException += Component_UnhandledException;
                return;
            }

            PythonServerMonitor = new ServerComponentNullPythonServerMonitor(this);
        }

        public Response<string> GenerateCrudFlow(DbEndpointCrudInfo crudEndpointInfo)
        {
            // Generates the CRUD flow from the endpoint description alone, without touching the
            // host.
            return new RestCrudFlowGeneratorDatabase(crudEndpointInfo).Generate();
        }

        public Response<RunRResponse> RunRScript(string RScript)
        {
            // The R and Python script helpers below are static and keep no state in this host.
            return RScriptServerHelper.RunPackageInstallRScript(RScript);
        }

        public Response<RunRResponse> GetRScriptProgress(string RScript)
        {
            return RScriptServerHelper.GetRScriptProgress(RScript);
        }

        public Response<RunRResponse> GetRModelHeaders(string RDSPath)
        {
            return RScriptServerHelper.RunGetRModelHeaderRScript(RDSPath);
        }

        public Response<VisualizeResponse> GetVisualizeData(PreviewVisualizeRequest requestInfo)
        {
            // Goes straight to the preview manager and skips the CheckPreviewManagerStatus guard
            // used by the other preview calls.
            return PreviewJobManager.GetVisualizeData(requestInfo);
        }

        public Response<RunPyResponse> RunPyScript(string PyScript)
        {
            return PyScriptServerHelper.RunPackageInstallPyScript(PyScript);
        }

        public Response<RunPyResponse> GetPyScriptProgress(string PyScript)
        {
            return PyScriptServerHelper.GetPyScriptProgress(PyScript);
        }
        public Deployment GetDeployment(long deploymentId)
        {
            DeploymentPersister deploymentPersister = new DeploymentPersister(this);
            // Query usage makes a connection failure throw at once, instead of waiting for the
            // repository as Background and Runtime usages do.
            using (IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.Query))
            {
                return deploymentPersister.Load(deploymentId, connection);
            }
                       
        }

        public IArchive GetArchive(long deploymentId)
        {
            // The indexer may return null. A found archive gets this server as its Host so it can
            // call back.
            var archive = ServerComponentProjectDeployment[deploymentId];
            if (archive != null)
                archive.Host = this;
            return archive;
        }

        public IEnumerable<string> LoadDeploymentVersions(string namespaceName)
        {
            // A new persister replaces the cached one on every call.
            _DeploymentVersionPersister = new DeploymentVersionPersister(this);
            using (IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.Query))
            {
                return _DeploymentVersionPersister.LoadDeploymentVersions(namespaceName, connection);
            }
        }
        public void SaveDeploymentVersion(DeploymentVersion[] deploymentVersion)
        {
            // The persister is created on first use and shared with LoadAllCatalogVersions.
            if (_DeploymentVersionPersister is null)
                _DeploymentVersionPersister = new DeploymentVersionPersister(this);
            // The connection comes from the tenant named by TenantContext. If GetInstance returns
            // null, the using block receives null, which C# allows.
            using (JaldaLinContext.GetInstance(TenantContext.TenantName)?.DbInfo
                .CreateAndOpenConnection(HostConnectionUsage.Command))
            {
                _DeploymentVersionPersister.SaveDeploymentVersion(deploymentVersion);
            }
        }
        public IEnumerable<DeploymentVersion> LoadAllCatalogVersions()
        {
            if (_DeploymentVersionPersister is null)
                _DeploymentVersionPersister = new DeploymentVersionPersister(this);
            // Uses a Command-usage connection on the tenant database and disposes it after the
            // read.
            using (IDbConnection connection = JaldaLinContext.GetInstance(TenantContext.TenantName)?.DbInfo.
                CreateAndOpenConnection(HostConnectionUsage.Command))
            {
                return _DeploymentVersionPersister.GetAllItems(connection);
            }
        }

        private void FailoverProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
        }

        private void CreateFailoverProcessor(IEnumerable<ServerComponentTypes> componentTypes)
        {
            // The failover processor exists only with its flag. ScheduledPause later postpones
            // failover through DelayFailoverTill when the pause window ends.
            if (!componentTypes.HasFlag(ServerComponentTypes.FailoverProcessor))
                return;
            FailoverProcessor = new ServerComponentFailoverProcessor(this);
            FailoverProcessor.UnhandledException += FailoverProcessor_UnhandledException;
        }

        public void SaveDownloadInfo(DownloadPathInfo pathInfo)
        {
            // Each download-path call builds a fresh persister over this host and keeps no state
            // between calls.
            DownloadPathPersister persister = new DownloadPathPersister(this);
            persister.Insert(pathInfo);
        }

        public IEnumerable<DownloadPathInfo> GetDownloadPathInfos()
        {
            DownloadPathPersister persister = new DownloadPathPersister(this);
            return persister.GetDownloadPathInfos();
        }

        public void DeleteDownloadPathInfo(DownloadPathInfo info)
        {
            DownloadPathPersister persister = new DownloadPathPersister(this);
            persister.DeleteDownloadPathInfos(info);
        }

        public DownloadPathInfo GetDownloadInfo(string downloadPath, string user)
        {
            DownloadPathPersister persister = new DownloadPathPersister(this);
            return persister.GetDownloadPathInfo(downloadPath, user);
        }

        public string GetAbsoultePath(string downloadPath, IFileContext context)
        {
            // Contexts that are not a dataflow FileContext get an empty string. An unknown path
            // for the context's REST user yields null.
            if (context is not Dataflow.FileContext fileContext)
                return String.Empty;
            string user = fileContext.GetRestUser();
            return GetDownloadInfo(downloadPath, user)?.AbsolutePath;
        }

        public Task<bool> DeleteFilesFromCluster(string[] filePaths)
        {
            // Deletion runs on a background task; the task result is true only when every path was
            // deleted.
            return AsyncHelpers.Start(() => DeleteFileFromInProc(filePaths), CancellationToken.None);
        }

        private bool DeleteFileFromInProc(string[] filePaths)
        {
            bool allFilesDeleted = true;
            foreach (string t in filePaths)
            {
                // DeleteFile runs before the && check, so a failure does not skip the remaining
                // paths. For example, with [a ok, b fails, c ok] c is still deleted and the result
                // is false.
                bool deleteFileResult = DeleteFile(t);
                allFilesDeleted = allFilesDeleted && deleteFileResult;
            }

            return allFilesDeleted;
        }

        private bool DeleteFile(string filePath)
        {
            try
            {
                // Archive files are evicted from the archive cache before their file is deleted,
                // so the cache does not keep serving a deleted archive.
                if (filePath.GetFileType() == FileType.Car)
                {
                    ArchiveCache.RemoveArchive(filePath);
                }
                FilePath.DeleteFileIfExists(filePath);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure counts as "not deleted" and is not reported further.
                return false;
            }
        }

        public Response<TestflowGenerationResponse> GenerateTestFlow(Endpoint endpoint, bool isBulk)
        {
            return new RestApiFlowGeneration(endpoint, isBulk).GenerateTestFlow();
        }

        public Response<FunctionInfo[]> GetFunctionList()
        {
            // The true argument is passed through to GetFunctionInfos.
            var functions = JaldaLinContext.Functions.Functions.GetFunctionInfos(true);
            return new Response<FunctionInfo[]>
            {
                ResponseType = CommandResponseType.Success,
                Result = functions
            };
        }

        private List<string> GetCategories()
        {
            // "All" is put first for the UI filter. Remove(null) then drops the first null
            // category, if there is one.
            var categories = new List<string> { "All" };
            categories.AddRange(JaldaLinContext.Functions.Functions.GetCategoryList().ToList());
            categories.Remove(null);
            
            return categories;
        }

        private List<FunctionsListForExpressionBox> PopulateResponseFunctions(List<IMetaFunction> functions, List<string> categories)
        {
            var listOfFunctions = new List<FunctionsListForExpressionBox>(functions.Count);
            foreach (var item in functions)
            {
                // Keeps functions whose category is in the list. The "All" entry matches only a
                // function whose category is literally "All".
                if (categories.Contains(item.Category) && item != null)
                {
                    listOfFunctions.Add(new FunctionsListForExpressionBox
                    {
                        DisplayName = item.Display,
                        Category = item.Category,
                        ReturnTypeShortText = item.ReturnTypeShortText,
                        Description = item.Description,
                        Name = item.Name
                    });
                }
            }

            return listOfFunctions;
        }

        /// <summary>
        /// The returned Categories include the leading "All" entry from GetCategories.
        /// </summary>
        public FunctionsDataQualityDTO GetWrappedFunctionList(IMetaObject outboundMeta)
        {
            //Object for response wrapper
            var categories = GetCategories();

            // Create a net interpreter for datawarehouse, running agregate function is not allowed
            var interpreter = new NetInterpreter(outboundMeta) { SupportsAggregateFunctions = false };

            // Get all scalar function
            var functions = interpreter.Functions.ScalarFunctions.ToList();

            //Client logic
            var listOfFunctions = PopulateResponseFunctions(functions, categories);
           
            var dto = new FunctionsDataQualityDTO() { Functions = listOfFunctions, Categories = categories };

            return dto;
        }

        public Response<FunctionInfo> GetFunction(string functionSignature)
        {
            var response = new Response<FunctionInfo>();
            // The lookup uses the display signature. A match that is not a RuleFunction fails the
            // as cast and is reported as not found.
            var fun = JaldaLinContext.Functions.Functions.GetFunctionByDisplay(functionSignature) as RuleFunction;
            if (fun == null)
            {
                response.ErrorInfo = new ErrorInfo(Localization.Localizable.Messages.FunctionP0NotFound12.Text, functionSignature);
                return response;
            }
            response.Result = fun.CreateFunctionInfo(true);
            return response;
        }

        private void StartResourceMonitor()
        {
            // The null monitor receives LastRepositoryError as it stands at this moment.
            ResourceMonitor?.Dispose();
            if (ComponentTypes.HasFlag(ServerComponentTypes.ResourceMonitor))
            {
                ResourceMonitor = new ServerComponentResourceMonitor(this);
                ResourceMonitor.UnhandledException += ResourceMonitor_UnhandledException;
            }
            else
                ResourceMonitor = new ServerComponentNullResourceMonitor(this, LastRepositoryError);
        }

        private void ResourceMonitor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
        }

        public Response<ServerMonitoringInfo> GetServerInfo()
        {
            // Returns null when no health monitor exists yet. Otherwise the result carries the
            // latest LastUpdateDates snapshot.
            Response<ServerMonitoringInfo> response = HealthMonitor?.GetServerInfo();
            if (response?.Result != null)
            {
                response.Result.LastUpdateDates = LastUpdateDates;
            }
            return response;
        }

        /// <summary>
        /// Log a server level event by REST endpoint call.
        /// Extensibility point for adding events to server live feed from any source other than CP Enterprise.
        /// </summary>
        /// <param name="errorInfo">Error info object with error message including any information that you want in the feed.</param>
        /// <param name="component">A component you want to track the error to such as "Hubspot" or "Jira".</param>
        /// <returns>Confirmation. CP Enterprise will log every call that you make so don't spam it!</returns>
        public Response<long> LogErrorEvent(ErrorInfo errorInfo, string component)
        {
            var response = new Response<long>();
            try
            {
                // RaiseErrorEvent reads errorInfo.Message, so a null errorInfo lands in the catch
                // and comes back as ErrorInfo. Result stays 0 in both cases.
                RaiseErrorEvent(errorInfo, component);
                return response;
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
                return response;
            }
        }

        private void HealthMonitor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            // The failed monitor is replaced by a null one that carries the error, so
            // GetServerInfo keeps answering, and then a termination event is raised.
            var nullMonitor = new ServerComponentNullHealthMonitor(this, e.ErrorInfo);
            HealthMonitor = nullMonitor;
            RaiseComponentTerminatedEvent(sender, e);
        }

        private void StartHealthMonitor()
        {
            // The previous monitor is disposed so restarts do not leak it. The else branch keeps
            // HealthMonitor non-null.
            HealthMonitor?.Dispose();
            if (ComponentTypes.HasFlag(ServerComponentTypes.ServerHealthMonitor))
            {
                HealthMonitor = new ServerComponentServerHealthMonitor(this);
                HealthMonitor.UnhandledException += HealthMonitor_UnhandledException;
            }
            else
                HealthMonitor = new ServerComponentNullHealthMonitor(this, LastRepositoryError);
        }

        private void CreateNullComponents(ErrorInfo errorInfo)
        {
            // Does nothing once a health monitor exists. Otherwise it installs null job-related
            // components that carry the error and disposes the job automation components.
            if (HealthMonitor != null)
                return;

            HealthMonitor = new ServerComponentNullHealthMonitor(this, errorInfo);
            JobManager = new ServerComponentNullJobManager(this, errorInfo);
            ScheduledJobManager = new NullScheduledJobManager(this, errorInfo);
            RequestProcessor = new NullServerComponentRequestProcessor(this, errorInfo);
            PortalManager = new NullComponentPortalManager(this, errorInfo);
            JobAutomationComponents?.Dispose();
        }

        public SingleJobInfo SingleJobInfo { get; set; }

        public IMcpServer McpServer { get; private set; }

        public IAiCommunicationManager AiCommunicationManager { get; private set; }

        public Selmerel.DataTransfer.MessageQueue.TaskNotifier TaskNotifier { get; private set; }


        public event EventHandler<JobStatusEventArgs> JobStatusChanged;

        /// <summary>
        /// The counts fall back to 0 before a job manager exists.
        /// </summary>
        public int QueuedProcesses => JobManager?.QueuedCount ?? 0;

        public int RunningProcesses => JobManager?.RunningCount ?? 0;

        public int NonAiRunningProcesses => JobManager?.NonAiRunningCount ?? 0;

        public long StartJobViaQueueMessage(IJob job)
        {
            // The cast requires a concrete Job. The id is taken from response.Result.
            var response = JobManager.StartJob((Job)job, job.UserInfo);
            var jobId = response.Result;
            return jobId;
        }

        public async Task<long> StartJobAsync(IJob job) 
        {
            // Same as StartJobViaQueueMessage, but awaits the job manager's async start.
            var response = await JobManager.StartJobAsync((Job)job, job.UserInfo);

            return response.Result;
        }

        public event EventHandler<JobManagementEventArgs> ManageJob;

        public event Func<object, JobManagementEventArgs, Task> ManageJobAsync;

        public void RaiseJobEvent(JobManagementEventArgs args)
        {
            // Handlers run synchronously. ProcessNonStateChangingRequest uses this for pull and
            // terminate requests.
            ManageJob?.Invoke(this, args);
        }

        public async Task RaiseJobEventAsync(JobManagementEventArgs args)
        {
            // Invoking a multicast Func returns only the last handler's task, so with several
            // subscribers only that one is awaited.
            if (ManageJobAsync != null)
                await ManageJobAsync.Invoke(this, args);
        }

        private void JobManager_JobStatusChanged(object sender, JobStatusEventArgs e)
        {
            // The as cast is followed by a use of process.Status, so senders must pass an
            // IProcess. Order: the local event, then the global event, then the completion
            // messages.
            var process = e.Process as IProcess;   //all jobs are IProcess
            RaiseJobStatusChanged(process);
            var evt = new JobManagementEvent(TenantContext.TenantName, null, process, null)
            {
                Status = process.Status
            };
            JaldaLinContext.EventManager.RaiseEvent(evt);
            SendCompletedMessage(e);
        }

        private void JobManager_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            var manager = new ServerComponentNullJobManager(this, e.ErrorInfo);
            // The swap is atomic. If the old value was already a null manager, the termination
            // event is skipped, so a burst of failures reports once. The replacement is neither
            // registered nor subscribed to job events.
            var oldValue = Interlocked.Exchange(ref JobManager, manager);
            if (oldValue is ServerComponentNullJobManager)
                return;
            RaiseComponentTerminatedEvent(sender, e);
        }

        public Response<long> StartTestCaseJob(Job job, UserInfo userInfo)
        {
            var response = TestingServer.CreateAndStart(job, userInfo);
            return response;
        }

        private void RaiseJobStatusChanged(IProcess process)
        {
            // Handlers run synchronously on the job manager's notifying thread.
            JobStatusChanged?.Invoke(this, new JobStatusEventArgs { Process = process });
        }

        private void CreateJobManager(ServerComponentTypes[] componentTypes)
        {
            // Precedence: SingleJobManager, then JobManager, then InProcJobManager, then a null
            // manager. With several flags set, the earliest wins.
            if (componentTypes.HasFlag(ServerComponentTypes.SingleJobManager))
                JobManager = new ServerComponentSingleJobManager(this, SingleJobInfo);
            else if (componentTypes.HasFlag(ServerComponentTypes.JobManager))
            {
                JobManager = ServerComponentJobManager.GetInstance(this);
                // The purge manager exists only for multi-tenant servers that run the full job
                // manager.
                if (JaldaLinContext.ProductServiceType == ProductServiceType.MultiTenantServer &&
                    componentTypes.HasFlag(ServerComponentTypes.JobManager))
                {
                    PurgeManager = new ServerComponentPurgeManager(this);
                }
            }
            else if (componentTypes.HasFlag(ServerComponentTypes.InProcJobManager))
                JobManager = new ServerComponentInProcJobManagerWithAiCommunication(this);
            else
                JobManager = new ServerComponentNullJobManager(this);

            // Both handlers are attached before Register, so they are in place when the job
            // manager starts with the other components.
            JobManager.UnhandledException += JobManager_UnhandledException;
            JobManager.JobStatusChanged += JobManager_JobStatusChanged;
            // Started with the host's components: its start subscribes it to the host's job management events.
            Register(JobManager);
        }

        private void SendCompletedMessage(JobStatusEventArgs args)
        {
            IProcess process = args.Process as IProcess;
            var status = process.Status;
            // Only statuses that count as run go on, and only flow processes are published.
            // Off-cloud deployments stop here.
            if (!status.HasRun()) return;
            if (process is not FlowProcessBase flowProcess) return; // Publish to RESHub is not supported (yet) for other process types
            
            if (!JaldaLinContext.IsCloudDeployment)
            {
                return;
            }
            
            // No-op if MassTransit is using in-memory bus
            if (JaldaLinContext.CacheService is RedisCacheService)
            {
                // Task and scheduled-job messages below are published whatever cache service is in
                // use.
                var message = new JobCompletedMessage(Name, process.Id, status);
                JaldaLinContext.MassTransitBus.Publish(message);
            }

            SendTaskCompletedMessage(process, status);
            SendScheduledJobCompletedMessage(flowProcess, status);
        }

        private void SendTaskCompletedMessage(IProcess process, JobStatus status)
        {   
            // In-process subscribers are told first, then the completion is published on the bus.
            TaskNotifier.NotifySubscribers(process.Id, status, process.MonitoringInfo);

            JaldaLinContext.MassTransitBus.Publish(
                new TaskExecutedMessage(
                    Name,
                    process.Id,
                    status));
        }

        private void SendScheduledJobCompletedMessage(FlowProcessBase process, JobStatus status)
        {
            var job = process.Job;

            // Schedule id lookup, in order: the ScheduledJob's id, then job.ScheduledJobId, then
            // the file-drop item's id. For example, a job with ScheduledJobId 0 from a drop whose
            // item holds 42 resolves to 42.
            var scheduledJob = job.ScheduleItem as ScheduledJob;

            var scheduledJobId = scheduledJob?.Id ?? job.ScheduledJobId;
            if (scheduledJobId == 0 && job.ScheduleItem is ScheduleItemFileDrop scheduleItemFileDrop)
                scheduledJobId = scheduleItemFileDrop.ScheduledJobId;
            // Zero means the job did not come from a schedule, so nothing is published.
            if (scheduledJobId == 0)
                return;

            // Null when the schedule item is not a ScheduledJob; the switch then matches neither
            // case.
            var schedule = scheduledJob?.Schedule;

            switch (schedule)
            {
                case RunContinuouslySchedule:
                    // The continuous scheduler reads the schedule back only once JobInfo holds the job's final
                    // status, so the buffered record is written before the scheduler hears of the end.
                    (JobInfoBulkWriter as BulkEntityWriter<Core.JobInfo>)?.FlushAsync().Wait();
                    // Sent after the JobInfo flush above has finished, because .Wait() blocks
                    // until then.
                    var message = new ContinuousScheduledJobMessage(status, scheduledJobId, Name);
                    JaldaLinContext.MassTransitBus.Publish(message);
                    break;
                case RunOnFileDropSchedule:
                    // Only file drops that still have a pending drop record send a message.
                    if (job.ScheduleItem is ScheduleItemFileDrop { PendingFileDrop: not null } scheduleItem)
                    {
                        // The drop went into the queued job's XML before the job had its id; the consumer's
                        // update of the drop's row keeps it.
                        scheduleItem.PendingFileDrop.JobId = process.Id;
                        var message2 = new FileDropJobCompletedMessage(status, scheduleItem.PendingFileDrop, Name);
                        JaldaLinContext.MassTransitBus.Publish(message2);
                    }
                    break;
            }
        }

        private void CreateMcpServer()
        {
            // McpServer stays null without the flag; GetLlmMFunctionDefinitionsAsync copes with
            // that through ?.
            if (!ComponentTypes.HasFlag(ServerComponentTypes.McpServer))
                return;
            try
            {
                // The server is given the executing assembly, whose tools it exposes.
                McpServer = new SelmerelMcpServer(this, [System.Reflection.Assembly.GetExecutingAssembly()]);
                McpServer.Initialize();
            }
            catch (Exception e)
            {
            }
        }

        private void CreateAiCommunicationManager()
        {
            // Full clients use the local variant. The TaskNotifier created next is used by
            // SendTaskCompletedMessage, so this must run before jobs can complete.
            AiCommunicationManager = JaldaLinContext.IsFullClient ? 
                new AiCommunicationManagerLocal() : 
                new AiCommunicationManager();
            AiCommunicationManager.Initialize();
            TaskNotifier = new();
        }

        private static string LicenseFileDirectory
        {
            get
            {
                // The license file sits in the common init directory shared by the product, not in
                // a per-server folder.
                return Selmerel.Core.Common.GetCommonInitDirectory();
            }
        }

        private static string LicenseFilePath
        {
            get
            {
                return Path.Combine(LicenseFileDirectory, "Lorlavia.lic");
            }
        }

        private TransferServer(string name, TransferServerOptions options)
        {
            // This body runs before the public constructor's body, so InitializeLicense sees the
            // default _connectProperties and not the loaded ones.
            Name = name;
            LicenseManager = options.LicenseManager;
            InitializeLicense();
        }

        private void InitializeLicense()
        {
            // The system-date override settings are copied from the connect properties before the
            // manager initializes.
            LicenseManager.OverrideSystemTime = ConnectProperties.ConfigParameters.OverrideSystemDate;
            LicenseManager.SystemTimeOvveride = ConnectProperties.ConfigParameters.SystemDateOverrideValue;
            var licensePersister = CreateLicensePersister();
            LicenseManager.Initialize("Selmerel Integration Server", "10.0", licensePersister);
            var enableLegacyFeatures = JaldaLinContext.ServerConnectPropertiesGeneral?.EnableLegacyFeatures ?? false;
            LicenseManager.PackagePickerDefault = new PackageInfo(ConnectProperties.Package, ConnectProperties.Features, enableLegacyFeatures);
            var currentPackage = LicenseManager.CurrentPackage;
            // A missing package throws LicensingException, so a server without a package cannot be
            // constructed.
            if (currentPackage == null)
                throw new Selmerel.Licensing.LicensingException(Localization.Localizable.Messages.PackageNotSpecified_PleaseContactSupportForAValidLicense.Text);
        }

        private ILicensePersister CreateLicensePersister()
        {
            // This name is used only by the database persister, which is chosen only on cloud
            // deployments, where the ternary yields Name.
            var tenantName = JaldaLinContext.ProductType == ProductType.MonolithServer && !JaldaLinContext.IsCloudDeployment
                ? "default"
                : Name;
            // The file persister is used unless the deployment is both cloud and on a multi-tenant
            // database setup.
            if (!JaldaLinContext.IsMultiTenantDbSetup || !JaldaLinContext.IsCloudDeployment)
                return new LicensePersisterFile(LicenseFilePath);

            return new LicensePersisterDatabase(tenantName, JaldaLinContext.MultitenantConfig.TenantDbInfo);
        }

        public void CheckLicensing(UserInfo userInfo)
        {
            // Checks run in a fixed order: missing, invalid, expired, then the same-machine rule
            // of the small business edition.
            if (LicenseManager.Status == LicenseStatus.LicenseMissing)
                throw new ServerException(Localization.Localizable.Messages.LicenseMissing.Text);
            if (LicenseManager.Status == LicenseStatus.InvalidLicense)
                throw new ServerException(Localization.Localizable.Messages.LicenseInvalid.Text);
            if (LicenseManager.Status == LicenseStatus.Expired)
                throw new ServerException(Localization.Localizable.Messages.LicenseExpired.Text);
            // Small business servers accept clients only from their own machine, comparing machine
            // names without regard to case.
            if (LicenseManager.SmallBusinessEdition &&
                !string.Equals(Environment.MachineName, userInfo.MachineName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                throw new ServerException(Localization.Localizable.Messages
                    .ThisIsSmallBusinessServerAndDoesNotAllowConnectionFromRemoteClients_YourClientMustBeRunningOnTheSameServerToConnectToThisServer.Text);
        }

        public Response<bool> SetLicense(LicenseKeyRegistrationModel registration)
        {
            var response = new Response<bool> { Result = false };
            try
            {
                // Result becomes true once registration does not throw. The license update is
                // published only when the tenant should restart.
                LicenseManager.Register(registration);
                response.Result = true;
                if (registration.RestartTenant)
                    PublishLicenseUpdate();
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public Response<bool> DeactivateLicense()
        {
            var response = new Response<bool> { Result = false };
            try
            {
                // Deactivation always publishes a license update on success.
                LicenseManager.DeactivateLicense();
                response.Result = true;
                PublishLicenseUpdate();
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public Response<LicenseActivationStatus> UpdateLicense(bool restartTenant)
        {
            var status = new LicenseActivationStatus();
            var response = new Response<LicenseActivationStatus> { Result = status };
            // The status object is shared with the response. On failure it reports IsValid false
            // with the exception message, and ErrorInfo is set too.
            try
            {
                var isValid = LicenseManager.ExtendLicense();
                status.IsValid = isValid;
                if (restartTenant)
                    PublishLicenseUpdate();
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
                status.IsValid = false;
                status.Message = ex.Message;
            }
            response.Result = status;
            return response;
        }

        public Response<bool> ActivateLicense(LicenseKeyActivateModel model)
        {
            var response = new Response<bool> { Result = false };
            try
            {
                // Result carries the manager's activation answer. The update is published only
                // when RestartTenant is set.
                var activated = LicenseManager.ActivateLicense(model.Key);
                response.Result = activated;
                if (model.RestartTenant)
                    PublishLicenseUpdate();
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public Response<bool> IsDGLicensed()
        {
            var response = new Response<bool> { Result = false };
            try
            {
                // True when the package licenses "Data Governance" or "Preview", or is a QA or
                // experimental package.
                var isLicensed = LicenseManager.CurrentPackage.IsItemLicensed("Data Governance") ||
                                 LicenseManager.CurrentPackage.IsQaOrExperimental ||
                                 LicenseManager.CurrentPackage.IsItemLicensed("Preview");
                response.Result = isLicensed;
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public Response<LicenseInfo2> GetServerLicenseInfo()
        {
            var response = new Response<LicenseInfo2> { Result = null };
            try
            {
                // Failures, such as a missing package, return in ErrorInfo with Result null.
                response.Result = LicenseManager.CurrentLicensingInfo;
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public bool LimitAllows()
        {
            var clientLimit = LicenseManager.GetClientLimit();
            // Only users who are not locked out count, and the check is strict: with a limit of 5
            // and 5 active users, no further login is allowed.
            return Auth.LoadUsers(new UserQueryFilter()).Count(u => !u.IsLockedOut) < clientLimit;
        }

        public Response<bool> ActivateServerWithLogin(LicenseKeyRegistrationModel registrationModel)
        {
            var response = new Response<bool> { Result = false };
            try
            {
                // Result is left at false here; callers should check ErrorInfo for failure.
                LicenseManager.RegisterOnline(registrationModel);
                PublishLicenseUpdate();
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        public bool OkToLogin(string userName)
        {
            // The user named "admin" bypasses the client limit. Either the login is recorded and
            // true is returned, or an exception is thrown, so false is never returned.
            var allowed = LimitAllows() || userName == "admin";
            if (allowed)
                LicenseManager.AddLogin(userName);
            else
                throw new Exception(Localization.Localizable.Messages.MaxClientConnectionError.Text);
            return true;
        }

        private void PublishLicenseUpdate()
        {
            // The message names this server as the tenant.
            var message = new LicenseUpdateMessage { TenantName = Name };
            JaldaLinContext.MassTransitBus.Publish(message);
        }

        public Response<FileGetPostArgs> GetFileData(FileDataRequest requestInfo, bool deleteAfterFetch = true)
        {
            var response = new Response<FileGetPostArgs>();
            var filePath = requestInfo.FileToFetch;
            // A negative start index returns an empty chunk with MoreData false; nothing is read
            // or deleted.
            if (requestInfo.StartIndex < 0)
            {
                response.Result = new FileGetPostArgs { DataWithErrors = 0, Data = null, MoreData = false };
                return response;
            }

            byte[] buffer;
            int bytesRead;
            bool moreData;
            // The stream is opened for reading, and the partial reader is given StartIndex and
            // MaxCount to read one chunk.
            using (var stream = CPFileStream.CreateRead(filePath, null, null))
            using (var reader = new PartialStreamReader(stream, requestInfo.StartIndex, requestInfo.MaxCount, filePath, new FileReaderOptions()))
            {
                buffer = new byte[requestInfo.MaxCount];
                bytesRead = reader.Read(buffer, 0, requestInfo.MaxCount);
                // A full buffer counts as "more data". A file of 200 bytes read in chunks of 100
                // therefore takes three calls: starts 0 and 100 return 100 bytes with MoreData
                // true, and start 200 returns 0 bytes with MoreData false.
                moreData = bytesRead == requestInfo.MaxCount;
            }

            // The file is deleted after its last chunk when deleteAfterFetch is set, so a client
            // that stops early leaves it in place.
            if (!moreData && deleteAfterFetch)
                FilePath.DeleteFile(filePath, null);

            response.Result = new FileGetPostArgs
            {
                DataWithErrors = 0,
                Data = buffer.Take(bytesRead).ToArray(),
                MoreData = moreData
            };
            return response;
        }

        private IPreviewJobManager PreviewJobManager { get; set; }

        /// <summary>
        /// Preview calls first check that the preview manager is Active and throw CPException
        /// otherwise.
        /// </summary>
        public Response<long> StartPreviewJob(Job job, UserInfo userinfo)
        {
            CheckPreviewManagerStatus();
            return PreviewJobManager.StartJob(job, userinfo);
        }

        public Response<JobMonitoringInfoBase> GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            CheckPreviewManagerStatus();
            return PreviewJobManager.GetJobMonitoringInfo(requestInfo);
        }

        public Response<long> TerminatePreviewProcess(long processId, UserInfo userInfo)
        {
            CheckPreviewManagerStatus();
            return PreviewJobManager.TerminateProcess(processId, userInfo);
        }

        public Response<long> DisposePreviewProcess(long processId)
        {
            CheckPreviewManagerStatus();
            return PreviewJobManager.DisposePreviewJob(processId);
        }

        public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo)
        {
            CheckPreviewManagerStatus();
            return PreviewJobManager.GetPreviewData(requestInfo);
        }

        private void StartPreviewJobManager()
        {
            PreviewJobManager?.Dispose();
            // Monolith products run previews in process; other products with the flag use the
            // separate preview manager. Both are started right here and not through Components.
            if (ComponentTypes.HasFlag(ServerComponentTypes.PreviewJobManager) && JaldaLinContext.ProductType == ProductType.MonolithServer)
            {
                PreviewJobManager = new ServerComponentInProcPreviewJobManager(this);
                PreviewJobManager.Start();
                return;
            }

            if (ComponentTypes.HasFlag(ServerComponentTypes.PreviewJobManager))
            {
                PreviewJobManager = new ServerComponentPreviewJobManager(this);
                PreviewJobManager.Start();
                return;
            }

            // Without the flag, a null manager that carries the current repository error is
            // installed.
            PreviewJobManager = new ServerComponentNullPreviewJobManager(this, LastRepositoryError);
        }

        private void CheckPreviewManagerStatus()
        {
            // A missing manager, or one not in Active status, throws CPException.
            if (PreviewJobManager == null || PreviewJobManager.Status != ServerComponentStatus.Active)
                throw new CPException("The Preview Manager is currently unavailable. Please wait a few minutes and try again.");
        }

        private static ReaderCacheOptions GetReaderOptions()
        {
            // Static, and run while the field initializers execute, so JaldaLinContext.Client must
            // already be set up. Limits: 10 readers, 10 sessions, 100000 records, with readers and
            // sessions kept for 10 minutes.
            return new ReaderCacheOptions
            {
                MaxCacheReaders = 10,
                MaxCacheSessions = 10,
                MaxRecordCount = 100000,
                ReaderRetentionTime = TimeSpan.FromMinutes(10),
                SessionRetentionTime = TimeSpan.FromMinutes(10),
                SessionId = JaldaLinContext.Client.ClientSessionGuid
            };
        }

        private void CreateLLMManager()
        {
            // Created without a flag check on each CreateComponents call.
            LLMManager = new LLMManager();
        }

        public Response<long> StartLLMTraining(TrainingRequest trainingInfo)
        {
            // The LLM members below forward to the LLM manager unchanged.
            return LLMManager.Train(trainingInfo);
        }

        public Response<MonitoringInfoLLM> GetLLMMonitoringInfo(long id)
        {
            return LLMManager.Monitor(id);
        }

        public void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo)
        {
            LLMManager.SetUpTrainingEnvironment(vMConnectInfo);
        }

        public Response<string> PredictLLM(string prompt, IHasLLMWeights properties)
        {
            return LLMManager.Predict(prompt, properties);
        }

        public bool StopContainer(ContainerInfo containerInfo)
        {
            return LLMManager.StopContainer(containerInfo);
        }

        public string GetTrainingRequests(int port)
        {
            return LLMManager.GetTrainingRequests(port);
        }

        public bool ShutDownRemoteServer()
        {
            return LLMManager.ShutDownRemoteServer();
        }

        public Response<string> DownloadWeights(long id, string llmName, string outputDirectory)
        {
            return LLMManager.DownloadWeights(id, llmName, outputDirectory);
        }

        public Response<string> DeployLLMWeights(string deploymentFilePath, string status)
        {
            return LLMManager.DeployLLMWeights(deploymentFilePath, status);
        }

        public Response<VMSystemInfo> GetVMSystemInfo()
        {
            return LLMManager.GetVMSystemInfo();
        }

        internal ProjectCatalogAutoAdderAsync ProjectCatalogAutoAdderAsync { get; set; }

        /// <summary>
        /// A delegate property, so the public setter replaces every subscriber, while += from
        /// SetupAiToolFlowCacheInvalidation adds one.
        /// </summary>
        public IServerComponentHost.PersistableItemChanged OnPersistableItemChanged { get; set; }

        public void ItemChanged(PersistableItemChangeMessage message)
        {
            // Subscribers run synchronously on the caller's thread.
            OnPersistableItemChanged?.Invoke(message);
        }

        private void CreateCatalogAutoAdder()
        {
            // Replaced on each startup; the old instance is not disposed here.
            ProjectCatalogAutoAdderAsync = new ProjectCatalogAutoAdderAsync(this);
        }

        public void ProcessEndpointRequest(IEndpointRequest context)
        {
            // The cast requires the concrete REST EndpointRequest.
            var epRequest = (Selmerel.DataTransfer.REST.EndpointRequest)context;
            try
            {
                EndpointManager.ProcessRequest(epRequest);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing EndpointManager, completes the request with an
                // error response, so the caller is still answered.
                epRequest.RaiseCompleted(ex.BuildEndpointResponse());
            }
        }

        public void ProcessAS2EndpointRequest(IEndpointRequest context)
        {
            var epRequest = (Selmerel.DataTransfer.REST.EndpointRequest)context;
            // Fire-and-forget: the AS2 work runs on the thread pool, and exceptions from it are
            // not turned into a response here.
            Task.Run(() => AS2Manager.ProcessAS2(epRequest));
        }

        public void ProcessCapiEndpointRequest(IEndpointRequest context)
        {
            var epRequest = (Selmerel.DataTransfer.REST.EndpointRequest)context;
            // Fire-and-forget, like AS2 processing.
            Task.Run(() => CapiManager.ProcessCapi(epRequest));
        }

        private void CreateRealtimeComponents(IServerComponentResourceCatalog serverComponentResourceCatalogFirewall)
        {
            // The single-tenant endpoint manager takes precedence when both flags are set.
            // EndpointManager stays as it was when neither is set.
            if (ComponentTypes.HasFlag(ServerComponentTypes.EndpointManager))
                EndpointManager = new ServerComponentApiEndpointManager(this, serverComponentResourceCatalogFirewall);
            else if (ComponentTypes.HasFlag(ServerComponentTypes.EndpointManagerMultitenant))
                EndpointManager = new ServerComponentApiEndpointManagerMultitenant(this, serverComponentResourceCatalogFirewall);

            if (EndpointManager != null)
                EndpointManager.UnhandledException += Component_UnhandledException;

            // The AS2 and CAPI managers exist only with their flags.
            if (ComponentTypes.HasFlag(ServerComponentTypes.As2Manager))
                AS2Manager = new ServerComponentAS2Manager();

            if (ComponentTypes.HasFlag(ServerComponentTypes.CapiManager))
                CapiManager = new ServerComponentCapiManager(this, serverComponentResourceCatalogFirewall);
        }

        public long EnqueueAsyncRequest(Job job, UserInfo userInfo)
        {
            // The async job is queued on the endpoint manager, and only the id is returned.
            var response = EndpointManager.StartJob(job, userInfo);
            return response.Result;
        }

        public EndpointRuntimeInfo GetEndpointRuntime(string method, string resource, bool isAsyncRequest)
        {
            // Looks up the active route by method and resource. With no route the result is null.
            var routeInfo = EndpointManager.ActiveEndpoints.GetReouteInfo(method, resource);
            if (routeInfo == null)
                return null;
            return routeInfo.GetRuntimeInfo(isAsyncRequest);
        }

        public string GetDeployerName(string method, string resource, bool isAsyncRequest)
        {
            // Returns an empty string when the route is unknown.
            var runtimeInfo = GetEndpointRuntime(method, resource, isAsyncRequest);
            if (runtimeInfo == null)
                return string.Empty;
            return runtimeInfo.CreatedBy;
        }

        public bool IsNoAuth(string method, string resource, bool isAsyncRequest)
        {
            // Unknown routes report false, so they require authentication.
            var runtimeInfo = GetEndpointRuntime(method, resource, isAsyncRequest);
            if (runtimeInfo == null)
                return false;
            return runtimeInfo.RequiresNoAuth;
        }

        public bool IsNoAuthApiCall(string controllerPrefix, string method, string requestPath)
        {
            // The controller prefix is removed without regard to case, and leading slashes are
            // trimmed. For example, prefix "/api/publishingAsync" and path
            // "/api/publishingAsync/orders/5" give "orders/5". A path without the prefix is used
            // whole.
            var resource = requestPath != null && controllerPrefix != null &&
                           requestPath.StartsWith(controllerPrefix, StringComparison.OrdinalIgnoreCase)
                ? requestPath.Substring(controllerPrefix.Length).TrimStart('/')
                : requestPath;
            // Only the async publishing prefix marks the call as async; any other prefix looks up
            // the sync route.
            var isAsyncRequest = string.Compare(controllerPrefix, "/api/publishingAsync", StringComparison.OrdinalIgnoreCase) == 0;
            return IsNoAuth(method, resource, isAsyncRequest);
        }

        public Response UpdateEndpointStatus(Endpoint endpoint)
        {
            var response = EndpointManager.UpdateEndpointStatus(endpoint);
            // Agents get the updated endpoint when an agent component exists.
            Agent?.UpdateActiveEndpoints(endpoint);
            return response;
        }

        public void RemoveDeletedEndpoints(Deployment deployment)
        {
            // Endpoint removal is skipped without an endpoint manager, but cached documents are
            // removed either way.
            EndpointManager?.RemoveDeletedEndpoints(deployment);
            var archiveLoader = new ArchiveLoader(this);
            archiveLoader.RemoveDocumentsFromCache(deployment);
        }

        internal IEnumerable<DeploymentInfo> GetDeploymentInfos(long id)
        {
            // -1 returns every deployment the endpoint manager knows. Any other id returns a list
            // of zero or one entry.
            if (id != -1)
                return GetByKey(id);
            return EndpointManager?.Deployments?.Values;
        }

        private IEnumerable<DeploymentInfo> GetByKey(long id)
        {
            var result = new List<DeploymentInfo>();
            if (EndpointManager.Deployments.TryGetValue(id, out var deploymentInfo))
                result.Add(deploymentInfo);
            return result;
        }

        public Response<IEnumerable<RegressionInfo>> GetRegressionInfo(RegressionInfoQueryFilter filter, UserInfo userInfo)
        {
            // Throws on a license problem before any regression data is read.
            CheckLicensing(userInfo);
            return TestingServer.GetRegressionInfo(filter);
        }

        public ErrorInfo ReportConnectivityError(ErrorInfo errorInfo)
        {
            // The lock keeps the error swap and the transition events of concurrent reporters
            // together.
            lock (_Locker)
            {
                if (errorInfo != null)
                {
                    // The passed ErrorInfo is changed in place, so the caller's object holds the
                    // wrapped message too.
                    errorInfo.Message = string.Format(Localization.Localizable.Messages.ErrorOpeningConnectionToRepository_P0.Text, errorInfo.Message);
                }

                var previousError = Interlocked.Exchange(ref LastRepositoryError, errorInfo);
                var serverEvent = new ServerEvent
                {
                    TenantName = TenantContext.TenantName,
                    Component = ServerComponentTypes.ServerHealthMonitor.ToString()
                };
                // Events fire only on transitions. Error to null raises "restored" as a Warning.
                // Null to error logs and raises an Error event. Repeated errors or repeated
                // successes raise nothing.
                if (errorInfo == null && previousError != null)
                {
                    serverEvent.Message = Localization.Localizable.Messages.RepositoryConnectivityRestored.Text;
                    serverEvent.Severity = ServerEventSeverity.Warning;
                    RaiseServerEvent(serverEvent);
                    EventLogWriter.Write(serverEvent.Message, true);
                }
                else if (errorInfo != null && previousError == null)
                {
                    EventLogWriter.Write(errorInfo);
                    serverEvent.ErrorInfo = errorInfo;
                    serverEvent.Severity = ServerEventSeverity.Error;
                    RaiseServerEvent(serverEvent);
                }

                // Per-host health is recorded on every call, whatever the transition.
                JaldaLinContext.HostRepositoryHealth[Name] = errorInfo;
                return errorInfo;
            }
        }

        private void LoadServerAndRepositoryProfiles()
        {
            // The profile is loaded before the cluster settings, matching
            // ReloadClusterSettingAndServerProfiles.
            ServerProfile = ServerComponentConfigUiSupport.LoadServerProfile(this);
            ClusterSettings = ServerComponentConfigUiSupport.LoadClusterSettings(this);
        }

        private void LoadLlmConfigurations()
        {
            // The system LLMs are merged into the general configurations, which are saved through
            // the tenant's async proxy or, failing that, this server's Proxy; RunAndWait blocks
            // until the save ends.
            var systemLlms = new LLMConfigurations().Load();
            GeneralConfigurations.LlmConfigurations.InitializeSystemLlms(systemLlms);
            var proxy = JaldaLinContext.GetInstance(TenantContext.TenantName)?.ProxyAsync ?? (ITransferServerProxyAsync)Proxy;
            if (proxy != null)
                AsyncHelpers.RunAndWait(() => proxy.SaveGeneralConfigurationsAsync(GeneralConfigurations));
        }

        public ErrorInfo GetRepositoryConnectError()
        {
            // Servers without repository components report no error.
            if (!UsesRepository)
                return null;

            // Probes are throttled: a call within 30 seconds of the last probe returns the cached
            // error. For example, calls at 0s, 10s and 35s probe at 0s and 35s only.
            var secondsSinceLastCheck = (DateTime.Now - LastRepositoryCheck).TotalSeconds;
            if (secondsSinceLastCheck < 30)
                return LastRepositoryError;

            // The probe time is stored before probing, so a slow probe does not make concurrent
            // callers probe too.
            LastRepositoryCheck = DateTime.Now;
            var error = DbInfo.GetConnectionError(Localization.Localizable.Strings.RepositoryDatabase);
            return ReportConnectivityError(error);
        }

        private bool IsDbInfoValid()
        {
            // A registered in-process job manager skips the repository check.
            if (Components.ContainsKey(ServerComponentTypes.InProcJobManager.GetDescription()))
                return true;

            var error = GetRepositoryConnectError();
            if (error != null)
            {
                // Null components carry the error so their callers get it instead of failing.
                CreateNullComponents(error);
                return false;
            }

            return true;
        }

        public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
        {
            while (true)
            {
                try
                {
                    // Loops until a connection opens or an exception is rethrown.
                    return DbInfo.CreateAndOpenConnection(usage);
                }
                catch (Exception ex)
                {
                    ReportConnectivityError(new ErrorInfo(ex));
                    // Only Background and Runtime usages wait and retry; other usages rethrow the
                    // first failure after reporting it.
                    if (usage != HostConnectionUsage.Background && usage != HostConnectionUsage.Runtime)
                        throw;
                    // WaitForRepository returns nonzero only on cancellation, which rethrows. On
                    // cloud it returns 0 at once, so the retry starts with no delay.
                    if (WaitForRepository() != 0)
                        throw;
                }
            }
        }

        public int WaitForRepository()
        {
            // Cloud deployments do not wait.
            if (JaldaLinContext.IsCloudDeployment)
                return 0;

            try
            {
                // Polls once a second. This loop does not probe; it waits until another caller
                // clears LastRepositoryError through ReportConnectivityError.
                while (!IsRepositoryWorking)
                {
                    Task.Delay(1000, JaldaLinContext.MasterCancellationToken.Token).GetAwaiter().GetResult();
                }
            }
            catch (OperationCanceledException)
            {
                // The master cancellation token ends the wait with -1.
                return -1;
            }

            return 0;
        }

        public bool UsesRepository
        {
            get
            {
                // True when any of the eight repository-backed component flags is set.
                return ComponentTypes.HasFlag(ServerComponentTypes.JobManager) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.SingleJobManager) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.EndpointManager) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.RequestProcessor) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.ScheduledJobManager) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.DroppedFileProcessor) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.ServerHealthMonitor) ||
                       ComponentTypes.HasFlag(ServerComponentTypes.VirtualDataModel);
            }
        }

        /// <summary>
        /// Called on each loop iteration. When ClusterSettings has a name and DbInfo has a database
        /// and server, nothing more happens. Otherwise, while ServerStartPending holds and DbInfo
        /// is set, StartServer reruns whether or not the probe found an error.
        /// </summary>
        private void HandlRepositoryUnavailability()
        {
            if (!UsesRepository)
                return;
            if (IsRepositoryConfigured().Item1)
                return;

            var error = GetRepositoryConnectError();
            if (error != null && !ServerStartPending)
                return;

            if (ServerStartPending && !DbInfo.IsNotSet)
                StartServer();
        }

        /// <summary>
        /// Reflects only the last reported state; it does not probe.
        /// </summary>
        public bool IsRepositoryWorking => LastRepositoryError == null;

        public DatabaseInfo DbInfo { get; private set; }

        public IDbProvider Provider { get; private set; }

        public ICreatesConnection VectorRepo { get; set; }

        private void ScheduledJobManager_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            // Same pattern as the job manager: an atomic swap to a null manager, with a single
            // termination event for repeated failures.
            var nullJobManager = new NullScheduledJobManager(this, e.ErrorInfo);
            var oldValue = Interlocked.Exchange(ref ScheduledJobManager, nullJobManager);
            if (oldValue is NullScheduledJobManager)
                return;

            RaiseComponentTerminatedEvent(sender, e);
        }

        private void CreateScheduledJobManager(IEnumerable<ServerComponentTypes> componentTypes)
        {
            // The else branch keeps ScheduledJobManager non-null.
            if (componentTypes.HasFlag(ServerComponentTypes.ScheduledJobManager))
                ScheduledJobManager = new ScheduledJobManager(this);
            else
                ScheduledJobManager = new NullScheduledJobManager(this);
            ScheduledJobManager.UnhandledException += ScheduledJobManager_UnhandledException;
        }

        private void CreateJobAutomationComponents(IEnumerable<ServerComponentTypes> componentTypes)
        {
            // The scheduled-job persister is flagged as runtime. CreateProcesses runs immediately,
            // so the processes exist before StartComponents.
            JobAutomationComponents = new JobAutomationComponents<ScheduledJobTransfer>(this, new ScheduledJobTransferPersister(this) {IsRuntime = true}, new JobInfoPersister(this), componentTypes);
            JobAutomationComponents.UnhandledException += Component_UnhandledException;
            JobAutomationComponents.CreateProcesses();
        }

        public void AddServerRequest(ServerRequest request)
        {
            // RequestProcessor is null without the RequestProcessor flag, unless
            // CreateNullComponents set a null processor, so this can throw NullReferenceException.
            // ServerOperation turns that into an Error response.
            RequestProcessor.Enqueue(request);
        }

        public void ProcessServerRequest(ServerRequest request)
        {
            // The four state-changing types go through the lock; the rest are forwarded as job
            // events.
            if (IsServerStateChangingRequest(request.RequestType))
            {
                ProcessServerStateChangingRequest(request);
                return;
            }

            ProcessNonStateChangingRequest(request);
        }

        private static bool IsServerStateChangingRequest(ServerRequestType requestType)
        {
            return requestType is ServerRequestType.SafeServerShutdown or
                ServerRequestType.ServerRestart or ServerRequestType.ServerPause or
                ServerRequestType.ServerResume;
        }

        private void ProcessServerStateChangingRequest(ServerRequest request)
        {
            lock (_serverStateOperationLock)
            {
                // Status is read once under the lock. Pause applies only from Running, and resume
                // only from UserPaused. Repeats are ignored.
                var status = Status;
                switch (request.RequestType)
                {
                    case ServerRequestType.SafeServerShutdown:
                        // Shutdown runs on another task so the lock is released at once; the
                        // shutdown waits on the server loop and the components.
                        Task.Factory.StartNew(ProcessSafeShutdownRequest);
                        break;
                    case ServerRequestType.ServerPause:
                        if (status == ServerMonitoringStatus.Running)
                            Pause();
                        break;
                    case ServerRequestType.ServerResume:
                        if (status == ServerMonitoringStatus.UserPaused)
                            Resume();
                        break;
                    // A restart is raised whatever the current status.
                    case ServerRequestType.ServerRestart:
                        RaiseRestart();
                        break;
                }
            }
        }

        private void ProcessNonStateChangingRequest(ServerRequest request)
        {
            // Request types other than pull and termination are ignored here.
            switch (request.RequestType)
            {
                case ServerRequestType.PullJob:
                    var pullJobEventArgs = new JobManagementEventArgs
                    {
                        JobId = request.JobId,
                        SessionId = request.SessionId,
                        Action = JobManagementAction.PullJob
                    };
                    RaiseJobEvent(pullJobEventArgs);
                    break;
                case ServerRequestType.JobTermination:
                    var terminateJobEventArgs = new JobManagementEventArgs
                    {
                        JobId = request.JobId,
                        SessionId = request.SessionId,
                        Action = JobManagementAction.Terminate
                    };
                    RaiseJobEvent(terminateJobEventArgs);
                    break;
            }
        }

        private void RequestProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            // Replaced by a null processor without an atomic swap, then reported as terminated.
            RequestProcessor = new NullServerComponentRequestProcessor(this, e.ErrorInfo);
            RaiseComponentTerminatedEvent(sender, e);
        }

        public Response<long> ServerOperation(ServerRequestType requestType, UserInfo userInfo)
        {
            var response = new Response<long>();
            try
            {
                // The operation and the requesting user are logged before the request is queued.
                var evt = new ServerEvent
                {
                    TenantName = Name,
                    Message = string.Format(Localization.Localizable.Messages.OperationP0OnServerP1RequestedByUserP2.Text,
                        requestType.GetDescription(), Name, userInfo.FullUserName),
                    Severity = ServerEventSeverity.Info,
                };
                RaiseServerEvent(evt);
                var request = new ServerRequest(){RequestType =  requestType, ServerName = Name};
                // Queued instead of applied, so the state changes later through
                // ProcessServerRequest.
                AddServerRequest(request);
            }
            catch (Exception ex)
            {
                response.ResponseType = CommandResponseType.Error;
                response.ErrorInfo = new ErrorInfo(ex);
            }
            return response;
        }

        private void CreateRequestProcessor(IEnumerable<ServerComponentTypes> componentTypes)
        {
            if (componentTypes.HasFlag(ServerComponentTypes.RequestProcessor))
            {
                // The real processor is created only with its flag and is given null as its second
                // argument.
                RequestProcessor = new ServerComponentRequestProcessor(this, null);
                RequestProcessor.UnhandledException += RequestProcessor_UnhandledException;
            }
        }

        internal IServerComponentConnectionVaultFirewall ConnectionVaultFirewall
        {
            // While unset, each read returns a fresh null firewall, so callers never see null.
            get => _connectionVaultFirewall ?? new NullConnectionVaultFirewall();
            private set => _connectionVaultFirewall = value;
        }

        private void CreateServerSharedConnectionComponents()
        {
            // Without the Connections flag, connection lookups go to a null firewall.
            if (!ComponentTypes.HasFlag(ServerComponentTypes.Connections))
            {
                ConnectionVaultFirewall = new NullConnectionVaultFirewall();
                return;
            }

            // Depends on the project deployment, DB item cache and Auth created earlier in
            // startup.
            var connectionVaultFirewall = new ServerComponentConnectionVaultFirewall(ServerComponentProjectDeployment, ServerComponentDbItemCache, this, Auth);
            connectionVaultFirewall.UnhandledException += Component_UnhandledException;
            ConnectionVaultFirewall = connectionVaultFirewall;
        }

        public DatabaseInfo[] GetDbConnectionList(string username)
        {
            // These lookups go through the connection-vault firewall with the requesting username,
            // not to the stores directly.
            return ConnectionVaultFirewall.GetDatabaseConnections(username);
        }

        public FtpConnectInfo[] GetCloudConnectionList(string username)
        {
            return ConnectionVaultFirewall.GetCloudConnections(username);
        }

        public EmailConnectInfo[] GetEmailConnectionList(string username)
        {
            return ConnectionVaultFirewall.GetEmailConnections(username);
        }
        public LLMConnectInfo[] GetLLMConnectionList(string username)
        {
            return ConnectionVaultFirewall.GetLLMConnections(username);
        }

        public DatabaseInfo[] GetNoSqlConnectionList(string username)
        {
            return ConnectionVaultFirewall.GetNoSqlConnections(username);
        }

        public RestApiConnectInfo[] GetRestApiConnectionList(string username)
        {
            return ConnectionVaultFirewall.GetRestApiConnections(username);
        }

        public DatabaseInfo GetDbConnection(string username, string name)
        {
            return ConnectionVaultFirewall.GetDatabaseConnection(username, name);
        }


        public FtpConnectInfo GetCloudFileConnection(string username, string name)
        {
            return ConnectionVaultFirewall.GetCloudConnection(username, name);
        }

        public RestApiConnectInfo GetRestApiConnection(string username, string name)
        {
            return ConnectionVaultFirewall.GetRestApiConnection(username, name);
        }

        public ClusterSettings ClusterSettings
        {
            // A null value is lazily reloaded from the config UI support on the next read.
            get => _clusterSettings ?? (_clusterSettings = ServerComponentConfigUiSupport.LoadClusterSettings(this));
            private set
            {
                _clusterSettings = value;
                if (value != null)
                {
                    // The path mappings are initialized before the paths are converted to server
                    // form, and the mail setup is published globally.
                    _clusterSettings?.ServerPathMappings.Initialize();
                    _clusterSettings.PathsToServer(this);
                    JaldaLinContext.MailSetup = value.MailSetup;
                }

                // Runs even for null, which then raises the "no staging directory" warning.
                SetStagingDirectory(value);
            }
        }

        public GeneralConfigurations GeneralConfigurations
        {
            // Loaded lazily from the in-process configuration on first read.
            get => _generalConfigurations ?? (_generalConfigurations = ServerComponentConfigUiSupport.LoadInProcConfigurations(this));
            private set => _generalConfigurations = value;
        }

        public ServerProfile ServerProfile
        {
            get => _serverProfile;
            private set
            {
                _serverProfile = value;
                if (value != null)
                {
                    // A profile's component list replaces ComponentTypes off-cloud only when it is
                    // non-empty. Components already created are not rebuilt.
                    if (value.ComponentTypes != null && value.ComponentTypes.Count != 0 &&
                        !JaldaLinContext.IsCloudDeployment)
                    {
                        ComponentTypes = value.ComponentTypes.ToArray();
                    }
                    // The lower of the license and profile limits wins. For example, license 8 and
                    // profile 20 give 8 running processes.
                    var maxLimit = Math.Min(LicenseManager.MaxConcurrentJobs, value.MaximumConcurrentJobs);
                    Console.WriteLine(
                        $"Setting max running processes to {maxLimit} as part of server profile: {value.Name}. By license: {LicenseManager.MaxConcurrentJobs}, profile: {value.MaximumConcurrentJobs}.");
                    MaxRunningProcesses = maxLimit;
                }
            }
        }

        public ServerConnectProperties ConnectProperties
        {
            get => _connectProperties;
            private set
            {
                // DbInfo must be set before this setter runs, because several lines below read it;
                // the constructor assigns DbInfo first.
                _connectProperties = value;
                // The global logger is rebuilt from the new diagnostic options.
                ReconfigureSerilog(value.DiagnosticOptions);
                JaldaLinContext.ConfigParameters = ConnectProperties.ConfigParameters;
                JaldaLinContext.LogAllExceptions = _connectProperties.ConfigParameters.RecordAllExceptions;
                JaldaLinContext.IsXmlDataCompressionActive = _connectProperties.ConfigParameters.EnableRepoXmlDataCompression;
                JaldaLinContext.UsePostgreSQL2 = _connectProperties.ConfigParameters.UsePostgreSQL2;
                CPMetaModel.Instance.DbInfo = DbInfo;
                JaldaLinContext.ServerName = Name;
                JaldaLinContext.ServerUrl = Name;
                if (!JaldaLinContext.IsCloudDeployment)
	            {
		            // Off-cloud, the tenant database is this repository with its schema switched
		            // to the multi-tenant schema.
		            var tenantDbinfo = new DatabaseInfo(DbInfo)
		            {
			            TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema,
			            Schema = MultiTenancyConstants.StrMultiTenantDbSchema
		            };

		            JaldaLinContext.MultitenantConfig = new MultitenantConfig()
		            {
			            TenantDbInfo = tenantDbinfo,
		            };
	            }
	            
                JaldaLinContext.DatabaseTypeExcelFilePath = _connectProperties.ConfigParameters.DatabaseTypeExcelFilePath;
                JaldaLinContext.ApiTraceWriter = !DbInfo.IsNotSet && DbInfo.DataProvider != DataProviderType.NullProvider
                    ? new RtTraceWriter(this) //CPNext does not work with this option. Should be using REST endpoints.
                    : new RtTraceWriterBulkInsert(this);
                // Provider is null while DbInfo is not set.
                Provider = DbInfo.IsNotSet ? null : DbInfo.GetProvider();
                // The job trace writer is replaced on every assignment.
                JobTraceWriter = CreateBulkWriter();
            }
        }

        private void ReconfigureSerilog(ServerDiagnosticOptions diagnosticOptions)
        {
            // The minimum level is Debug. Without the file sink, the logger has nowhere to write.
            var config = new LoggerConfiguration()
                .MinimumLevel.Debug();
            if (diagnosticOptions.EnableExceptionLogging)
            {
                // With the rolling interval Serilog adds the date to the "app-" name, rolls the
                // file daily, keeps the configured number of days and caps each file at 1 GiB
                // (1024^3 bytes).
                config = config.WriteTo.File(
                    path:FilePath.Combine(Common.GetInitDirectory(), "logs/app-.log"),
                    rollingInterval: RollingInterval.Day,
                    retainedFileCountLimit: diagnosticOptions.ExceptionLogRetentionLimitInDays,
                    fileSizeLimitBytes: 1024L * 1024L * 1024L,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj}{NewLine}{Exception}");
            }
            
            // Replaces the process-wide Serilog logger, which affects every logger user in the
            // process.
            Serilog.Log.Logger = config.CreateLogger();
        }
        
        private IJobTraceWriter CreateBulkWriter()
        {
            return !DbInfo.IsNotSet && DbInfo.DataProvider != DataProviderType.NullProvider 
                ? new JobTraceBulkWriter(this) 
                : new JobTraceBulkWriter(this);
        }

        private void SetStagingDirectory(ClusterSettings value)
        {
            // A configured staging path is used when it is a cloud path or an existing local
            // directory.
            if (value != null && !string.IsNullOrWhiteSpace(value.StagingDirectory.UncPath))
            {
                // A missing local directory raises a warning and clears the staging directory, so
                // the local temp directory is used.
                if ((!value.StagingDirectory.UncPath.IsCloudPath()) &&
                    (!FilePath.DirectoryExists(value.StagingDirectory.UncPath)))
                {
                    string emsg =
                        string.Format(
                            Localization.Localizable.Messages
                                .SpecifiedStagingDirectoryP0DoesNotExist_LocalTempDirectoryOfServerWillBeUsedForStaging.Text,
                            value.StagingDirectory.UncPath);
                    RaiseEvent(emsg, ServerEventSeverity.Warning);
                    JaldaLinContext.Paths.StagingDirectory = null;
                    return;
                }
                JaldaLinContext.Paths.StagingDirectory = value.StagingDirectory.UncPath;
                return;
            }
            // With no path configured, only a warning is raised; the current staging directory is
            // left as it is.
            RaiseEvent(
                Localization.Localizable.Messages
                    .NoStagingDirectorySpecifiedForCluster_LocalTempDirectoryOfServerWillBeUsedForStaging.Text,
                ServerEventSeverity.Warning);
        }

        public void SuspendPulse()
        {
            // The pause applies to the loop's component pulses and to JobPulse.
            Interlocked.Exchange(ref _PulseSuspended, 1);
        }

        public bool IsPulseSuspended
        {
            get => Interlocked.Read(ref _PulseSuspended) != 0;
        }

        public void ResumePulse()
        {
            Interlocked.Exchange(ref _PulseSuspended, 0);
        }

        public (bool, ErrorInfo) IsRepositoryConfigured()
        {
            // The probe result goes back as the second item and does not affect the first.
            var err = GetRepositoryConnectError();
            // "Configured" means the cluster settings have a name and DbInfo names both a database
            // and a server.
            var result = (!string.IsNullOrWhiteSpace(ClusterSettings?.Name) &&
                          DbInfo.Database != null &&
                          DbInfo.Server != null);
            return (result, err);
        }

        public ServerMonitoringStatus Status
        {
            get
            {
                // Servers without repository components always report Running.
                if(!UsesRepository)
                    return ServerMonitoringStatus.Running;
                
                // Precedence: user pause, safe shutdown, scheduled pause, repository error, failed
                // components, then Running.
                if (IsUserPaused)
                    return ServerMonitoringStatus.UserPaused;
                if (ShutdownRequested)
                    return ServerMonitoringStatus.SafeShutdownInProgress;

                // ScheduledPause raises pause and resume events on transitions, so reading Status
                // can raise them too.
                if (ScheduledPause())
                    return ServerMonitoringStatus.ScheduledPaused;
                
                // Subject to the 30-second throttle of GetRepositoryConnectError.
                var err = GetRepositoryConnectError();
                if (err != null)
                    return ServerMonitoringStatus.RepositoryUnavailable;

                if (Components.Any(kvp => kvp.Value.Status == ServerComponentStatus.TerminatedDueToError))
                    return ServerMonitoringStatus.ComponentsWithErrors;

                return ServerMonitoringStatus.Running;
            }
        }

        public void SafeShutdown()
        {
            // Runs the shutdown on the caller's thread, unlike the request path.
            ProcessSafeShutdownRequest();
        }

        private void ProcessSafeShutdownRequest()
        {
            try
            {
                // Set first so that the loop iterations and Status stop treating the server as
                // running.
                ShutdownRequested = true;
                RaiseShutdownStartedEvent();
                var serverEvent = new ServerEvent
                {
                    TenantName = Name,
                    Severity = ServerEventSeverity.Info,
                    Message = Localization.Localizable.Messages.ProcessingSafeServerShutdownRequest.Text
                };
                RaiseServerEvent(serverEvent);
                StopServerLoop();
                // Polls every 50 ms until the server loop has exited, so no pulse overlaps the
                // shutdown.
                while (InServerLoop)
                {
                    Thread.Sleep(50);
                }
                foreach (var component in Components.Values)
                {
                    component.SafeShutdownRequested();
                }
                // No timeout: this waits in 100 ms steps until every component reports
                // OkToShutdown.
                while (true)
                {
                    if(Components.Values.All(comp => comp.OkToShutdown))
                    {
                        serverEvent = new ServerEvent
                        {
                            TenantName = Name,
                            Severity = ServerEventSeverity.Info,
                            Message = Localization.Localizable.Messages.SafeServerShutdownComplete.Text
                        };
                        foreach(var comp in Components.Values)
                        {
                            // Components are disposed but stay in the Components dictionary.
                            comp.Dispose();
                        }
                        RaiseShutdownCompleteEvent();
                        break;
                    }
                    Thread.Sleep(100);
                }
                // The completion event is raised after the shutdown-complete event.
                RaiseServerEvent(serverEvent);
            }
            catch (Exception e)
            {
                // Failures are raised as unhandled exceptions, and ShutdownRequested stays true.
                RaiseUnhandledException(e);
            }
        }

        public event EventHandler<EventArgs> ServerShutdownStarted;
        public event EventHandler<EventArgs> ServerShutdownComplete;

        public void RaiseShutdownCompleteEvent()
        {
            ServerShutdownComplete?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseShutdownStartedEvent()
        {
            ServerShutdownStarted?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseRestart()
        {
            // A license update for this tenant is published before the restart event is raised.
            var message = new LicenseUpdateMessage {TenantName = Name};
            JaldaLinContext.MassTransitBus.Publish(message);
            ServerRestartStart?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> ServerRestartStart;

        public Response<long> Pause()
        {
            // The flag is set before the components pause, so the loop and JobPulse stop first.
            IsUserPaused = true;
            foreach (var item in  Components.Values)
            {
                item.Pause();
            }
            return new Response<long>()
            {
                ResponseType = CommandResponseType.Success
            };
        }

        public Response<long> Resume()
        {
            // The components resume before the flag clears.
            foreach (var item in Components.Values)
            {
                item.Resume();
            }
            IsUserPaused = false;
            return new Response<long>()
            {
                ResponseType = CommandResponseType.Success
            };
        }

        private bool ScheduledPause()
        {
            // Scheduled pausing needs PauseAllServers and both window ends.
            if (ClusterSettings == null || !ClusterSettings.PauseAllServers)
                return false;

            // The window is compared in UTC time of day.
            var timespan = DateTime.UtcNow.TimeOfDay;
            if (!ClusterSettings.PauseServersFrom.HasValue || !ClusterSettings.PauseServersTo.HasValue)
                return false;

            var pauseFrom = ClusterSettings.PauseServersFrom.Value.TimeOfDay;
            var pauseTo = ClusterSettings.PauseServersTo.Value.TimeOfDay;
            // Both ends are exclusive. A window that crosses midnight is handled by the OR branch.
            // For example, 22:00 to 06:00 pauses at 23:00 and 05:00 but not at 12:00 or exactly
            // 22:00.
            var result = ClusterSettings.PauseAllServers &&
                         (pauseFrom <= pauseTo
                             ? timespan > pauseFrom && timespan < pauseTo
                             : timespan > pauseFrom || timespan < pauseTo);
            // A pause event is raised only on entering the window.
            if (result && !_IsScheduledPaused)
            {
                RaiseEvent(
                    string.Format(Localization.Localizable.Messages
                            .ServerPausedBasedOnClusterSettings_WillResumeAtP0UTC.Text,
                        ClusterSettings.PauseServersTo.Value),
                    ServerEventSeverity.Info);
                _IsScheduledPaused = true;
            }
            else if (!result && _IsScheduledPaused)
            {
                RaiseEvent(
                    string.Format(Localization.Localizable.Messages.ServerResumedBasedOnClusterSettings_P0.Text,
                        string.Empty),
                    ServerEventSeverity.Info);
                _IsScheduledPaused = false;
                // On leaving the window, failover waits 5 more minutes so that the servers
                // resuming are not failed over at once.
                if (FailoverProcessor != null)
                {
                    FailoverProcessor.DelayFailoverTill = DateTime.Now.AddMinutes(5);
                }
            }

            return result;
        }

        public Response<long> ServerRestart()
        {
            // Same publish-then-event sequence as the request path, but without the state lock.
            RaiseRestart();
            return new Response<long>()
            {
                ResponseType = CommandResponseType.Success
            };
        }

        public void OnDeploymentSaved(Deployment deployment)
        {
        }

        public void OnDeploymentDeleted(Deployment deployment)
        {
            //delete all file containing ResourceCatalogArtifact entry with artifact path starting with /Deployments/deployment/
            _resourceCatalogFirewall.DeleteArtifactsFromCatalog(deployment);
        }
        /// <summary>
        /// Order: save the deployment, read its endpoints, generate test flows, then add the shared
        /// connections. A deployment without endpoints throws after it has been saved.
        /// </summary>
        public Response<TestflowGenerationResponse> SaveDeploymentAndGenerateTestflows(Deployment deployment, UserInfo userInfo)
        {
            var response = new Response<TestflowGenerationResponse> { Result = new TestflowGenerationResponse() };

            // Save the deployment
            Admin.SaveDeployment(deployment, userInfo);

            // Retrieve endpoints for the deployment
            var endpoints = GetEndpoints(deployment);

            // Generate testflows for the endpoints
            GenerateTestflows(deployment, endpoints, response);

            // Add shared connections for async and sync requests

            AddSharedConnections(endpoints, response);

            return response;
        }

        private IEnumerable<Endpoint> GetEndpoints(Deployment deployment)
        {
            // Endpoints are looked up by deployment name.
            var endpoints = Admin.GetAllEndpointsForDeployment(deployment.Name);

            // Null or empty results throw DepFlowNotDeployed.
            if (endpoints.Result == null || endpoints.Result?.GetCount() == 0)
                throw new Exception(Localization.Localizable.Messages.DepFlowNotDeployed.Text);

            return endpoints.Result;
        }

        private void GenerateTestflows(Deployment deployment, IEnumerable<Endpoint> endpoints, Response<TestflowGenerationResponse> response)
        {
            if (endpoints == null) return;

            endpoints.ForEach(ep => ProcessEndpoint(ep, deployment, response));
        }

        private void AddSharedConnections(IEnumerable<Endpoint> endpoints, Response<TestflowGenerationResponse> response)
        {
            // Adds at most one async and one sync shared connection, however many endpoints there
            // are.
            AddAsyncConnection(endpoints, response);
            AddSyncConnection(endpoints, response);
        }

        private void AddSyncConnection(IEnumerable<Endpoint> endpoints, Response<TestflowGenerationResponse> response)
        {
            // Only active sync endpoints count.
            if (endpoints.Any(endpoint => endpoint.IsActive && endpoint.RequestType==RequestProcessingType.Sync))
            {
                response.Result.AddConnection(new RestConnectionInfoBuilder(false).GetApiConnectInfo());
            }
        }

        private void AddAsyncConnection(IEnumerable<Endpoint> endpoints, Response<TestflowGenerationResponse> response)
        {
            // Only active async endpoints count.
            if (endpoints.Any(endpoint => endpoint.IsActive && endpoint.RequestType==RequestProcessingType.Async))
            {
                response.Result.AddConnection(new RestConnectionInfoBuilder(true).GetApiConnectInfo());
            }
        }

        private void ProcessEndpoint(Endpoint endpoint, Deployment deployment, Response<TestflowGenerationResponse> response)
        {
            // Inactive endpoints get a warning and an error trace and no test flow.
            if (endpoint.IsActive)
            {
                var testflowsResponse = GenerateTestflowResponse(endpoint, deployment);
                testflowsResponse.Testflows.ForEach(response.Result.AddTestflow);
            }
            else
            {
                AddTraceForInactiveEndpoint(endpoint, deployment);
            }
        }

        private TestflowGenerationResponse GenerateTestflowResponse(Endpoint endpoint, Deployment deployment)
        {
            long traceId = deployment.TraceSessionId;
            // Both traces go to the deployment's trace session before generation.
            AddTrace(traceId, string.Format(Localization.Localizable.Strings.ActiveDeploymentRetrieved, endpoint.DisplayObject, deployment.Name));

            string message = string.Format(Localization.Localizable.Strings.GeneratingFor, endpoint.DisplayObject);
            AddTrace(traceId, message);

            // Generation uses bulk mode (true). A null Result from the response would fail in
            // ProcessEndpoint.
            return GenerateTestFlow(endpoint, true).Result;
        }

        private void AddTraceForInactiveEndpoint(Endpoint endpoint, Deployment deployment)
        {
            long traceId = deployment.TraceSessionId;
            AddTrace(traceId, string.Format(Localization.Localizable.Strings.NoActiveDeploymentRetrieved, endpoint.DisplayObject, deployment.Name), TraceSeverity.Warning);
            AddTrace(traceId, Localization.Localizable.Strings.TestflowGenerationFailed, TraceSeverity.Error);
        }

        private void AddTrace(long traceId, string message, TraceSeverity severity = TraceSeverity.Info)
        {
            // The server name comes from the client's current server and may be null.
            var traceItem = new TraceItem(message, severity)
            {
                TraceSessionId = traceId,
                ServerName = JaldaLinContext.Client.Servers.Current.ServerInfo?.ServerName
            };

            Admin.WriteTrace(traceItem);
        }
        
        /// <summary>
        /// Loaded from Admin on first access and then kept, so certificates changed later are not
        /// seen.
        /// </summary>
        public ClientCertificateStore ClientCertificates => _clientCertificates ??= new ClientCertificateStore(Admin.GetCertificates().Result);

        public TransferServer(TransferServerOptions options)
            : this(options.Name, options)
        {
            // Order matters. The chained constructor has already set Name and licensing. DbInfo
            // must be set before ConnectProperties, whose setter reads it.
            ComponentTypes = options.ComponentTypes.ToArray();
            // Explicit options win over the server database info file.
            DbInfo = options.DatabaseInfo ?? ServerComponentConfigUiSupport.LoadServerDatabaseInfo(ServerDbInfoFilePath, this);
            // Explicit vector database options win; otherwise the saved VectorDbInfo.xml is tried.
            if (options?.VectorDatabaseInfo != null)
            {
                VectorRepo = new VectorRepo(options.VectorDatabaseInfo);
            }
            else
            {
                InitializeVectorDatabase();
            }
            // The setter publishes global settings and creates the trace writers.
            ConnectProperties = options.ServerConnectProperties ?? ServerComponentConfigUiSupport.LoadServerConnectProperties(this);
            DbProviders = options.DbProviderManager;
            CloudConnectionManager = CloudInfoPersister.LoadCloudConnectionManager(CloudConnectionFilePath, this);
            // Later changes to cloud connections are saved through
            // CloudConnectionManager_OnConnectionsChanged.
            CloudConnectionManager.OnCloudInfosChanged += CloudConnectionManager_OnConnectionsChanged;
            // This server handles its own config-change notifications.
            ConfigInfoModified += TransferServer_ConfigInfoModified;
            FirstChanceExceptionListener.FirstChanceException += FirstChanceExceptionListener_FirstChanceException;
            UserOptions.OptionsRefreshed += UserOptions_OptionsRefreshed;
            LastUpdateDates = new LastUpdateDates();
            EventLogWriter = Selmerel.Core.EventLogWriter.Create(Common.GetProductName());
            _PublishingLogsQueue = PublishingLogsFactory.CreateQueue();
            
            // The remaining services are created last, after the settings they may depend on.
            Atl = new AtlServer();
            JobInfoBulkWriter = new JobInfoBulkWriter(this);
        }

        private void InitializeVectorDatabase()
        {
            try
            {
                // Reads the settings SaveVectorDatabaseInfo wrote into the system folder.
                var vectorDbInfoPath = FilePath.Combine(JaldaLinContext.Paths.SystemFilePath, "VectorDbInfo.xml");

                // With no file, VectorRepo is left unchanged.
                if (!File.Exists(vectorDbInfoPath))
                    return;
                
                var serializer = new XmlSerializer(typeof(DatabaseInfo));
                using (var fileStream = new FileStream(vectorDbInfoPath, FileMode.Open, FileAccess.Read))
                {
                    var vectorDbInfo = (DatabaseInfo)serializer.Deserialize(fileStream);
                    // Invalid settings are ignored; any failure leaves VectorRepo null.
                    if (vectorDbInfo != null && vectorDbInfo.IsValid(false))
                    {
                        VectorRepo = new VectorRepo(vectorDbInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                VectorRepo = null;
            }
        }
        private void UserOptions_OptionsRefreshed(object sender, EventArgs e)
        {
            try
            {
                string fp = UserOptions.Instance.LogFilePath;
                // The temp directory moves to the configured log path only when it exists. Errors
                // are ignored.
                if (!string.IsNullOrWhiteSpace(fp) && FilePath.DirectoryExists(fp))
                {
                    TempFileManager.TempDirectory = fp;
                }
            }
            catch(Exception x)
            { }
        }

        public ITransferServerProxy Proxy { get; set; }
        /// <summary>
        /// The work runs synchronously and is wrapped in a completed task.
        /// </summary>
        public Task<FunctionDefinition[]> GetArtifactFunctionDefinitionsAsync()
        {
            var artifactDefinitions = _resourceCatalogFirewall.GetAllArtifacts().Select(artifact => artifact.AIToolSignature).ToArray();
            return Task.FromResult(artifactDefinitions);
        }

        public Task<FunctionDefinition[]> GetLlmMFunctionDefinitionsAsync()
        {
            // Blocks on the capabilities call. The result is null when no MCP server exists.
            var llmMdefinitions = McpServer?.GetCapabilitiesAsync().Result.AvailableTools;
            return Task.FromResult(llmMdefinitions);
        }

        public Task<object> GetDeployedAiTemplate(string catalogPath)
        {
            // The template is loaded synchronously and returned as a completed task.
            var loader = new AiTemplateLoader(this);
            var template = loader.Load(catalogPath);
            return Task.FromResult((object)template);
        }

        /// <summary>
        /// A new wrapper over the resource-catalog firewall on every access.
        /// </summary>
        public IResourceCatalogAi ResourceCatalogAi => new ResourceCatalogAi(_resourceCatalogFirewall);

        private void FirstChanceExceptionListener_FirstChanceException(object sender, UnhandledErrorEventArgs e)
        {
            // Only exceptions that the context chooses to log are raised, under the "ServerDebug"
            // component.
            if (JaldaLinContext.LogException(e.ErrorInfo))
            {
                RaiseErrorEvent(e.ErrorInfo, "ServerDebug");
            }
        }

        protected override void ShortCachePulse()
        {
            try
            {
                // Errors from the cache pulse become error events so the timer keeps running.
                JobManager?.ShortJobInfoCachePulse();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        protected override void OnServerLoopIteration()
        {
            try
            {
                // Gates run in order: shutdown, user pause, repository retry and health, scheduled
                // pause, then pulse suspension. Any of them skips the pulses.
                base.OnServerLoopIteration();
                if (ShutdownRequested) return;
                if (IsUserPaused) return;
                HandlRepositoryUnavailability();
                if (!IsRepositoryWorking)
                    return;

                if (ScheduledPause())
                    return;

                if (IsPulseSuspended)
                    return;

                PulseCount++;
                foreach (var component in Components.Values.Where(component =>
                    component.Status == ServerComponentStatus.Active))
                {
                    // The tenant is set before each pulse so code inside the component runs under
                    // this server's tenant.
                    TenantContext.TenantName = Name;
                    component.Pulse(PulseCount);
                }

                // For example, when the count reaches 86400 those pulses receive 86400, then it
                // resets and the next iteration passes 1.
                PulseCount = PulseCount >= 24 * 60 * 60 ? 0 : PulseCount;
                LastChangeDateLoader?.Pulse();
                var lastUpdateDates = LastChangeDateLoader?.LastUpdateDates ?? new LastUpdateDates();
                // Readers get the new snapshot through an atomic swap and never see a partly built
                // one.
                Interlocked.Exchange(ref _lastUpdateDates, lastUpdateDates);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        public LastUpdateDates LastUpdateDates
        {
            get => _lastUpdateDates;
            private set => _lastUpdateDates = value;
        }

        public IEnumerable<ServerComponentStatusInfo> GetComponentStatusInfos()
        {
            // Lazily evaluated, so status is read when the caller enumerates.
            return Components.Values.Select(component => component.GetStatusInfo());
        }
        
        public IVectorEmbeddingProviderBase DefaultEmbeddingProvider { get; set; }

        public void RaiseErrorEvent(ErrorInfo errorInfo, string component = null)
        {
            // errorInfo must be non-null: its Message is read while building the event.
            var serverEvent = new ServerEvent
            {
                TenantName = Name,
                Component = component,
                Severity = ServerEventSeverity.Error,
                ErrorInfo = errorInfo,
                Message = errorInfo.Message,
                Verbosity = errorInfo != null ? EventVerbosity.Debug : EventVerbosity.None
            };
            RaiseServerEvent(serverEvent);
        }
        
        protected override void OnTerminating()
        {
            // Terminates running jobs when the base loop terminates.
            JobManager?.Terminate();
        }

        protected override void ServerStarting()
        {
            // The components start before the base starting logic.
            StartServer();
            base.ServerStarting();
        }
        
        private void StartServer()
        {
            try
            {
                // The DB agent and AdmDbServer start after the components.
                StartServerComponents();
                StartDbAgent();
                AdmDbServer?.Start();
            }
            catch (Exception e)
            {
                // On failure ServerStartPending stays true, so the loop retries StartServer.
                RaiseUnhandledException(e);
                return;
            }

            // A repository error at the end of startup keeps startup pending. For example, a down
            // repository makes HandlRepositoryUnavailability rerun StartServer later.
            ServerStartPending = LastRepositoryError != null;
        }
        
        protected override void Dispose(bool disposing)
        {
            IsDisposing = disposing;
            // The finalizer path records the flag and releases nothing.
            if (!disposing)
                return;
            // The loop stops before the components are disposed, so no pulse reaches a disposed
            // component.
            StopServerLoop();
            DisposeComponents();
            JobTraceWriter?.Dispose();
            base.Dispose(true);
        }

        public IArchiveCache ArchiveCache
        {
            // Created on first read unless a cache was assigned first.
            get => _archiveCache ?? (_archiveCache = new LorlaviaArchiveCache());

            set => _archiveCache = value;
        }
        public IJobTraceWriter JobTraceWriter { get; private set; }
        public IEventLogWriter EventLogWriter { get; }
        public IJobInfoBulkWriter JobInfoBulkWriter { get; }
        public IAdmDbServer AdmDbServer { get; set; }
        public IDbAgentServer DbAgentServer { get; set; }

        public IPersistableFileCache PersistableFileCache
        {
            get
            {
                // Created on first read and then reused.
                return _persistableFileCache ?? (_persistableFileCache = CreatePersistableFileCache());
            }
        }

        protected IPersistableFileCache CreatePersistableFileCache()
        {
            var cache = new PersistableFileCache();
            // Loaders are registered for data model and flow documents; other file types are not
            // cached here.
            cache.AddDocumentType(FileType.Mdl, DataModelDocument.Load);
            cache.AddDocumentType(FileType.Flow, FlowDocument.Load);
            return cache;
        }

        public bool NeedsRepository
        {
            get
            {
                // Computed once. A first read before any component registers caches false for
                // good.
                if (!_usesRepository.HasValue)
                {
                    _usesRepository = Components.Values.Any(item => item.NeedsRepository);
                    return _usesRepository.Value;
                }

                return _usesRepository.Value;
            }
        }

        public IArchive GetArchiveFromCache(string repositoryPath, bool isRunTime = false, bool isReadOnly = false, UserInfo userInfo = null)
        {
            var context = new CloudResourceContext(Proxy);
            // The cloud context uses this server's Proxy. The archive is assumed non-null and gets
            // this server as its Host.
            IArchive archive = ArchiveCache.Get(repositoryPath, isRunTime, isReadOnly, context);
            archive.Host = this;
            return archive;
        }

        public Response<bool> SendTestEmail(MailRequest mailRequest)
        {
            var response = new Response<bool>() { Result = false };
            try
            {
                // Sends an HTML test message with the request's mail setup. Any failure returns
                // ErrorInfo with Result false.
                var sender = new MailSender(mailRequest.MailSetup);
                var testMail = new Rebex.Mail.MailMessage()
                {
                    From = mailRequest.MailSetup.FromAddress,
                    To = mailRequest.ToAddress,
                    Subject = mailRequest.Subject,
                    BodyHtml = mailRequest.MailBody
                };
                sender.Send(testMail);
                response.Result = true;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
            }

            return response;
        }

        public Response<LineageGraphResponse> GetLineageGraph(LineageGraphReqeust reqeustInfo)
        {
            return LineageManager.GetLineageGraph(reqeustInfo);
        }

        public void GenerateLineageOnServer()
        {
            LineageManager.GenerateLineageGraph();
        }

        public string GetCompleteUrl()
        {
            return "https://" + Name;
        }

        /// <summary>
        /// Created on first read and then reused.
        /// </summary>
        public PubFileActionPath PubFileActionPath => _pubFileActionPath ?? (_pubFileActionPath = new PubFileActionPath(this));

        public bool DoesRecordExistInRepository(string nameOrPath, MonitorableItemTypes itemType)
        {
            // Item types not listed report false.
            return itemType switch
            {
                MonitorableItemTypes.Deployment => DoesDeploymentExist(nameOrPath),
                MonitorableItemTypes.CatalogArtifact => DoesDeploymentAndArtifactExist(nameOrPath),
                MonitorableItemTypes.User => Auth.DoesUserExist(nameOrPath),
                MonitorableItemTypes.Role => Auth.DoesRoleExist(nameOrPath),
                _ => false
            };
        }

        protected override void JobPulse()
        {
            // Skipped while pulses are suspended, the user has paused, or the scheduled pause is
            // active.
            if (IsPulseSuspended)
                return;
            if (IsUserPaused)
                return;
            if (_IsScheduledPaused)
                return;
            // When a tick arrives while a pulse runs, CompareExchange sees 1 and the tick is
            // dropped.
            if (Interlocked.CompareExchange(ref _isJobPulsing, 1, 0) != 0)
                return;
            try
            {
                JobManager?.JobPulse();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
            finally
            {
                // Cleared in finally so an exception does not block later pulses.
                Interlocked.Exchange(ref _isJobPulsing, 0);
            }
        }

        public void CreateAiPromptsResources()
        {
            // Both managers are replaced on every call. The prompt manager reads through a
            // database cache tied to the new AI cache manager.
            AiCacheManager = new AiCacheManager(this);

            _aiPromptsInfoManager = new AiPromptManager(new AiPromptDbCache(AiCacheManager,this));

        }

        public async Task<QueryResult> GetAIInferenceResponse(string query, string queryCount)
        {
            // The query goes to the constructor, and Build receives the count before the query.
            var respBuilder = new AiInferenceGenerator(_aiPromptsInfoManager, query);
            var result = await respBuilder.Build(queryCount, query);
            return result;
        }

        public async Task<QueryResult> GetAiRouteResponse(string query, string outlets)
        {
            // Built from the prompt manager created in CreateAiPromptsResources.
            var routeResponseBuilder = new AiRouteResponseBuilder(_aiPromptsInfoManager);
            var result = await routeResponseBuilder.Build(query, outlets);
            return result;
        }

        private void CreateArtifactSchedulerResources()
        {
            // The artifact schedule calls below forward to this manager.
            _artifactSchedulerManager = new ArtifactSchedulerManager(this);
        }

        public List<ArtifactScheduledJob> GetArtifactSchedule()
        {
            return _artifactSchedulerManager.GetArtifactSchedule();
        }

        public string CreateOrUpdateArtifactSchedule(ScheduledJobTransfer job, string username)
        {
            return _artifactSchedulerManager.CreateOrUpdateArtifactSchedule(job,username);
        }

        public List<JobInfo> GetArtifactScheduleLogs(long id)
        {
            return _artifactSchedulerManager.GetArtifactScheduleLogs(id);
        }

        public string DeleteArtifactSchedule(long id, string username)
        {
            return _artifactSchedulerManager.DeleteArtifactSchedule(id, username);
        }

        public string RunArtifactSchedule(long id, string username)
        {   
            return _artifactSchedulerManager.RunArtifactSchedule(id, username);
        }

        private void CreateCatalogDataQualityRule()
        {
            // The data-quality members below use this manager.
            _mainManager = new CatalogDataQualityRuleManager(this);
        }

        public void AddDataQualityRule(AddDataQualityRule request,string userName)
        {
            _mainManager.AddDataQualityRule(request,userName);
        }

        public void DeleteDataQualityRules(Selmerel.Core.DeleteDataQualityRule request)
        {
            _mainManager.DeleteDataQualityRule(request);
        }
        public double GetOverallValidity(long idOfCatalog)
        {
            // The checks are dropped and only the overall validity is returned.
            var (overallValidity, _) = _mainManager.GetOverAllValidity(idOfCatalog);
            return overallValidity;
        }

        public void EditDataQualityRule(EditDataQualityRule request, string userName)
        {
            _mainManager.EditDataQualityRule(request, userName);
        }

        public List<DataQualityRule> GetAllDataQualityRules(long idOfCatalog)
        {
           return _mainManager.GetAllDataQualityRules(idOfCatalog, true);
        }

        public string Compile(CompileExpression compiledExpression, string tenantId)
        {
            var sharedActionMeta = _mainManager.GetSharedActionPassThruMetaofCatalog(compiledExpression.CatalogId, tenantId);
            // A missing shared action throws CPException naming the artifact, looked up with a
            // null username.
            if (sharedActionMeta == null)
                throw new CPException(string.Format(Localization.Localizable.Messages.Artifact0SharedActionMetaNotFound.Text, GetCatalogArtifactById(null, compiledExpression.CatalogId)));

            return _mainManager.Compile(sharedActionMeta, compiledExpression);
        }

        public IMetaObject GetMetaOfArtifact(long idOfCatalog)
        {
            // The meta comes from the artifact's shared action in the resource catalog.
            var meta = GetSharedActionMetaOfCatalog(idOfCatalog);
            return meta;
        }

   
        public JobInfo TerminateDataQuality(long idOfCatalog)
        {
           return _mainManager.TerminateDataQuality(idOfCatalog);
        }

        public void ResetDataQualityRulesToAdded(long idOfCatalog)
        {
            // The artifact is loaded through a provider over this host instead of the firewall.
            ResourceCatalogArtifactProvider catalogProvider = new ResourceCatalogArtifactProvider(new SingleHostProvider(this));
            ResourceCatalogArtifact catalogArtifact = catalogProvider.GetCatalogArtifactById(null, idOfCatalog);
            _mainManager.ResetDataQualityRulesToAdded(catalogArtifact);
        }

        public OverviewHierachicalPayloadDTO OverviewPageHierachicalDTO(long idOfCatalog)
        {
            var layout = _mainManager.GetHierachicalDisplayMetaFieldNamesAsync(idOfCatalog);
            // The overview pairs the source layout with validity and checks from one
            // GetOverAllValidity call.
            var (overAllValidity, checks) = _mainManager.GetOverAllValidity(idOfCatalog);
            return new OverviewHierachicalPayloadDTO()
            {
                LayoutOfSource = layout.FieldLayout,
                OverAllValidity = overAllValidity,
                Checks = checks
            };
        }

        public OverviewPayloadDTO OverviewPageDTO(long idOfCatalog)
        {
            var layout = _mainManager.GetDisplayMetaFieldNames(idOfCatalog);
            var (overAllValidity, checks) = _mainManager.GetOverAllValidity(idOfCatalog);
            return new OverviewPayloadDTO()
            {
                LayoutOfSource = layout,
                OverAllValidity = overAllValidity,
                Checks = checks
            };
        }

        public bool DeletePassThruAction(long idOfCatalog,string tenantId)
        {
            return _mainManager.DeleteArtifactPassThruAction(idOfCatalog,tenantId);
        }

        public DataQualityPollingDTO DataQualityPolling(long idOfCatalog)
        {
            // The status is compared as the string "Success". Validity is filled in only on that
            // path.
            var (status, lastRun, errorInfo) = _mainManager.GetDataQualityLastRunAndStatus(idOfCatalog);
            var dqRules = _mainManager.GetAllDataQualityRules(idOfCatalog, true);
            if (status == "Success")
            {
                DataQualityPollingDTO result = new DataQualityPollingDTO()
                {
                    Status = status,
                    Error = null,
                    IdOfCatalog = idOfCatalog,
                    LastDataQualityRun = lastRun,
                };
                try
                {
                    _mainManager.PopulateValidityForDataQualityRules(dqRules, idOfCatalog);
                    result.AreDataQualityRulesUnStable = false;
                    result.Status = "Success";
                }
                catch (ResourceCatalogArtifactDataQualityUnStableException)
                {
                    result.AreDataQualityRulesUnStable = true;
                }

                result.AllDataQualityRules = dqRules;
                return result;
            }
            else
            {
                // Other statuses return the error with the stability flag null.
                DataQualityPollingDTO result = new DataQualityPollingDTO()
                {
                    Status = status,
                    Error = errorInfo,
                    LastDataQualityRun = lastRun,
                    AllDataQualityRules = dqRules,
                    AreDataQualityRulesUnStable = null,
                    IdOfCatalog = idOfCatalog,
                };
                return result;
            }

        }

        public void GeneratePassThruFlowForArtifact(long idOfCatalog,string tenantId)
        {
            // A pass-through flow is generated only when none was added before, so repeat calls do
            // nothing.
            var isPassThruAndDashboardAdded = _mainManager.IsPassThruActionAlreadyAdded(idOfCatalog,tenantId);
            if(isPassThruAndDashboardAdded == false)
            {
                var itemData = GetItemDataOfSourceInSharedAction(idOfCatalog);

                var catalogArtifact = GetCatalogArtifactById(null, idOfCatalog);
                var passThruAction = _mainManager.GeneratePassThruAction(catalogArtifact, itemData);
                _mainManager.AddArtifactPassThruAction(passThruAction, idOfCatalog,tenantId);
            }
        }

        public DataQualityMainPageResponseDTO DataQualityRulesMainPayload(long idOfCatalog)
        {
            var functions = GetWrappedFunctionList(GetMetaOfArtifact(idOfCatalog));
            var dataQualityRules = _mainManager.GetAllDataQualityRules(idOfCatalog, false);
            var lastRun = _mainManager.GetDataQualityLastRunAndStatus(idOfCatalog).dateTime;
            var layout = GetDisplayMetaFieldNames(idOfCatalog);
            // Validity is filled in only after at least one data-quality run.
            if (lastRun != null)
            {
                _mainManager.PopulateValidityForDataQualityRules(dataQualityRules, idOfCatalog);
            }

            var result = new DataQualityMainPageResponseDTO
            {
                Functions = functions,
                AllDataQualityRules = dataQualityRules,
                Layout = layout,
                LastDataQualityRun = lastRun

            };
            return result;
        }

        private void CreateDataValidationResources()
        {
            // Created on each CreateComponents call without a flag check.
            _dataValidationManager = new DataValidationManager();
        }

        public int RunDataValidation(DataValidationParameterInfo validationObject)
        {
            return _dataValidationManager.RunDataValidationASync(validationObject);
        }

        private void CreateDbItemCache()
        {
            // The null cache keeps ServerComponentDbItemCache non-null for the firewalls.
            ServerComponentDbItemCache = ComponentTypes.HasFlag(ServerComponentTypes.DbItemCache)
                ? new ServerComponentDbItemCache(this)
                : new NullServerComponentDbItemCache();
        }

        private void CreateProjectDeployment()
        {
            // Without the flag the field keeps its value; DoesDeploymentExist and GetArchive
            // dereference it.
            if (ComponentTypes.HasFlag(ServerComponentTypes.ProjectDeployment))
            {
                ServerComponentProjectDeployment = new ServerComponentProjectDeployment(this);
            }
        }

        public bool DoesDeploymentExist(string deploymentName)
        {
            return ServerComponentProjectDeployment.DoesDeploymentExist(deploymentName);
        }

        public IEnumerable<string> GetProjectDeploymentItems(long deploymentId)
        {
            // GetArchive may return null when the deployment is unknown.
            IArchive archive = GetArchive(deploymentId);

            return archive.GetFileList();
        }


        private void CreateResourceCatalogComponents()
        {
            // The real firewall uses the same Connections flag as the connection vault. The path
            // handler is always created.
            if (ComponentTypes.HasFlag(ServerComponentTypes.Connections))
            {
                var resourceCatalogFirewall = new ServerComponentResourceCatalogFirewall(this, Auth,
                    ServerComponentProjectDeployment, ServerComponentDbItemCache);
                resourceCatalogFirewall.UnhandledException += Component_UnhandledException;
                _resourceCatalogFirewall = resourceCatalogFirewall;
            }
            else
            {
                _resourceCatalogFirewall = new NullServerComponentResourceCatalogFirewall();
            }
            _pathHandler = new ResourceCatalogPathHandler(null);
        }

        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts()
        {
            return _resourceCatalogFirewall.GetAllArtifacts();
        }

        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts(string username, bool getActiveOnly = true)
        {
            // By default, only active artifacts are returned.
            return _resourceCatalogFirewall.GetAllArtifacts(username,getActiveOnly);
        }

        public ResourceCatalogArtifactList SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
        {
            // The total count and the page come from two queries with the same filter and user.
            var totalArtifactCount = _resourceCatalogFirewall.GetTotalCountForFilter(catalogArtifactWebFilter, username);
            var filteredArtifacts = _resourceCatalogFirewall.SearchArtifacts(catalogArtifactWebFilter, username);
            return new ResourceCatalogArtifactList(filteredArtifacts,totalArtifactCount);
        }

        public Fields UpdateFieldDescription(FieldsDTO fieldsDto)
        {
            return _resourceCatalogFirewall.UpdateFieldDescription(fieldsDto);
        }
        
        public void UpdateFieldDescriptionBulk(List<FieldsDTO> fieldsDto)
        {
            _resourceCatalogFirewall.UpdateFieldDescriptionBulk(fieldsDto);
        }
        
        public bool UpdateHierachicalFieldDescription(List<HierachialLayoutField> fields,long artifactId)
        {
            return _resourceCatalogFirewall.UpdateHierarchicalFieldDescription(fields,artifactId);
        }

        public ResourceCatalogArtifact GetCatalogArtifactById(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactById(username, id);
        }

        public List<ResourceCatalogArtifact> GetCatalogArtifactsByDeploymentId(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactsByDeploymentId(username, id);
        }

        public ResourceCatalogArtifact GetCatalogArtifactByPath(string username, string path)
        {
            // Paths are sanitized before lookup or deletion in the path-based calls.
            var sanitizedPath = _pathHandler.SanitizeArtifactPath(path);
            return _resourceCatalogFirewall.GetArtifactByPath(username, sanitizedPath);
        }

        public string GetCatalogArtifactXmlByPath(string username, string path)
        {
            var sanitizedPath = _pathHandler.SanitizeArtifactPath(path);
            return _resourceCatalogFirewall.GetArtifactXmlByPath(username,sanitizedPath);
        }

        public string GetCatalogArtifactXmlByPath(string path)
        {
            var sanitizedPath = _pathHandler.SanitizeArtifactPath(path);
            return _resourceCatalogFirewall.GetArtifactXmlByPath(sanitizedPath);
        }

        public ResourceCatalogArtifactWithGlossary[] GetCatalogArtifactsByType(string userName, CatalogArtifactType artifactType)
        {
            return _resourceCatalogFirewall.GetArtifactsByType(userName, artifactType);
        }

        public bool DoesDeploymentAndArtifactExist(string artifactPath)
        {
            try
            {
                // Any lookup failure counts as "does not exist". This overload has no username and
                // its path is not sanitized.
                return _resourceCatalogFirewall.GetArtifactByPath(artifactPath) is not null;
            }
            catch 
            {
                return false;
            }
        }

        public int DeleteCatalogArtifactByPath(string username, string path)
        {
            var sanitizedPath = _pathHandler.SanitizeArtifactPath(path);
            return _resourceCatalogFirewall.DeleteArtifactByPath(username, sanitizedPath);
        }

        public long UpdateCatalogArtifact(string username, ResourceCatalogArtifactUpdateModel model)
        {
            return _resourceCatalogFirewall.UpdateArtifact(username, model);
        }

        public long UpdateCatalogArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
        {
            return _resourceCatalogFirewall.UpdateArtifactTitle(username, model);
        }
        
        public ProfileStatusDTO GetCatalogArtifactProfileStatus(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactProfileStatus(username, id);
        }
        
        public JobInfo GetCatalogArtifactProfileAndQualityJob(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactProfileAndQualityJob(username, id);
        }

        public string GenerateCatalogArtifactProfileAndQuality(string username, long id)
        {
            return _resourceCatalogFirewall.GenerateArtifactProfileAndQuality(username, id);
        }
        
        public DataProfileDTO GetCatalogArtifactProfile(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactProfile(username, id);
        }

        public string[] GetDisplayMetaFieldNames(long resourceCatalogArtifactId)
        {
            // The resource-catalog calls below forward to the firewall, some with a username.
            return _resourceCatalogFirewall.GetDisplayMetaFields(resourceCatalogArtifactId);
        }

        public IMetaObject GetSharedActionMetaOfCatalog(long resourceCatalogArtifactId)
        {
            return _resourceCatalogFirewall.GetMetaOfSharedAction(resourceCatalogArtifactId);
        }

        public IFlowItemData GetItemDataOfSourceInSharedAction(long resourceCatalogArtifactId)
        {
            return _resourceCatalogFirewall.GetItemDataOfSourceInSharedAction(resourceCatalogArtifactId);
        }

        private void CreateResourceCatalogArtifactRequests()
        {
            // The request-workflow calls below return the manager's IActionResult unchanged.
            _RCARequestsManager = new ResourceCatalogArtifactRequestsManager(this);
        }

        public IActionResult GetRequestLogs(long artifactId, long requestInitiatorId)
        {
            return _RCARequestsManager.GetRequestLogs(artifactId,requestInitiatorId);
        }

        public IActionResult GetAllRequestsForCurrentUser(long currentUserId, string userName)
        {
            return _RCARequestsManager.GetAllRequestsForCurrentUser(currentUserId, userName);
        }

        public IActionResult GetAllSendRequests(long currentUserId)
        {
            return _RCARequestsManager.GetAllSendRequestsForCurrentUser(currentUserId);
        }

        public IActionResult GetAllReceivedRequests(string userName)
        {
            return _RCARequestsManager.GetAllReceivedRequestsForCurrentUser(userName);
        }

        public IActionResult AddNewRequestForCurrentUser(long currentUserId, RCARequestsAddNewRequest newRequest)
        {
            return _RCARequestsManager.ManageRequestsForCurrentUser(currentUserId, newRequest);
        }

        public IActionResult CancelRequests(RCARequestsUpdateBody cancelRequestBody)
        {
            // Cancel, approve and deny differ only in the status value passed on.
            return _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(cancelRequestBody, RCARequestsStatus.CANCELREQUEST);
        }

        public IActionResult ApproveRequests(RCARequestsUpdateBody approveRequestBody)
        {
            return _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(approveRequestBody, RCARequestsStatus.APPROVED);
        }
        
        public IActionResult DenyRequests(RCARequestsUpdateBody denyRequestBody)
        {
            return _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(denyRequestBody, RCARequestsStatus.DENIED);
        }

        public IActionResult GetStatusFromArtifactId(long currentUserId, string currentUserName, long requestedArtifactId)
        {
            return _RCARequestsManager.ExtractStatusAndPurposeFromArtifactId(currentUserId, currentUserName, requestedArtifactId);
        }
        
        public IActionResult UpdateExpirationOfSingleItem(UpdateExpirationDate requestBody, string requestedUserName)
        {
            return _RCARequestsManager.UpdateStatusToExpiration(requestBody, requestedUserName);
        }

        public ResourceCatalogArtifactRequests GetRequestById(long requestId)
        {
            return _RCARequestsManager.GetRequestById(requestId);
        }
        

        private void CreateGroupResource()
        {
            // The group and user calls below use this manager.
            _userRoleManager = new UserRolesManager(this);
        }

        public List<Group> GetAllGroups()
        {
            return _userRoleManager.GetAllGroups();
        }

        public List<ResourceCatalogArtifact> GetAllArtifactsByOwner(string owner)
        {
            return _userRoleManager.GetAllArtifactsByOwner(owner);
        }

        public long SaveGroup(Group group)
        {
            return _userRoleManager.SaveGroup(group);
        }

        public long DeleteGroup(Group[] groups)
        {
            return _userRoleManager.DeleteGroup(groups);
        }

        public long AddUserInGroup(List<RoleUserGroup> Items)
        {
            _userRoleManager.AddUserInGroup(Items);
            return 1;
        }

        public MyOwnedGroupsResponseDTO GetMyOwnedGroups(string username, MyOwnedGroupsRequestDTO requestDTO)
        {
            return _userRoleManager.GetMyOwnedGroups(username, requestDTO);
        }

        public List<User> GetAllUsers()
        {
            return _userRoleManager.GetAllUsers();
        }

        public List<RoleUserWithPermission> GetSpecificGroupUsers(long GroupId)
        {
            return _userRoleManager.GetSpecificGroupUsers(GroupId);
        }

        public List<RoleUserWithPermission> GetSpecificResourceUsers(long resourceID)
        {
            return _userRoleManager.GetSpecificResourceUsers(resourceID);
        }

        public string SaveCommandsPermission(List<ApiPermissions> resourcePerm)
        {
            return _userRoleManager.SaveCommandsPermission(resourcePerm);
        }

        public string DeletePermission(List<ApiPermissions> resourcePerm)
        {
            return _userRoleManager.DeletePermission(resourcePerm);
        }

        public string ModifyUserAccess(List<ApiPermissions> resourcePerm)
        {
            return _userRoleManager.ModifyUserAccess(resourcePerm);
        }

        public GroupPermittedResourcesResponseDTO GetGroupdPermittedResources(long id,
            GroupPermittedResourcesRequestDTO requestDTO)
        {
            return _userRoleManager.GetGroupdPermittedResources(id, requestDTO);
        }

        public Dictionary<string, List<ResourceCatalogDTO>> GetArtifactsBasedOnType(string type, long groupId)
        {
            var list = _userRoleManager.GetArtifactsBasedOnType(type, groupId);
            var result = new Dictionary<string, List<ResourceCatalogDTO>>();
            foreach (var item in list)
            {
                var path = item.ArtifactPath.Split(new[] { "//", "/" }, StringSplitOptions.RemoveEmptyEntries)
                    .ElementAtOrDefault(1);
                if (!result.ContainsKey(path))
                {
                    result.Add(path, new List<ResourceCatalogDTO>());
                }

                result[path].Add(item);
            }

            return result;
        }

        public ResourceURIListDTO GetUriArtifacts(long groupId)
        {
            // Adds one URI artifact to the tree, creating a node for each path segment still
            // missing. A new intermediate node copies the id and permissions of the artifact that
            // created it.
            void AddToTree(TreeNode<ResourceCatalogDTO> rootNode, ResourceCatalogDTO resource)
            {
                var paths = resource.ArtifactPath.Split('/');
                TreeNode<ResourceCatalogDTO> currentNode = rootNode;
                for (int i = 0; i < paths.Length; i++)

                {
                    // For the "Url:" prefix, the index jumps to 3, so "Url:" and "api" are skipped
                    // because the root stands for them. In the example, nodes are made for
                    // "orders" and "list".
                    if (paths.Length > 2 && paths[i] == "Url:" && paths[i + 2] == "api")
                    {
                        i = 3;
                    }

                    var pathPart = paths[i];
                    if (!string.IsNullOrEmpty(pathPart))
                    {
                        var matchedNode =
                            currentNode.Children.Find(currNode => currNode.Data.Name == pathPart);

                        if (matchedNode == null)
                        {
                            ResourceCatalogDTO newPathPart = new ResourceCatalogDTO()
                            {
                                Id = resource.Id,
                                Name = pathPart,
                                ArtifactPath = string.Join("/", paths.Take(i + 1)),
                                Description = resource.Description,
                                Permissionlevel = resource.Permissionlevel,
                                GroupId = resource.GroupId,
                                ResourcePermissionsID = resource.ResourcePermissionsID,
                                ArtifactType = resource.ArtifactType
                            };
                            matchedNode = new TreeNode<ResourceCatalogDTO>(newPathPart);


                            currentNode.Children.Add(matchedNode);
                        }

                        currentNode = matchedNode;
                    }
                }

                // The artifact is added as its own child only when the walk did not end on a node
                // with its exact path.
                if (currentNode != null && currentNode.Data.ArtifactPath != resource.ArtifactPath)
                {
                    currentNode.Children.Add(new TreeNode<ResourceCatalogDTO>(resource));
                }
            }

            var list = _userRoleManager.GetArtifactsBasedOnType("URI", groupId);

            // A placeholder root with id -1 named after the prefix the walk skips.
            TreeNode<ResourceCatalogDTO> rootNode = new TreeNode<ResourceCatalogDTO>(new ResourceCatalogDTO()
            {
                Id = -1,
                Name = "Url://api",
                ArtifactPath = "Url://api",
                Description = null,
                Permissionlevel = null,
                GroupId = 2,
                ResourcePermissionsID = 735,
                ArtifactType = null
            });  

            foreach (var resource in list)
            {
                AddToTree(rootNode, resource);
            }

            var uriList = new ResourceURIListDTO();
            uriList.UriList = list;
            uriList.TreeStructure = rootNode;
            return uriList;
        }

        public List<ResourceCatalogDTO> GetResourceCatalogArtifactList(long groupId)
        {
            return _userRoleManager.GetResourceCatalogArtifactList(groupId);
        }

        public User GetUserInfoByUserName(string userName)
        {
            return _userRoleManager.GetUserInfoByUserName(userName);
        }

        public User GetUserInfoById(long id)
        {
            return _userRoleManager.GetUserInfoById(id);
        }

        public IsUserExistResponseDTO IfUserExist(string userName)
        {
            // An unlicensed server reports that no user exists without looking.
            bool isDGlicensed = IsDataGovernanceLicensed();

            if (!isDGlicensed)
            {
                return new IsUserExistResponseDTO()
                {
                    IsDGLicensed = false,
                    IsUserExist = false
                };
            }

            var user = _userRoleManager.GetUserInfoByUserName(userName);
            if (user is null)
            {
                return new IsUserExistResponseDTO()
                {
                    IsDGLicensed = true,
                    IsUserExist = false
                };
            }

            return new IsUserExistResponseDTO()
            {
                IsDGLicensed = true,
                IsUserExist = true
            };
        }
        
        private bool IsDataGovernanceLicensed()
        {
            // Same test as IsDGLicensed, but it throws instead of returning ErrorInfo.
            return LicenseManager.CurrentPackage.IsItemLicensed("Data Governance") ||
                   LicenseManager.CurrentPackage.IsQaOrExperimental ||
                   LicenseManager.CurrentPackage.IsItemLicensed("Preview");
        }

        private void CreateVectorDbResources()
        {
            _vectorEmbeddingInfo = new VectorEmbeddingInfo();
        }
        
        private VectorEmbeddingInfo _vectorEmbeddingInfo;
        private IVectorEmbedding VectorEmbedding;
        
        public IEnumerable<string> GetEmbeddings(VectorEmbeddingInfo vectorEmbeddingInfo)
        {
            // Only the OpenAI provider type is handled; others get an empty list. The shared
            // VectorEmbedding field is overwritten.
            if (vectorEmbeddingInfo.EmbeddingProviderType == EmbeddingProviderType.OpenAI)
            {
                VectorEmbedding = new OpenAiEmbedding(vectorEmbeddingInfo);
                return VectorEmbedding.GetEmbeddingModels();
            }
            return new List<string>();
        }
        
        public int GetModelDimension(VectorEmbeddingInfo embeddingInfo)
        {
            if (embeddingInfo.EmbeddingProviderType == EmbeddingProviderType.OpenAI)
            {
                // Embeds a fixed prompt and counts the comma-separated values. For example,
                // "0.1,0.2,0.3" gives 3. An unparsable entry becomes 0 but is still counted.
                var prompt = "Hello World";
                VectorEmbedding = new OpenAiEmbedding(embeddingInfo);
                var response = VectorEmbedding.GetEmbeddingsFromApi(prompt);
                var doubleArray = response.Split(',').Select(s =>
                {
                    if (double.TryParse(s, out var d))
                    {
                        return d;
                    }
                    return 0;
                }).ToArray();
                return doubleArray.Length;
            }
            return 0;
        }

        public IEnumerable<string> GetIndices(VectorDatabaseInfo vectorDbInfo)
        {
            // Only the Pinecone provider type is handled; others get an empty list.
            if (vectorDbInfo.ProviderType == VectorDbProviderType.Pinecone)
            {
                var pineconeDbProvider = new PineconeDbProvider(vectorDbInfo);
                return pineconeDbProvider.GetIndexes();
            }
            return new List<string>();
        }

        public VectorDbIndex DescribeIndex(VectorDatabaseInfo vectorDbInfo)
        {
            // Other providers get an empty index description.
            if (vectorDbInfo.ProviderType == VectorDbProviderType.Pinecone)
            {
                var pineconeDbProvider = new PineconeDbProvider(vectorDbInfo);
                return pineconeDbProvider.DescribeIndex();
            }
            return new VectorDbIndex();
        }
        public void UpdateVectorDbConfiguration(DatabaseInfo dbInfo)
        {
            // Replaces the in-memory repository only; nothing is saved.
            VectorRepo = new VectorRepo(dbInfo);
        }
        
        public bool TestVectorDbConnection(VectorDatabaseInfo vectorDbInfo)
        {
            // Other providers report false without a test.
            if (vectorDbInfo.ProviderType == VectorDbProviderType.Pinecone)
            {
                var pineconeDbProvider = new PineconeDbProvider(vectorDbInfo);
                return pineconeDbProvider.TestConnection();
            }
            return false;
        }

        public bool TestEmbeddingsConnection(VectorEmbeddingInfo vectorEmbeddingInfo)
        {
            // Other providers report false. The shared VectorEmbedding field is overwritten.
            if (vectorEmbeddingInfo.EmbeddingProviderType == EmbeddingProviderType.OpenAI)
            {
                VectorEmbedding = new OpenAiEmbedding(vectorEmbeddingInfo);
                return VectorEmbedding.TestConnection();
            }
            return false;
        }

        public DatabaseInfo LoadVectorDatabaseInfo()
        {
            return VectorRepo?.DbInfo;
        }

        public int  GetCountOfTablesInVectorDb(DatabaseInfo dbInfo)
        {
            // Counts tables through the provider of the given settings, not this server's
            // repository.
            return dbInfo.GetProvider().GetDbTableCount(dbInfo);
        }
        
        private void SaveVectorDbInfoInDatabase(DatabaseInfo vectorDbInfo, string hostName)
        {
            try
            {
                // Runs only with a multi-tenant database setup and tenant database info.
                if (!JaldaLinContext.IsMultiTenantDbSetup ||
                    JaldaLinContext.MultitenantConfig?.TenantDbInfo == null)
                {
                    return;
                }

                var tenantPersister = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

                using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
                {
                    // The tenant is found by host name, then the resolved server name, then the
                    // current tenant.
                    var name = hostName ?? ServerNameResolver.ServerName ?? TenantContext.TenantName;
                    var tenantInfo = tenantPersister.Query(new TenantInfoFilter { Name = name }, connection: connection)
                        .FirstOrDefault();

                    // An unknown tenant leaves the database unchanged. Failures here do not stop
                    // SaveVectorDatabaseInfo.
                    if (tenantInfo == null)
                        return;

                    tenantInfo.VectorDbInfo = vectorDbInfo;

                    tenantPersister.Update(tenantInfo, connection: connection);
                }
            }
            catch (Exception e)
            {
            }
        }
        
        public bool SaveVectorDatabaseInfo(DatabaseInfo vectorDbInfo, string hostName)
        {
            try
            {
                // Invalid settings return false and save nothing.
                if (vectorDbInfo == null || !vectorDbInfo.IsValid(false))
                    return false;
                    
                var vectorDbInfoPath = FilePath.Combine(JaldaLinContext.Paths.SystemFilePath, "VectorDbInfo.xml");
                var persister = new ServerDatabaseInfoPersister();
                // Order: the file first, which InitializeVectorDatabase reads at the next start,
                // then the tenant row, then the in-memory repository.
                persister.SaveToFile(vectorDbInfo, vectorDbInfoPath);
                SaveVectorDbInfoInDatabase(vectorDbInfo, hostName);
                UpdateVectorDbConfiguration(vectorDbInfo);
                return true;
            }
            catch (Exception e)
            {
                throw;
            }
        }
        
        public async Task<bool> CreateVectorDbSchema(DatabaseInfo vectorDbInfo)
        {
            var vectorDbService = new ServerManager.VectorDb.VectorDbService();
            // Runs synchronously and returns a completed true.
            vectorDbService.CreateVectorDbSchema(vectorDbInfo);
            return await Task.FromResult(true);
        }
        
        public async Task<bool> UpgradeVectorDbSchema(DatabaseInfo vectorDbInfo)
        {
            try
            {
                var vectorDbService = new ServerManager.VectorDb.VectorDbService();
                await vectorDbService.UpgradeVectorDbSchemaAsync(vectorDbInfo);
                return true;
            }
            catch (Exception e)
            {
                throw;
            }
        }
        
        public async Task<int> UpdateTemplateEmbeddingsAsync(DatabaseInfo vectorDbInfo)
        {
            try
            {
                // The configured repository wins over the argument. With neither, 0 is returned.
                var targetDbInfo = VectorRepo?.DbInfo ?? vectorDbInfo;
                if (targetDbInfo == null)
                    return 0;

                var vectorDbService = new ServerManager.VectorDb.VectorDbService();
                var result = await vectorDbService.UpdateTemplateEmbeddingsAsync(targetDbInfo);
                // Returns the count of updated templates.
                return result.Updated;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public bool IsVectorDbConfigured()
        {
            try
            {
                var dbInfo = VectorRepo?.DbInfo;
                if (dbInfo == null)
                    return false;

                // Only PostgreSQL with the "vector" extension listed in pg_extension counts as
                // configured. Other providers report false.
                if (dbInfo.DataProvider == DataProviderType.PostgreSql)
                {
                    using (var connection = dbInfo.CreateAndOpenConnection())
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT 1 FROM pg_extension WHERE extname = 'vector'";
                        var result = command.ExecuteScalar();
                        return result != null;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        private static string Encrypt(string value)
        {
            EncryptedString encryptedString = new EncryptedString();
            encryptedString.Value = value;

            // Returns the encrypted form of the value through EncryptedString.
            return encryptedString.E;
        }

        public VaultSecretDto GetVaultSecret(AiServiceType context)
        {
            VaultSecretDto result = null;

            // Values go out only in encrypted form. OrgId is filled for OpenAi and GitBook only.
            // Unlisted service types return null.
            switch (context)
            {
                case AiServiceType.OpenAi:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.OpenAiKey),
                        Name = Encrypt(AzureVaultContext.OpenAiKeyName),
                        OrgId = Encrypt(AzureVaultContext.OpenAiOrgId),
                    };
                    break;
                case AiServiceType.AzureOpenAi:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.AzureOpenAiKey),
                        Name = Encrypt(AzureVaultContext.AzureOpenAiKeyName),
                    };
                    break;
                case AiServiceType.Anthropic:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.AnthropicKey),
                        Name = Encrypt(AzureVaultContext.AnthropicKeyName),
                    };
                    break;
                case AiServiceType.Llama:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.LlamaKey),
                        Name = Encrypt(AzureVaultContext.LlamaKeyName),
                    };
                    break;
                case AiServiceType.Together:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.TogetherKey),
                        Name = Encrypt(AzureVaultContext.TogetherKeyName),
                    };
                    break;
                case AiServiceType.GitBook:
                    result = new VaultSecretDto
                    {
                        Key = Encrypt(AzureVaultContext.GitBookKey),
                        Name = Encrypt(AzureVaultContext.GitBookKeyName),
                        OrgId = Encrypt(AzureVaultContext.GitBookOrgId)
                    };
                    break;
            }

            return result;
        }

        public void AddApiPublishingDefaultGraphs()
        {
            try
            {
                // Plot flows are deployed before the dashboard that uses them. Errors become an
                // error event.
                if (!CanDeploy())
                    return;
                var plots = GetPlotsForDeployment(this);
                new DeployPlotFlow("PublishingDashboardGraphs", this).Deploy(plots);
                DeployDashboard();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(new ErrorInfo(ex));
            }
        }

        private void DeployDashboard()
        {
            // The generated dashboard document goes into the "Dashboards" deployment.
            var dashboard = new PublishingDashboardGeneration(this).Document;
            new DeployPlotFlow("Dashboards", this).DeployDashboard(dashboard);
        }

        private IEnumerable<RDataflowDocument> GetPlotsForDeployment(IServerComponentHost host)
        {
            var result = new List<RDataflowDocument>();
            // Charts are followed by four metric flows.
            result.AddRange(new PublishingPlotFlowGeneration(host).GenerateCharts());
            result.Add(new PublishingTableGeneration(host).GenerateMetric());
            result.Add(new PublishingMetricTotalRequest(host).GenerateMetric());
            result.Add(new PublishingMetricAvgDuration(host).GenerateMetric());
            result.Add(new PublishingMetricReqPerSec(host).GenerateMetric());
            return result;
        }

        private bool CanDeploy()
        {
            return false;
        }

        private bool IsEnvironmentSet()
        {
            var serverInstance = this;
            // Requires repository info, both tables, a deployment directory and the "Data
            // Services" item in the license.
            return serverInstance is not null && serverInstance.DbInfo is not null &&
                   TablesExist() && !string.IsNullOrWhiteSpace(ClusterSettings.DeploymentDirectory.Path) && LicenseManager.CurrentPackage.IsItemLicensed("Data Services");
        }

        private bool TablesExist()
        {
            DatabaseInfo dbInfo = DbInfo;
            // Both the ApiLogs and Deployment tables must exist.
            bool apiLogsExists = dbInfo.GetProvider().DoesTableExist(dbInfo, new TableInfo("ApiLogs"));
            bool deploymentExists = dbInfo.GetProvider().DoesTableExist(dbInfo, new TableInfo("Deployment"));
            return apiLogsExists && deploymentExists;
        }

        public Response<PlotGenerationResponse> GeneratePlot(PlotGenerationConfiguration configuration)
        {
            var response = new Response<PlotGenerationResponse>();
            try
            {
                // Failures return IsSuccess false with the message, and an error event is raised
                // too.
                var flows = Build(configuration);
                response.Result = new PlotGenerationResponse { IsSuccess = true, Plots = flows };
            }
            catch (Exception e)
            {
                RaiseErrorEvent(new ErrorInfo(e));
                response.Result = new PlotGenerationResponse { IsSuccess = false, Error = e.Message };
            }

            return response;
        }

        private IEnumerable<string> Build(PlotGenerationConfiguration config)
        {
            List<string> flows = new List<string>();

            bool verify = true;
            // Only the first plot is verified. For example, names [A, B, C] verify A only.
            config.PlotActionNames.ForEach(name =>
            {
                var flow = new PlotFlowGeneration(this, config, name, verify).GeneratePlot(this);
                flow.PlotPath = config.FlowPathOnLocal;
                verify = false;
                flows.Add(flow.Serialize());
            });

            return flows;
        }

        public FtpConnectInfo[] GetCloudInfos(FSConnectionType type)
        {
            // The cloud calls below go to the cloud connection manager.
            return CloudConnectionManager.GetCloudInfos(type);
        }

        public FtpConnectInfo GetCloudInfo(string sharedConnectionName)
        {
            return CloudConnectionManager.GetCloudInfo(sharedConnectionName);
        }


        public void RemoveCloudConnection(string sharedConnectionName)
        {
            CloudConnectionManager.RemoveCloudInfo(sharedConnectionName);
        }

        public void AddCloudConnectionInfo(string key, FtpConnectInfo connection)
        {
            CloudConnectionManager.AddCloudConnectionInfo(key, connection);
        }

        public IFSConnection GetCloudConnection(string key)
        {
            return CloudConnectionManager.GetCloudConnection(key);
        }

        public void SaveCloudConnections(CloudConnectionManager connection)
        {
            // Saves the given manager, not this server's own one.
            CloudInfoPersister.SaveCloudConnectionManager(connection, CloudConnectionFileName);
        }

        public void Delete(string sharedConnectionName, string path, bool recursive = false)
        {
            // Each call opens a connection by shared name and disposes it afterwards.
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                conn.Provider.DeleteDirectory(conn, path, recursive);
            }
        }

        public void Rename(string sharedConnectionName, string path, string newPath)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                conn.Provider.Rename(conn, path, newPath);
            }
        }

        public byte[] Open(string sharedConnectionName, string path, FileMode mode, FileAccess access)
        {
            var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName);

            // Returns the whole file, sized from the stream length, and closes the connection
            // afterwards.
            var fileStream = conn.Provider.Open(conn, path, mode, access);
            var data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            conn.Close();
            return data;
        }


        public void Copy(IFSConnection sourceConnection, string sourcePath, string targetPath)
        {
        }

        public FSItem[] Getlist(string sharedConnectionName, ListOptions options)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                return conn.Provider.GetList(conn, options).ToArray();
            }
        }

        public void Upload(string sharedConnectionName, string localPath, string remoteFolder, string remoteName = null)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                conn.Provider.Upload(conn, localPath, remoteFolder, remoteName);
            }
        }

        public void Download(string sharedConnectionName, string remotePath, string localFolder,
            string localName = null)
        {
            try
            {
                using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
                {
                    // Download failures are wrapped in ServerException with the original as the
                    // inner exception.
                    conn.Provider.Download(conn, remotePath, localFolder, localName);
                }
            }
            catch (Exception ex)
            {
                throw new ServerException(Localization.Localizable.Messages.ErrorDownloadingTheFile.Text, ex);
            }
        }


        public FSItem GetInfo(string sharedConnectionName, string item)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                var info = conn.Provider.GetItem(conn, item);
                return info;
            }
        }

        public void CreateFolder(string sharedConnectionName, string folderPath)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                conn.Provider.CreateFolder(conn, folderPath);
            }
        }

        public bool DirectoryExists(string sharedConnectionName, string path)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                return conn.Provider.DirectoryExists(conn, path);
            }
        }

        public string GetAuthorizationURL(string sharedConnectionName)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                return conn.GetAuthorizationURL();
            }
        }

        public string GetRefreshToken(string sharedConnectionName, string code)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                return conn.GetRefreshToken(code);
            }
        }

        public string GetAccessToken(string sharedConnectionName)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                return conn.GetAccessToken();
            }
        }

        public bool TestFSConnection(string sharedConnectionName)
        {
            using (var conn = CloudConnectionManager.GetCloudConnection(sharedConnectionName))
            {
                // A failed test returns false; a failure to open the connection propagates,
                // because it is outside the try.
                try
                {
                    conn.TestConnection();
                }
                catch 
                {
                    return false;
                }

                return true;
            }
        }

        public string[] GetCloudProviderList()
        {
            // Lists the descriptions of the provider enum values.
            return EnumProcessor.GetDescriptions(typeof(FSProviderType));
        }
        
        public LineageVisualizer GetLineageAndImpactGraph(LineageViewMode mode, LineageServerInfo dbInfo,
            string tableName, LineageGraphMode graphType,
            bool hideAllTransformations, string databaseName, string columnName = null)
        {
            var lineageAndImpactManager = new LineageAndImpactManager(this);
            // databaseName is passed before hideAllTransformations, the reverse of this method's
            // parameter order.
            return lineageAndImpactManager.GetLineageAndImpactGraph(mode, dbInfo, tableName, graphType, databaseName,
                hideAllTransformations, columnName);
        }
        
        public LineageVisualizer GetLineageAndImpactGraphUsingPath(LineageViewMode mode,
            LineageGraphMode graphType, bool hideAllTransformations, string path)
        {
            // A new lineage manager is built on each call; none is cached.
            var lineageAndImpactManager = new LineageAndImpactManager(this);
            return lineageAndImpactManager.GetLineageAndImpactGraphUsingPath(mode, graphType, path,hideAllTransformations);
        }
        
        public LineageServerAndLastRunDTO GetLineageServersAndLastRun()
        {
            var lineageAndImpactManager = new LineageAndImpactManager(this);
            return lineageAndImpactManager.GetLineageServersAndLastRun();
        }
        
        public List<string> GetLineageDatabases(LineageServerInfo info)
        {
            var lineageAndImpactManager = new LineageAndImpactManager(this);
            return lineageAndImpactManager.GetLineageDatabases(info);
        }

        public List<string> GetLineageDatabaseColumns(LineageServerInfo info,string databaseName,
            string schema, string tableName)
        {
            var lineageAndImpactManager = new LineageAndImpactManager(this);
            return lineageAndImpactManager.GetLineageDatabaseColumns(info,databaseName,schema,tableName);
        }
    }
}
