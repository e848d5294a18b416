using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Processor for the AI agent step. Only the two-argument constructor sets Context and the step
/// data.
/// </summary>
internal class AiAgentProcessor : AsyncSetProcessorBase
{
    public AiAgentProcessor(string name) : base(name)
    {
    }

    /// <summary>
    /// Stays null when the name-only constructor is used.
    /// </summary>
    public DataflowItemDataAiAgent DataflowItemDataAiAgent { get; }

    public AiAgentProcessor(DataflowRuntimeContext context, DataflowItemDataAiAgent dataflowItemDataAiAgent)
        : base(dataflowItemDataAiAgent.Name)
    {
        Context = context;
        DataflowItemDataAiAgent = dataflowItemDataAiAgent;
    }
}
