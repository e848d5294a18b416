using SharpToken;

namespace Selmerel.Transfer.Server.Chat;

/// <summary>
/// Tokenizer implementation using SharpToken for accurate token counting
/// </summary>
public class TiktokenTokenizer : ITokenizer
{
    private readonly GptEncoding _encoding;

    /// <summary>
    /// Creates a new TiktokenTokenizer with the specified encoding
    /// </summary>
    /// <param name="encodingName">
    ///     Supported encodings:
    ///     - "cl100k_base" (default): GPT-3.5, GPT-4
    ///     - "p50k_base": Code models
    ///     - "r50k_base": Older models
    /// </param>
    public TiktokenTokenizer(string encodingName = "cl100k_base")
    {
        // Throws for an encoding name SharpToken does not know, so a bad name fails at
        // construction.
        _encoding = GptEncoding.GetEncoding(encodingName);
    }

    /// <summary>
    /// Counts the number of tokens in a string
    /// </summary>
    /// <param name="text">The text to count tokens for</param>
    /// <returns>Number of tokens</returns>
    public int CountTokens(string text)
    {
        // Both special-token arguments are passed as null.
        return _encoding.Encode(text, null, null).Count;
    }

    /// <summary>
    /// Counts tokens in a text file
    /// </summary>
    /// <param name="filePath">Path to the file</param>
    /// <returns>Number of tokens in the file</returns>
    public int CountTokensFromFile(string filePath)
    {
        string text = File.ReadAllText(filePath);
        // Reads the whole file into memory before counting.
        return CountTokens(text);
    }

    public List<string> Tokenize(string text)
    {
        var tokens = _encoding.Encode(text); // Get token IDs
        // Each token decoded alone; a multi-byte character split across tokens decodes into
        // fragments.
        return tokens.Select(t => _encoding.Decode([t])).ToList();
    }
}
