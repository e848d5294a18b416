/*
 * Azure OpenAI embedding provider. It builds a deployment-style embeddings URL, through the AI
 * proxy in proxy mode or from the resolved base URL otherwise. For direct calls it sends the key
 * in an "api-key" header. When no connection info is passed, a default with an API key from
 * AzureVaultContext is used.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.DataContracts.ServerConstants;

namespace Selmerel.VectorDb.Embedding
{
	internal class AzureOpenAiEmbeddings(RestApiConnectInfo connectInfo, VectorEmbeddingOptions options) : AiEmbeddingsProcessor(options, connectInfo ?? BuildDefaultWebInfo())
	{
		public AzureOpenAiEmbeddings(VectorEmbeddingOptions options) : this(null, options)
		{
		}

		protected override string EmbeddingsUrl
		{
			get
			{
				if (JaldaLinContext.UseProxyForApis)
				{
					return $"{AiProxyServiceUri}/api/v2/aiproxy/openai/openai/deployments/{_options.EmbeddingModelName}/Embeddings";
				}

				var baseUrl = ResolveBaseUrl(string.Empty);
				// The model name fills the deployment segment. With no base URL and an empty
				// fallback, the result is relative, beginning "/openai/deployments/".
				return $"{baseUrl}/openai/deployments/{_options.EmbeddingModelName}/Embeddings";
			}
		}

		protected override void AddProviderSpecificAuthentication(HttpRequestMessage request)
		{
			var apiKey = GetApiKeyForDirectRequest(nameof(AzureOpenAiEmbeddings));

			// Runs only when proxy mode is off, since ApplyAuthentication returns early otherwise.
			request.Headers.Add("api-key", apiKey);
		}

		private static RestApiConnectInfo BuildDefaultWebInfo()
		{
			return new RestApiConnectInfo
			{
				BaseUrl = "https://api.openai.com/v1",
				AuthenticationInfo = new Core.RestApi.OAuthTokenParam
				{
					ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey,
					ApiKeyValue = new EncryptedString { Value = AzureVaultContext.OpenAiKey }
				}
			};
		}
	}
}
