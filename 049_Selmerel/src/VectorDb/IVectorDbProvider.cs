using Selmerel.Core;

namespace Selmerel.VectorDb;

/// <summary>
/// Operations a vector database provider must support, from connection checks through index
/// management to vector reads and writes.
/// </summary>
public interface IVectorDbProvider : IProcessor
{
    // Test the connection to the vector database with the given connection info
    bool TestConnection();

    // This function gets the list of all the indexes/collections present in the vector database
    IEnumerable<string> GetIndexes();

    // This function describes an index/collection in the vector database
    VectorDbIndex DescribeIndex();

    // Sets the properties of the index/collection that is to be created in the vector database
    void SetIndexProperties();

    // Creates an index/collection in the vector database
    void CreateIndex(VectorDbIndex vectorDbIndex);

    // Deletes an index in the database
    void DeleteIndex();

    // Inserts/upserts a vector in the index
    void Write(string jsonData);

    // Deletes a vector from the index
    void DeleteVector(string Ids);

    // Updates a vector in the index
    void UpdateVector(string jsonData);

    // Returns the vectors with most similar embeddings to the given query from the vector index/collection
    string Read(string query);
}
