/*
 * Contract for translation backends; the Google implementation fills each text's TranslatedText in
 * place.
 */
namespace Selmerel.Localization.Translation;

public interface ITranslationProvider
{
    void Translate(TranslationText[] texts);
    TranslatorEvent? Progress { get; set; }

    Task TranslateAsync(TranslationText[] texts);
}
