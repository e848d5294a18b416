namespace Selmerel.Core;

/// <summary>
/// The batch job type
/// </summary>
public enum BatchJobType
{
    /// <summary>
    /// All is zero and is therefore the default when no job type is given.
    /// </summary>
    All = 0,

    Dataflows = 1,

    Workflows = 2,

    [EnumDescription("Dataprep Scripts")]
    Dataprep = 3,

    /// <summary>
    /// Represents AI workflows that process using Large Language Models (LLMs).
    /// </summary>
    AiFlows = 4,
}
