/*
 * Runs end-to-end demonstrations of SummarizationService against a caller-supplied IAiLlm, writing
 * estimates, actual call counts, timings and compression figures to the console. Each example
 * builds a fresh service in a using declaration and feeds it text from GenerateSampleDocument. It
 * then passes a SummarizationOptions preset or a custom record to EstimateCostAsync,
 * SummarizeTextAsync or SummarizeTextsAsync. RunAllExamples awaits the five examples one after
 * another, so each finishes before the next starts. The generator's fixed seed makes every sample
 * text reproducible.
 */
using System.Diagnostics;
using System.Text;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Example demonstrating the SummarizationService functionality
/// </summary>
public class SummarizationExample
{
    /// <summary>
    /// Basic example of using the summarization service
    /// </summary>
    public static async Task BasicSummarizationExample(IAiLlm llmContext)
    {
        // The service is disposed at method exit, so each example starts with its own new service
        // instance.
        using var summarizer = new SummarizationService(llmContext);

        // Sample large document
        var largeDocument = GenerateSampleDocument();

        Console.WriteLine("=== Basic Summarization Example ===");
        Console.WriteLine($"Original document: {largeDocument.Length:N0} characters");

        // Try different strategies
        var strategies = new[]
        {
            ("Fast", SummarizationOptions.Fast),
            ("Balanced", SummarizationOptions.Balanced),
            ("High Quality", SummarizationOptions.HighQuality),
            ("Large Document", SummarizationOptions.LargeDocument)
        };

        // The four presets differ in Strategy, MaxSummaryLength, MaxParallelism and
        // QualityPreference. For example, Fast is OneShot with 1000 tokens and twice the processor
        // count, while HighQuality is Hierarchical with 3000 tokens and half the processor count,
        // at least 1.
        foreach (var (name, options) in strategies)
        {
            Console.WriteLine($"\n--- {name} Strategy ---");

            // Estimate cost first
            var estimate = await summarizer.EstimateCostAsync(largeDocument, options);
            // The estimate is printed before the real run, so the estimated and actual lines can
            // be compared for each preset.
            Console.WriteLine($"Estimated: {estimate.EstimatedLlmCalls} LLM calls, {estimate.EstimatedProcessingTime}");

            // Perform summarization
            var stopwatch = Stopwatch.StartNew();
            // The same document is summarized once per preset, so this loop performs four full
            // summarizations.
            var result = await summarizer.SummarizeTextAsync(largeDocument, options);
            stopwatch.Stop();

            Console.WriteLine($"Strategy: {result.StrategyUsed}");
            Console.WriteLine($"Actual: {result.TotalLlmCalls} LLM calls, {result.ProcessingTime}");
            // P2 formats the ratio as a percentage with two decimals; for example, 0.125 prints as
            // 12.50%.
            Console.WriteLine($"Compression: {result.CompressionRatio:P2} ({result.OriginalTokenCount:N0} → {result.SummaryTokenCount:N0} tokens)");
            Console.WriteLine($"Summary length: {result.Summary.Length:N0} characters");
            // Math.Min keeps the range within bounds when the summary is shorter than 200
            // characters; the ellipsis is appended either way.
            Console.WriteLine($"First 200 chars: {result.Summary[..Math.Min(200, result.Summary.Length)]}...");
        }
    }

