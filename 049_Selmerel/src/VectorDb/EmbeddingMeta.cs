/*
 * Builds named MetaObject schemas for vector data, one describing stored embeddings and one
 * describing query matches.
 */
using Selmerel.Core;

namespace Selmerel.VectorDb;

public class EmbeddingMeta
{
    public static MetaObject GetEmbeddingMetaObject(string name)
    {
        var embeddingMeta = new MetaObject { Name = name };
        // Every element, the embedding itself included, is typed as String, so vectors and their
        // metadata travel as text.
        embeddingMeta.Elements.Add(new MetaElement { Name = "vectorEmbedding", DataType = DataType.String });
        embeddingMeta.Elements.Add(new MetaElement { Name = "Id", DataType = DataType.String });
        embeddingMeta.Elements.Add(new MetaElement { Name = "vectorInputMeta", DataType = DataType.String });

        return embeddingMeta;
    }

    public static MetaObject GetMatchResultMetaObject(string name)
    {
        var embeddingMeta = new MetaObject { Name = name };
        embeddingMeta.Elements.Add(new MetaElement { Name = "Id", DataType = DataType.String });
        // Score is typed as String as well, so comparing matches numerically needs a parse first.
        embeddingMeta.Elements.Add(new MetaElement { Name = "Score", DataType = DataType.String });
        embeddingMeta.Elements.Add(new MetaElement { Name = "Metadata", DataType = DataType.String });
        return embeddingMeta;
    }
}
