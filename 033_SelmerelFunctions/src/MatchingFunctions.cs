/*
 * Exposes three phonetic encodings of a string to mapping expressions. Each function passes a
 * non-blank string to the matching string extension method and returns null, empty or
 * whitespace-only input unchanged.
 */
using Selmerel.Core;

namespace Selmerel.Functions;

[RuleFunctionClass]
public static class MatchingFunctions
{
    [Function("Returns Soundex value for the given string.")]
    [Selmerel.Core.Category("Matching")]
    [Parameter("str", "String for which Soundex is returned.")]
    public static string Soundex(string str)
    {
        // Blank input is never encoded, so "  " comes back as "  ".
        if (!string.IsNullOrWhiteSpace(str))
        {
            return str.Soundex();
        }

        return str;
    }

    [Function("Returns Refined Soundex value for the given string.")]
    [Selmerel.Core.Category("Matching")]
    [Parameter("str", "String for which Refined Soundex is returned.")]
    public static string RefinedSoundex(string str)
    {
        // The same blank-input rule as Soundex applies.
        if (!string.IsNullOrWhiteSpace(str))
        {
            return str.RefinedSoundex();
        }

        return str;
    }

    [Function("Returns Double Metaphone value for the given string.")]
    [Selmerel.Core.Category("Matching")]
    [Parameter("str", "String for which Double Metaphone is returned.")]
    public static string DoubleMetaphone(string str)
    {
        // A null input returns null.
        if (!string.IsNullOrWhiteSpace(str))
        {
            return str.DoubleMetaphone();
        }

        return str;
    }
}
