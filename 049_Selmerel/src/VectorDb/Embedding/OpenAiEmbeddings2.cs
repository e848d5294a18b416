using System.Net.Http;
using System.Net.Http.Headers;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.VectorDb.Embedding;

/// <summary>
/// Embeddings processor whose endpoint and authentication depend on whether API proxying is
/// enabled.
/// </summary>
internal class OpenAiEmbeddings2 : AiEmbeddingsProcessor
{
    /// <summary>
    /// Gets the URL for the OpenAI Embeddings API.
    /// When proxying is enabled, routes through the AI proxy.
    /// </summary>
    protected override string EmbeddingsUrl
    {
        get
        {
            // Direct mode resolves the base URL and appends the embeddings path.
            if (!JaldaLinContext.UseProxyForApis)
            {
                return ResolveBaseUrl("https://api.openai.com/v1/") + "/embeddings";
            }

            // Proxy mode ignores the connection's base URL and always targets the proxy's
            // embeddings route.
            return $"{ServerConstants.AiProxyServiceUri}/{"api/v2/aiproxy"}/{"openai"}/v1/embeddings";
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenAiEmbeddings2"/> class with the default connection info.
    /// </summary>
    public OpenAiEmbeddings2(VectorEmbeddingOptions options)
        : this(null, options)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpenAiEmbeddings2"/> class.
    /// </summary>
    public OpenAiEmbeddings2(RestApiConnectInfo connectInfo, VectorEmbeddingOptions options)
        : base(options, connectInfo ?? BuildDefaultWebInfo())
    {
    }

    /// <inheritdoc />
    protected override void AddProviderSpecificAuthentication(HttpRequestMessage request)
    {
        // The bearer header is set from a key fetched per request; the class name is passed to
        // GetApiKeyForDirectRequest.
        string apiKey = GetApiKeyForDirectRequest(nameof(OpenAiEmbeddings2));

        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
    }

    private static RestApiConnectInfo BuildDefaultWebInfo()
    {
        return new RestApiConnectInfo
        {
            BaseUrl = "https://api.openai.com/v1",
            AuthenticationInfo = new Core.RestApi.OAuthTokenParam
            {
                ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2,
                ApiKeyValue = new EncryptedString { Value = AzureVaultContext.OpenAiKey },
            }
        };
    }
}
