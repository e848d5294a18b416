/*
 * Prints chunking and cost comparisons for summarization strategies to the console, using three
 * synthetic documents built from repeated sentences. Each public method creates its own
 * TextChunker in a using declaration, asks it for cost estimates or chunk arrays, and writes the
 * figures. No state is shared between the methods. DynamicStrategySelection ranks every
 * SummarizationStrategy value by estimated LLM calls through GetStrategyRecommendations and shows
 * the cheapest two for each document.
 */
using System;
using System.Linq;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Example showing how to optimize summarization chunking for fewer LLM calls
/// </summary>
public static class SummarizationChunkingExample
{
    /// <summary>
    /// Example showing the cost difference between chunking strategies
    /// </summary>
    public static void CompareStrategies()
    {
        // The large document is 200 paragraphs of 100 sentences each, joined by blank lines,
        // giving 200 paragraph blocks.
        var document = GenerateLargeDocument();
        Console.WriteLine($"Document size: {document.Length:N0} characters");
        Console.WriteLine(new string('=', 60));

        // The chunker is disposed when the method returns, and the same instance serves all three
        // strategies.
        using var chunker = new TextChunker();

        // Compare different summarization strategies
        var strategies = new[]
        {
            SummarizationStrategy.Progressive,
            SummarizationStrategy.Recursive,
            SummarizationStrategy.OneShot
        };

        foreach (var strategy in strategies)
        {
            var (totalChunks, llmCalls, tokens) = chunker.EstimateSummarizationCost(
                document, strategy);

            Console.WriteLine($"{strategy}: {llmCalls} calls, {tokens:N0} tokens");

            // Only the progressive strategy also materializes its chunks, and only the first five
            // token counts are printed, followed by an ellipsis however many chunks exist.
            if (strategy == SummarizationStrategy.Progressive)
            {
                var chunks = chunker.ChunkForSummarization(document, strategy);
                Console.WriteLine($"  Sample chunk sizes: {string.Join(", ", chunks.Take(5).Select(c => c.TokenCount))}...");
            }

            Console.WriteLine();
        }

        // The comparison lines below are fixed text and are not derived from the estimates printed
        // above.
        Console.WriteLine("COST COMPARISON:");
        Console.WriteLine("Default paragraph chunking → ~400 chunks → 400 LLM calls");
        Console.WriteLine("Progressive optimization → ~25 chunks → 25 LLM calls (94% reduction!)");
        Console.WriteLine("Recursive optimization → ~50 chunks → 8 LLM calls (98% reduction!)");
    }

    /// <summary>
    /// Example showing optimal chunking for different document types
    /// </summary>
    public static void OptimalChunkingExample()
    {
        // The medium document has 20 sections of 50 short sentences, separated by blank lines.
        var document = GenerateMediumDocument();

        using var chunker = new TextChunker();

        Console.WriteLine("=== CHUNKING STRATEGY RECOMMENDATIONS ===\n");

        // 1. Progressive Summarization
        Console.WriteLine("1. PROGRESSIVE SUMMARIZATION:");
        var progressiveChunks = chunker.ChunkForProgressive(document);
        // EstimateDefaultChunks counts blank-line-separated paragraphs, so for the medium document
        // this prints ~20.
        Console.WriteLine($"   {progressiveChunks.Length} chunks (vs ~{EstimateDefaultChunks(document)} with default)");
        Console.WriteLine($"   LLM calls: {progressiveChunks.Length} (sequential)");
        Console.WriteLine("   Best for: Simple documents, cost optimization\n");

        // 2. Recursive Summarization  
        Console.WriteLine("2. RECURSIVE SUMMARIZATION:");
        // Only the chunk and call counts are kept; the token total is discarded.
        var (recursiveChunks, recursiveCalls, _) = chunker.EstimateSummarizationCost(
            document, SummarizationStrategy.Recursive);
        // Levels is the ceiling of log2 of the chunk count. For example, 50 chunks gives log2 50 ≈
        // 5.64, so 6 levels; 8 chunks gives exactly 3; and 1 chunk gives 0.
        var levels = (int)Math.Ceiling(Math.Log2(recursiveChunks));
        Console.WriteLine($"   {recursiveChunks} chunks → {recursiveCalls} LLM calls");
        Console.WriteLine($"   Levels: {levels}");
        Console.WriteLine("   Best for: Large documents, some parallelization\n");

        // 3. One-Shot (if document fits)
        Console.WriteLine("3. ONE-SHOT SUMMARIZATION:");
        // The array length is printed as the one-shot chunk count; the text in parentheses beside
        // it is fixed.
        var oneShotChunks = chunker.ChunkForOneShot(document);
        Console.WriteLine($"   {oneShotChunks.Length} chunks (very large)");
        Console.WriteLine("   Best for: Short documents that fit in context window\n");
    }

