/*
 * Carries what one prompt run needs: the prompt, the data items it is resolved against, the SDK
 * options, and flags for preview mode and JSON output. Strategies copy it and replace Data to run
 * item by item.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.DataTransfer.AIFeatures.Options;

namespace Selmerel.DataTransfer.AIFeatures.Processor;

public class PromptRunInfo
{
    public PromptRunInfo(Prompt prompt, IDataObject[] data, AiSdkOptions sdkOptions, int startIndex = 0,
        bool isPreview = false)
    {
        Prompt = prompt;
        Data = data;
        IsPreview = isPreview;
        StartIndex = startIndex;
        SdkOptions = sdkOptions;
    }

    /// <summary>
    /// Wraps bare text in a new Prompt. Data falls back to an empty array, so it is never null, and
    /// StartIndex, IsPreview and UseJsonFormat keep their defaults.
    /// </summary>
    public PromptRunInfo(string promptText, AiSdkOptions sdkOptions, IDataObject[]? data = null)
    {
        Prompt = new Prompt { Text = promptText };
        Data = data ?? [];
        SdkOptions = sdkOptions;
    }

    /// <summary>
    /// Copies every property, including UseJsonFormat. Data refers to the
    /// same array.
    /// </summary>
    public PromptRunInfo(PromptRunInfo info)
    {
        Prompt = info.Prompt;
        Data = info.Data;
        IsPreview = info.IsPreview;
        StartIndex = info.StartIndex;
        SdkOptions = info.SdkOptions;
        UseJsonFormat = info.UseJsonFormat;
    }

    public Prompt Prompt { get; set; }
    /// <summary>
    /// Init-only, so a copy with different data has to be made through an object initializer, as
    /// the per-item strategies do.
    /// </summary>
    public IDataObject[] Data { get; init; }
    public bool IsPreview { get; set; }
    public int StartIndex { get; init; }
    public AiSdkOptions SdkOptions { get; init; }
    public bool UseJsonFormat { get; set; }
}
