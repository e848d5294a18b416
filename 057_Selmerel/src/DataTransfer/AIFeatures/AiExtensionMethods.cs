using System;

namespace Selmerel.DataTransfer.AIFeatures
{
    /// <summary>
    /// URL checks used to pick a provider; each tests the base URL, ignoring case.
    /// </summary>
    public static class AiExtensionMethods
    {
        public static bool IsOpenAiUrl(this string baseUrl)
        {
            return baseUrl.Contains("openai.com", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsSageMakerUrl(this string baseUrl)
        {
            return baseUrl.Contains("runtime.sagemaker", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check whether the given URL is a custom llm host
        /// </summary>
        /// <param name="baseUrl">Url</param>
        /// <returns></returns>
        public static bool IsCustomLlmUrl(this string baseUrl)
        {
            bool validFormat = Uri.TryCreate(baseUrl, UriKind.Absolute, out var urlOut);
            return validFormat && urlOut.HostNameType == UriHostNameType.IPv4;
        }

        public static bool IsAnthropicUrl(this string baseUrl)
        {
            return baseUrl.Contains("anthropic.com", StringComparison.OrdinalIgnoreCase);
        }
    }
}
