using System.Text.Json.Serialization;

namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents the result of a single LLM test execution.
/// </summary>
public record TestResult
{
    /// <summary>
    /// Gives Response and Metrics non-null defaults so callers can read them without null checks;
    /// Id and CreatedAt are left at Guid.Empty and DateTime.MinValue unless set in an initializer.
    /// </summary>
    public TestResult()
    {
        // An empty string here means no response text was recorded, not that the model returned
        // nothing meaningful.
        Response = string.Empty;
        // Values are typed as object, so after a System.Text.Json round trip they come back as
        // JsonElement, not the original numeric types.
        Metrics = [];
    }

    /// <summary>
    /// Gets the unique identifier for this test execution.
    /// </summary>
    public Guid Id { get; init; }

    /// <summary>
    /// Gets the identifier of the LLM model configuration used for this test.
    /// </summary>
    public Guid LlmModelId { get; init; }

    /// <summary>
    /// Gets the actual response received from the LLM.
    /// </summary>
    public string Response { get; init; }

    /// <summary>
    /// Gets the time taken to execute the test.
    /// </summary>
    public TimeSpan ElapsedTime { get; init; }

    /// <summary>
    /// Gets token usage and execution metadata from the test.
    /// </summary>
    public Dictionary<string, object> Metrics { get; init; }

    /// <summary>
    /// Gets the quality metrics from LLM evaluation (if evaluation was performed).
    /// Contains relevancy, groundedness, accuracy scores and reasoning.
    /// </summary>
    public EvaluationResult? Evaluation { get; init; }

    /// <summary>
    /// Gets the timestamp when this test was executed.
    /// </summary>
    public DateTime CreatedAt { get; init; }

    /// <summary>
    /// Gets a value indicating whether this result includes evaluation metrics.
    /// </summary>
    [JsonIgnore]
    public bool HasEvaluation => Evaluation != null;
}

/// <summary>
/// Represents a group of related test results executed together.
/// </summary>
public record TestResultGroup
{
    /// <summary>
    /// Unlike LlmModel, no Id is generated here, so a group created without an initializer keeps
    /// Guid.Empty as its Id.
    /// </summary>
    public TestResultGroup()
    {
        // Starts empty so results can be appended directly; the list is mutable even though the
        // property is init-only.
        Results = [];
    }

    /// <summary>
    /// Gets the unique identifier for this test result group.
    /// </summary>
    public Guid Id { get; init; }

    /// <summary>
    /// Gets the identifier of the template being tested.
    /// </summary>
    public Guid TemplateId { get; init; }

    /// <summary>
    /// Gets the identifier of the template version being tested.
    /// </summary>
    public Guid VersionId { get; init; }

    /// <summary>
    /// Gets the identifier of the test message used.
    /// </summary>
    public Guid? TestMessageId { get; init; }

    /// <summary>
    /// Gets the list of individual test results.
    /// </summary>
    public List<TestResult> Results { get; init; }

    /// <summary>
    /// Gets the timestamp when these tests were executed.
    /// </summary>
    public DateTime CreatedAt { get; init; }
}
