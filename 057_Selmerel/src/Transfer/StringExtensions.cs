using System;
using System.Linq;

namespace Selmerel.Transfer;

public static class StringExtensions
{
    /// <summary>
    /// Indents each line in the specified text by the given indent string.
    /// </summary>
    /// <param name="text">The text to be indented.</param>
    /// <param name="indent">The string used for indentation.</param>
    /// <returns>The text with each line indented by the specified indent string.</returns>
    public static string IndentLines(this string text, string indent)
    {
        string result = string.Join(Environment.NewLine, text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)
            .Select(line => indent + line));
        return result;
    }
}
