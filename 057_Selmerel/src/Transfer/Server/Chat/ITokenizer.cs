namespace Selmerel.Transfer.Server.Chat;

/// <summary>
/// Interface for tokenizing text for AI/LLM processing.
/// </summary>
public interface ITokenizer
{
    int CountTokens(string text);
    
    /// <summary>
    /// Default implementation runs the synchronous count; implementers may override it.
    /// </summary>
    Task<int> CountTokensAsync(string text)
    {
        return Task.FromResult(CountTokens(text));
    }
}
