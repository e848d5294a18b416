/*
 * Delegates counting to whichever ITokenizer is injected and sums it over a chat's messages to
 * test them against a token budget.
 */
namespace Selmerel.Transfer.Server.Chat;

public class TokenCounter
{
    ITokenizer tokenizer;

    public TokenCounter(ITokenizer tokenizer)
    {
        this.tokenizer = tokenizer;
    }

    public int CountTokens(string text)
    {
        return tokenizer.CountTokens(text);
    }

    /// <summary>
    /// The comparison is strict, so a total equal to the limit returns false.
    /// </summary>
    public bool WillExceedLimit(Chat thread, int limit)
    {
        var tokens = thread.Messages.Sum(m => CountTokens(m.Content));
        return tokens > limit;
    }
}
