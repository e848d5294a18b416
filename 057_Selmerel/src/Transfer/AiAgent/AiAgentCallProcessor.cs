/*
 * Runs another agent flow document as a child session inside the parent session and waits for the
 * child to close before writing its result into the parent's node state. ProcessNode, or Resume
 * when starting from saved state, builds a fresh subsession through InitializeSession and
 * CreateSession. It gives the subsession a scope derived from the parent's Python scope, registers
 * it in the parent's ChildSessions, then starts or resumes it and awaits _tcs. The subsession's
 * Closed event runs SessionClosed, which fills ReturnValue, unregisters the child, calls the
 * CallCompleted hook and completes _tcs, which releases the await. User input is forwarded to the
 * child, and termination is passed on to it.
 */
using System;
using System.Threading.Tasks;

using Selmerel.Core;

using Selmerel.Transfer;

using Python.Runtime;

namespace Selmerel.Transfer.AiAgent;

internal class AiAgentCallProcessor : AiAgentNodeProcessor, IAiAcceptsUserInput, IResumableProcessor
{
    /// <summary>
    /// The cast runs on every read and throws if the node's item data is not an agent call.
    /// </summary>
    private AiFlowItemDataAgentCall _agentCall => (AiFlowItemDataAgentCall)Node.ItemData;

    /// <summary>
    /// Guards ExecutePrePython so the node's Python runs once between Reset calls.
    /// </summary>
    private bool _pythonExecuted;

    /// <summary>
    /// Created from the parent's state for this node on each run; SessionClosed fills referenced
    /// slots 0 and 1, and the finished value is written back with SetNodeState.
    /// </summary>
    public RecordObject ReturnValue;

    /// <summary>
    /// Replaced by InitializeSession on each call, and null before the first call.
    /// </summary>
    protected AiAgentSession? _subsession;