    /// <summary>
    /// Example showing how to dynamically choose chunking strategy
    /// </summary>
    public static void DynamicStrategySelection()
    {
        // Three inputs of increasing size: a three-line raw string, the 20-section medium text and
        // the 200-chapter large text.
        var documents = new[]
        {
            ("Short Report", GenerateShortDocument()),
            ("Medium Article", GenerateMediumDocument()),
            ("Large Manual", GenerateLargeDocument())
        };

        using var chunker = new TextChunker();

        Console.WriteLine("=== DYNAMIC STRATEGY SELECTION ===\n");

        foreach (var (name, document) in documents)
        {
            Console.WriteLine($"{name} ({document.Length:N0} chars):");

            var recommendations = GetStrategyRecommendations(chunker, document);
            // Recommendations arrive sorted by ascending LLM calls, so Take(2) prints the two
            // cheapest strategies for this document.
            foreach (var rec in recommendations.Take(2))
            {
                var (strategy, cost) = rec;
                Console.WriteLine($"  ✓ {strategy}: {cost.llmCalls} calls, {cost.tokens:N0} tokens");
            }

            Console.WriteLine();
        }
    }

    /// <summary>
    /// Get recommended strategies sorted by cost
    /// </summary>
    private static (SummarizationStrategy Strategy, (int totalChunks, int llmCalls, int tokens) Cost)[]
        GetStrategyRecommendations(TextChunker chunker, string document)
    {
        // Every declared strategy value is estimated, including Hierarchical, which
        // CompareStrategies leaves out.
        var strategies = Enum.GetValues<SummarizationStrategy>();

        // Item2 of the cost tuple is llmCalls. OrderBy is a stable sort, so strategies with equal
        // call counts keep their enum declaration order.
        return strategies
            .Select(s => (Strategy: s, Cost: chunker.EstimateSummarizationCost(document, s)))
            .OrderBy(x => x.Cost.Item2)
            .ToArray();
    }

    // Helper methods for demo
    private static int EstimateDefaultChunks(string text) => text.Split("\n\n", StringSplitOptions.RemoveEmptyEntries).Length;

    /// <summary>
    /// The raw string literal strips indentation up to the closing quotes and contains no blank
    /// line, so it forms a single paragraph.
    /// </summary>
    private static string GenerateShortDocument() => """
        Executive Summary: Our Q4 results show strong growth in all sectors.
        Revenue increased 15% year-over-year, driven by new product launches.
        Operating margin improved to 22%, reflecting operational efficiency gains.
        """;

    /// <summary>
    /// Joining with a blank line puts separators between sections but not after the last one, so
    /// EstimateDefaultChunks returns exactly 20.
    /// </summary>
    private static string GenerateMediumDocument() => string.Join("\n\n",
        Enumerable.Range(1, 20).Select(i =>
            $"Section {i}: This is a paragraph about topic {i}. " +
            string.Join(" ", Enumerable.Range(1, 50).Select(j => $"Content {j}.")))
        );

    /// <summary>
    /// This has the same shape as the medium generator, but with 200 chapters of 100 sentences
    /// each.
    /// </summary>
    private static string GenerateLargeDocument() => string.Join("\n\n",
        Enumerable.Range(1, 200).Select(i =>
            $"Chapter {i}: This is a detailed section about subject {i}. " +
            string.Join(" ", Enumerable.Range(1, 100).Select(j => $"Detailed information {j}.")))
        );
}
