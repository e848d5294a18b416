/*
 * Lists all helper agent templates, or fetches a single template by its agent name.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public interface IProvidesHelperAgents
{
    AiTemplate[] GetHelperAgents ();
    
    AiTemplate GetHelperAgent(string agentName);
}