    /// <summary>
    /// Example of parallel processing for multiple documents
    /// </summary>
    public static async Task ParallelProcessingExample(IAiLlm llmContext)
    {
        using var summarizer = new SummarizationService(llmContext);

        Console.WriteLine("\n=== Parallel Processing Example ===");

        // Multiple documents to process
        var documents = new[]
        {
            GenerateSampleDocument(500),   // Small
            GenerateSampleDocument(2000),  // Medium  
            GenerateSampleDocument(5000),  // Large
            GenerateSampleDocument(1000),  // Medium
            GenerateSampleDocument(3000)   // Large
        };


        // Five sample texts of 500 to 5000 characters. Because the generator reseeds with 42 on
        // each call, every shorter text is a prefix of the longer ones.
        Console.WriteLine($"Processing {documents.Length} documents in parallel...");
        Console.WriteLine($"Total content: {documents.Sum(d => d.Length):N0} characters");

        // Process in parallel
        var stopwatch = Stopwatch.StartNew();
        // All five documents go through one SummarizeTextsAsync call with the Balanced preset,
        // whose MaxParallelism is the processor count.
        var results = await summarizer.SummarizeTextsAsync(
            documents,
            SummarizationOptions.Balanced);
        stopwatch.Stop();

        Console.WriteLine($"Parallel processing completed in {stopwatch.Elapsed}");
        Console.WriteLine($"Total LLM calls: {results.Sum(r => r.TotalLlmCalls)}");
        Console.WriteLine($"Average compression: {results.Average(r => r.CompressionRatio):P2}");

        // Show summary for each document
        for (var i = 0; i < results.Length; i++)
        {
            // Each line is labeled by its position in the results array.
            var result = results[i];
            Console.WriteLine($"Document {i + 1}: {result.OriginalTokenCount:N0} → {result.SummaryTokenCount:N0} tokens ({result.CompressionRatio:P2})");
        }
    }

    /// <summary>
    /// Example with progress reporting
    /// </summary>
    public static async Task ProgressReportingExample(IAiLlm llmContext)
    {
        using var summarizer = new SummarizationService(llmContext);

        Console.WriteLine("\n=== Progress Reporting Example ===");

        // At 10,000 characters, this is the largest sample text built by any example here.
        var largeDocument = GenerateSampleDocument(10000); // Very large document

        Console.WriteLine($"Processing very large document: {largeDocument.Length:N0} characters");

        // Create progress reporter
        var progress = new Progress<SummarizationProgress>(p =>
        {
            // Progress<T> posts each report to the synchronization context captured when it was
            // constructed, or to the thread pool when there is none. These lines can therefore
            // appear out of order or interleave with the final results.
            Console.WriteLine($"Phase: {p.CurrentPhase}");
            Console.WriteLine($"Chunks: {p.ProcessedChunks}/{p.TotalChunks} ({p.PercentComplete:F1}%)");
            Console.WriteLine($"LLM Calls: {p.CompletedLlmCalls}/{p.TotalLlmCalls} ({p.LlmCallsPercentComplete:F1}%)");
            Console.WriteLine($"Elapsed: {p.Elapsed}");
            Console.WriteLine();
        });

        // Use options with progress reporting
        var options = SummarizationOptions.LargeDocument with
        {
            Progress = progress
        };

        // The with expression copies the LargeDocument preset, which its getter builds fresh on
        // every access, and replaces only Progress. The Recursive strategy and the 4000-token
        // limit therefore still apply.
        var result = await summarizer.SummarizeTextAsync(largeDocument, options);

        Console.WriteLine("=== Final Results ===");
        Console.WriteLine($"Strategy: {result.StrategyUsed}");
        Console.WriteLine($"Processing time: {result.ProcessingTime}");
        Console.WriteLine($"Total LLM calls: {result.TotalLlmCalls}");
        Console.WriteLine($"Compression ratio: {result.CompressionRatio:P2}");
    }

