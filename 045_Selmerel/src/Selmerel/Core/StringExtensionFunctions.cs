/*
 * Phonetic-encoding extensions on string: the refined Soundex and double metaphone forms return
 * null on null or empty input, while Soundex passes the input straight through.
 */
namespace Selmerel.Core;

public static class StringExtensionFunctions
{
    public static string? Soundex(this string str)
    {
        return SoundexImp.GetSoundex(str);
    }

    public static string? RefinedSoundex(this string str)
    {
        return string.IsNullOrEmpty(str) ? null : new RefinedSoundex().soundex(str);
    }

    public static string? DoubleMetaphone(this string str)
    {
        return string.IsNullOrEmpty(str) ? null : new DoubleMetaphone().doubleMetaphone(str);
    }
}
