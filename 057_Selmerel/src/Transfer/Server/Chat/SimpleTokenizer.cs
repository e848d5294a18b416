/*
 * Estimates token counts from text length alone and splits text on whitespace. The two are
 * independent, so Tokenize(text).Count can differ from CountTokens(text).
 */
namespace Selmerel.Transfer.Server.Chat;

public class SimpleTokenizer : ITokenizer
{
    private const int AVERAGE_CHARS_PER_TOKEN = 4;

    /// <summary>
    /// Rounds up, so 10 characters gives 10 / 4 = 2.5, which becomes 3 tokens, and an empty string
    /// gives 0.
    /// </summary>
    public int CountTokens(string text)
    {
        // Simple approximation based on GPT tokenization
        return (int)Math.Ceiling(text.Length / (double)AVERAGE_CHARS_PER_TOKEN);
    }

    public List<string> Tokenize(string text)
    {
        return text.Split([' ', '\n', '\r', '\t'], StringSplitOptions.RemoveEmptyEntries).ToList();
    }
}