    /// <summary>
    /// Example showing cost estimation before processing
    /// </summary>
    public static async Task CostOptimizationExample(IAiLlm llmContext)
    {
        using var summarizer = new SummarizationService(llmContext);

        Console.WriteLine("\n=== Cost Optimization Example ===");

        var document = GenerateSampleDocument(8000);
        Console.WriteLine($"Document size: {document.Length:N0} characters");

        // Compare costs for different strategies
        var strategies = Enum.GetValues<SummarizationStrategy>();
        // Collects one strategy and estimate pair per enum value; nothing is summarized until a
        // strategy has been picked.
        var estimates = new List<(SummarizationStrategy, SummarizationEstimate)>();

        foreach (var strategy in strategies)
        {
            // Only Strategy is set, and every other option keeps its record default (for example,
            // MaxSummaryLength 2000 and QualityPreference 0.7), so the estimates differ only by
            // strategy.
            var options = new SummarizationOptions { Strategy = strategy };
            var estimate = await summarizer.EstimateCostAsync(document, options);
            estimates.Add((strategy, estimate));
        }

        Console.WriteLine("Strategy Comparison:");
        Console.WriteLine("Strategy           | LLM Calls | Est. Time | Tokens    ");
        Console.WriteLine("-------------------|-----------|-----------|----------");

        // Rows are sorted by ascending estimated LLM calls. In the format items, -18 left-aligns
        // the name in 18 columns and 9 right-aligns in 9, keeping values under the header columns.
        foreach (var (strategy, estimate) in estimates.OrderBy(e => e.Item2.EstimatedLlmCalls))
        {
            Console.WriteLine($"{strategy,-18} | {estimate.EstimatedLlmCalls,9} | {estimate.EstimatedProcessingTime,9} | {estimate.EstimatedTokensProcessed,8:N0}");
        }

        // Choose the most cost-effective strategy
        var bestStrategy = estimates.OrderBy(e => e.Item2.EstimatedLlmCalls).First();
        // The best strategy is the first element after sorting by estimated calls; ties resolve to
        // enum declaration order because OrderBy is stable.
        Console.WriteLine($"\nRecommended strategy: {bestStrategy.Item1}");
        // Savings are the largest estimate minus the chosen one: if the costliest strategy needs
        // 40 calls and the best needs 3, this prints 37.
        Console.WriteLine($"Estimated savings: {estimates.Max(e => e.Item2.EstimatedLlmCalls) - bestStrategy.Item2.EstimatedLlmCalls} LLM calls");

        // Perform summarization with the best strategy
        var actualOptions = new SummarizationOptions { Strategy = bestStrategy.Item1 };
        // The actual run rebuilds options with only Strategy set, matching the options used for
        // the estimate, so the comparison below uses the same settings.
        var result = await summarizer.SummarizeTextAsync(document, actualOptions);

        Console.WriteLine($"\nActual results:");
        Console.WriteLine($"LLM calls: {result.TotalLlmCalls} (estimated: {bestStrategy.Item2.EstimatedLlmCalls})");
        Console.WriteLine($"Processing time: {result.ProcessingTime} (estimated: {bestStrategy.Item2.EstimatedProcessingTime})");
    }

    /// <summary>
    /// Example with custom chunking and prompts
    /// </summary>
    public static async Task CustomChunkingExample(IAiLlm llmContext)
    {
        using var summarizer = new SummarizationService(llmContext);

        Console.WriteLine("\n=== Custom Chunking Example ===");

        var document = GenerateSampleDocument(6000);
        Console.WriteLine($"Document size: {document.Length:N0} characters");

        // Custom chunking options
        var chunkOptions = new ChunkOptions
        {
            Type = ChunkType.Smart,
            MaxTokens = 1000,
            OverlapTokens = 100,
            PreserveParagraphs = true,
            MinChunkSize = 300
        };

        // Custom prompts for specific use case
        var customOptions = new SummarizationOptions
        {
            Strategy = SummarizationStrategy.Progressive,
            CustomChunkOptions = chunkOptions,
            PromptTemplate = "Provide a detailed summary focusing on key points and actionable insights:\n\n{text}\n\nDetailed Summary:",
            CombineTemplate = "Synthesize these summaries into a comprehensive executive summary:\n\n{summaries}\n\nExecutive Summary:",
            MaxSummaryLength = 1500,
            QualityPreference = 0.9
        };

        // The custom ChunkOptions and both templates reach the service through CustomChunkOptions,
        // PromptTemplate and CombineTemplate. {text} and {summaries} stay literal braces because
        // those strings have no $ prefix.
        var result = await summarizer.SummarizeTextAsync(document, customOptions);

        Console.WriteLine($"Custom chunking results:");
        Console.WriteLine($"Strategy: {result.StrategyUsed}");
        Console.WriteLine($"LLM calls: {result.TotalLlmCalls}");
        Console.WriteLine($"Compression: {result.CompressionRatio:P2}");
        Console.WriteLine($"Summary length: {result.Summary.Length:N0} characters");
        Console.WriteLine($"\nFirst 300 characters of summary:");
        // Unlike the basic example, no ellipsis follows the 300-character slice.
        Console.WriteLine(result.Summary[..Math.Min(300, result.Summary.Length)]);
    }

