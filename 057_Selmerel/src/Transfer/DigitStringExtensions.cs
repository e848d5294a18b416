namespace Selmerel.Transfer;

public static class DigitStringExtensions
{
    /// <summary>
    /// Returns the text without the digits at its end, e.g. "Amount12" gives "Amount".
    /// </summary>
    public static string GetWithoutTrailingDigits(this string text)
    {
        if (text == null)
            return null;

        var end = text.Length;
        while (end > 0 && char.IsDigit(text[end - 1]))
            end--;

        return text.Substring(0, end);
    }
}
