/*
 * Abstract base for flow test validators. Subclasses supply the validation type and a protected
 * Validate over an AiAgentContext and user input, and share matching text and a minimum/maximum
 * threshold pair.
 */
namespace Selmerel.Transfer.AiAgent;

public abstract class AiFlowTestValidator
{
    public abstract AiFlowTestValidationType ValidationType { get; set; }

    protected abstract string Validate(AiAgentContext context, string userInput);

    public string MatchingText { get; set; }

    public long ThresholdMinimum { get; set; }
    public long ThresholdMaximum { get; set; }

    public string GetValidationErrorMessage(AiAgentContext context,
        string userInput)
    {
        return null;
    }
}
