/*
 * Carries settable vector embedding info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasVectorEmbeddingInfo
    {
        VectorEmbeddingInfo VectorEmbeddingInfo { get; set; }
    }
}
