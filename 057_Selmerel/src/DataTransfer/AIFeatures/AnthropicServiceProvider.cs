/*
 * Plugs the Anthropic client into the AI setup: it registers the service, sets default options and
 * resolves the SDK instance.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using Selmerel.Transfer.AIFeatures;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.DataTransfer.AIFeatures;

internal class AnthropicServiceProvider : IAiServiceProvider
{
    public IHttpClientBuilder AddService(ServiceCollection services, bool skipDefaultAuth)
    {
        return services.AddAnthropicAIService(options =>
        {
            // Sets SkipDefaultAuth directly, where the OpenAI-style providers invert the flag into
            // ValidateApiOptions.
            options.SkipDefaultAuth = skipDefaultAuth;
        });
    }

    public void ConfigureOptions(AiSdkOptions options)
    {
        options.MaxTokens = 1500;
        options.Model = "claude-sonnet-4-5-20250929";
    }

    public object ResolveSdk(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetRequiredService<IAnthropicAiService>();
    }
}
