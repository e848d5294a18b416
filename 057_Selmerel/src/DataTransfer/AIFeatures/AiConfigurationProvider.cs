/*
 * Resolves an API key from the cluster's API configuration; only the "AnthropicAIServiceOptions"
 * section maps to a key, and any other section, or missing configuration, yields null.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiConfigurationProvider
{
    // For AI connector (static configurations)
    public string GetApiKey(string sectionKey)
    {
        var apiConfig = KeyVaultHelper.GetApiConfigFromCluster();

        if (apiConfig == null)
        {
            return null;
        }

        return sectionKey switch
        {
            "AnthropicAIServiceOptions" => apiConfig.AnthropicAIApiKey,
            _ => null
        };
    }
}
