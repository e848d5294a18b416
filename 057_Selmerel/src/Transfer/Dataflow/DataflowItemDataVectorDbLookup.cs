/*
 * Configures a dataflow lookup against a vector database, choosing reader and embedding providers
 * from ReaderOptions. CreateLayout discovers field names by embedding a fixed probe text, reading
 * up to 1000 matches and turning the distinct metadata keys into a string RecordLayout. The
 * inbound, outbound and display metas each list Query, read-only Id and Score, optional Metadata,
 * then the layout fields. They are built lazily and cached, so CreateLayout and renaming clear the
 * caches to force a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("VectorDBLookup")]
public class DataflowItemDataVectorDbLookup : DataflowItemDataLookupMapBase, IHasVectorDbInfo, IHasVectorEmbeddingInfo,IDeterminesProcessorType
{
    private BaseLayout _Layout;
    private MetaObject _DisplayMeta;
    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    public VectorDatabaseInfo VectorDatabaseInfo { get; set; }

    public VectorEmbeddingInfo VectorEmbeddingInfo { get; set; }
    public VectorDbReaderOptions ReaderOptions { get; set; }

    /// <summary>
    /// The `new` modifier hides the base Layout, so code that reaches this object through the base
    /// type reads the base property, not this field.
    /// </summary>
    public new BaseLayout Layout
    {
        get => _Layout;
        set => _Layout = value;
    }


    public DataflowItemDataVectorDbLookup()
    {
        // The default VectorDbLayout stays until CreateLayout replaces it with a RecordLayout.
        Layout   =  new VectorDbLayout ();
        ReaderOptions = new VectorDbReaderOptions();
        VectorDatabaseInfo = new VectorDatabaseInfo();
        VectorEmbeddingInfo = new VectorEmbeddingInfo();
    }

    public void CreateLayout()
    {

        Layout = new RecordLayout(); 
        var fields = GetMetaFieldSchema();
        foreach (var field in fields)
        {
            Layout.AddField(field, DataType.String);
        }

        // Clearing the caches makes the next meta read rebuild with the newly discovered fields.
        ResetMetas();
    }

    private List<string> GetMetaFieldSchema()
    {
        var previousTopK     = ReaderOptions.TopKDocuments;  
        // TopK is raised to 1000 only for this sampling read, and the finally block restores it
        // even if the embedding or read call throws.
        ReaderOptions.TopKDocuments = 1000;

        IEnumerator<MatchedItem> chunks;
        try
        {
            var embedding = GetEmbeddingProvider().GetEmbeddingsFromApi("Hello World");
            // With no matching database provider, chunks is null and the field list comes back
            // empty.
            chunks    = GetDbProvider()?.Read(embedding, new Dictionary<string, string>());
        }
        finally
        {
            ReaderOptions.TopKDocuments = previousTopK;
        }

        var fields    = GetFieldsFromChunks(chunks);

        return fields;
    }

    public VectorDbReaderBase GetDbProvider()
    {
        // Only Pinecone maps to a reader; any other type, or a null VectorDbInfo, yields null.
        return ReaderOptions.VectorDbInfo?.ProviderType switch
        {
            VectorDbProviderType.Pinecone => new PineconeReader(ReaderOptions),
            _ => null
        };
    }

    public IVectorEmbedding GetEmbeddingProvider()
    {
        // Only OpenAI maps to an embedding provider; any other type yields null.
        return ReaderOptions.VectorEmbdInfo.EmbeddingProviderType switch
        {
            EmbeddingProviderType.OpenAI => new OpenAiEmbedding(ReaderOptions.VectorEmbdInfo),
            _ => null
        };
    }

    private List<string> GetFieldsFromChunks(IEnumerator<MatchedItem> chunks) 
    {
        var fields = new List<string>();
        
        if (chunks == null)
        {
            return fields;
        }

        while (chunks.MoveNext())
        {
            var currentFields = chunks.Current?.Metadata;
            if (currentFields != null)
            {
                fields.AddRange(currentFields.Keys.ToList());
            }
        }

        // Distinct keeps first-seen order: chunks with keys {title, url} and {url, author} give
        // title, url, author.
        fields = fields.Distinct().ToList();

        return fields;
    }


    private void ResetMetas()
    {
        _InboundMeta = _DisplayMeta = _OutboundMeta = null;
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        ResetMetas();
    }

    public override MetaUsage GetPathUsage(ObjectPath path)
    {
        return MetaUsage.Both;
    }

    protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new VectorDbReaderProcessor(context, this);
    }

  

    [XmlIgnore]
    public override IMetaElement[] DetachedParameters => Array.Empty<IMetaElement>();

    public override DataType DetachedReturnDataType => DataType.String;

    public bool IsSingleProcessor => false;

    /// <summary>
    /// Each of the three properties builds and caches its own MetaObject on first read.
    /// </summary>
    public override IMetaObject OutboundMeta => _OutboundMeta ?? (_OutboundMeta = BuildMeta());

    public override IMetaObject InboundMeta => _InboundMeta ?? (_InboundMeta = BuildMeta());

    public override IMetaObject DisplayMeta => _DisplayMeta ?? (_DisplayMeta = BuildMeta());

    private MetaObject BuildMeta()
    {
        var meta = new MetaObject
        {
            Name = Name,
            Elements =
            {
                new MetaElement("Query", DataType.String),
                new MetaElement("Id", DataType.String) { CanWrite = false },
                new MetaElement("Score", DataType.String) { CanWrite = false }
            }
        };

        // The Metadata element depends on this option at build time; changing it later does not
        // alter metas already cached until they are reset.
        if (ReaderOptions.IncludeMetadataInResponse)
        {
            meta.Elements.Add(new MetaElement("Metadata", DataType.String) { CanWrite = false });
        }

        var structure = Layout.CreateMetaObject();

        // Layout elements follow the fixed elements, in layout order, each added through
        // CloneObject.
        foreach (var element in structure.Elements.Cast<MetaElement>())
        {
            meta.AddElement(element.CloneObject());
        }

        return meta;
    }

    [Parameterize(MetaPropertyId.VectorDB_API_Key)]
    public string VectorDB_API_Key
    {
        // The getter tolerates nulls along the chain and returns null, but the setter needs
        // VectorDbInfo and its authentication object to exist.
        get => ReaderOptions?.VectorDbInfo?.VectorDbAuthentication?.AccessToken;
        set => ReaderOptions.VectorDbInfo.VectorDbAuthentication.AccessToken = value;
    }

    [Parameterize(MetaPropertyId.Embedding_API_Key)]
    public string Embedding_API_Key
    {
        get => ReaderOptions.VectorEmbdInfo?.EmbeddingAuthentication?.AccessToken;
        // The setter requires VectorEmbdInfo and EmbeddingAuthentication to be non-null.
        set => ReaderOptions.VectorEmbdInfo.EmbeddingAuthentication.AccessToken = value;
    }

    [Parameterize(MetaPropertyId.IndexName)]
    public string IndexName
    {
        // IndexName and VectorDB_Environment read and write straight through to
        // ReaderOptions.VectorDbInfo, which must not be null.
        get => ReaderOptions.VectorDbInfo.IndexName;
        set => ReaderOptions.VectorDbInfo.IndexName = value;
    }

    [Parameterize(MetaPropertyId.VectorDB_Environment)]
    public string VectorDB_Environment
    {
        get => ReaderOptions.VectorDbInfo.Enviroment;
        set => ReaderOptions.VectorDbInfo.Enviroment = value;
    }
}
