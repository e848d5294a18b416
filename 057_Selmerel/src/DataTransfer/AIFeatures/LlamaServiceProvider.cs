/*
 * Registers the Llama client with option validation controlled by skipDefaultAuth, overwrites the
 * model and token limit in the shared options, and resolves the SDK as IOpenAIService.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using Selmerel.Transfer.AIFeatures;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class LlamaServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool skipDefaultAuth)
    {
        return services.AddLlamaAIService(options => options.ValidateApiOptions = !skipDefaultAuth);
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        // Overwrites whatever MaxTokens the options already held.
        options.MaxTokens = 1500;
        options.Model = "llama3.1-70b"; // Default Llama model
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
