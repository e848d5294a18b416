using Selmerel.Core;
using System;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents an agent node processor which defines a node behavior in
/// an AI Agent flow.
/// </summary>
public interface IAiAgentNodeProcessor : IProcessor, IDisposable
{
    /// <summary>
    /// previousNode is the node that handed control to this one; additionalData is optional and
    /// defaults to null.
    /// </summary>
    Task Process(AiAgentSession context, AiAgentNode previousNode, object additionalData = null);

    /// <summary>
    /// Raised when a step finishes; handlers are awaited as tasks.
    /// </summary>
    event Func<AiAgentNode, EventArgs, Task> StepCompleted;
}
