using System.Reflection;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer.Memory;

/// <summary>
/// Processes embedding fields in entities by discovering properties whose PersistableColumn attribute names a VectorSourceField
/// and automatically generating embeddings using the default embedding provider.
/// </summary>
/// <typeparam name="TEntity">The type of entity being processed.</typeparam>
public sealed class EmbeddingProcessor<TEntity> where TEntity : class
{
    private readonly Func<string, int, string> _customTextTrimmer;
    private readonly int _batchSize;
    private readonly List<EmbeddingFieldMapping> _fieldMappings;
    private readonly int _maxTextLength;
    private readonly int _maxBatchSize;
    private readonly int _truncatedLength;
    private IVectorEmbeddingProvider _DefaultEmbeddingProvider;
    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddingProcessor{TEntity}"/> class.
    /// </summary>
    /// <param name="maxTextLength">Maximum text length before summarization (default: 8000).</param>
    /// <param name="maxBatchSize">Maximum batch size before using truncated length (default: 100).</param>
    /// <param name="truncatedLength">Truncated length when batch size exceeds max (default: 4000).</param>
    /// <param name="batchSize">Batch size for embedding generation (default: 50).</param>
    /// <param name="customTextTrimmer">Optional custom text trimmer function.</param>
    public EmbeddingProcessor(
        int maxTextLength = 8000,
        int maxBatchSize = 100,
        int truncatedLength = 4000,
        int batchSize = 50,
        Func<string, int, string> customTextTrimmer = null)
    {
        _customTextTrimmer = customTextTrimmer;
        _batchSize = batchSize;
        _maxTextLength = maxTextLength;
        _maxBatchSize = maxBatchSize;
        _truncatedLength = truncatedLength;
        _fieldMappings = DiscoverEmbeddingFields();
    }

    private IVectorEmbeddingProvider DefaultEmbeddingProvider
    {
        get
        {
            if (_DefaultEmbeddingProvider == null)
            {
                InitializeEmbeddingProvider();
            }

            return _DefaultEmbeddingProvider;
        }
    }

    /// <summary>
    /// Processes embedding fields for the provided entities.
    /// Generates embeddings for empty embedding fields whose source text is present.
    /// </summary>
    /// <param name="entities">The entities to process.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task ProcessAsync(IReadOnlyList<TEntity> entities)
    {
        if (!_fieldMappings.Any() || !entities.Any())
            return;

        // Process each embedding field
        foreach (var mapping in _fieldMappings)
        {
            await ProcessFieldMapping(entities, mapping);
        }
    }

    private async Task ProcessFieldMapping(
        IReadOnlyList<TEntity> entities,
        EmbeddingFieldMapping mapping)
    {
        var workItems = entities
            .Select((entity, index) => new
            {
                Entity = entity,
                Index = index,
                SourceText = mapping.SourceProperty.GetValue(entity)?.ToString() ?? string.Empty,
                CurrentEmbedding = mapping.EmbeddingProperty.GetValue(entity) as float[]
            })
            .Where(x => !string.IsNullOrWhiteSpace(x.SourceText) && (x.CurrentEmbedding?.Length ?? 0) == 0)
            .Select(x => new EmbeddingWorkItem<TEntity>(
                x.Entity,
                x.Index,
                TrimTextForEmbedding(x.SourceText, entities.Count)))
            .ToList();

        if (!workItems.Any())
            return;

        await GenerateEmbeddingsInBatches(workItems, mapping.EmbeddingProperty);
    }

    private async Task GenerateEmbeddingsInBatches(
        IReadOnlyList<EmbeddingWorkItem<TEntity>> workItems,
        PropertyInfo embeddingProperty)
    {
        var batches = workItems.Chunk(_batchSize);

        foreach (var batch in batches)
        {
            try
            {
                var textsToEmbed = batch.Select(x => x.ProcessedText).ToList();
                var embeddings = await DefaultEmbeddingProvider.GetEmbeddingsAsync(textsToEmbed);

                // Assign embeddings back to entities
                batch.Zip(embeddings)
                    .Where(x => x.Second != null!)
                    .ToList()
                    .ForEach(x => embeddingProperty.SetValue(x.First.Entity, ConvertToFloatArray(x.Second)));
            }
            catch (Exception ex)
            {
                // Continue processing other batches
            }
        }
    }

    private void InitializeEmbeddingProvider()
    {
        try
        {
            _DefaultEmbeddingProvider = IVectorEmbeddingProviderFactory.Create(new VectorEmbeddingOptions());
        }
        catch (Exception ex)
        {
            _DefaultEmbeddingProvider = null;
        }
    }

