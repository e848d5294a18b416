/*
 * Contract for listing embedding models, fetching an embedding for text, and testing connectivity.
 */
namespace Selmerel.VectorDb.Embedding
{
    public interface IVectorEmbedding
    {
        IEnumerable<string> GetEmbeddingModels();

        string GetEmbeddingsFromApi(string textData);

        bool TestConnection();
    }
}
