/*
 * Lists speech-to-text, HTML/Markdown-to-text and Whisper model choices with fixed numeric values,
 * and EnumDescription attaches a text name to Whisper entries.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public enum SpeechToTextModels
    {
        DefaultSpeechToText = 0,
        [EnumDescription("whisper-1")]
        Whisper = 1,
        GoogleSpeechToText = 2,
        AssemblyAi = 3,
        AZUREMODEL = 8
    }

    public enum HTMLMDToTextModels
    {
        HtmlMdToText = 0,
    }

    public enum WhisperModels
    {
        [EnumDescription("whisper-1")]
        Whisper1 = 0
    }
}