    private AiProcessContext? _processContext;
    protected AiAgentSession? _parentSession;
    /// <summary>
    /// Only SessionClosed completes this, so the awaiting ProcessNode or Resume stays pending until
    /// the child session closes.
    /// </summary>
    protected TaskCompletionSource? _tcs;
    public AiAgentCallProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
        _tcs = new TaskCompletionSource();
    }

    protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object? additionalData = null)
    {
        // CreateSession gives the child a depth one higher than this context. For example, with a
        // maximum of 3, nodes at depths 0 to 2 can call an agent, while a node at depth 3 reports
        // a skip and returns without creating anything.
        if (Context.DepthLevel >= JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth)
        {
            await session.Listeners.OnAgentCallSkip(session, Node.Name);
            return;
        }

        // This must come before ExecutePrePython, because SetSubSessionState writes into the new
        // subsession's state.
        InitializeSession(Context.Job.Host);

        // Gives a fresh _tcs so that one completed by an earlier run cannot end the await at once,
        // and clears _pythonExecuted so the node's Python runs again.
        Reset();

        ExecutePrePython(session);

        _subsession.AiFlowProcess = session.AiFlowProcess;

        // Python objects may only be touched while the GIL is held.
        using (Py.GIL())
        {
            _subsession.Scope = session.Scope.NewScope();
        }

        _parentSession = session;
        // This is keyed by node name; if that name is already registered, TryAdd fails quietly and
        // the earlier entry stays.
        session.ChildSessions.TryAdd(_subsession.Name, _subsession);

        ReturnValue = new RecordObject(session.GetState(Node.Name));

        // Subclass hook that runs after registration and before the child starts.
        await PreprocessSubsession(session, _subsession);

        _subsession.Start();

        await _tcs.Task;

        session.SetNodeState(ReturnValue, Node.Name);
    }

    protected virtual async Task PreprocessSubsession(AiAgentSession session, AiAgentSession subsession)
    {

    }

    /// <summary>
    /// Restores a call from saved state with the same setup as ProcessNode, minus Reset, the node's
    /// Python and the preprocess hook. Exceptions go to RaiseUnhandledException instead of
    /// propagating, and step completion is raised on every path, including the depth-limit return.
    /// </summary>
    public async Task Resume(AiAgentSession session, AiAgentNode previousNode, AiAgentSessionState state, object additionalData = null)
    {
        try
        {
            if (Context.DepthLevel >= JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth)
            {
                return;
            }

            InitializeSession(Context.Job.Host);

            _subsession.AiFlowProcess = session.AiFlowProcess;
            _parentSession = session;
            session.ChildSessions.TryAdd(_subsession.Name, _subsession);

            ReturnValue = new RecordObject(session.GetState(Node.Name));

            using (Py.GIL())
            {
                _subsession.Scope = session.Scope.NewScope();
            }

            await _subsession.Resume(state);

            await _tcs.Task;

            session.SetNodeState(ReturnValue, Node.Name);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            RaiseStepCompleted();
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
    }


    /// <summary>
    /// Called from SessionClosed just before _tcs completes, so overrides run while the parent is
    /// still awaiting.
    /// </summary>
    protected virtual void CallCompleted()
    {

    }

    /// <summary>
    /// Blocks on the async runner so that the child's input is in place before Start runs.
    /// </summary>
    public void ExecutePrePython(AiAgentSession session)
    {
        if (_pythonExecuted)
            return;

        _pythonExecuted = true;

        // Run python code of the node
        PythonNodeRunner runner = new PythonNodeRunner(Node);
        runner.RunPythonCode(session).GetAwaiter().GetResult();

        // Updates subsession state with the input of the call action
        SetSubSessionState(session);
    }

    /// <summary>
    /// Copies the "Input" member of the parent's state for this call into the child's state object.
    /// It returns without change if the agent document has no state item, the parent has no Input,
    /// or the child's entry is not a DynamicDataObject.
    /// </summary>
    private void SetSubSessionState(AiAgentSession session)
    {
        AiFlowItemDataAgentCall agent = (AiFlowItemDataAgentCall)Node.ItemData;
        AiFlowDocument agentDocument = (AiFlowDocument)FlowDocument.Load(agent.AgentFilePath.UncPath);

        // Checks if StateItem is not null
        AiFlowItemDataState? agentStateItem = agentDocument.StateItem;
        if (agentStateItem is null)
            return;

        // Check if state is available in Call action
        IDataObject? callActionState = session.GetState(agent.Name)?.GetReferenced("Input");
        if (callActionState is not IDataObject newState)
            return;

       // Get DynamicDataObject from DataContext
        if (_subsession.Context.State[agentStateItem.Name] is not DynamicDataObject subSessionDataContext)
            return;

        // Updates subsession DataContext State Input with callActionState
        subSessionDataContext["Input"] = newState.DeepCopy();
    }

    /// <summary>
    /// Slot 0 takes the first referenced object of the child's state record, and slot 1 takes the
    /// record under its "Output" member. These casts throw if the agent document has no state item.
    /// </summary>
    private void SessionClosed(AiAgentSession session)
    {
        AiFlowItemDataAgentCall agent = (AiFlowItemDataAgentCall)Node.ItemData;
        AiFlowDocument agentDocument = (AiFlowDocument)FlowDocument.Load(agent.AgentFilePath.UncPath);

        AiFlowItemDataState stateAction = agentDocument.StateItem;
        ReturnValue.Referenced[0] = ((DynamicDataObject)session.Context.State[stateAction.Name]).UnderlyingObject.Referenced[0];
        ReturnValue.Referenced[1] = ((DynamicDataObject)((DynamicDataObject)session.Context.State[stateAction.Name])["Output"]).UnderlyingObject;
        _parentSession?.ChildSessions.TryRemove(session.Name, out _);

        CallCompleted();

        // TrySetResult does not throw if the session closes a second time.
        _tcs.TrySetResult();
    }

    /// <summary>
    /// Loads the agent document and creates a context one level deeper. The parent session id comes
    /// from the job options, or is a new Guid when those options are absent.
    /// </summary>
    private AiAgentSession CreateSession(IServerComponentHost host)
    {
        AiFlowDocument agentDocument = (AiFlowDocument)FlowDocument.Load(_agentCall.AgentFilePath.UncPath);
        _processContext = Context.CreateNew(agentDocument);

        _processContext.DepthLevel = Context.DepthLevel + 1;

        Guid parentId = _processContext.Job.JobOptions?.AiFlowOptions?.ParentSessionId ?? Guid.NewGuid();

        var info = AiAgentSession.AddSessionInfo(host, parentId, Context.JobId, DataContracts.AiAgentType.AiAgentCall, _processContext.Job.UserInfo, _processContext.Job.ClientId);
        AiAgentSession subSession = new AiAgentSession(_processContext, host, info, parentId);

        return subSession;
    }

    protected void InitializeSession(IServerComponentHost host)
    {
        _subsession = CreateSession(host);

        _subsession.Name = Node.Name;

        // Handlers are attached to each newly created session, so its errors and closing reach
        // this processor.
        _subsession.UnhandledException += (_, args) => { RaiseUnhandledException(args); };
        _subsession.Closed += (session, _) => { SessionClosed((AiAgentSession)session); };

        _subsession.Initialize();
    }

    /// <summary>
    /// The `!` assumes a call has already created the subsession.
    /// </summary>
    public async Task AcceptUserInput(AiAgentSession session, AiAgentMessage message)
    {
        await _subsession!.ProcessMessage(message);
    }

    protected override void OnTerminate()
    {
        // The child is terminated before this processor's own termination runs.
        _subsession?.Terminate();

        base.OnTerminate();
    }

    public override void Reset()
    {
        _tcs = new();
        _pythonExecuted = false;
        base.Reset();
    }
}
