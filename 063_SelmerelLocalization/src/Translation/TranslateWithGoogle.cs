/*
 * Translates texts into one target language through the Google Translate v2 API and writes each
 * result back into the TranslatedText of the matching input item. Sources go out in batches of
 * 128. After any error it pauses and retries once, and it pauses one second between batches.
 */
using Google.Apis.Services;
using Google.Apis.Translate.v2;

namespace Selmerel.Localization.Translation;

class TranslateWithGoogle : ITranslationProvider
{
    public TranslatorEvent? Progress { get; set; }
    private readonly TranslateService Service;
    public string Language;
    public TranslateWithGoogle(string language, string apiKey)
    {
        Language = language;

        Service = new TranslateService(new BaseClientService.Initializer
        {
            ApiKey = apiKey,
            ApplicationName = $"AR-TestApp",
        });
    }
    public void Translate(TranslationText[] translationText)
    {
        string[] data = translationText.Select(item => item.SourceText.Replace("&", "")).ToArray();

        int chunkSize = 128;
        int i = 0;

        foreach (List<string> item in data.Split(chunkSize))
        {
            dynamic translations;
            try
            {
                translations = Service.Translations.List(item, Language).Execute();
            }
            catch (Exception)
            {
                // Waits 30 seconds and tries once more; if that also fails, the exception reaches
                // the caller.
                Thread.Sleep(30000);
                translations = Service.Translations.List(item, Language).Execute();
            }

            int j = 0;
            while (j < translations.Translations.Count)
            {
                // i keeps counting across batches, so each result lands at its input position in
                // request order.
                translationText[i].TranslatedText = translations.Translations[j].TranslatedText;
                i++;
                j++;
            }

            Thread.Sleep(1000);
        }
    }

    public Task TranslateAsync(TranslationText[] texts)
    {
        throw new NotSupportedException();
    }
}
