using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Transfer.AiFeatures.Summarization;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Provides configurable text chunking capabilities with multiple strategies optimized for AI summarization workflows.
/// Supports client-side chunking when AI providers don't offer built-in chunking services.
/// </summary>
public sealed class TextChunker : DisposableBase
{
    /// <summary>
    /// A run of terminal punctuation counts as a sentence end only when followed by whitespace and
    /// an uppercase ASCII letter, or by the end of the text, so "e.g. foo" or "3.5" do not split.
    /// </summary>
    private static readonly Regex sentenceEndPattern = 
        new(@"[.!?]+(?=\s+[A-Z]|\s*$)", RegexOptions.Compiled);
    
    /// <summary>
    /// A paragraph break is a blank line, possibly holding spaces, with either LF or CRLF endings.
    /// </summary>
    private static readonly Regex paragraphSeparator = 
        new("\\r?\\n\\s*\\r?\\n", RegexOptions.Compiled);
    
    private static readonly Regex whitespacePattern = 
        new(@"\s+", RegexOptions.Compiled);

    /// <summary>
    /// Analyzes the given text and automatically chooses the best chunking strategy for AI summarization.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="strategy">The summarization strategy being used</param>
    /// <param name="options">Chunking configuration options</param>
    /// <returns>Array of chunks optimized for the chosen summarization strategy</returns>
    public ChunkResult[] ChunkForSummarization(
        string text, 
        SummarizationStrategy strategy, 
        ChunkOptions? options = null)
    {
        // A null options argument falls back to the shared defaults; any strategy not listed goes
        // to smart chunking.
        options ??= ChunkOptions.Default;
        
        return strategy switch
        {
            SummarizationStrategy.Progressive => ChunkForProgressive(text, options),
            SummarizationStrategy.Recursive => ChunkForRecursive(text, options),
            SummarizationStrategy.Hierarchical => ChunkForHierarchical(text, options),
            SummarizationStrategy.OneShot => ChunkForOneShot(text, options),
            _ => ChunkSmart(text, options)
        };
    }
    
    /// <summary>
    /// Optimizes chunking specifically for progressive summarization strategy.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking options</param>
    /// <returns>Chunks optimized for progressive summarization</returns>
    public ChunkResult[] ChunkForProgressive(string text, ChunkOptions? options = null)
    {
        // Each setting is raised to at least a floor and never lowered. A null options gives
        // Max(250, 800) = 800 tokens, 3000 characters and 300 overlap.
        options = (options ?? ChunkOptions.Default) with 
        { 
            MaxTokens = Math.Max(options?.MaxTokens ?? 250, 800),
            ChunkSize = Math.Max(options?.ChunkSize ?? 1000, 3000),
            OverlapSize = Math.Max(options?.OverlapSize ?? 200, 300)
        };
        
        return ChunkByParagraphs(text, options);
    }
    
    /// <summary>
    /// Optimizes chunking specifically for recursive summarization strategy.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking options</param>
    /// <returns>Chunks optimized for recursive summarization</returns>
    public ChunkResult[] ChunkForRecursive(string text, ChunkOptions? options = null)
    {
        // Overlap is kept as given here, not floored, unlike the other strategies.
        options = (options ?? ChunkOptions.Default) with 
        { 
            MaxTokens = Math.Max(options?.MaxTokens ?? 250, 500),  // Smaller for parallel processing
            ChunkSize = Math.Max(options?.ChunkSize ?? 1000, 2000),
            OverlapSize = options?.OverlapSize ?? 200
        };
        
        return ChunkSmart(text, options);
    }
    
    /// <summary>
    /// Optimizes chunking specifically for hierarchical summarization strategy.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking options</param>
    /// <returns>Chunks optimized for hierarchical summarization (fine-grained)</returns>
    public ChunkResult[] ChunkForHierarchical(string text, ChunkOptions? options = null)
    {
        // Options are passed straight through, so hierarchical chunks use the caller's or default
        // sizes unchanged.
        return ChunkByParagraphs(text, options);
    }
    
    /// <summary>
    /// Optimizes chunking specifically for one-shot summarization strategy.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking options</param>
    /// <returns>Chunks optimized for one-shot summarization (maximum context)</returns>
    public ChunkResult[] ChunkForOneShot(string text, ChunkOptions? options = null)
    {
        // With defaults this yields 1500 tokens, 6000 characters and 500 overlap per chunk.
        options = (options ?? ChunkOptions.Default) with 
        { 
            MaxTokens = Math.Max(options?.MaxTokens ?? 250, 1500),  // Max tokens per chunk
            ChunkSize = Math.Max(options?.ChunkSize ?? 1000, 6000), // Large chunks
            OverlapSize = Math.Max(options?.OverlapSize ?? 200, 500) // More overlap for context
        };
        
        return ChunkBySize(text, options);
    }
    
