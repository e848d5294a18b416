using Selmerel.DataContracts;
namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Interface defining core AI provider configuration and initialization capabilities
/// </summary>
public interface IAiProviderService
{
    /// <summary>
    /// Gets the unified AI service instance that combines all AI capabilities
    /// </summary>
    IUnifiedAiService UnifiedService { get; }

    /// <summary>
    /// Gets the current AI provider type
    /// </summary>
    AiProviderType ProviderType { get; }

    /// <summary>
    /// Initializes the AI provider with the specified configuration options
    /// </summary>
    /// <param name="providerType">Type of AI provider to initialize</param>
    /// <param name="options">Configuration options for the AI provider</param>
    void InitializeProvider(string providerType, AiSdkOptions options, bool skipDefaultAuth = false);
}
