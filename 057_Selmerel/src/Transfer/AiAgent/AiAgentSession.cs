/*
 * Runs one AI agent conversation over a chain of flow nodes. Incoming messages are queued on a
 * SessionMessageProcessor, which passes them to ProcessQueuedMessage. User messages then go to an
 * input node that is already running, or to the next input node the chain finds after the node
 * that last sent output. Starting runs the state node or the start node, and each StepCompleted
 * from the chain removes that node from RunningNodes and starts its successors; reaching an end
 * node completes and closes the session. RunningNodes is the shared state that decides input
 * routing, the default output node name and whether the processor sees the agent as idle, so each
 * add or remove is followed by SignalStateChange.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Transfer.Workflow;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using System.Text.Json;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using Python.Runtime;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;

namespace Selmerel.Transfer.AiAgent;

public partial class AiAgentSession : AiAgentSessionBase
{
    /// <summary>
    /// Assigned only in the constructor; the Host property exposes it for reading, and its setter
    /// throws.
    /// </summary>
    private readonly IServerComponentHost _host;
    private readonly Guid _sessionId;
    public override UserInfo UserInfo => Context.User;

    protected override AiChatUi ChatUi => Context.ChatUi;
    /// <summary>
    /// Local-time stamp, refreshed whenever a message is processed, a node is run or resumed, or
    /// output is sent through a node.
    /// </summary>
    public DateTime LastActivity { get; set; } = DateTime.Now;

    private AiAgentSessionDebugInfo DebugInfo { get; } = new AiAgentSessionDebugInfo();

    /// <summary>
    /// Public delegate field raised by RunNodes only when the successors started are exactly one
    /// input node.
    /// </summary>
    public EventHandler OnInputNodeStarted;

    internal readonly SessionMessageProcessor _messageProcessor;

    public event EventHandler<EventArgs> Closed;

    /// <summary>
    /// Keyed by node name, so TryAdd leaves an entry that is already present under the same name in
    /// place.
    /// </summary>
    public ConcurrentDictionary<string, AiAgentNode> RunningNodes { get; } = new ConcurrentDictionary<string, AiAgentNode>();
    public ConcurrentDictionary<string, AiAgentSession> ChildSessions { get; } = new ConcurrentDictionary<string, AiAgentSession>();

    public AiAgentSession(AiProcessContext context, IServerComponentHost host, AiSessionInfo sessionInfo,
        Guid? sessionId = null) : base(sessionInfo)
    {
        // A caller-supplied id is kept as the session identity; otherwise a fresh one is
        // generated.
        _sessionId = sessionId ?? Guid.NewGuid();
        ProcessContext = context;
        MasterPrompt = context.GetMasterPrompt();
        // ProcessContext must be assigned first because the new AiAgentContext is built from it.
        Context = new AiAgentContext(ProcessContext, this) { User = context.UserInfo };
        _host = host;
        // The processor treats the agent as idle only while no node is running, and it delivers
        // queued messages to ProcessQueuedMessage.
        _messageProcessor = new SessionMessageProcessor(this, context.CancellationTokenSource.Token, isAgentIdle: () => RunningNodes.IsEmpty, messageHandler: ProcessQueuedMessage, traceWriter: context.Job.TraceWriter);
    }

    public override AiAgentMessage BuildOutputMessage(string message, MessageSource source, string nodeName, FunctionDefinition[] toolCalls = null, string toolCallId = null, AiMessageType aiMessageType = AiMessageType.Normal)
    {
        // SessionId falls back in order: the parent session from the flow options, then the flow
        // process's session, then this session. For example, a flow run with a ParentSessionId
        // tags every message with the parent's id, so chat output lands in the parent
        // conversation.
        var outputMessage = new AiAgentMessage(message, source)
        {
            MessageId = Guid.NewGuid(),
            AiAgentJobId = AgentJobId,
            SessionId = AiFlowProcess?.Job.JobOptions.AiFlowOptions?.ParentSessionId ?? AiFlowProcess?.Session?.SessionId ?? SessionId,
            ClientId = ClientId,
            SourceNode = nodeName,
            UserId = UserInfo.UserName,
            Created = DateTime.UtcNow,
            ToolCalls = toolCalls,
            ToolCallId = toolCallId,
            MessageType = aiMessageType,
            IsDeployedAgent = ProcessContext.Job.TransferJobType == ServerJobType.DeployedAiFlow
        };

        return outputMessage;
    }

    public override IServerComponentHost Host
    {
        get => _host;
        set => throw new NotSupportedException();
    }

    public override Guid ClientId
    {
        get => Context.ClientId;
    }

    public override Guid SessionId
    {
        get => _sessionId;
    }

    /// <summary>
    /// Uses the same fallback chain as BuildOutputMessage, so callers can find the session id that
    /// output messages are tagged with.
    /// </summary>
    public Guid getSessionForChatMessages() => (AiFlowProcess?.Job.JobOptions.AiFlowOptions?.ParentSessionId ?? AiFlowProcess?.Session?.SessionId ?? SessionId);

    public PyModule Scope { get; set; }

    public override TraceWriter TraceWriter
    {
        get => ProcessContext.Job.TraceWriter;
        // Assignments are ignored; the writer always comes from the job.
        set { }
    }

    public override FileConnectionInfos FileConnectionInfos => JaldaLinContext.Client.ResourceCatalogContext.FileConnectionInfos;
    public override bool IsHibernated { get; set; }

    private AiProcessContext ProcessContext { get; }

    public override long AgentJobId => ProcessContext.JobId;

    public AiFlowDocument Document => ProcessContext.Document;
    public AiAgentChain Chain => ProcessContext.Chain;
    public CancellationToken CancellationToken => ProcessContext.CancellationTokenSource.Token;
    public AiAgentContext Context { get; }
    public LlmInteraction SystemPrompt { get; private set; }
    private AiAgentNode LastOutgoingMessageNode { get; set; }

    public AiProcessContext GetProcessContext() => ProcessContext;

    /// <summary>
    /// Gets a Python runner configured for executing Python scripts for AI functions.
    /// </summary>
    public PythonCodeRunner GetPythonCodeRunner()
    {
        // The direct casts require the host to be a TransferServer and its JobManager to be an
        // IAiJobManager. A null manager, server context or environment pool yields a null runner
        // instead.
        var jobManager = ((Selmerel.Transfer.Server.TransferServer)_host).JobManager;
        var aiJobManager = (Selmerel.Transfer.Server.IAiJobManager)jobManager;
        var aiContext = aiJobManager?.ServerContext;
        var runner = aiContext?.PythonEnvironmentPool?.CreateRunner(JaldaLinContext.PythonEnvironmentOptions);
        return runner;
    }

    public async Task ProcessMessage(AiAgentMessage message)
    {
        // Only hands the message to the queue; the real handling happens later, when the processor
        // calls ProcessQueuedMessage.
        await _messageProcessor.EnqueueMessage(message);
    }

    private async Task ProcessQueuedMessage(AiAgentMessage message)
    {
        // Listeners see the input before it is routed. Any exception is reported through
        // RaiseUnhandledException instead of propagating to the queue processor.
        try
        {
            await Listeners.OnInputMessage(this, message);
            await ProcessMessageImp(message);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    /// <summary>
    /// Holds 1 while a crash notice is being sent and 0 otherwise; it is switched atomically with
    /// Interlocked.
    /// </summary>
    private int _sendingCrashNotice;

    public override void RaiseUnhandledException(Exception ex)
    {
        // Blocks synchronously so the crash notice is sent before the base handling runs; a
        // failure inside SendOutputMessage reenters this method, which then returns, so the error
        // reported is the one that crashed the agent.
        if (Interlocked.Exchange(ref _sendingCrashNotice, 1) != 0)
            return;

        try
        {
            SendOutputMessage(BuildOutputMessage("AiAgent has crashed, please see trace for errors.", MessageSource.System, "")).GetAwaiter().GetResult();
        }
        finally
        {
            // Cleared again so that a later, separate crash can send its own notice.
            Interlocked.Exchange(ref _sendingCrashNotice, 0);
        }

        base.RaiseUnhandledException(ex);
    }

    /// <summary>
    /// A message an agent wrote, coming through the queue, goes out to the client as it is.
    /// </summary>
    private Task ProcessAgentMessage(AiAgentMessage message) => SendOutputMessage(message);

    private async Task ProcessMessageImp(AiAgentMessage message)
    {
        LastActivity = DateTime.Now;

        // Messages written by agents skip OnMessageReceived and input routing and are forwarded to
        // the client unchanged.
        if (message.Source == MessageSource.Agent)
        {
            await ProcessAgentMessage(message);
            return;
        }

        OnMessageReceived?.Invoke(this, message);

        var inputReceiver = DetermineReceiver();

        // the input receiver should always determined
        // if not, there is a bug in our logic
        if (inputReceiver == null)
        {
            return;
        }

        // Relies on the chosen node's processor implementing IAiAcceptsUserInput; the cast throws
        // if it does not.
        var inputProcessor = (IAiAcceptsUserInput)inputReceiver.Processor;
        await inputProcessor.AcceptUserInput(this, message);
    }

    private AiAgentNode DetermineReceiver()
    {
        // find an input node in the running nodes
        var inputNode = RunningNodes.Values.FirstOrDefault(item => item.Processor is IAiAcceptsUserInput);

        if (inputNode != null)
        {
            return inputNode;
        }

        // if no input node is running,
        // find the next input node ahead of the last node in the document
        var previousNode = LastOutgoingMessageNode ?? Chain.StartNode;
        var nextInputNode = Chain.GetInputNodeForNewMessage(previousNode);

        if (nextInputNode == null)
        {
            TraceWriter.Write(new TraceItem
            {
                Message = "No user input message node found.",
                Severity = TraceSeverity.Error
            });
        }

        return nextInputNode;
    }

    public override async Task SendOutputMessage(string message, MessageSource source, string nodeName = null, FunctionDefinition[] toolCalls = null, AiMessageType aiMessageType = AiMessageType.Normal)
    {
        // Without an explicit node name, the message is attributed to whichever running node
        // GetActiveNode returns.
        nodeName ??= GetActiveNode()?.Name;
        var outputMessage = BuildOutputMessage(message, source, nodeName, toolCalls, aiMessageType: aiMessageType);
        await SendOutputMessage(outputMessage, nodeName!);
    }

    protected override async Task SendOutputMessage(AiAgentMessage aiAgentMessage, string nodeName)
    {
        var node = Chain.Nodes[nodeName];
        // Recording this node lets DetermineReceiver find the next input node after it when no
        // input node is running.
        LastOutgoingMessageNode = node;

        await SendOutputMessage(aiAgentMessage);

        LastActivity = DateTime.Now;
    }

    public override async Task SendOutputMessage(AiAgentMessage message)
    {
        // Failures in the chat UI or in the listeners are reported here, so callers awaiting this
        // method do not see them as exceptions.
        try
        {
            await Context.ChatUi.SendMessage(message);
            await Listeners.OnOutputMessage(this, message);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    protected override LlmClient GetLlm(LlmModel llmModel)
    {
        return Context.Llm.GetClient(llmModel);
    }

    private ResponseFormat CreateResponseFormat(BaseLayout layout)
    {
        // Builds a strict JSON-schema response format named StructuredResponse from the layout,
        // converted to an object schema and deserialized into a PropertyDefinition.
        var responseFormat = new ResponseFormat
        {
            Type = "json_schema",
            JsonSchema = new JsonSchema
            {
                Name = "StructuredResponse",
                Strict = true,
                Schema = BaseLayoutToSchema.Convert(layout, "object").Deserialize<PropertyDefinition>()
            }
        };

        return responseFormat;
    }

    public IAsyncEnumerable<string> GetStreamingResultAsync(LlmModel llmModel, string input)
    {
        // Streams the model's answer to the raw input string, using the client registered for the
        // given model.
        var client = Context.Llm.GetClient(llmModel);
        return client.GetStreamingResultAsync(input);
    }

    public IAsyncEnumerable<StreamingToken> StreamCompletionResult(LlmModel llmModel, string input)
    {
        var client = Context.Llm.GetClient(llmModel);
        return client.StreamCompletionResult(input);
    }

    public event EventHandler<AiAgentMessage> OnMessageReceived;

    protected override void OnInitialize()
    {
        base.OnInitialize();

        // Listeners are added before the chain is initialized, so they are in place for everything
        // that follows.
        Listeners.Add(new AiAgentTraceListener(TraceWriter));
        Listeners.Add(new AiAgentFlowMonitoringListener());

        AttachEventHandlers();
        
        // The event handlers are attached before Initialize, so events the chain raises from then
        // on already reach this session.
        ProcessContext.Chain.Initialize();

        void AttachEventHandlers()
        {
            Chain.UnhandledException += (_, args) =>
            {
                RaiseUnhandledException(args);
            };

            // Async lambda handler: the chain cannot await it, so StepComplete runs synchronously
            // only up to its first await.
            Chain.StepCompleted += async (sender, _) =>
            {
                await StepComplete(sender);
            };
        }
    }

    private AiFlowRunOptions RunOptions => ProcessContext.Job.JobOptions.AiFlowOptions;
    /// <summary>
    /// A test run needs the Test run type, a test case node in the chain and a non-blank test case
    /// name.
    /// </summary>
    private bool IsTestRun => RunOptions is { RunType: AiFlowRunType.Test } && Chain.TestCaseNode != null && !string.IsNullOrWhiteSpace(RunOptions.TestCaseName);

    /// <summary>
    /// Set internally; when present, it supplies the session id used for outgoing messages.
    /// </summary>
    internal AiFlowServerProcess AiFlowProcess { get; set; }
    /// <summary>
    /// XML list of MappedParameter values; RunNode writes it into the state node's Input object
    /// when a node runs right after the state node.
    /// </summary>
    public string MappedParametersXml { get; internal set; }
    
    protected override void OnStart()
    {
        base.OnStart();

        // Blocks until the first node's processing and any test case replay have finished.
        PerformStart().GetAwaiter().GetResult();
    }

    private async Task PerformStart() 
    {
        await Listeners.OnStart(this);
        // Starts from the state node when the chain has one, otherwise from the start node, with
        // no previous node.
        await RunNode(Chain.StateNode ?? Chain.StartNode, null);

        if (IsTestRun)
        {
            await RunTestCase();
        }
    }
    
    public void AddSystemPrompt(AiAgentMessage aiAgentMessage)
    {
        SystemPrompt = LlmInteraction.FromAiAgentMessage(aiAgentMessage);
    }

    public void SetTraceFlag(string traceLevel)
    {
        // Only "on", in any letter case, turns tracing to High; every other value switches it off.
        string traceFlag = traceLevel.ToLower();

        DebugInfo.TraceLevel = traceFlag == "on"
            ? AiAgentSessionTraceLevel.High
            : AiAgentSessionTraceLevel.None;
    }

    public void SetDebug(bool isDebug)
    {
        DebugInfo.IsDebug = isDebug;
    }

    protected override void OnClose()
    {
        // The chain is closed before listeners receive OnEnd, and the listeners are then cleared
        // so no further notifications go out.
        base.OnClose();
        Chain.Close();
        Listeners.OnEnd(this).GetAwaiter().GetResult();
        Listeners.Clear();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Stops the message queue before disposing the chain it feeds.
            _messageProcessor.Dispose();
            Chain.Dispose();
        }
        
        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        // Cancelling the shared token first lets work that observes it stop before the chain is
        // terminated.
        ProcessContext.CancellationTokenSource.Cancel();
        Chain.Terminate();
        base.OnTerminate();
        Listeners.OnTerminate(this).GetAwaiter().GetResult();
        Listeners.Clear();
    }

    public CDataObject? GetState(string nodeName)
    {
        // Returns null when no state exists under that node name.
        var state = GetNodeState(nodeName);

        return state?.UnderlyingObject;
    }

    public void SetNodeState(CDataObject state, string nodeName)
    {
        Context.State.UnderlyingObject.SetReferenced(state, nodeName);
    }

    private DynamicDataObject? GetNodeState(string name)
    {
        // The explicit cast yields null for a missing entry but throws if the entry is not a
        // DynamicDataObject.
        return (DynamicDataObject?)Context.State[name];
    }

    private async Task StepComplete(AiAgentNode node)
    {
        // Removing the node and signalling lets the processor deliver queued messages once no node
        // is left running.
        RunningNodes.TryRemove(node.Name, out _);

        _messageProcessor.SignalStateChange();

        if (IsCompleted) return; //if session was explicitly closed while waiting for some node to finish, exit.

        if (node.IsEndNode)
        {
            // Completion is raised, then the session is closed, and only then do Closed
            // subscribers run.
            RaiseCompleted();
            Close();
            Closed?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Successors are chosen by the chain from the finished node and the current context.
        var nextNodes = Chain.GetSuccessors(node, Context);
        await RunNodes(nextNodes, node);
    }

    public Task RunNodes(IEnumerable<AiAgentNode> nodes, AiAgentNode previousNode)
    {
        // Materialised once so the dispatch and the single-input-node check below see the same
        // list.
        var nodeList = nodes.ToList();
        // Parallel.ForEach does not await the async lambdas, so each node's processing is
        // fire-and-forget; this method returns before any successor finishes, and a failed
        // successor is removed from RunningNodes and reported through RaiseUnhandledException.
        Parallel.ForEach(nodeList, nextNode => RunNode(nextNode, previousNode).ContinueWith(t =>
        {
            RunningNodes.TryRemove(nextNode.Name, out _);
            _messageProcessor.SignalStateChange();
            RaiseUnhandledException(t.Exception!.GetBaseException());
        }, TaskContinuationOptions.OnlyOnFaulted));
        // Example: successors [Ask] with Ask an input node raise OnInputNodeStarted, while [Ask,
        // Log] do not.
        if (nodeList.Count() == 1 && nodeList.First().IsInputNode)
        {
            OnInputNodeStarted?.Invoke(this, EventArgs.Empty);
        }

        return Task.CompletedTask;
    }

    public async Task Resume(AiAgentSessionState? state)
    {
        // A null state leaves the session untouched.
        if (state == null) return;

        // Saved data is restored into the context before any node restarts, so resumed nodes read
        // the restored state.
        state.SessionState.UpdateDataObjectWithState(Context.State.UnderlyingObject);

        if (Chain.StateNode != null)
        {
            // Rebuilds the system prompt under the state node's name, because it is not part of
            // the restored data.
            AddSystemPrompt(new AiAgentMessage
            {
                ClientId = Context.ClientId,
                UserId = Context.User.UserName,
                AiAgentJobId = AgentJobId,
                SessionId = SessionId,
                Created = DateTime.UtcNow,
                Source = MessageSource.System,
                SourceNode = Chain.StateNode.Name,
                Target = MessageTarget.ExternalService,
                MessageType = AiMessageType.SystemPrompt,
                MessagePriority = AiMessagePriority.Normal,
                ContentType = AiMessageContentType.Text,
                AdditionalDataType = AiAdditionalDataType.None,
                AdditionalData = null,
                Status = AiAgentStatus.Started,
                StreamingState = MessageStreamingState.End,
            });
        }

        // Each saved running node resumes on the thread pool, with the child session state whose
        // name equals the node's name.
        var tasks = state.RunningNodes.Select(nodeState =>
        {
            var currNode = Context.GetNode(nodeState.Name);
            var prevNode = string.IsNullOrWhiteSpace(nodeState.PreviousNodeName) ? null : Context.GetNode(nodeState.PreviousNodeName);
            var sessionState = state.CurrentChildSessions.FirstOrDefault(session => session.SessionName == currNode.Name);

            return Task.Run(() => ResumeNode(currNode, prevNode, sessionState));
        });

        // Completes only after every resumed node's Resume or Process call returns; an exception
        // from any of them surfaces here.
        await Task.WhenAll(tasks);
    }

    private async Task RunNode(AiAgentNode node, AiAgentNode previousNode)
    {
        // Mapped parameters apply only to the node that runs right after the state node, and only
        // when XML was supplied. They are written into the state's "Input" object.
        if (Chain.StateNode != null && Chain.StateNode == previousNode && !string.IsNullOrWhiteSpace(MappedParametersXml))
        {
            var mappedParameters = MappedParametersXml.XmlToClassObject<List<MappedParameter>>();
            if (Context.State[Chain.StateNode.Name] is DynamicDataObject { } ajaStateData && ajaStateData["Input"] is DynamicDataObject { } aiJobInputs)
            {
                foreach (var parameter in mappedParameters)
                {
                    if (parameter?.ParameterName != null)
                    {
                        SetMappedParametersToState(aiJobInputs, parameter);
                    }
                }
            }
        }

        LastActivity = DateTime.Now;

        // The node is registered before Process runs, so input routing and the idle check see it
        // as running during processing; StepComplete removes it.
        node.PreviousNode = previousNode;
        RunningNodes.TryAdd(node.Name, node);
        _messageProcessor.SignalStateChange();

        await node.Processor.Process(this, previousNode);
    }

    private void SetMappedParametersToState(DynamicDataObject dataObject, MappedParameter parameter)
    {
        // An array creates one new item per element through CreateNew on the collection named by
        // the array's parameter name, then fills that item recursively.
        if (parameter is MappedParameterArray mappedParameterArray)
        {
            foreach (var mappedParameterObject in mappedParameterArray.Value)
            {
                if (!string.IsNullOrWhiteSpace(parameter.ParameterName) && dataObject[parameter.ParameterName] is DynamicDataCollection { } dataCollection && dataCollection.CreateNew() is DynamicDataObject { } childObject)
                {
                    SetMappedParametersToState(childObject, mappedParameterObject);
                }
            }
        }
        else if (parameter is MappedParameterObject mappedParameterObject)
        {
            // Plain values in an object are written directly onto the current data object, and
            // nested objects or arrays are applied to that same object. For example, an object
            // holding items a=1 and b=2 sets dataObject["a"]=1 and dataObject["b"]=2.
            foreach (var parameterItem in mappedParameterObject.Value)
            {
                if (parameterItem is MappedParameterInfo mappedParameterInfo)
                {
                    if (!string.IsNullOrWhiteSpace(parameterItem.ParameterName))
                    {
                        dataObject[parameterItem.ParameterName] = mappedParameterInfo.Value;
                    }
                }
                else
                {
                    SetMappedParametersToState(dataObject, parameterItem);
                }
            }
        }
        else if (parameter is MappedParameterInfo mappedParameterInfo)
        {
            // A value with a blank name is skipped.
            if (string.IsNullOrWhiteSpace(parameter.ParameterName))
            {
                return;
            }

            dataObject[parameter.ParameterName] = mappedParameterInfo.Value;
        }
    }

    public AiAgentNode GetActiveNode()
    {
        // Returns null when nothing is running; with several nodes running, which one is returned
        // is not defined.
        return RunningNodes.FirstOrDefault().Value;
    }

    private async Task ResumeNode(AiAgentNode node, AiAgentNode previousNode, AiAgentSessionState? state = null)
    {
        LastActivity = DateTime.Now;
        node.PreviousNode = previousNode;
        RunningNodes.TryAdd(node.Name, node);
        _messageProcessor.SignalStateChange();

        // Resumable processors receive the saved child session state; any other processor simply
        // runs Process again.
        if (node.Processor is IResumableProcessor resumableProcessor)
        {
            await resumableProcessor.Resume(this, previousNode, state);
        }
        else
        {
            await node.Processor.Process(this, previousNode);
        }
    }

    private async Task RunTestCase()
    {
        // Guards again, because this can be reached without IsTestRun being rechecked.
        if (Chain.TestCaseNode is not { } testCaseNode || ProcessContext.Job.JobOptions.AiFlowOptions is not { RunType: AiFlowRunType.Test })
        {
            return;
        }

        var testCaseName = ProcessContext.Job.JobOptions.AiFlowOptions.TestCaseName;
        var testCaseData = (AiFlowItemDataTestCases)testCaseNode.Action.ItemData;
        // The test case name is matched exactly, including letter case, and the first match is
        // used.
        var testCase = testCaseData.TestCases.FirstOrDefault(item => item.Name == testCaseName);

        if (testCase == null)
        {
            var traceItem = new TraceItem()
            {
                Message = $"Test case {testCaseName} not found.",
                Severity = TraceSeverity.Error
            };

            TraceWriter.Write(traceItem);
            RaiseUnhandledException(new ErrorInfo(traceItem.Message));
            return;
        }

        // The replay runs on the thread pool; if the token is already cancelled, the task is
        // cancelled and awaiting it throws.
        await Task.Run(() => SendTestCaseMessages(testCase), ProcessContext.CancellationTokenSource.Token);
    }

    private async Task SendTestCaseMessages(AiFlowTestCase testCase)
    {
        try
        {
            // Messages are enqueued one by one in test case order, and any failure ends the replay
            // and is reported.
            foreach (var message in testCase.Messages)
            {
                await AddMessage(message);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private async Task AddMessage(AiFlowTestMessage message)
    {
        // Replayed messages enter exactly as user input would, so they pass through the same queue
        // and routing.
        var aiAgentMessage = new AiAgentMessage(message.Message, MessageSource.User)
        {
            AiAgentJobId = AgentJobId,
            SessionId = SessionId,
            ClientId = ProcessContext.ClientId
        };

        await ProcessMessage(aiAgentMessage);
    }

    /// <summary>
    /// Reports through the host, with Other as the component type.
    /// </summary>
    private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
    {
        // send the server an event via callback
        _host.RaiseServerEvent(new ServerEvent()
        {
            Message = message,
            Severity = severity,
            Component = ServerComponentTypes.Other.ToString(),
        });
    }

    /// <summary>
    /// Builds a session over a minimal flow: the default actions, with the start item linked
    /// directly to the end item.
    /// </summary>
    public static AiAgentSession BuildDummySession(IServerComponentHost host = null, Guid? clientId = null, UserInfo? user = null)
    {
        var document = new AiFlowDocument();
        document.AddDefaultActions();

        // wire all nodes together
        document.AddMap(new FlowDocumentItemMap()
        {
            Start = document.StartItem?.Name,
            End = document.EndItem?.Name,
            MapLinkType = MapType.Link
        }).GetAwaiter().GetResult();

        var job = new Selmerel.Transfer.Server.Job(document, "") { Host = host, UserInfo = user };

        // Without an explicit clientId, the job keeps its own default.
        if (clientId != null)
        {
            job.ClientId = clientId.Value;
        }

        var processCtx = new AiProcessContext(job, new DataflowMonitoringInfo(), document);

        return new AiAgentSession(processCtx, host, new AiSessionInfo());
    }

    public static AiSessionInfo AddSessionInfo(IServerComponentHost host, Guid sessionId, long agentJobId, AiAgentType agentType, UserInfo userInfo, Guid clientId)
    {
        var sessionInfoService = SessionInfoServiceFactory.Create(host.DbInfo);
        // Returns the stored record when one already exists for this id; otherwise it creates a
        // new record, saves it and returns it.
        var sessionInfo = sessionInfoService.GetSessionInfo(sessionId)!;

        if (sessionInfo != null)
        {
            return sessionInfo;
        }

        sessionInfo = new AiSessionInfo
        {
            Id = sessionId,
            AgentType = agentType,
            AiAgentJobId = agentJobId,
            User = userInfo.UserName,
            ClientId = clientId
        };

        sessionInfoService.Save(sessionInfo);
        return sessionInfo;
    }
}
