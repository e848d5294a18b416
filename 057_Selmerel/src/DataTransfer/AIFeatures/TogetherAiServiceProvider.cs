/*
 * Registers the Together AI client, sets a 1500-token default with a Llama 2 chat model, and
 * returns the registered IOpenAIService as the SDK.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class TogetherAiServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool skipDefaultAuth)
    {
        return services.AddTogetherAIService(options => options.ValidateApiOptions = !skipDefaultAuth);
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = "meta-llama/Llama-2-7b-chat-hf"; 
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        // Returns object, so the caller must cast it to the interface it expects.
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
