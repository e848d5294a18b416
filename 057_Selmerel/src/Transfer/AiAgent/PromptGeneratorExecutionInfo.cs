/*
 * Named record of a generator run, holding one entry per executing model.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class PromptGeneratorExecutionInfo : NamedBase
{
    public List<LlmInfo> ExecutionLlms { get; set; } = new List<LlmInfo>();
}
