/*
 * Holds what one prompt run needs: the prompt, its input records, the SDK options and the preview
 * and JSON flags. It also carries the resolved text, set once through SetResolvedText, and the
 * completion response.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.RulesEngine;

namespace Selmerel.DataTransfer.AIFeatures.Llm;

public class PromptRunInfo(Prompt prompt, IDataObject[] data, AiSdkOptions options, int itemIndex, bool isPreview = false) 
{
    public Prompt Prompt => prompt;
    public AiSdkOptions Options => options;
    public bool IsPreview => isPreview;
    public bool UseJsonFormat { get; set; }
    public IDataObject[] Data => data;

    public string ResolvedText { get; private set; }

    /// <summary>
    /// Starts as an empty response rather than null, so readers can use it before any completion is
    /// stored.
    /// </summary>
    public LLMCompletionResponse Response { get; set; } = new();

    public void SetResolvedText(string text)
    {
        ResolvedText = text;
    }
}
