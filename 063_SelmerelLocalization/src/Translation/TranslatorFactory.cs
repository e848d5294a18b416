/*
 * Maps a language name to a provider: "reverse" in any letter case gives Reverser, and anything
 * else gives TranslateWithGoogle for that language.
 */
namespace Selmerel.Localization.Translation;

public static class TranslatorFactory
{
    public static ITranslationProvider Create(string language)
    {
        if (language.ToLower() == "reverse")
        {
            return new Reverser();
        }
        return new TranslateWithGoogle(
            language,
            "YOUR_GOOGLE_API_KEY"
        );
    }
}
