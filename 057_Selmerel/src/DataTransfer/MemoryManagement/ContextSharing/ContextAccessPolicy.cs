/*
 * Plain policy objects that give a default access level, rules per agent type and per time window,
 * and limits on creating child agents. SharedContext keeps one as AccessPolicy next to its
 * AccessPolicyJson column.
 */
namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class ContextAccessPolicy
{
    public ContextAccessLevel DefaultAccess { get; set; }
    public List<AgentTypeAccessRule> AgentTypeRules { get; set; } = new();
    public List<TimeBasedAccessRule> TimeRules { get; set; } = new();
    /// <summary>
    /// By default, child agents are allowed, up to 10.
    /// </summary>
    public bool AllowChildAgentCreation { get; set; } = true;
    public int MaxChildAgents { get; set; } = 10;
}

public class AgentTypeAccessRule
{
    public string AgentType { get; set; } = string.Empty;
    public ContextAccessLevel AccessLevel { get; set; }
}

public class TimeBasedAccessRule
{
    public DateTime? StartTime { get; set; }
    /// <summary>
    /// Both window bounds are optional.
    /// </summary>
    public DateTime? EndTime { get; set; }
    public ContextAccessLevel AccessLevel { get; set; }
}
