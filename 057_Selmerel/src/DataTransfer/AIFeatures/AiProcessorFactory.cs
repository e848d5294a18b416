using OpenAI.GPT3;
using Selmerel.Transfer;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.AIFeatures
{
    /// <summary>
    /// Builds the processor for a provider; OpenAI, DeepSeek and Gemini share the OpenAI-compatible
    /// processor under different provider names.
    /// </summary>
    public class AiProcessorFactory : IAiProcessorFactory
    {
        public IAiProcessor CreateAiProcessor(DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context)
        {
            return DefaultProcessorFactory.Create(itemData.SharedConnectionName, itemData, context);
        }
        
        public static IAiProcessor Create(ProviderType providerType, AiSdkOptions aiSdkOptions)
        {
            return providerType switch
            {
                ProviderType.OpenAI => new OpenAiProcessor(providerName: "OpenAi", aiSdkOptions: aiSdkOptions),
                ProviderType.DeepSeek => new OpenAiProcessor(providerName: "DeepSeek", aiSdkOptions: aiSdkOptions),
                ProviderType.Gemini => new OpenAiProcessor(providerName: "Gemini", aiSdkOptions: aiSdkOptions),
                ProviderType.Anthropic => new AnthropicProcessor(aiSdkOptions),
                _ => throw new System.ArgumentException("Invalid provider type", nameof(providerType)) //should not come here
            };
        }
    }
}
