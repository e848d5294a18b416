using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Any object which defines the next node to be executed in a flow.
/// </summary>
public interface IProvidesSuccessors : IHasParallelFlag
{
    /// <summary>
    /// Gets the next node(s) to be executed in the flow.
    /// </summary>
    /// <param name="context">
    /// The agent context
    /// </param>
    /// <returns>
    /// The list of next node(s) to be executed in the flow.
    /// </returns>
    IEnumerable<string> GetSuccessors(AiAgentContext context);
}
