/*
 * Agent call variant that creates its child session once, in OnInitialize, instead of on each run.
 * ProcessNode skips Reset, the node's Python and the preprocess hook, and does not write
 * ReturnValue back. Completion is signalled by raising Completed from CallCompleted.
 */
using System.Threading.Tasks;

using Selmerel.Core;

using Python.Runtime;

namespace Selmerel.Transfer.AiAgent;

internal class AiAgentCallProcessorParallel : AiAgentCallProcessor
{

    public AiAgentCallProcessorParallel(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
    }

    /// <summary>
    /// Left empty, so _tcs and _pythonExecuted keep their values and base.Reset is not called.
    /// </summary>
    public override void Reset()
    {
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // This is the same depth check ProcessNode makes, so a session is never needed when none
        // was created.
        if (Context.DepthLevel >= JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth)
            return;

        InitializeSession(Context.Job.Host);
    }

    protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object? additionalData = null)
    {

        if (Context.DepthLevel >= JaldaLinContext.PythonEnvironmentOptions.MaxAgentCallDepth)
        {
            await session.Listeners.OnAgentCallSkip(session, Node.Name);
            return;
        }

        _subsession!.AiFlowProcess = session.AiFlowProcess;

        using (Py.GIL())
        {
            _subsession.Scope = session.Scope.NewScope();
        }

        _parentSession = session;
        session.ChildSessions.TryAdd(_subsession.Name, _subsession);

        ReturnValue = new RecordObject(session.GetState(Node.Name));

        _subsession.Start();

        await _tcs.Task;
    }

    protected override void CallCompleted()
    {
        RaiseCompleted();
    }
}
