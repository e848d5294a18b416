/*
 * Mutable record shared across the pipeline: source text, translation and identifier.
 */
namespace Selmerel.Localization.Translation
{
    public class TranslationText
    {
        public int Identifier;
        public string SourceText;
        public string TranslatedText;
    }
}
