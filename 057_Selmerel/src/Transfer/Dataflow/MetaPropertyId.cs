namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Parameter labels of step properties; the member name is the label.
    /// </summary>
    public enum MetaPropertyId
    {
        VectorDB_API_Key,
        Embedding_API_Key,
        IndexName,
        VectorDB_Environment,
    }
}
