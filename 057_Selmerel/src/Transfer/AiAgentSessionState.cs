using Selmerel.Core;
using ModelContextProtocol.Protocol;

namespace Selmerel.Transfer;

/// <summary>
/// Container for complete session state capture and restoration
/// Supports hierarchical state management where parent sessions contain child session states
/// to enable proper serialization and recovery of multi-agent conversations
/// </summary>
[Serializable]
public class AiAgentSessionState
{
    /// <summary>
    /// Session state tree: a parent session holds its children's states so a multi-agent
    /// conversation can be saved and restored as one.
    /// </summary>
    public string SessionName { get; set; }

    public AgentStateData? SessionState { get; set; }

    public List<AgentNodeState> RunningNodes { get; set; } = [];

    public List<AiAgentSessionState> CurrentChildSessions { get; set; } = [];
}

/// <summary>
/// Stores state information for individual agent nodes in a conversation flow
/// Tracks node execution progress to enable accurate session restoration
/// and conversation continuity across hibernation/activation cycles
/// </summary>
[Serializable]
public class AgentNodeState
{
    /// <summary>
    /// The node that led to this one, kept so the flow position can be restored.
    /// </summary>
    public string PreviousNodeName { get; set; }

    public string Name { get; set; }
}
