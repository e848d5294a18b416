/*
 * Describes one AI flow condition as a Python method returning a boolean, with agent and data
 * context arguments. The list type for these conditions has a verification step that does nothing.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;

public class AiConditionExpression() : NamedBase, IHasPythonCode
{
    public AiConditionExpression(string conditionMethodName) : this()
    {
        Name = conditionMethodName;
        // The display name and the method name both start from the same argument.
        CondtionMethodName = conditionMethodName;
    }

    public string? Expression { get; set; }
    public bool IsElse { get; set; }
    public string? PythonCode { get; set; }
    public string CondtionMethodName { get; set; }
    public DataType PythonCodeReturnType => DataType.Boolean;

    /// <summary>
    /// Spaces become underscores, so "is ready" gives "is_ready".
    /// </summary>
    public string PythonMethodName => CondtionMethodName.Replace(' ', '_');

    public string PythonMethodSignature => new PythonMethodSignature(this).GetSignature();

    public string ReturnVariable
    {
        // This is always empty, and assignments are ignored.
        get => string.Empty;
        set { }
    }

    public string[] Arguments =>
    [
        "agent_context : AiAgentContext",
        "data_context : AiDataContext"
    ];
}

public class AiConditionExpressionList : NamedObjectList<AiConditionExpression>, IVerifiable
{
    public void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {
    }
}
