namespace Selmerel.Transfer;

/// <summary>
/// Specifies the cardinality of a prompt.
/// </summary>
public enum PromptCardinality
{
    /// <summary>
    /// Each input will have a correspondig output.
    /// </summary>
    RunOnEveryInput,

    /// <summary>
    /// Group the inputs into sets of N items
    /// to satify the context limits of the LLM.
    /// </summary>
    RunOnGroupsOfInputs,

    /// <summary>
    /// All inputs are fed to the LLM to produce
    /// a single batch output.
    /// </summary>
    RunOnBatchOfInputs,

    /// <summary>
    /// The prompt is run once and the result is emitted once.
    /// It does not accept any inputs.
    /// </summary>
    RunOnce,

    /// <summary>
    /// The results from the upstream prompt are fed to the LLM at once.
    /// </summary>
    RunOnBatchOfResults
}