    /// <summary>
    /// Estimates the total cost and complexity of summarizing the given text with the specified strategy.
    /// </summary>
    /// <param name="text">The text to analyze</param>
    /// <param name="strategy">The summarization strategy</param>
    /// <param name="batchSize">Batch size for API calls</param>
    /// <returns>Estimated chunks, API calls needed, and total tokens</returns>
    public (int ChunkCount, int EstimatedApiCalls, int TotalTokens) EstimateSummarizationCost(
        string text, 
        SummarizationStrategy strategy, 
        int batchSize = 10)
    {
        // Chunks with default options for the strategy, so the estimate matches what
        // ChunkForSummarization would produce.
        var chunks = ChunkForSummarization(text, strategy);
        
        // Every strategy except Recursive is counted as one model call per chunk.
        return strategy switch
        {
            SummarizationStrategy.Progressive => (
                chunks.Length, 
                chunks.Length, 
                chunks.Sum(c => c.TokenCount)
            ),
            SummarizationStrategy.Recursive => EstimateRecursiveCalls(chunks, batchSize),
            SummarizationStrategy.OneShot => (
                chunks.Length, 
                chunks.Length, 
                chunks.Sum(c => c.TokenCount)
            ),
            _ => (
                chunks.Length, 
                chunks.Length, 
                chunks.Sum(c => c.TokenCount)
            )
        };
    }
    
    /// <summary>
    /// Estimates API calls needed for recursive summarization.
    /// </summary>
    private static (int ChunkCount, int EstimatedApiCalls, int TotalTokens) EstimateRecursiveCalls(
        ChunkResult[] chunks, 
        int batchSize)
    {
        // Counts a reduction tree: each level groups results into batches of batchSize, one call
        // per batch, until a single result remains. For 25 chunks and batch size 10: 3 calls, then
        // 1, giving 4. One chunk or none gives 0 calls.
        var totalApiCalls = 0;
        var currentLevel = chunks.Length;
        
        while (currentLevel > 1)
        {
            // A batchSize below two is counted as two, since a call must merge at least two
            // results for the level count to shrink.
            var batches = (int)Math.Ceiling((double)currentLevel / Math.Max(batchSize, 2));
            totalApiCalls += batches;
            currentLevel = batches;
        }
        
        return (chunks.Length, totalApiCalls, chunks.Sum(c => c.TokenCount));
    }
    
    /// <summary>
    /// Chunks text by fixed character size with optional overlap.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking configuration options</param>
    /// <returns>Array of chunks</returns>
    public ChunkResult[] ChunkBySize(string text, ChunkOptions? options = null)
    {
        options ??= ChunkOptions.Default;
        
        if (string.IsNullOrWhiteSpace(text))
            return [];

        var normalizedText = NormalizeText(text);
        var chunks = new List<ChunkResult>();
        var chunkId = 0;

        // The step is ChunkSize minus OverlapSize, so OverlapSize must be smaller than ChunkSize
        // or the loop never advances. With 300 and 50, chunks start at 0, 250, 500 and so on.
        for (var i = 0; i < normalizedText.Length; i += options.ChunkSize - options.OverlapSize)
        {
            // Offsets refer to the whitespace-normalized text, not the caller's original string.
            var chunkEnd = Math.Min(i + options.ChunkSize, normalizedText.Length);
            var chunkContent = normalizedText[i..chunkEnd];

            // The last chunk is never trimmed back, so the tail of the text is always included.
            if (chunkEnd < normalizedText.Length && options.PreserveWordBoundaries)
            {
                // Find the last word boundary
                var lastSpaceIndex = chunkContent.LastIndexOf(' ');
                // Cutting back to a space happens only when the space lies in the last 20% of the
                // chunk. With 300 characters the space must sit after index 240.
                if (lastSpaceIndex > chunkContent.Length * 0.8) // Only if we don't lose too much content
                {
                    chunkContent = chunkContent[..lastSpaceIndex];
                    // The next start still advances by the fixed step from i, not from this
                    // shortened end.
                    chunkEnd = i + lastSpaceIndex;
                }
            }

            chunks.Add(new ChunkResult
            {
                Id = ++chunkId,
                Content = chunkContent.Trim(),
                StartIndex = i,
                EndIndex = chunkEnd,
                TokenCount = EstimateTokenCount(chunkContent),
                ChunkType = ChunkType.FixedSize
            });

            // Stops once the end is reached, so no trailing chunk holds only overlap.
            if (chunkEnd >= normalizedText.Length)
                break;
        }

        return chunks.ToArray();
    }

