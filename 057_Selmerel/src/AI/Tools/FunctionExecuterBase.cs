/*
 * Base for tool-call executers: each keeps its agent session, reaches the server host through the
 * session's job, and leaves the answer in ToolCallResult once Execute finishes.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools;

public abstract class FunctionExecuterBase
{
    protected readonly AiAgentSession Session;

    protected IServerComponentHost Host => Session.Context.Job.Host;

    public abstract Task Execute(FunctionDefinition function);
    /// <summary>
    /// Stays null until a subclass's Execute sets it.
    /// </summary>
    public string? ToolCallResult { get; protected set; }

    protected FunctionExecuterBase(AiAgentSession session)
    {
        Session = session;
    }
    
}
