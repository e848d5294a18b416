using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Service for text summarization using AI/LLM
/// </summary>
public interface ISummarizationService
{
    /// <summary>
    /// Options default to null, so callers may omit them.
    /// </summary>
    Task<SummarizationResult> SummarizeTextAsync(
        string text, 
        SummarizationOptions options = null,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Summarizes several texts in one call and returns an array of results.
    /// </summary>
    Task<SummarizationResult[]> SummarizeTextsAsync(
        string[] texts, 
        SummarizationOptions options = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Estimate the cost of summarizing a text
    /// </summary>
    Task<SummarizationEstimate> EstimateCostAsync(string text, SummarizationOptions options = null);

    /// <summary>
    /// Get optimal chunking configuration for a text
    /// </summary>
    Task<ChunkOptions> GetOptimalChunkingAsync(string text, SummarizationOptions options);
}

/// <summary>
/// Chunking strategy for text splitting
/// </summary>
public enum ChunkType
{
    /// <summary>
    /// Split by exact character count
    /// </summary>
    FixedSize,

    /// <summary>
    /// Split at sentence boundaries
    /// </summary>
    Sentence,

    /// <summary>
    /// Split at paragraph boundaries
    /// </summary>
    Paragraph,

    /// <summary>
    /// Automatically detect best segmentation points
    /// </summary>
    Smart
}

/// <summary>
/// Strategy for hierarchical summarization when text is too large for single pass
/// </summary>
public enum SummarizationStrategy
{
    /// <summary>
    /// Summarize chunks sequentially, each building on previous summaries
    /// </summary>
    Progressive,

    /// <summary>
    /// Recursively summarize groups of chunk summaries
    /// </summary>
    Recursive,

    /// <summary>
    /// Create hierarchical tree of summaries with multiple levels
    /// </summary>
    Hierarchical,

    /// <summary>
    /// Single pass summarization (text must fit in one LLM call)
    /// </summary>
    OneShot
}
