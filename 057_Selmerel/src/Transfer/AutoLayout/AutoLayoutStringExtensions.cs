using System;

namespace Selmerel.Transfer.AutoLayout
{
    /// <summary>
    /// Text helpers for the column and token detection of report lines.
    /// </summary>
    public static class AutoLayoutStringExtensions
    {
        /// <summary>
        /// True when the text holds two whitespace characters in a row, as text spanning several
        /// report columns does.
        /// </summary>
        public static bool ContainsConsecutiveWhitespaces(this string text)
        {
            if (string.IsNullOrEmpty(text)) return false;

            for (var i = 1; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]) && char.IsWhiteSpace(text[i - 1])) return true;
            }

            return false;
        }

        /// <summary>
        /// The text from start to end (exclusive), widened to whole words: a word cut at either
        /// end is taken in full. For example, "Customer Name" with start 2 and end 10 gives
        /// "Customer Name". Positions beyond the text are clipped to it.
        /// </summary>
        public static string GetWholeWord(this string text, int start, int end)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;

            start = Math.Max(0, Math.Min(start, text.Length));
            end = Math.Max(start, Math.Min(end, text.Length));

            while (start > 0 && !char.IsWhiteSpace(text[start - 1]))
            {
                start--;
            }

            while (end < text.Length && end > 0 && !char.IsWhiteSpace(text[end - 1]) && !char.IsWhiteSpace(text[end]))
            {
                end++;
            }

            return text.Substring(start, end - start).Trim();
        }
    }
}