    /// <summary>
    /// Chunks text by sentences, ensuring sentence boundaries are preserved.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking configuration options</param>
    /// <returns>Array of chunks</returns>
    public ChunkResult[] ChunkBySentences(string text, ChunkOptions? options = null)
    {
        options ??= ChunkOptions.Default;
        
        if (string.IsNullOrWhiteSpace(text))
            return [];

        var sentences = ExtractSentences(text);
        var chunks = new List<ChunkResult>();
        var currentChunk = new StringBuilder();
        var chunkId = 0;
        var startIndex = 0;

        foreach (var sentence in sentences)
        {
            // Tests the combined text before adding, so a chunk goes over MaxTokens only when a
            // single sentence alone is larger.
            var potentialContent = currentChunk.Length == 0 
                ? sentence 
                : $"{currentChunk} {sentence}";

            if (EstimateTokenCount(potentialContent) > options.MaxTokens && currentChunk.Length > 0)
            {
                // Save current chunk
                chunks.Add(CreateSentenceChunk(++chunkId, currentChunk.ToString(), startIndex));
                currentChunk.Clear();

                // Add overlap if configured
                if (options.OverlapSize > 0 && chunks.Count > 0)
                {
                    var overlapContent = GetOverlapText(chunks[^1].Content, options.OverlapSize);
                    currentChunk.Append(overlapContent);
                }

                // StartIndex here holds a count of chunks, not a character offset.
                startIndex = chunks.Count;
            }

            if (currentChunk.Length > 0)
                currentChunk.Append(' ');
            currentChunk.Append(sentence);
        }

        // Add final chunk
        if (currentChunk.Length > 0)
        {
            chunks.Add(CreateSentenceChunk(++chunkId, currentChunk.ToString(), startIndex));
        }

        return chunks.ToArray();
    }

    /// <summary>
    /// Chunks text by paragraphs, ensuring paragraph boundaries are preserved.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking configuration options</param>
    /// <returns>Array of chunks</returns>
    public ChunkResult[] ChunkByParagraphs(string text, ChunkOptions? options = null)
    {
        options ??= ChunkOptions.Default;
        
        if (string.IsNullOrWhiteSpace(text))
            return [];

        // Empty and whitespace-only paragraphs are dropped, and each one is trimmed.
        var paragraphs = paragraphSeparator
            .Split(text)
            .Where(p => !string.IsNullOrWhiteSpace(p))
            .Select(p => p.Trim())
            .ToArray();

        var chunks = new List<ChunkResult>();
        var currentChunk = new StringBuilder();
        var chunkId = 0;

        foreach (var paragraph in paragraphs)
        {
            var potentialContent = currentChunk.Length == 0 
                ? paragraph 
                : $"{currentChunk}\n\n{paragraph}";

            // A paragraph longer than MaxTokens still becomes a chunk of its own; ChunkSmart
            // splits such chunks later.
            if (EstimateTokenCount(potentialContent) > options.MaxTokens && currentChunk.Length > 0)
            {
                // Save current chunk
                chunks.Add(new ChunkResult
                {
                    Id = ++chunkId,
                    Content = currentChunk.ToString().Trim(),
                    TokenCount = EstimateTokenCount(currentChunk.ToString()),
                    ChunkType = ChunkType.Paragraph
                });

                currentChunk.Clear();

                // Add overlap if configured
                if (options.OverlapSize > 0 && chunks.Count > 0)
                {
                    // Overlap is measured in characters, while MaxTokens is measured in estimated
                    // tokens.
                    var overlapContent = GetOverlapText(chunks[^1].Content, options.OverlapSize);
                    currentChunk.Append(overlapContent);
                }
            }

            if (currentChunk.Length > 0)
                currentChunk.Append("\n\n");
            currentChunk.Append(paragraph);
        }

        // Add final chunk
        if (currentChunk.Length > 0)
        {
            chunks.Add(new ChunkResult
            {
                Id = ++chunkId,
                Content = currentChunk.ToString().Trim(),
                TokenCount = EstimateTokenCount(currentChunk.ToString()),
                ChunkType = ChunkType.Paragraph
            });
        }

        return chunks.ToArray();
    }

