using Selmerel.Core;

namespace Selmerel.VectorDb.Embedding
{
    /// <summary>
    /// Defines a contract for generating vector embeddings from text and populating vectors with the generated values.
    /// </summary>
    public interface IVectorEmbeddingProvider : IVectorEmbeddingProviderBase
    {
        /// <summary>
        /// Asynchronously fetches embeddings for a collection of vectors and assigns the generated values to each vector.
        /// </summary>
        /// <param name="vectors">
        /// A read-only list of <see cref="Vector"/> objects, where each <see cref="Vector.Content"/> is used to generate
        /// a corresponding embedding vector. The embedding values are assigned to <see cref="Vector.Values"/>.
        /// </param>
        /// <returns>A task representing the asynchronous embedding generation operation.</returns>
        Task FetchAndSetEmbeddings(IReadOnlyList<Vector> vectors);
    }
}
