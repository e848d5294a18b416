/*
 * Picks the provider from EmbeddingProviderType: OpenAI gives OpenAiEmbeddings2, AzureOpenAI gives
 * AzureOpenAiEmbeddings, and any other value throws NotImplementedException. The one-argument
 * overload passes null connection info, so AzureOpenAiEmbeddings uses its built-in defaults.
 */
using Selmerel.Core;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.VectorDb.Embedding
{
	public static class IVectorEmbeddingProviderFactory
	{
		public static IVectorEmbeddingProvider Create(VectorEmbeddingOptions options)
		{
			return Create(null, options);
		}

		public static IVectorEmbeddingProvider Create(RestApiConnectInfo webInfo, VectorEmbeddingOptions options)
		{
			return options.EmbeddingProviderType switch
			{
				EmbeddingProviderType.OpenAI => new OpenAiEmbeddings2(webInfo, options),
				EmbeddingProviderType.AzureOpenAI => new AzureOpenAiEmbeddings(webInfo, options),
				_ => throw new NotImplementedException()
			};
		}
	}
}
