/*
 * Sets up one AI provider per call by building a fresh dependency-injection container, letting a
 * factory-made provider register its services there, then resolving that provider's SDK and
 * wrapping it in a unified service. InitializeProvider drives the flow: it builds configuration,
 * fills the service collection, then ConfigureProvider resolves the SDK and sets ProviderType.
 * UnifiedService, ProviderType and the SDK fields are null or default until InitializeProvider
 * finishes without an exception, and each later call replaces them.
 */
using System;
using Selmerel.DataContracts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI.Interfaces;


namespace Selmerel.DataTransfer.AIFeatures;

public class AiProviderService : IAiProviderService
{
    private readonly AiConfigurationProvider _configProvider = new AiConfigurationProvider();
    private IOpenAIService _openAiSdk;
    private IAnthropicAiService _anthropicSdk;

    public IUnifiedAiService UnifiedService { get; private set; }
    public AiProviderType ProviderType { get; private set; }

    public void InitializeProvider(string providerType, AiSdkOptions options, bool skipDefaultAuth = false)
    {
        var configBuilder = BuildConfiguration();

        var configuration = configBuilder.Build();
        var serviceCollection = new ServiceCollection();
        // The factory runs for each scope that resolves IConfiguration, so every scope gets its
        // own Build() of the same builder rather than the instance built above.
        serviceCollection.AddScoped<IConfiguration>((_) => configBuilder.Build());

        AddHttpClientListener(serviceCollection);

        ConfigureProvider(providerType, serviceCollection, skipDefaultAuth, options);
    }

    private void SetProviderSdk(IAiServiceProvider provider, ServiceProvider serviceProvider)
    {
        var sdk = provider.ResolveSdk(serviceProvider);

        if (sdk is IOpenAIService openAiService)
        {
            _openAiSdk = openAiService;
            // OpenAI options are passed only if the container registered them; otherwise the
            // null-conditional yields null.
            UnifiedService = new UnifiedAiService(openAiService, serviceProvider.GetService<Microsoft.Extensions.Options.IOptions<Betalgo.Ranul.OpenAI.OpenAIOptions>>()?.Value);
        }
        else if (sdk is IAnthropicAiService anthropicAiService)
        {
            _anthropicSdk = anthropicAiService;
            UnifiedService = new UnifiedAiService(anthropicAiService);
        }
        else
        {
            // Any other SDK type stops initialization here, so UnifiedService keeps whatever value
            // it had before.
            throw new InvalidOperationException("Unsupported SDK type resolved.");
        }
    }

    private IConfigurationBuilder BuildConfiguration()
    {
        var configBuilder = new ConfigurationBuilder();

        return configBuilder;
    }

    private void AddHttpClientListener(ServiceCollection serviceCollection)
    {

    }

    private void ConfigureProvider(string providerType, ServiceCollection serviceCollection, bool skipDefaultAuth, AiSdkOptions options)
    {
        var provider = global::AIServiceProviderFactory.Create(providerType);

        provider.ConfigureOptions(options);
        provider.AddService(serviceCollection, skipDefaultAuth);
        // The container is built only after AddService, so the provider's registrations are
        // included.
        var serviceProvider = serviceCollection.BuildServiceProvider();
        
        SetProviderSdk(provider, serviceProvider);

        // The match is exact and case-sensitive, so any other string, for example "anthropic" or
        // "Gemini", gives OpenAi. ProviderType is set only after SetProviderSdk returns without
        // throwing.
        ProviderType = providerType switch
        {
            "OpenAi" => AiProviderType.OpenAi,
            "Anthropic" => AiProviderType.Anthropic,
            "LlamaAi" => AiProviderType.LlamaAi,
            "TogetherAi" => AiProviderType.TogetherAi,
            _ => AiProviderType.OpenAi
        };
    }
}
