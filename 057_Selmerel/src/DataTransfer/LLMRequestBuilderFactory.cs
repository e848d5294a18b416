using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Factory class for LLM Request Builders
    /// </summary>
    public static class LLMRequestBuilderFactory
    {
        /// <summary>
        /// No scheme is supported yet: every call throws.
        /// </summary>
        public static IRequestBuilder CreateRequestBuilder(ApiSecuritySchemeType schemeType)
        {
            throw new NotSupportedException($"Unsupported ApiSecuritySchemeType: {schemeType}");
        }
    }
}
