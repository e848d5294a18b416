using System;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Progress information for a summarization operation.
/// </summary>
/// <param name="TotalChunks">Total number of document chunks to process.</param>
/// <param name="ProcessedChunks">Number of chunks processed so far.</param>
/// <param name="TotalLlmCalls">Total number of LLM API calls expected.</param>
/// <param name="CompletedLlmCalls">Number of LLM API calls completed.</param>
/// <param name="CurrentPhase">Description of the current operation phase.</param>
/// <param name="Elapsed">Time elapsed since processing started.</param>
public record SummarizationProgress(
    int TotalChunks,
    int ProcessedChunks,
    int TotalLlmCalls,
    int CompletedLlmCalls,
    string CurrentPhase,
    TimeSpan Elapsed)
{
    /// <summary>
    /// Gets the percentage of chunks processed.
    /// </summary>
    public double PercentComplete => TotalChunks > 0
        ? (double)ProcessedChunks / TotalChunks * 100
        : 0;

    /// <summary>
    /// Gets the percentage of LLM calls completed.
    /// </summary>
    public double LlmCallsPercentComplete => TotalLlmCalls > 0
        ? (double)CompletedLlmCalls / TotalLlmCalls * 100
        : 0;
}

/// <summary>
/// Result of document summarization.
/// </summary>
/// <param name="Summary">The generated summary text.</param>
/// <param name="StrategyUsed">The strategy that was used for summarization.</param>
/// <param name="OriginalTokenCount">Estimated token count of the original document.</param>
/// <param name="SummaryTokenCount">Token count of the generated summary.</param>
/// <param name="TotalLlmCalls">Total number of LLM API calls made.</param>
/// <param name="ProcessingTime">Total time taken to generate the summary.</param>
/// <param name="CompressionRatio">Ratio of summary size to original size.</param>
public record SummarizationResult(
    string Summary,
    SummarizationStrategy StrategyUsed,
    int OriginalTokenCount,
    int SummaryTokenCount,
    int TotalLlmCalls,
    TimeSpan ProcessingTime,
    double CompressionRatio)
{
    /// <summary>
    /// Creates a result with calculated compression ratio.
    /// </summary>
    public static SummarizationResult Create(
        string summary,
        SummarizationStrategy strategy,
        int originalTokens,
        int summaryTokens,
        int llmCalls,
        TimeSpan processingTime)
    {
        // Zero or negative original tokens yield a ratio of 0 rather than dividing by zero, so a 0
        // here does not mean the summary was empty. Otherwise the ratio is summary over original,
        // so lower means stronger condensing: 500 summary tokens from 20,000 original tokens gives
        // 0.025. A summary longer than its source gives a value above 1; nothing caps it.
        var ratio = originalTokens > 0 ? (double)summaryTokens / originalTokens : 0;
        // The ratio is computed here so callers going through Create always get a CompressionRatio
        // consistent with the two token counts. The positional constructor stays public, though,
        // and accepts any ratio without checking it against the counts.
        return new SummarizationResult(summary, strategy, originalTokens, summaryTokens, llmCalls, processingTime, ratio);
    }
}

/// <summary>
/// Estimate for summarization operation.
/// </summary>
/// <param name="EstimatedLlmCalls">Estimated number of LLM API calls.</param>
/// <param name="EstimatedTokensProcessed">Estimated total tokens to be processed.</param>
/// <param name="EstimatedProcessingTime">Estimated time to complete.</param>
/// <param name="RecommendedStrategy">Recommended strategy for the document size.</param>
public record SummarizationEstimate(
    int EstimatedLlmCalls,
    int EstimatedTokensProcessed,
    TimeSpan EstimatedProcessingTime,
    SummarizationStrategy RecommendedStrategy)
{
    /// <summary>
    /// Alias for EstimatedLlmCalls.
    /// </summary>
    public int EstimatedCalls => EstimatedLlmCalls;

    /// <summary>
    /// Alias for EstimatedTokensProcessed.
    /// </summary>
    public int EstimatedTokens => EstimatedTokensProcessed;
}