    /// <summary>
    /// Smart chunking that tries different strategies and selects the best approach.
    /// Uses paragraph-based chunking first, then sentence-based for oversized paragraphs.
    /// </summary>
    /// <param name="text">The text to chunk</param>
    /// <param name="options">Chunking configuration options</param>
    /// <returns>Array of chunks</returns>
    public ChunkResult[] ChunkSmart(string text, ChunkOptions? options = null)
    {
        options ??= ChunkOptions.Default;
        
        if (string.IsNullOrWhiteSpace(text))
            return [];

        // First try paragraph-based chunking
        var paragraphChunks = ChunkByParagraphs(text, options);
        
        // If all paragraph chunks are within limits, use them
        if (paragraphChunks.All(c => c.TokenCount <= options.MaxTokens))
            return paragraphChunks;

        // Otherwise, break down oversized paragraphs into sentences
        var finalChunks = new List<ChunkResult>();
        var chunkId = 0;

        foreach (var chunk in paragraphChunks)
        {
            if (chunk.TokenCount <= options.MaxTokens)
            {
                finalChunks.Add(chunk with { Id = ++chunkId });
            }
            else
            {
                // Sentence chunks come from the chunk text alone, so their StartIndex counts only
                // within that chunk.
                var sentenceChunks = ChunkBySentences(chunk.Content, options);
                foreach (var sentenceChunk in sentenceChunks)
                {
                    finalChunks.Add(sentenceChunk with { Id = ++chunkId });
                }
            }
        }

        return finalChunks.ToArray();
    }

    /// <summary>
    /// Splitting removes the punctuation, so the matches are added back in order. The last piece
    /// gets none, which can drop a final "." when the text ends in punctuation.
    /// </summary>
    private static string[] ExtractSentences(string text)
    {
        var sentences = sentenceEndPattern
            .Split(text)
            .Where(s => !string.IsNullOrWhiteSpace(s))
            .Select(s => s.Trim())
            .ToArray();

        // Re-add the sentence-ending punctuation
        var result = new List<string>();
        var matches = sentenceEndPattern.Matches(text);
        var matchIndex = 0;

        for (var i = 0; i < sentences.Length; i++)
        {
            var sentence = sentences[i];
            if (matchIndex < matches.Count && i < sentences.Length - 1)
            {
                sentence += matches[matchIndex].Value;
                matchIndex++;
            }
            result.Add(sentence);
        }

        return result.ToArray();
    }

    private static ChunkResult CreateSentenceChunk(int id, string text, int startIndex)
    {
        return new ChunkResult
        {
            Id = id,
            Content = text.Trim(),
            StartIndex = startIndex,
            TokenCount = EstimateTokenCount(text),
            ChunkType = ChunkType.Sentence
        };
    }

    /// <summary>
    /// Returns the last overlapSize characters, moved forward to the first space so the result does
    /// not open mid-word. Text no longer than the overlap is returned whole.
    /// </summary>
    private static string GetOverlapText(string text, int overlapSize)
    {
        if (text.Length <= overlapSize)
            return text;

        var overlapText = text[^overlapSize..];
        
        // Try to find a good breaking point (word boundary)
        var firstSpaceIndex = overlapText.IndexOf(' ');
        return firstSpaceIndex > 0 
            ? overlapText[firstSpaceIndex..].Trim()
            : overlapText;
    }

    /// <summary>
    /// Collapses every run of whitespace, line breaks included, into one space.
    /// </summary>
    private static string NormalizeText(string text)
    {
        // Normalize whitespace and remove excessive line breaks
        return whitespacePattern.Replace(text.Trim(), " ");
    }

    /// <summary>
    /// About 4 characters per token, with at least 1: 10 characters give 2 and 3 characters give 1.
    /// </summary>
    private static int EstimateTokenCount(string text)
    {
        // Rough estimation: 1 token ≈ 4 characters for English
        return Math.Max(1, text.Length / 4);
    }

    /// <summary>
    /// Chunk the input text according to the specified options and return an array of <see cref="ChunkResult"/>.
    /// </summary>
    public ChunkResult[] ChunkText(string text, ChunkOptions? options = null)
    {
        options ??= ChunkOptions.Default;

        // Picks the method from options.Type; unknown values fall back to smart chunking.
        return options.Type switch
        {
            ChunkType.FixedSize => ChunkBySize(text, options),
            ChunkType.Sentence => ChunkBySentences(text, options),
            ChunkType.Paragraph => ChunkByParagraphs(text, options),
            ChunkType.Smart => ChunkSmart(text, options),
            _ => ChunkSmart(text, options)
        };
    }
}
