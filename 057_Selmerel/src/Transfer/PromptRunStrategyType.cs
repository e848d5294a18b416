namespace Selmerel.Transfer;

/// <summary>
/// Defines the types of prompt run strategies.
/// </summary>
public enum PromptRunStrategyType
{
    /// <summary>
    /// The prompt is run only once and the result is re-used 
    /// for all subsequent calls.
    /// </summary>
    Once,
    
    /// <summary>
    /// The prompt is run for the entire set of tuples (inputs) 
    /// and will produce results for all of them in one go.
    /// </summary>
    OncePerItem,
    
    /// <summary>
    /// The LLM will receieve a chunk of inputs, each of which 
    /// form a part of the context window. The LLM is expected
    /// to produce one output per tuple or only produce relevant output
    /// based on the prompt.
    /// </summary>
    Chain,
    None
}
