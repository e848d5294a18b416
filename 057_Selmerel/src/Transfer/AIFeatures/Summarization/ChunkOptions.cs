namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Configuration options for chunk-based processing
/// Provides fine-grained control over text segmentation for LLM processing
/// </summary>
public record ChunkOptions
{
    /// <summary>
    /// Maximum size of each chunk in characters
    /// </summary>
    public int ChunkSize { get; init; } = 1000;
    
    /// <summary>
    /// Overlap size between consecutive chunks in characters
    /// </summary>
    public int OverlapSize { get; init; } = 200;
    
    /// <summary>
    /// Maximum number of tokens per chunk (for LLM context windows)
    /// </summary>
    public int MaxTokens { get; init; } = 250;

    /// <summary>
    /// Whether to preserve word boundaries (avoid breaking words)
    /// </summary>
    public bool PreserveWordBoundaries { get; init; } = true;
    
    /// <summary>
    /// Whether to preserve paragraph boundaries when possible
    /// </summary>
    public bool PreserveParagraphs { get; init; } = true;
    
    /// <summary>
    /// Minimum chunk size (chunks smaller than this are combined with adjacent chunks)
    /// </summary>
    public int MinChunkSize { get; init; } = 100;
    
    /// <summary>
    /// Type of chunking strategy to use
    /// </summary>
    public ChunkType Type { get; init; } = ChunkType.Smart;
    
    /// <summary>
    /// Overlap between chunks in tokens (for token-based chunking)
    /// </summary>
    public int OverlapTokens { get; init; } = 50;

    // Default configuration
    /// <summary>
    /// Default chunk options with standard settings for general text processing
    /// </summary>
    public static ChunkOptions Default => new();

    // Common presets
    /// <summary>
    /// Predefined configuration for small chunks optimized for fast processing
    /// </summary>
    public static ChunkOptions Small => new()
    {
        ChunkSize = 500,
        OverlapSize = 100,
        MaxTokens = 125
    };

    /// <summary>
    /// Predefined configuration for large chunks for comprehensive analysis
    /// </summary>
    public static ChunkOptions Large => new()
    {
        ChunkSize = 2000,
        OverlapSize = 400,
        MaxTokens = 500
    };

    /// <summary>
    /// Predefined configuration balancing performance and context preservation
    /// </summary>
    public static ChunkOptions Balanced => new()
    {
        ChunkSize = 1500,
        OverlapSize = 300,
        MaxTokens = 375
    };

    // Summarization-specific presets
    /// <summary>
    /// Progressive summarization: Start large, then go smaller for initial chunking
    /// This gets first drafts of all pages done faster, improving perceived performance
    /// </summary>
    public static ChunkOptions Progressive => new()
    {
        ChunkSize = 4000,     // Large initial chunks
        OverlapSize = 400,
        MaxTokens = 1000,
        Type = ChunkType.Paragraph
    };

    /// <summary>
    /// Recursive summarization: Summary-of-summaries hierarchical approach
    /// Maintains context while handling large documents efficiently
    /// </summary>
    public static ChunkOptions Recursive => new()
    {
        ChunkSize = 2000,     // Medium chunks for recursive processing
        OverlapSize = 200,
        MaxTokens = 500,
        Type = ChunkType.Smart
    };

    /// <summary>
    /// Hierarchical summarization: Structure-aware chunking with section preservation
    /// </summary>
    public static ChunkOptions Hierarchical => new()
    {
        ChunkSize = 3000,     // Sections can be large
        OverlapSize = 300,
        MaxTokens = 750,
        Type = ChunkType.Paragraph,
        PreserveParagraphs = true
    };

    /// <summary>
    /// Single-pass reasoning: Optimize for large context windows to avoid chunking
    /// </summary>
    public static ChunkOptions OneShot => new()
    {
        ChunkSize = 8000,     // Very large for single-pass processing
        OverlapSize = 800,
        MaxTokens = 2000,
        Type = ChunkType.FixedSize
    };

    // RAG-specific presets
    public static ChunkOptions RagPrecise => new()
    {
        ChunkSize = 1000,     // Smaller chunks for precise QA
        OverlapSize = 100,    // Minimal overlap to reduce redundancy
        MaxTokens = 250,      // Good size for context windows
        Type = ChunkType.Sentence, // Sentence-level chunking for precision
        PreserveWordBoundaries = true,
        MinChunkSize = 50     // Allow smaller chunks for precise matching
    };

    /// <summary>
    /// Predefined configuration for RAG contextual retrieval with balanced overlap for context preservation
    /// </summary>
    public static ChunkOptions RagContextual => new()
    {
        ChunkSize = 2000,     // Larger chunks for context
        OverlapSize = 300,    // More overlap for context preservation
        MaxTokens = 500,      // Larger context windows
        Type = ChunkType.Smart, // Intelligent chunking
        PreserveWordBoundaries = true,
        PreserveParagraphs = true,
        MinChunkSize = 200    // Ensure adequate context
    };

    /// <summary>
    /// Predefined configuration for RAG reasoning tasks utilizing paragraph-based chunking for structural integrity
    /// </summary>
    public static ChunkOptions RagReasoning => new()
    {
        ChunkSize = 3000,     // Large chunks for reasoning
        OverlapSize = 500,    // High overlap for context continuity
        MaxTokens = 750,      // Large context windows for reasoning
        Type = ChunkType.Paragraph, // Paragraph-based for structural integrity
        PreserveWordBoundaries = true,
        PreserveParagraphs = true,
        MinChunkSize = 300
    };

    /// <summary>
    /// Predefined configuration for RAG technical documentation with paragraph-based chunking for structure preservation
    /// </summary>
    public static ChunkOptions RagTechnical => new()
    {
        ChunkSize = 2500,     // Large chunks for technical content
        OverlapSize = 200,    // Moderate overlap
        MaxTokens = 600,      // Large context for technical details
        Type = ChunkType.Paragraph, // Paragraph-based for structure preservation
        PreserveWordBoundaries = true,
        PreserveParagraphs = true,
        MinChunkSize = 150
    };

    /// <summary>
    /// Predefined configuration for RAG conversational context with sentence boundaries for natural flow
    /// </summary>
    public static ChunkOptions RagConversational => new()
    {
        ChunkSize = 1500,     // Medium chunks
        OverlapSize = 200,    // Some overlap for context
        MaxTokens = 400,      // Medium context windows
        Type = ChunkType.Sentence, // Sentence-level for natural flow
        PreserveWordBoundaries = true,
        MinChunkSize = 100
    };
}
