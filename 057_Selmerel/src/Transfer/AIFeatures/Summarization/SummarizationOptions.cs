using System.Runtime.CompilerServices;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Configuration options for summarization
/// </summary>
public record SummarizationOptions
{
    /// <summary>
    /// Strategy specifies how the summarization should be performed - typically based on document size or content structure.
    /// </summary>
    public SummarizationStrategy Strategy { get; init; }
    

    /// <summary>
    /// Maximum length of final summary in tokens
    /// </summary>
    public int MaxSummaryLength { get; init; } = 2000;

    /// <summary>
    /// Custom prompt template for chunk summarization
    /// </summary>
    public string? PromptTemplate { get; init; } = "Please provide a concise summary of the following text:\n\n{text}\n\nSummary:";
    /// <summary>
    /// Custom prompt template for combining summaries
    /// </summary>
    public string? CombineTemplate { get; init; } = "Please combine the following summaries into a single coherent summary:\n\n{summaries}\n\nCombined Summary:";
    /// <summary>
    /// Maximum parallel summarization tasks
    /// </summary>
    public int MaxParallelism { get; init; } = Environment.ProcessorCount;

    /// <summary>
    /// Progress reporting callback
    /// </summary>
    public IProgress<SummarizationProgress>? Progress { get; init; }

    /// <summary>
    /// Custom chunking options
    /// </summary>
    public ChunkOptions? CustomChunkOptions { get; init; }

    /// <summary>
    /// Quality over speed preference (0.0 = speed, 1.0 = quality)
    /// </summary>
    public double QualityPreference { get; init; } = 0.7;

    /// <summary>
    /// Default options for fast summarization
    /// </summary>
    public static SummarizationOptions Fast => new()
    {
        Strategy = SummarizationStrategy.OneShot,
        MaxSummaryLength = 1000,
        MaxParallelism = Environment.ProcessorCount * 2,
        QualityPreference = 0.3
    };

    /// <summary>
    /// Default options for balanced speed/quality
    /// </summary>
    public static SummarizationOptions Balanced => new()
    {
        Strategy = SummarizationStrategy.Progressive,
        MaxSummaryLength = 2000,
        MaxParallelism = Environment.ProcessorCount,
        QualityPreference = 0.7
    };

    /// <summary>
    /// Default options for high quality summarization
    /// </summary>
    public static SummarizationOptions HighQuality => new()
    {
        Strategy = SummarizationStrategy.Hierarchical,
        MaxSummaryLength = 3000,
        MaxParallelism = Math.Max(1, Environment.ProcessorCount / 2),
        QualityPreference = 1.0
    };

    /// <summary>
    /// Default options for large document summarization
    /// </summary>
    public static SummarizationOptions LargeDocument => new()
    {
        Strategy = SummarizationStrategy.Recursive,
        MaxSummaryLength = 4000,
        MaxParallelism = Environment.ProcessorCount,
        QualityPreference = 0.8
    };
}
