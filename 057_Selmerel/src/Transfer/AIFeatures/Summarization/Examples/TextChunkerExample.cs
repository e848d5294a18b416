/*
 * Runs one TextChunker over a fixed four-paragraph sample with each chunking strategy and prints
 * each chunk's Id, type, token estimate and opening text, then chunks three short documents as a
 * batch. CreateEmbeddedChunksAsync follows the same path, but it sends each ChunkSmart chunk to an
 * IEmbeddingProvider and pairs the returned vector with the chunk's fields. The chunker keeps no
 * per-call data in fields, so one instance serves every example until it is disposed at the end of
 * the method.
 */
using Selmerel.Transfer.Memory;

namespace Selmerel.Transfer.AiFeatures.Summarization.Examples;

/// <summary>
/// Example usage of the TextChunker class for various AI summarization scenarios.
/// </summary>
public static class TextChunkerExample
{
    /// <summary>
    /// Demonstrates different chunking strategies for AI summarization.
    /// </summary>
    public static void RunExamples()
    {
        // Blank lines separate four paragraphs, which the chunker's paragraph separator (newline,
        // optional whitespace, newline) splits apart; the single line breaks inside each paragraph
        // stay in its text.
        var longText = @"Artificial Intelligence (AI) has revolutionized many industries over the past decade. 
From healthcare to finance, AI systems are being deployed to solve complex problems 
and automate repetitive tasks.

Machine Learning, a subset of AI, focuses on creating algorithms that can learn 
from data without being explicitly programmed. This approach has led to breakthrough 
applications in image recognition, natural language processing, and predictive analytics.

Deep Learning, which uses neural networks with multiple layers, has been particularly 
successful in tasks involving pattern recognition. These systems can now outperform 
humans in specific domains like image classification and strategic games.

The future of AI looks promising, with ongoing research in areas like reinforcement 
learning, quantum computing, and explainable AI. However, ethical considerations 
around bias, privacy, and job displacement remain important challenges to address.";

        using var chunker = new TextChunker();
        
        // Example 1: Smart chunking (automatically chooses best method)
        Console.WriteLine("=== Smart Chunking ===");
        var smartChunks = chunker.ChunkSmart(longText);
        DisplayChunks(smartChunks);

        // Example 2: Sentence-based chunking
        Console.WriteLine("\n=== Sentence Chunking ===");
        var sentenceChunks = chunker.ChunkBySentences(longText, ChunkOptions.Small);
        DisplayChunks(sentenceChunks);

        // Example 3: Paragraph-based chunking
        Console.WriteLine("\n=== Paragraph Chunking ===");
        var paragraphChunks = chunker.ChunkByParagraphs(longText);
        DisplayChunks(paragraphChunks);

        // Example 4: Custom fixed-size chunking
        Console.WriteLine("\n=== Custom Fixed-Size Chunking ===");
        // ChunkBySize slides a 300-character window forward by 250 (ChunkSize minus OverlapSize)
        // over the whitespace-collapsed text. With word boundaries preserved, a window that does
        // not reach the end is cut back to its last space only when that space lies past index
        // 240. Each token estimate is the length divided by four, so a full 300-character window
        // counts 75.
        var customOptions = new ChunkOptions
        {
            ChunkSize = 300,
            OverlapSize = 50,
            MaxTokens = 75,
            PreserveWordBoundaries = true
        };
        var fixedChunks = chunker.ChunkBySize(longText, customOptions);
        DisplayChunks(fixedChunks);

        // Example 5: Batch document processing
        Console.WriteLine("\n=== Batch Processing ===");
        var documents = new[]
        {
            "First document about AI applications in healthcare.",
            "Second document discussing machine learning algorithms.",
            "Third document exploring deep learning architectures."
        };

        // Each document has no blank line and is a single sentence, so ChunkSmart returns one
        // chunk with Id 1, and the offset yields Ids 1, 1001 and 2001; Ids stay distinct while a
        // document produces fewer than 1000 chunks.
        var allChunks = documents.SelectMany((doc, index) => 
            chunker.ChunkSmart(doc).Select(chunk => chunk with { Id = index * 1000 + chunk.Id })
        ).ToArray();

        Console.WriteLine($"Processed {documents.Length} documents into {allChunks.Length} chunks");
    }

    /// <summary>
    /// Displays chunk information for demonstration purposes.
    /// </summary>
    private static void DisplayChunks(ChunkResult[] chunks)
    {
        foreach (var chunk in chunks)
        {
            Console.WriteLine($"Chunk {chunk.Id} ({chunk.ChunkType}, {chunk.TokenCount} tokens):");
            // Math.Min keeps the range inside chunks shorter than 100 characters; the ellipsis is
            // printed whether or not anything was cut.
            Console.WriteLine($"  {chunk.Content[..Math.Min(100, chunk.Content.Length)]}...");
            Console.WriteLine();
        }
    }
    
    /// <summary>
    /// Demonstrates creating embedded chunks ready for RAG/vector database storage.
    /// </summary>
    /// <param name="text">Text to process</param>
    /// <param name="embeddingProvider">AI provider for embeddings</param>
    /// <returns>Embedded chunks ready for vector storage</returns>
    public static async Task<EmbeddedChunk[]> CreateEmbeddedChunksAsync(
        string text, 
        IEmbeddingProvider embeddingProvider,
        ChunkOptions? options = null)
    {
        using var chunker = new TextChunker();
        var chunks = chunker.ChunkSmart(text, options);
        
        var embeddedChunks = new List<EmbeddedChunk>();
        
        // Embeddings are requested one at a time and awaited in chunk order, so the array matches
        // ChunkSmart's order; empty or whitespace text yields no chunks and no provider call.
        foreach (var chunk in chunks)
        {
            var embedding = await embeddingProvider.GetEmbeddingAsync(chunk.Content);
            embeddedChunks.Add(new EmbeddedChunk
            {
                Id = chunk.Id,
                Content = chunk.Content,
                TokenCount = chunk.TokenCount,
                ChunkType = chunk.ChunkType,
                Embedding = embedding
            });
        }
        
        return embeddedChunks.ToArray();
    }
}
