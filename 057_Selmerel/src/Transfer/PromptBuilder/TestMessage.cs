using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents a test message.
/// </summary>
public record TestMessage : IHasPythonCode, INamed
{
    /// <summary>
    /// Gets the ID of the test message.
    /// </summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the name of the test message.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the date and time that this test message was created.
    /// </summary>
    public DateTime CreatedAt { get; init; } = DateTime.Now;

    /// <summary>
    /// Gets or sets the Python code for the test message.
    /// </summary>
    public string? PythonCode { get; set; }

    /// <summary>
    /// Gets or sets the expected response for the test message.
    /// </summary>
    public string? ExpectedResponse { get; set; }

    /// <summary>
    /// Gets the list of additional test messages.
    /// </summary>
    public List<AiFlowTestMessage> AdditionalMessages { get; } = [];

    /// <inheritdoc />
    public DataType PythonCodeReturnType => DataType.Prompt;

    /// <inheritdoc />
    public string PythonMethodName => "build_prompt";

    /// <inheritdoc />
    public string PythonMethodSignature => new PythonMethodSignature(this).GetSignature();

    /// <inheritdoc />
    public string? ReturnVariable { get; set; }

    /// <inheritdoc />
    public virtual string[] Arguments => new[] { "agent_context : AiAgentContext", "data_context : AiDataContext" };
}
