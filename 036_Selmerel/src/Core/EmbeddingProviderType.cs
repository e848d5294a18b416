/*
 * Selects which service produces embeddings, or None for no provider.
 */
namespace Selmerel.Core;

public enum EmbeddingProviderType
{
    None,
    OpenAI,
    AzureOpenAI
}
