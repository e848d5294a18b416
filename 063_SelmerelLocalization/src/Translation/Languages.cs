/*
 * Holds language codes as string constants, suited to the target language string a provider such
 * as TranslateWithGoogle takes.
 */
namespace Selmerel.Localization.Translation;

public static class Languages
{
    public const string Arabic = "ar";
    /// <summary>
    /// Region-qualified codes like this one sit beside plain two-letter codes.
    /// </summary>
    public const string ChineseSimplified = "zh-CN";
    public const string French = "fr";
    public const string German = "de";
    public const string Hindi = "hi";
    public const string Italian = "it";
    public const string Russian = "ru";
    public const string Spanish = "es";
    public const string Urdu = "ur";
    public const string USEnglish = "en-US";
}
