namespace Selmerel.Transfer;

/// <summary>
/// Edits of pattern text, which is a fixed-width row of position classes.
/// </summary>
public static class PatternTextExtensions
{
    /// <summary>
    /// Returns a copy of the text with the character at index replaced, so the length and every
    /// other position stay the same.
    /// </summary>
    public static string SetAt(this string text, int index, char c)
    {
        var chars = text.ToCharArray();
        chars[index] = c;
        return new string(chars);
    }
}