    private string GetOpenAiApiKey()
    {
        var key = AiServiceVaultSecrets.GetVaultSecret(AiServiceType.AzureOpenAi);

        var azureKey = key != null ? KeyVaultHelper.Decrypt(key?.Key) : AzureVaultContext.OpenAiKey;
        return azureKey;
    }

    private List<EmbeddingFieldMapping> DiscoverEmbeddingFields()
    {
        var mappings = new List<EmbeddingFieldMapping>();
        var entityType = typeof(TEntity);
        var properties = entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (var property in properties)
        {
            var attribute = property.GetCustomAttribute<PersistableColumnAttribute>();

            if (attribute?.VectorSourceField == null)
            {
                // Not an embedding field or no source field specified
                continue;
            }

            // Find the source property by name
            var sourceProperty = properties.FirstOrDefault(p =>
                string.Equals(p.Name, attribute.VectorSourceField, StringComparison.OrdinalIgnoreCase));

            if (sourceProperty == null)
            {
                // Source property not found
                continue;
            }

            // Validate that the embedding property is a float array and the source property is a string
            if (!IsValidEmbeddingProperty(property) || !IsValidSourceProperty(sourceProperty))
            {
                // Types not valid for embeddings
                continue;
            }

            mappings.Add(new EmbeddingFieldMapping(sourceProperty, property));
        }

        return mappings;
    }

    private string TrimTextForEmbedding(string text, int batchSize)
    {
        if (_customTextTrimmer != null)
        {
            return _customTextTrimmer(text, batchSize);
        }

        var maxLength = batchSize > _maxBatchSize ? _truncatedLength : _maxTextLength;

        if (text.Length > maxLength)
        {
            return SummarizeText(text, maxLength);
        }

        return text;
    }

    private string SummarizeText(string text, int targetLength)
    {
        // Simple truncation with word boundary consideration
        return TruncateAtWordBoundary(text, targetLength);
    }

    private static string TruncateAtWordBoundary(string text, int maxLength)
    {
        if (text.Length <= maxLength) return text;

        var truncated = text.AsSpan(0, Math.Min(maxLength, text.Length));
        var lastSpace = truncated.LastIndexOf(' ');

        return lastSpace > maxLength / 2
            ? truncated[..lastSpace].ToString()
            : truncated.ToString();
    }

    private static bool IsValidEmbeddingProperty(PropertyInfo property)
    {
        return property.PropertyType == typeof(float[]) ||
               Nullable.GetUnderlyingType(property.PropertyType) == typeof(float[]);
    }

    private static bool IsValidSourceProperty(PropertyInfo property)
    {
        return property.PropertyType == typeof(string) ||
               Nullable.GetUnderlyingType(property.PropertyType) == typeof(string);
    }

    private float[] ConvertToFloatArray(double[] embeddingDouble)
    {
        return Array.ConvertAll(embeddingDouble, d => (float)d);
    }
}

/// <summary>
/// Represents a mapping between a source text property and its corresponding embedding vector property.
/// </summary>
internal sealed class EmbeddingFieldMapping
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddingFieldMapping"/> class.
    /// </summary>
    /// <param name="sourceProperty">The property containing the source text for embedding.</param>
    /// <param name="embeddingProperty">The property that will store the generated embedding vector.</param>
    public EmbeddingFieldMapping(PropertyInfo sourceProperty, PropertyInfo embeddingProperty)
    {
        SourceProperty = sourceProperty;
        EmbeddingProperty = embeddingProperty;
    }

    /// <summary>
    /// Gets the property containing the source text for embedding generation.
    /// </summary>
    public PropertyInfo SourceProperty { get; }

    /// <summary>
    /// Gets the property that will store the generated embedding vector.
    /// </summary>
    public PropertyInfo EmbeddingProperty { get; }
}

/// <summary>
/// Represents a work item containing an entity, its position, and processed text for embedding generation.
/// </summary>
/// <typeparam name="TEntity">The entity type.</typeparam>
internal sealed class EmbeddingWorkItem<TEntity> where TEntity : class
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddingWorkItem{TEntity}"/> class.
    /// </summary>
    /// <param name="entity">The entity containing the text to embed.</param>
    /// <param name="index">The index of the entity in the original collection.</param>
    /// <param name="processedText">The processed text ready for embedding generation.</param>
    public EmbeddingWorkItem(TEntity entity, int index, string processedText)
    {
        Entity = entity;
        Index = index;
        ProcessedText = processedText;
    }

    /// <summary>
    /// Gets the entity containing the text to embed.
    /// </summary>
    public TEntity Entity { get; }

    /// <summary>
    /// Gets the index of the entity in the original collection.
    /// </summary>
    public int Index { get; }

    /// <summary>
    /// Gets the processed text ready for embedding generation.
    /// </summary>
    public string ProcessedText { get; }
}
