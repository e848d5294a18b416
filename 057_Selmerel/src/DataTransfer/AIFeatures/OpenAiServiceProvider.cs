/*
 * Registers the OpenAI client, defaults the options to the Gpt_4o_mini model constant with 1500
 * tokens, and resolves IOpenAIService as the SDK object.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.GPT3.Extensions;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;
using static Betalgo.Ranul.OpenAI.ObjectModels.Models;

namespace Selmerel.DataTransfer.AIFeatures;

internal class OpenAiServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool skipDefaultAuth)
    {
        return services.AddOpenAIService(options =>
        {
            // Skipping default auth disables validation of the API options at registration.
            options.ValidateApiOptions = !skipDefaultAuth;
        });
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = Gpt_4o_mini; // Default model
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IOpenAIService>();
    }
}
