/*
 * Produces a pseudo-translation by reversing each space-separated word, so translated strings
 * stand out while placeholders and numbers stay readable. The array overload writes each result
 * into the TranslationText it came from and raises Progress once per item. The async overload runs
 * that same loop on the thread pool.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Selmerel.Localization.Translation;

internal class Reverser : ITranslationProvider
{
    public TranslatorEvent Progress { get; set; }

    public void Translate(TranslationText[] translationText)
    {
        foreach (var text in translationText)
        {
            text.TranslatedText = Translate(text.SourceText);
            Progress?.Invoke(new TranslatorEventArgs("Translated " + text.SourceText + " to " + text.TranslatedText));
        }
    }

    public Task TranslateAsync(TranslationText[] texts)
    {
        return Task.Run(() => Translate(texts));
    }

    public string Translate(string str)
    {
        string[] fragments = str.Split(' ');
        var buffer = new StringBuilder(str.Length);

        foreach (string fragment in fragments)
        {
            if (buffer.Length > 0)
            {
                buffer.Append(' ');
            }

            buffer.Append(ReverseWord(fragment));
        }

        return buffer.ToString();
    }

    /// <summary>
    /// Tokens with braces or digits come back unchanged. This keeps placeholders such as {0}, and
    /// the all-digit line-break markers that Translator inserts, intact through reversal.
    /// </summary>
    private string ReverseWord(string token)
    {
        // do not translate tokens that contain any of the following characters
        if (token.IndexOfAny(new[] { '{', '}' }) >= 0)
        {
            return token;
        }

        // do not translate tokens that contain any digits
        if (token.Any(char.IsDigit))
        {
            return token;
        }

        // if token starts with an &, move token to end of word
        if (token.StartsWith("&"))
        {
            // Moving a leading & to the end puts it back in front after reversal, e.g. "&File"
            // becomes "File&" and then "&eliF".
            token = token.Substring(1) + "&";
        }

        return Reverse(token);
    }

    private static string Reverse(string str)
    {
        var buffer = new StringBuilder(str.Length);

        for (int n = str.Length - 1; n >= 0; n--)
        {
            buffer.Append(str[n]);
        }

        return buffer.ToString();
    }
}
