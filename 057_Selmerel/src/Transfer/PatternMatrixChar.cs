/*
 * Merges a pattern character with a line character into the most specific class that both belong
 * to. The checks run in a fixed order: noMatch stays noMatch, an unset slot takes a non-blank line
 * char, and equal chars are kept. After that, Alpha, Numeric, AlphaNumeric, Blank and NonBlank are
 * tried in turn, and noMatch is returned if none fits.
 */
namespace Selmerel.Transfer;

internal class PatternMatrixChar
{
    internal const char zero = '\0'; //Never Set
    internal const char noMatch = '\u00FF'; // Matches nothing

    /// <summary>
    /// Computes the pattern matrix char.
    /// </summary>
    /// <param name="mc">The given char.</param>
    /// <param name="lc">The line char.</param>
    /// <returns>A char based on the degree of match.</returns>
    // ReSharper disable once InconsistentNaming
    public static char GetPatternMatrixChar(char mc, char lc)
    {
        // Only ASCII letters count, so the non-ASCII class markers below are never taken for
        // letters.
        static bool IsLetter(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        bool IsAlpha()
        {
            return IsLetter(lc) && (mc == Alpha || IsLetter(mc));
        }

        bool IsNumeric()
        {
            return char.IsDigit(lc) && (char.IsDigit(mc) || mc == Numeric );
        }

        // Example: mc Numeric with lc 'a' fails the Alpha and Numeric tests but passes here,
        // giving AlphaNumeric.
        bool IsAlphaNumeric()
        {
            return (char.IsDigit(lc) && (mc == AlphaNumeric || mc == Alpha || IsLetter(mc))) || (IsLetter(lc) && (mc == AlphaNumeric || IsLetter(mc) || mc == Numeric || char.IsDigit(mc)));
        }

        bool IsNonBlank()
        {
            return char.IsWhiteSpace(lc) == false && mc != Blank;
        }

        bool IsBlank()
        {
            return char.IsWhiteSpace(lc) && mc == Blank;
        }

        if (mc == noMatch)
        {
            return noMatch;
        }

        // An unset slot paired with a whitespace line char falls through every test and yields
        // noMatch.
        if (mc == zero && char.IsWhiteSpace(lc) == false)
        {
            return lc;
        }

        if (mc == lc)
        {
            return mc;
        }

        if (IsAlpha())
        {
            return Alpha;
        }

        if (IsNumeric())
        {
            return Numeric;
        }

        if (IsAlphaNumeric())
        {
            return AlphaNumeric;
        }

        if (IsBlank())
        {
            return Blank;
        }

        if (IsNonBlank())
        {
            return NonBlank;
        }

        return noMatch; 
    }

    internal const char Alpha = 'Ã';
    internal const char Numeric = 'Ñ';
    internal const char AlphaNumeric = 'Æ';
    internal const char Blank = 'ß';
    internal const char NonBlank = 'Ø';
}
