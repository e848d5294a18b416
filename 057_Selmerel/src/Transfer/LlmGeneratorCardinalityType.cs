namespace Selmerel.Transfer;

/// <summary>
/// Used in LLM Generator. Determines if the incoming data is iterated (1:1, 1:N) or collected
/// to be generated in one shot (N:1).
/// </summary>
public enum LlmGeneratorCardinalityType
{
    /// <summary>
    /// Each input gives one output.
    /// </summary>
    OneToOne,
    OneToMany,
    /// <summary>
    /// All input is gathered into one generation.
    /// </summary>
    ManyToOne
}
