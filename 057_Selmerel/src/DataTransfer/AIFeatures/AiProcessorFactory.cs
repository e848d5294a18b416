/*
 * Creates IAiProcessor instances, either through the default factory for a dataflow item or
 * directly from a provider type and SDK options.
 */
using Selmerel.Transfer;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiProcessorFactory : IAiProcessorFactory
    {
        /// <summary>
        /// Delegates to DefaultProcessorFactory, keyed by the item's shared connection name.
        /// </summary>
        public IAiProcessor CreateAiProcessor(DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context)
        {
            return DefaultProcessorFactory.Create(itemData.SharedConnectionName, itemData, context);
        }
        
        /// <summary>
        /// OpenAi, DeepSeek and Gemini share OpenAiProcessor and differ only by the provider name
        /// string passed in. Anthropic gets its own processor, and any other value throws
        /// ArgumentException.
        /// </summary>
        public static IAiProcessor Create(AiProviderType providerType, AiSdkOptions aiSdkOptions)
        {
            return providerType switch
            {
                AiProviderType.OpenAi => new OpenAiProcessor(providerType: "OpenAi", options: aiSdkOptions),
                AiProviderType.DeepSeek => new OpenAiProcessor(providerType: "DeepSeek", options: aiSdkOptions),
                AiProviderType.Gemini => new OpenAiProcessor(providerType: "Gemini", options: aiSdkOptions),
                AiProviderType.Anthropic => new AnthropicProcessor(aiSdkOptions),
                _ => throw new System.ArgumentException("Invalid provider type", nameof(providerType)) //should not come here
            };
        }
    }
}