    /// <summary>
    /// Generate sample document for testing
    /// </summary>
    private static string GenerateSampleDocument(int targetLength = 4000)
    {
        // Ten topics and ten sentence templates; each paragraph uses one topic followed by 3 to 5
        // template sentences.
        var topics = new[]
        {
            "Artificial Intelligence and Machine Learning",
            "Climate Change and Environmental Solutions",
            "Healthcare Technology and Digital Medicine",
            "Renewable Energy and Sustainability",
            "Space Exploration and Astronomy",
            "Quantum Computing and Advanced Physics",
            "Biotechnology and Genetic Engineering",
            "Cybersecurity and Data Privacy",
            "Autonomous Vehicles and Transportation",
            "Financial Technology and Digital Currencies"
        };

        var contentTemplates = new[]
        {
            "Recent advances in this field have shown remarkable progress in addressing complex challenges.",
            "Researchers have developed innovative approaches that combine theoretical knowledge with practical applications.",
            "The integration of cutting-edge technology has opened new possibilities for solving long-standing problems.",
            "Industry experts predict significant growth and adoption in the coming years.",
            "Government initiatives and private sector investments are driving rapid development.",
            "Collaboration between academic institutions and industry leaders has accelerated research efforts.",
            "Ethical considerations and regulatory frameworks are being established to guide responsible development.",
            "International cooperation is essential for addressing global challenges in this domain.",
            "Emerging technologies are creating new opportunities while also presenting unique challenges.",
            "The societal impact of these developments will be profound and far-reaching."
        };

        // The fixed seed of 42 makes the output depend only on targetLength, because every call
        // replays the same sequence of choices.
        var random = new Random(42);
        var document = new StringBuilder();

        // The length is checked only before a paragraph is appended, so the builder can overshoot
        // the target by up to one paragraph.
        while (document.Length < targetLength)
        {
            var topic = topics[random.Next(topics.Length)];
            var content = contentTemplates[random.Next(contentTemplates.Length)];

            // Add paragraph
            var paragraph = $"{topic}. {content} ";

            // Add more sentences to make it feel like a real document
            var additionalSentences = random.Next(2, 5);
            // random.Next(2, 5) excludes 5, so 2 to 4 sentences are added here on top of the first
            // template sentence.
            for (var i = 0; i < additionalSentences; i++)
            {
                paragraph += $"{contentTemplates[random.Next(contentTemplates.Length)]} ";
            }

            // Every paragraph ends with a blank line, unless the final truncation cuts it off.
            paragraph += "\n\n";
            document.Append(paragraph);
        }

        // After the loop, Length is at least targetLength, so the slice yields exactly
        // targetLength characters and may cut mid-word. A target of 0 skips the loop and returns
        // an empty string.
        return document.ToString()[..Math.Min(targetLength, document.Length)];
    }

    /// <summary>
    /// Run all examples
    /// </summary>
    public static async Task RunAllExamples(IAiLlm llmContext)
    {
        Console.WriteLine("Starting Summarization Service Examples...\n");

        // The examples run strictly in sequence, and an exception in one stops the ones after it.
        await BasicSummarizationExample(llmContext);
        await ParallelProcessingExample(llmContext);
        await ProgressReportingExample(llmContext);
        await CostOptimizationExample(llmContext);
        await CustomChunkingExample(llmContext);

        Console.WriteLine("\nAll examples completed!");
    }
}
