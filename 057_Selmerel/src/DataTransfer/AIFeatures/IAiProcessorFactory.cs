using System.Net.Http;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Factory interface for creating AI processor instances based on configured data
/// </summary>
public interface IAiProcessorFactory
{
    /// <summary>
    /// Creates an AI processor instance configured for the specified item data and runtime context
    /// </summary>
    /// <param name="itemData">Configuration data for the AI processor</param>
    /// <param name="context">The current FlowRuntimeContext</param>
    /// <returns>Configured IAiProcessor instance</returns>
    IAiProcessor CreateAiProcessor(DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context);
}
