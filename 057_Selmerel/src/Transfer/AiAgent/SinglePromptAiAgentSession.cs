/*
 * Runs a single-prompt AI agent conversation for one chat session on the server host. The
 * constructor builds the user, the agent context and the trace writer from the session info.
 * DeliverMessage records the input with the listeners, loads the agent template and hands the
 * message to a new AiSinglePromptAgentProcessor on a background task. Replies go back through
 * SendOutputMessage to the context's chat UI. An unhandled exception first posts a crash message
 * to the chat, then reaches the base class handling.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server;
using Selmerel.DataTransfer.AIFeatures;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IServerComponentHost = Selmerel.Core.IServerComponentHost;
using TraceWriter = Selmerel.Core.TraceWriter;

namespace Selmerel.Transfer.AiAgent
{
    public class SinglePromptAiAgentSession : AiAgentSessionBase
    {
        private TraceWriter _traceWriter;
        private const int MaxMessages = 100;
        public override long AgentJobId { get; }
        internal AiAgentContext Context { get; }

        private readonly IServerComponentHost _host;

        public override TraceWriter TraceWriter
        {
            get => _traceWriter;
            set => _traceWriter = value;

        }

        public override UserInfo UserInfo => Context.User;

        public override FileConnectionInfos FileConnectionInfos => JaldaLinContext.Client.ResourceCatalogContext.FileConnectionInfos;
        /// <summary>
        /// Never reports hibernation and ignores writes, so this session type stays active for its
        /// whole life.
        /// </summary>
        public override bool IsHibernated
        {
            get => false;
            set { }
        }
        protected override AiChatUi ChatUi => Context.ChatUi;

        /// <summary>
        /// The host is fixed by the constructor; assigning it throws NotSupportedException.
        /// </summary>
        public override IServerComponentHost Host
        {
            get => _host;
            set => throw new NotSupportedException();
        }
        /// <summary>
        /// ClientId!.Value throws if the session info has no client id, and the constructor reads
        /// it the same way, so such a session already fails at construction.
        /// </summary>
        public override Guid ClientId => AiSessionInfo.ClientId!.Value;

        public override Guid SessionId => AiSessionInfo.Id;

        public SinglePromptAiAgentSession(IServerComponentHost host, AiSessionInfo aiSessionInfo)
            : base(aiSessionInfo)
        {
            // Test sessions run in debug mode, and CreateProcessor also reads their template from
            // AdditionalData instead of from a deployed artifact.
            IsDebugMode = aiSessionInfo.SessionType == AiSessionType.Test;
            _host = host;
            // The one session user string fills the email, user name and full name alike; no user
            // store lookup happens here.
            var user = new UserInfo(aiSessionInfo.User)
            {
                Email = aiSessionInfo.User,
                UserName = aiSessionInfo.User,
                FullUserName = aiSessionInfo.User
            };
            Context = new AiAgentContext(host, aiSessionInfo.ClientId!.Value, aiSessionInfo.Id)
            {
                User = user
            };
            // Gives the context a back-reference to this session.
            Context._ParentSessionBase = this;
            // Trace output goes to a repository writer for a new Job named after the agent;
            // OnInitialize hooks a trace listener onto that writer.
            _traceWriter = new TraceWriterRepository(new Job
            {
                Host = host,
                Name = aiSessionInfo.AgentName
            });
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The listener is added only after the base class has initialized and writes through
            // the TraceWriter set in the constructor.
            Listeners.Add(new AiAgentTraceListener(TraceWriter));
        }

        /// <summary>
        /// A full client uses the current user. Otherwise the first user matching the session user
        /// name is looked up, blocking on .Result, and the session name is kept when no user
        /// matches.
        /// </summary>
        private static UserInfo LoadUser(IServerComponentHost host, AiSessionInfo aiSessionInfo)
        {
            if (JaldaLinContext.IsFullClient)
            {
                return UserInfo.CurrentUser;
            }

            var user = host.Admin.LoadUsers(new UserQueryFilter
            {
                UserName = aiSessionInfo.User
            }).Result.FirstOrDefault();

            return new UserInfo(user?.UserName ?? aiSessionInfo.User);
        }
        private AiTemplate LoadTemplate()
        {
            // Helper agents come from the flow directory. Other agents use the agent name as an
            // artifact path, open that deployment's archive and read the document at the
            // artifact's file path; the cast throws if that document is not an AiTemplateDocument.
            JaldaLinContext.EventManager.RaiseEvent(new DebugLogEvent("[BOT] Loading template for agent: " + AiSessionInfo.AgentName));
            if (AiSessionInfo.AgentType == AiAgentType.Helper)
            {
                return LoadHelperAgent();
            }
            var artifactInfo = _host.ResourceCatalogAi.GetArtifactByArtifactPath(AiSessionInfo.AgentName);
            var archive = _host.GetArchive(artifactInfo.DeploymentId);
            var template = (AiTemplateDocument)archive.LoadObservedDocument(artifactInfo.FilePath.Path);
            return template.Template;
        }

        private AiTemplate LoadHelperAgent()
        {
            var directoryHelper = new AiFlowServerDirectoryHelper();
            var agentInfo = directoryHelper.ReadFlow(AiSessionInfo.AgentName);
            // A missing helper is reported with the agent name here, instead of failing later on
            // agentInfo.XmlFileData.
            if (agentInfo == null)
            {
                throw new NullReferenceException($"Helper agent info for {AiSessionInfo.AgentName} is null. Ensure the agent exists in the directory.");
            }
            return XmlConverter.XmlToClassObject<AiTemplateDocument>(agentInfo.XmlFileData).Template;
        }

        public async Task DeliverMessage(AiAgentMessage message)
        {
            // Listeners hear about the input before the template loads, so the input is recorded
            // even when CreateProcessor throws. The processor then runs on a thread-pool task that
            // is not awaited, so this method returns once processing is scheduled, and processing
            // errors never reach the caller.
            await Listeners.OnInputMessage(this, message);
            var processor = CreateProcessor();
            Task.Run(async () => await processor.ProcessMessage(message));
            await Task.CompletedTask;
        }
        private AiSinglePromptAgentProcessor CreateProcessor()
        {
            try
            {
                // Every delivered message gets a fresh processor and reloads the template. Test
                // sessions deserialize the template from AdditionalData and throw when that gives
                // null; all other sessions use LoadTemplate.
                var template = AiSessionInfo.SessionType != AiSessionType.Test
                                  ? LoadTemplate()
                                  : XmlConverter.XmlToClassObject<AiTemplate>(AiSessionInfo.AdditionalData) ?? throw new InvalidOperationException("Template data is null or invalid");

                var processor = new AiSinglePromptAgentProcessor(template, this);
                // Routes processor errors into this session's RaiseUnhandledException, whose
                // overrides post a crash message to the chat.
                processor.UnhandledException += (_, args) => RaiseUnhandledException(args.ErrorInfo);
                return processor;
            }
            catch (Exception ex)
            {
                // The failure is published as a handled-exception event and written to the
                // console, then rethrown so DeliverMessage fails before any processing is
                // scheduled.
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                Console.WriteLine(ex);
                throw;
            }
        }

        protected override LlmClient GetLlm(LlmModel llmModel)
        {
            // Each call builds a new factory with its own cancellation source and always requests
            // an OpenAI provider client.
            var factory = new LlmClientFactory(new CancellationTokenSource());
            return factory.CreateClient(llmModel, AiProviderType.OpenAi);
        }

        public override async Task SendOutputMessage(string message,
                                                     MessageSource source,
                                                     string? nodeName = null,
                                                     FunctionDefinition[]? toolCalls = null,
                                                     AiMessageType aiMessageType = AiMessageType.Normal)
        {
            // Messages without a node name are labelled "Stateless"; IsDeployedAgent is true only
            // for sessions of type Deployed.
            var aiAgentMessage = BuildOutputMessage(message: message, source: source, nodeName: nodeName ?? "Stateless",
                                                    toolCalls: toolCalls, aiMessageType: aiMessageType);
            aiAgentMessage.IsDeployedAgent = AiSessionInfo.SessionType == AiSessionType.Deployed;
            await SendOutputMessage(aiAgentMessage, nodeName);
        }
        protected override async Task SendOutputMessage(AiAgentMessage aiAgentMessage, string nodeName)
        {
            // nodeName is dropped here; all output goes through the single-argument overload.
            await SendOutputMessage(aiAgentMessage);
        }
        public override async Task SendOutputMessage(AiAgentMessage message)
        {
            try
            {

                // A failed send is turned into an unhandled exception; no crash message is sent,
                // since it would go through the same failing path.
                await Context.ChatUi.SendMessage(message);
            }
            catch (Exception ex)
            {
                // The base method is called directly, not this class's override, so a failed send
                // cannot loop back into SendCrashMessage.
                base.RaiseUnhandledException(ex);
            }
        }
        private void SendCrashMessage(string errorText)
        {
            // Blocks on the async send so the synchronous RaiseUnhandledException overrides can
            // use it.
            var text = "The chat agent encountered an error: \n" + errorText;
            SendOutputMessage(text, MessageSource.Crash).GetAwaiter().GetResult();
        }
        public PythonCodeRunner? GetPythonCodeRunner()
        {
            // The host must be a TransferServer or the cast throws. The result is null when the
            // job manager, its server context or its Python environment pool is null.
            var jobManager = ((TransferServer)_host).JobManager;
            var serverContext = ((IAiJobManager)jobManager)?.ServerContext;
            return serverContext?.PythonEnvironmentPool?.CreateRunner(JaldaLinContext.PythonEnvironmentOptions);
        }

        /// <summary>
        /// Always CancellationToken.None, so nothing using this token is cancelled through the
        /// session.
        /// </summary>
        public CancellationToken CancellationToken => CancellationToken.None;

        public override void RaiseUnhandledException(Exception ex)
        {
            // The crash message goes out before the base handling runs.
            SendCrashMessage(ex.Message);
            base.RaiseUnhandledException(ex);
        }

        public override void RaiseUnhandledException(UnhandledErrorEventArgs args)
        {
            SendCrashMessage(args.ErrorInfo.Message);
            base.RaiseUnhandledException(args);
        }

        public async Task SendStartMessage()
        {
            // The start notice is sent with MessageSource.Crash, the same source that crash
            // messages use.
            await SendOutputMessage($"Prompt Agent {AiSessionInfo.AgentName} has started", MessageSource.Crash);
        }
    }
}
