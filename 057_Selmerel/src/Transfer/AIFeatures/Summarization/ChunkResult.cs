using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Represents a chunk of text with metadata
/// </summary>
public record ChunkResult
{
    /// <summary>
    /// Chunk identifier (0-based index)
    /// </summary>
    public required int Id { get; init; }
    
    /// <summary>
    /// The actual text content
    /// </summary>
    public required string Content { get; init; }
    
    /// <summary>
    /// Text content of the chunk (same as Content, for compatibility)
    /// </summary>
    public string Text => Content;
    
    /// <summary>
    /// Starting character position in the original text
    /// </summary>
    public int StartIndex { get; init; }
    
    /// <summary>
    /// Ending character position in the original text
    /// </summary>
    public int EndIndex { get; init; }
    
    /// <summary>
    /// Estimated token count
    /// </summary>
    public required int TokenCount { get; init; }
    
    /// <summary>
    /// Type of chunking applied
    /// </summary>
    public required ChunkType ChunkType { get; init; }

    /// <summary>
    /// Length of the chunk content (computed property)
    /// </summary>
    public int Length => Content.Length;
}
