using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;

namespace Selmerel.Core.AI.Tools
{
    /// <summary>
    /// Turns a tool call the model returned into the FunctionDefinition the tool executers run.
    /// </summary>
    public static class ToolCallExtensions
    {
        /// <summary>
        /// The name and the raw JSON arguments come from the call's function; the parameter list
        /// stays empty, callers read the values from ParameterValuesRaw.
        /// </summary>
        public static FunctionDefinition ToFunctionDefinition(this ToolCall toolCall)
        {
            return new FunctionDefinition
            {
                Name = toolCall.FunctionCall?.Name ?? string.Empty,
                ParameterValuesRaw = toolCall.FunctionCall?.Arguments ?? string.Empty
            };
        }
    }
}
