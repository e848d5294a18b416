/*
 * Summarizes text with an LLM using one of four strategies, cutting long text into chunks with a
 * TextChunker and sending prompts built from the options' templates through IAiLlm.
 * SummarizeTextAsync checks its input and dispatches on options.Strategy to a private path. Each
 * path chunks the text, calls GenerateAsync (mostly in parallel, bounded by MaxParallelism) and
 * packs the summary, token counts, call count and elapsed time into a SummarizationResult. The
 * one-shot path falls back to the progressive path when the text exceeds the model's context
 * budget. EstimateCostAsync predicts call counts with formulas that mirror these paths. Each
 * public method first checks disposal through DisposableBase.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Main service for text summarization using various strategies
/// </summary>
public class SummarizationService : DisposableBase, ISummarizationService
{
    /// <summary>
    /// Single gateway to the model: it supplies token estimates, the context and response limits
    /// used by the one-shot size check, and every GenerateAsync call.
    /// </summary>
    private readonly IAiLlm _llmContext;
    /// <summary>
    /// One chunker instance is shared by every call on this service, including the concurrent calls
    /// that SummarizeTextsAsync starts.
    /// </summary>
    private readonly TextChunker _textChunker;

    /// <summary>
    /// A null model fails here rather than on the first summarization call.
    /// </summary>
    public SummarizationService(IAiLlm llmContext)
    {
        _llmContext = llmContext ?? throw new ArgumentNullException(nameof(llmContext));
        _textChunker = new TextChunker();
    }

    /// <summary>
    /// Summarize a single text using the specified options
    /// </summary>
    /// <param name="text">Text to summarize</param>
    /// <param name="options">Summarization options</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Summarization result</returns>
    public async Task<SummarizationResult> SummarizeTextAsync(
        string text,
        SummarizationOptions? options = null,
        CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // Whitespace-only text is rejected as well as null or empty text, so the private paths can
        // assume there is something to chunk.
        if (string.IsNullOrWhiteSpace(text))
        {
            throw new ArgumentException("Text cannot be null or empty", nameof(text));
        }

        // With no options given, the Balanced preset supplies the strategy, the templates and the
        // parallelism limit.
        options ??= SummarizationOptions.Balanced;
        var stopwatch = Stopwatch.StartNew();
        var sourceTokenCount = _llmContext.EstimateTokenCount(text);

        try
        {
            // The result comes straight from the chosen path, so its strategy can differ from the
            // request: a OneShot request that falls back reports Progressive. An enum value
            // outside the four known strategies throws.
            return options.Strategy switch
            {
                SummarizationStrategy.OneShot => await SummarizeOneShotAsync(text, options, cancellationToken),
                SummarizationStrategy.Progressive => await SummarizeProgressiveAsync(text, options, cancellationToken),
                SummarizationStrategy.Recursive => await SummarizeRecursiveAsync(text, options, cancellationToken),
                SummarizationStrategy.Hierarchical => await SummarizeHierarchicalAsync(text, options, cancellationToken),
                _ => throw new ArgumentException($"Unsupported strategy: {options.Strategy}")
            };
        }
        finally
        {
            stopwatch.Stop();
        }
    }

    /// <summary>
    /// Summarize multiple texts in parallel
    /// </summary>
    /// <param name="texts">Texts to summarize</param>
    /// <param name="options">Summarization options</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Array of summarization results</returns>
    public async Task<SummarizationResult[]> SummarizeTextsAsync(
        string[] texts,
        SummarizationOptions? options = null,
        CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // Unlike SummarizeTextAsync, this does not check individual entries; a blank entry throws
        // inside its worker and ends the whole batch.
        if (texts == null || texts.Length == 0)
        {
            throw new ArgumentException("Texts array cannot be null or empty", nameof(texts));
        }

        options ??= SummarizationOptions.Balanced;

        // Each text's own path can also run chunk calls in parallel with the same limit, so the
        // number of concurrent model calls can reach roughly MaxParallelism squared.
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = options.MaxParallelism,
            CancellationToken = cancellationToken
        };

        // Workers finish in any order, so each result is stored with its input position and sorted
        // afterwards.
        var results = new ConcurrentBag<(int Index, SummarizationResult Result)>();

        // The element's position is captured before the parallel loop starts, because the loop
        // body has no index of its own.
        await Parallel.ForEachAsync(texts.Select((text, index) => new { Text = text, Index = index }),
            parallelOptions,
            async (item, ct) =>
            {
                var result = await SummarizeTextAsync(item.Text, options, ct);
                results.Add((item.Index, result));
            });

        // Sorting by the captured index makes results[i] the summary of texts[i], whatever the
        // completion order.
        return results
            .OrderBy(r => r.Index)
            .Select(r => r.Result)
            .ToArray();
    }

    /// <summary>
    /// Estimate the cost and time for summarization
    /// </summary>
    /// <param name="text">Text to estimate for</param>
    /// <param name="options">Summarization options</param>
    /// <returns>Cost and time estimate</returns>
    public async Task<SummarizationEstimate> EstimateCostAsync(string text, SummarizationOptions? options = null)
    {
        ThrowIfDisposed();

        options ??= SummarizationOptions.Balanced;
        // The suggested strategy below depends only on this whole-text estimate, not on the chunk
        // counts.
        var originalTokens = _llmContext.EstimateTokenCount(text);
        // Chunking here uses the same option selection as the real paths, so the call counts below
        // match what those paths would produce for this text.
        var chunks = GetOptimalChunks(text, options);

        // OneShot counts one call over the whole text. The default arm counts one call per chunk.
        var (estimatedCalls, estimatedTokens) = options.Strategy switch
        {
            SummarizationStrategy.OneShot => (1, originalTokens),
            SummarizationStrategy.Progressive => EstimateProgressive(chunks),
            SummarizationStrategy.Recursive => EstimateRecursive(chunks),
            SummarizationStrategy.Hierarchical => EstimateHierarchical(chunks),
            _ => (chunks.Length, originalTokens)
        };

        // For example, 6 estimated calls give a 12-second estimate. Parallelism is not taken into
        // account.
        var estimatedTime = TimeSpan.FromSeconds(estimatedCalls * 2); // Rough estimate: 2 seconds per LLM call

        // The suggestion is chosen by size thresholds. For example, 15,000 tokens is not under
        // 4,000 but is under 20,000, so Progressive is suggested. Exactly 100,000 tokens or more
        // gives Hierarchical.
        return new SummarizationEstimate(
            estimatedCalls,
            estimatedTokens,
            estimatedTime,
            originalTokens < 4000 ? SummarizationStrategy.OneShot :
            originalTokens < 20000 ? SummarizationStrategy.Progressive :
            originalTokens < 100000 ? SummarizationStrategy.Recursive :
            SummarizationStrategy.Hierarchical
        );
    }

    /// <summary>
    /// Get optimal chunking options for a text
    /// </summary>
    /// <param name="text">Text to chunk</param>
    /// <param name="options">Summarization options</param>
    /// <returns>Optimal chunk options</returns>
    public async Task<ChunkOptions> GetOptimalChunkingAsync(string text, SummarizationOptions options)
    {
        ThrowIfDisposed();

        // Caller-supplied chunk options always win over the per-strategy presets, as they do in
        // GetOptimalChunks.
        if (options.CustomChunkOptions != null)
        {
            return options.CustomChunkOptions;
        }

        // This mapping repeats the one in GetOptimalChunks. Both must change together, or the
        // options reported here will not match the chunks the summarization paths actually use.
        return options.Strategy switch
        {
            SummarizationStrategy.OneShot => ChunkOptions.OneShot,
            SummarizationStrategy.Progressive => ChunkOptions.Progressive,
            SummarizationStrategy.Recursive => ChunkOptions.Recursive,
            SummarizationStrategy.Hierarchical => ChunkOptions.Hierarchical,
            _ => ChunkOptions.Balanced
        };
    }

    /// <summary>
    /// Sends the whole text in one prompt when it fits. Otherwise it hands the text to the
    /// progressive path.
    /// </summary>
    private async Task<SummarizationResult> SummarizeOneShotAsync(
        string text,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        var tokenCount = _llmContext.EstimateTokenCount(text);

        // Check if it fits in context
        var maxAllowed = _llmContext.MaxContextTokens - _llmContext.MaxResponseTokens - 100; // Buffer for prompt
        // For example, with 8,192 context tokens and 1,024 response tokens, maxAllowed is 7,068,
        // and a 7,069-token text falls back. The fallback still chunks with the OneShot preset,
        // because options.Strategy is unchanged.
        if (tokenCount > maxAllowed)
        {
            // Fallback to progressive if too large
            return await SummarizeProgressiveAsync(text, options, cancellationToken);
        }

        // Report progress
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: 1,
            ProcessedChunks: 0,
            TotalLlmCalls: 1,
            CompletedLlmCalls: 0,
            CurrentPhase: "Generating summary",
            Elapsed: stopwatch.Elapsed));

        // Generate summary
        var prompt = options.PromptTemplate.Replace("{text}", text);
        var summary = await _llmContext.GenerateAsync(prompt, cancellationToken);

        // Report completion
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: 1,
            ProcessedChunks: 1,
            TotalLlmCalls: 1,
            CompletedLlmCalls: 1,
            CurrentPhase: "Complete",
            Elapsed: stopwatch.Elapsed));

        // Token counts on the result are estimates from the model context, not counts returned by
        // the model.
        var summaryTokenCount = _llmContext.EstimateTokenCount(summary);

        return SummarizationResult.Create(
            summary: summary,
            strategy: SummarizationStrategy.OneShot,
            originalTokens: tokenCount,
            summaryTokens: summaryTokenCount,
            llmCalls: 1,
            processingTime: stopwatch.Elapsed);
    }

    /// <summary>
    /// Summarizes every chunk independently and in parallel, then makes one combining call over the
    /// joined chunk summaries: chunks.Length + 1 calls in total.
    /// </summary>
    private async Task<SummarizationResult> SummarizeProgressiveAsync(
        string text,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        // Chunk sizes come from CustomChunkOptions or the preset for options.Strategy, which is
        // OneShot when reached through the one-shot fallback.
        var chunks = GetOptimalChunks(text, options);
        var originalTokenCount = _llmContext.EstimateTokenCount(text);

        // Report initial progress
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: chunks.Length,
            ProcessedChunks: 0,
            TotalLlmCalls: chunks.Length,
            CompletedLlmCalls: 0,
            CurrentPhase: "Summarizing chunks",
            Elapsed: stopwatch.Elapsed));

        // Each worker writes only its own slot, so the array keeps chunk order without locking.
        var chunkSummaries = new string[chunks.Length];
        var completedCalls = 0;

        // Process chunks in parallel
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = options.MaxParallelism,
            CancellationToken = cancellationToken
        };

        // The body runs concurrently, so the progress counter below must be updated atomically.
        await Parallel.ForEachAsync(chunks.Select((chunk, index) => new { Chunk = chunk, Index = index }),
            parallelOptions,
            async (item, ct) =>
            {
                var prompt = options.PromptTemplate.Replace("{text}", item.Chunk.Content);
                var summary = await _llmContext.GenerateAsync(prompt, ct);
                chunkSummaries[item.Index] = summary;

                // Report progress
                var completed = Interlocked.Increment(ref completedCalls);
                // Report is called from worker threads, so consecutive reports can arrive out of
                // order. ProcessedChunks carries each report's own count.
                options.Progress?.Report(new SummarizationProgress(
                    TotalChunks: chunks.Length,
                    ProcessedChunks: completed,
                    TotalLlmCalls: chunks.Length,
                    CompletedLlmCalls: completed,
                    CurrentPhase: "Summarizing chunks",
                    Elapsed: stopwatch.Elapsed));
            });

        // Combine summaries
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: chunks.Length,
            ProcessedChunks: chunks.Length,
            TotalLlmCalls: chunks.Length + 1,
            CompletedLlmCalls: chunks.Length,
            CurrentPhase: "Combining summaries",
            Elapsed: stopwatch.Elapsed));

        // Summaries are joined in chunk order, separated by blank lines.
        var combinedText = string.Join("\n\n", chunkSummaries);
        // The combining step uses CombineTemplate and its {summaries} placeholder rather than
        // PromptTemplate and {text}.
        var combinePrompt = options.CombineTemplate.Replace("{summaries}", combinedText);
        // This final call uses the caller's token directly, since it runs after the parallel loop
        // has finished.
        var finalSummary = await _llmContext.GenerateAsync(combinePrompt, cancellationToken);

        // Report completion
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: chunks.Length,
            ProcessedChunks: chunks.Length,
            TotalLlmCalls: chunks.Length + 1,
            CompletedLlmCalls: chunks.Length + 1,
            CurrentPhase: "Complete",
            Elapsed: stopwatch.Elapsed));

        var summaryTokenCount = _llmContext.EstimateTokenCount(finalSummary);

        return SummarizationResult.Create(
            summary: finalSummary,
            strategy: SummarizationStrategy.Progressive,
            originalTokens: originalTokenCount,
            summaryTokens: summaryTokenCount,
            llmCalls: chunks.Length + 1,
            processingTime: stopwatch.Elapsed);
    }

    /// <summary>
    /// Builds a pairwise reduction tree: each level merges neighbouring pieces two at a time until
    /// a single summary remains.
    /// </summary>
    private async Task<SummarizationResult> SummarizeRecursiveAsync(
        string text,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        var chunks = GetOptimalChunks(text, options);
        var originalTokenCount = _llmContext.EstimateTokenCount(text);
        var totalCalls = 0;

        // Start with chunk summaries
        var currentLevel = chunks.Select(c => c.Content).ToArray();
        var level = 0;

        // Each pass summarizes pairs, so n pieces become ceil(n/2): 5 pieces take 3, then 2, then
        // 1 call, 6 in all. A text that yields a single piece still gets one summarizing call.
        while (currentLevel.Length > 1 || level == 0)
        {
            // Level numbers start at 1 in progress messages. TotalLlmCalls grows each level, since
            // the number of levels is not computed in advance.
            level++;
            options.Progress?.Report(new SummarizationProgress(
                TotalChunks: currentLevel.Length,
                ProcessedChunks: 0,
                TotalLlmCalls: totalCalls + currentLevel.Length,
                CompletedLlmCalls: totalCalls,
                CurrentPhase: $"Processing level {level}",
                Elapsed: stopwatch.Elapsed));

            var nextLevel = new List<string>();
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = options.MaxParallelism,
                CancellationToken = cancellationToken
            };

            // Group content in pairs for next level
            var groups = currentLevel.Select((content, index) => new { Content = content, Index = index })
                .GroupBy(x => x.Index / 2)
                .ToArray();

            // Group summaries finish in any order, so each one is tagged with its group key for
            // re-sorting.
            var groupResults = new ConcurrentBag<(int Index, string Summary)>();

            // Groups are keyed by index / 2, so pieces 0 and 1 form group 0 and 2 and 3 form group
            // 1. With an odd count, the last piece is sent alone and is summarized again.
            await Parallel.ForEachAsync(groups, parallelOptions, async (group, ct) =>
            {
                // The two pieces of a pair are joined in order and sent with PromptTemplate. No
                // combining template is used on this path.
                var combinedContent = string.Join("\n\n", group.Select(g => g.Content));
                var prompt = options.PromptTemplate.Replace("{text}", combinedContent);
                var summary = await _llmContext.GenerateAsync(prompt, ct);
                groupResults.Add((group.Key, summary));
            });

            // Sorting by group key keeps the next level in the original text order.
            nextLevel.AddRange(groupResults.OrderBy(r => r.Index).Select(r => r.Summary));
            // Each group is one model call, so the running total equals the sum of the group
            // counts over all levels.
            totalCalls += groups.Length;
            currentLevel = nextLevel.ToArray();
        }

        // Final single result
        options.Progress?.Report(new SummarizationProgress(
            TotalChunks: chunks.Length,
            ProcessedChunks: chunks.Length,
            TotalLlmCalls: totalCalls,
            CompletedLlmCalls: totalCalls,
            CurrentPhase: "Complete",
            Elapsed: stopwatch.Elapsed));

        // After the loop exactly one summary remains, so it is the final result.
        var finalSummary = currentLevel[0];
        var summaryTokenCount = _llmContext.EstimateTokenCount(finalSummary);

        return SummarizationResult.Create(
            summary: finalSummary,
            strategy: SummarizationStrategy.Recursive,
            originalTokens: originalTokenCount,
            summaryTokens: summaryTokenCount,
            llmCalls: totalCalls,
            processingTime: stopwatch.Elapsed);
    }

    /// <summary>
    /// Runs three fixed stages: chunk summaries, section summaries over groups of chunk summaries,
    /// then one combining call. This path reports no progress.
    /// </summary>
    private async Task<SummarizationResult> SummarizeHierarchicalAsync(
        string text,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        var chunks = GetOptimalChunks(text, options);
        var originalTokenCount = _llmContext.EstimateTokenCount(text);

        // Step 1: Summarize all chunks in parallel
        var chunkSummaries = await SummarizeChunksParallelAsync(chunks, options, cancellationToken);

        // Step 2: Group summaries into larger sections and summarize those
        var sectionSize = Math.Max(2, chunks.Length / 10); // At least 2 chunks per section
        // For example, 35 chunks give a section size of max(2, 3) = 3, so 12 sections, the last
        // holding 2 summaries. 7 chunks give size 2 and 4 sections.
        var sections = chunkSummaries
            .Select((summary, index) => new { Summary = summary, Index = index })
            .GroupBy(x => x.Index / sectionSize)
            .Select(g => string.Join("\n\n", g.Select(x => x.Summary)))
            .ToArray();

        // Sections reuse PromptTemplate, the same template as the chunk stage.
        var sectionSummaries = await SummarizeTextsParallelAsync(sections, options, cancellationToken);

        // Step 3: Combine section summaries into final result
        var combinedText = string.Join("\n\n", sectionSummaries);
        var combinePrompt = options.CombineTemplate.Replace("{summaries}", combinedText);
        // Only this last stage uses CombineTemplate.
        var finalSummary = await _llmContext.GenerateAsync(combinePrompt, cancellationToken);

        // The call count is derived from the stage sizes rather than counted: 35 chunks give 35 +
        // 12 + 1 = 48.
        var totalCalls = chunks.Length + sections.Length + 1;
        var summaryTokenCount = _llmContext.EstimateTokenCount(finalSummary);

        return SummarizationResult.Create(
            summary: finalSummary,
            strategy: SummarizationStrategy.Hierarchical,
            originalTokens: originalTokenCount,
            summaryTokens: summaryTokenCount,
            llmCalls: totalCalls,
            processingTime: stopwatch.Elapsed);
    }

    /// <summary>
    /// Sends each chunk's content through PromptTemplate and returns the summaries in chunk order.
    /// </summary>
    private async Task<string[]> SummarizeChunksParallelAsync(
        ChunkResult[] chunks,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        // Pre-sizing the array and writing by index keeps the output in chunk order without a
        // concurrent collection.
        var results = new string[chunks.Length];

        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = options.MaxParallelism,
            CancellationToken = cancellationToken
        };

        await Parallel.ForEachAsync(chunks.Select((chunk, index) => new { Chunk = chunk, Index = index }),
            parallelOptions,
            async (item, ct) =>
            {
                var prompt = options.PromptTemplate.Replace("{text}", item.Chunk.Content);
                // Each index is written by exactly one worker, so no lock is needed.
                results[item.Index] = await _llmContext.GenerateAsync(prompt, ct);
            });

        return results;
    }

    /// <summary>
    /// Same as SummarizeChunksParallelAsync, but over plain strings such as the joined sections.
    /// </summary>
    private async Task<string[]> SummarizeTextsParallelAsync(
        string[] texts,
        SummarizationOptions options,
        CancellationToken cancellationToken)
    {
        // Output slot i always holds the summary of texts[i].
        var results = new string[texts.Length];

        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = options.MaxParallelism,
            CancellationToken = cancellationToken
        };

        await Parallel.ForEachAsync(texts.Select((text, index) => new { Text = text, Index = index }),
            parallelOptions,
            async (item, ct) =>
            {
                var prompt = options.PromptTemplate.Replace("{text}", item.Text);
                results[item.Index] = await _llmContext.GenerateAsync(prompt, ct);
            });

        return results;
    }

    /// <summary>
    /// Chooses chunk options the same way as GetOptimalChunkingAsync and applies them to the text.
    /// </summary>
    private ChunkResult[] GetOptimalChunks(string text, SummarizationOptions options)
    {
        // The ?? binds before the switch expression is used, so the preset is looked up only when
        // no custom options exist.
        var chunkOptions = options.CustomChunkOptions ?? options.Strategy switch
        {
            SummarizationStrategy.OneShot => ChunkOptions.OneShot,
            SummarizationStrategy.Progressive => ChunkOptions.Progressive,
            SummarizationStrategy.Recursive => ChunkOptions.Recursive,
            SummarizationStrategy.Hierarchical => ChunkOptions.Hierarchical,
            _ => ChunkOptions.Balanced
        };

        // The resulting chunk count drives the calls, the parallel work and the cost estimates of
        // every path except an in-budget one-shot.
        return _textChunker.ChunkText(text, chunkOptions);
    }

    /// <summary>
    /// Mirrors SummarizeProgressiveAsync, which makes one call per chunk and then one combining
    /// call.
    /// </summary>
    private static (int Calls, int Tokens) EstimateProgressive(ChunkResult[] chunks)
    {
        // Chunk calls + 1 combine call
        var calls = chunks.Length + 1;
        // Tokens count only the chunked input text, not prompt templates, combining input or model
        // responses.
        var tokens = chunks.Sum(c => c.TokenCount);
        return (calls, tokens);
    }

    /// <summary>
    /// Mirrors the level-by-level pair reduction in SummarizeRecursiveAsync.
    /// </summary>
    private static (int Calls, int Tokens) EstimateRecursive(ChunkResult[] chunks)
    {
        // Log2(chunks) levels, each reducing by half
        var levels = Math.Max(1, (int)Math.Ceiling(Math.Log2(chunks.Length)));
        var calls = 0; // Original chunks are only summarized in pairs, not on their own
        // Each level counts its pair calls: for 8 chunks it adds 4, 2 and 1, giving 7 calls, as
        // the recursive path makes.
        for (int i = 1; i <= levels; i++)
        {
            // Math.Pow returns a double, so the division is fractional before rounding up. For 5
            // chunks the three levels add 3, 2 and 1.
            calls += (int)Math.Ceiling(chunks.Length / Math.Pow(2, i));
        }
        var tokens = chunks.Sum(c => c.TokenCount);
        return (calls, tokens);
    }

    /// <summary>
    /// Mirrors the three stages of SummarizeHierarchicalAsync, using the same section-size rule.
    /// </summary>
    private static (int Calls, int Tokens) EstimateHierarchical(ChunkResult[] chunks)
    {
        // Chunks + sections + combine
        var sectionSize = Math.Max(2, chunks.Length / 10);
        // Integer division for the size but fractional division here: 35 chunks give size 3 and
        // ceil(11.67) = 12 sections.
        var sectionCount = (int)Math.Ceiling((double)chunks.Length / sectionSize);
        // For 35 chunks this gives 35 + 12 + 1 = 48, the same total that
        // SummarizeHierarchicalAsync reports.
        var calls = chunks.Length + sectionCount + 1;
        // As in the other estimates, only the input chunks' tokens are counted.
        var tokens = chunks.Sum(c => c.TokenCount);
        return (calls, tokens);
    }
}
