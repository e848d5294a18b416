namespace Selmerel.Transfer
{
    /// <summary>
    /// Role a field plays in a vector database node. Only Passthrough is allowed on many fields;
    /// Embedding and ChunkText may appear at most once per node.
    /// </summary>
    public enum VectorDbFieldRole
    {
        /// <summary>
        /// Default - passes through as a regular output column
        /// </summary>
        Passthrough,

        /// <summary>
        /// This field's content is used as the source text for embedding generation.
        /// Only valid when no upstream embedding generator precedes this node.
        /// </summary>
        InputText,

        /// <summary>
        /// This field receives the embedding vector — either from an upstream
        /// EmbeddingGenerator or from the LLM endpoint.
        /// At most one field per node can carry this role.
        /// </summary>
        Embedding,

        /// <summary>
        /// This field contains the original text that produced the embedding.
        /// At most one field per node can carry this role.
        /// </summary>
        ChunkText
    }
}
