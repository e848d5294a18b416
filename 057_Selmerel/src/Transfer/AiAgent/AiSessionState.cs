/*
 * Serializable snapshot of one AI agent session: its ids, owning client, last activity time, the
 * linked server job and its status, agent state and flow document.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;


[Serializable]
public class AiSessionState
{

    public long AiAgentJobId { get; set; }

    public Guid SessionId { get; set; }

    public Guid ClientId { get; set; }

    public DateTime LastActivityTime { get; set; }

    public long JobId { get; set; } // Server Job

    public JobStatus Status { get; set; }

    public AiAgentSessionState AgentSessionState { get; set; }

    public AiFlowDocument FlowDocument { get; set; }

}
