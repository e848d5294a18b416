/*
 * Runs a data flow item's LLM prompts in their configured order and turns the completions into
 * output records. Each prompt that is enabled and has non-blank text gets its own PromptRunInfo
 * and a strategy from PromptRunStrategy.Create. All of those strategies share the one
 * PromptRunContext built in the constructor, and its CompletedPrompts list is read back
 * afterwards. Callers can build CDataObject output, take the last completion response, or preview
 * a prompt's resolved text, and each synchronous method blocks on its async counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures;
using PromptRunInfo = Selmerel.DataTransfer.AIFeatures.Processor.PromptRunInfo;
using Selmerel.Localization;
using PromptRunStrategy = Selmerel.DataTransfer.AIFeatures.Processor.PromptRunStrategy;

namespace Selmerel.Transfer;

public class LlmTemplateRunProcessor : Processor
{
    const string EnclosuresFromLlm = "```";

    private DataflowItemDataLlmGeneration _itemData;

    /// <summary>
    /// Initializes a new instance of <see cref="LlmTemplateRunProcessor"/>.
    /// </summary>
    /// <param name="itemData">The data model for an LLM generation data flow item.</param>
    /// <param name="context">Optional flow runtime context.</param>
    /// <param name="processor">Optional AI processor.</param>
    public LlmTemplateRunProcessor(DataflowItemDataLlmGeneration itemData, IFlowRuntimeContext context = null, IAiProcessor processor = null)
    {
        _itemData = itemData;

        // Created once per processor and handed to every strategy and resolver made later, so all
        // prompt runs and previews read and add to the same completed-prompt state.
        RunContext = new PromptRunContext(context, processor, _itemData);
    }

    private PromptRunContext RunContext { get; }

    /// <summary>
    /// GetAwaiter().GetResult() blocks the calling thread and rethrows the original exception
    /// rather than an AggregateException.
    /// </summary>
    public IEnumerable<CDataObject> GeneratePromptResults(IEnumerable<IDataObject> objects)
        => GeneratePromptResultsAsync(objects).GetAwaiter().GetResult();

    public async Task<IEnumerable<CDataObject>> GeneratePromptResultsAsync(IEnumerable<IDataObject> objects)
    {
        // False means no prompt completed, and the caller then gets an empty sequence instead of
        // an exception.
        var isValidPrompt = await ProcessPromptsAsync(objects);

        if (!isValidPrompt)
        {
            return [];
        }

        // When every prompt is chained, only the last completed prompt's response reaches the
        // output. Otherwise every non-null response does, in completion order. For example,
        // completed prompts A and B give two responses here, but only B's when both are chained.
        if (AreAllPromptsChained())
        {
            return BuildOutputObjectsForChaining();
        }

        var responses = RunContext
                        .CompletedPrompts.Where(p => p.Response != null)
                        .Select(p => p.Response)
                        .ToList();

        // Last() cannot throw here, because ProcessPromptsAsync returned true only when
        // CompletedPrompts is non-empty. The result type comes from the last completed prompt.
        return BuildOutputObjects(responses, RunContext.CompletedPrompts.Last().Prompt.ResultType);
    }

    private bool AreAllPromptsChained()
        => _itemData.Prompts.All(prompt => prompt.RunStrategyType == PromptRunStrategyType.Chain);

    private IEnumerable<CDataObject> BuildOutputObjectsForChaining()
    {
        var lastPrompt = RunContext.CompletedPrompts.Last();

        // If the last chained prompt has no response, the result is an empty sequence rather than
        // a record with empty values.
        return lastPrompt.Response is not null
            ? BuildOutputObjects([lastPrompt.Response], lastPrompt.Prompt.ResultType)
            : [];
    }

    public LLMCompletionResponse GeneratePromptResult(IEnumerable<IDataObject> objects, bool useJsonFormat = false) => GeneratePromptResultAsync(objects, useJsonFormat).GetAwaiter().GetResult();

    public async Task<LLMCompletionResponse> GeneratePromptResultAsync(IEnumerable<IDataObject> objects, bool useJsonFormat = false)
    {
        // The JSON flag is copied into every prompt's run info, not just the final one.
        var validPrompt = await ProcessPromptsAsync(objects, useJsonFormat);

        if (!validPrompt)
        {
            return null;
        }

        // Only the last completed prompt's response is returned, even when several prompts ran.
        return RunContext.CompletedPrompts.Last().Response;
    }

    private bool ProcessPrompts(IEnumerable<IDataObject> objects, bool useJsonFormat = false)
    {
        _itemData.Prompts
           .Where(CanProcess)
           .ForEach(item => RunPrompt(objects, item, _itemData.AiSdkOptions, useJsonFormat: useJsonFormat));

        return RunContext.CompletedPrompts.Any();
    }

    private async Task<bool> ProcessPromptsAsync(IEnumerable<IDataObject> objects, bool useJsonFormat = false)
    {
        foreach (var prompt in _itemData.Prompts.Where(CanProcess))
        {
            // Each prompt is awaited before the next starts, so a later prompt can see earlier
            // completions in the shared context.
            await RunPromptAsync(objects, prompt, _itemData.AiSdkOptions, useJsonFormat: useJsonFormat);
        }

        return RunContext.CompletedPrompts.Any();
    }

    public string PreviewResolvedPrompt(IEnumerable<IDataObject> objects, string promptName)
        => PreviewResolvedPromptAsync(objects, promptName).GetAwaiter().GetResult();

    public async Task<string> PreviewResolvedPromptAsync(IEnumerable<IDataObject> objects, string promptName)
    {
        var dataObjects = objects.ToArray();

        // Stored on the shared context before any prompt runs, so strategies can see which prompt
        // the preview targets.
        RunContext.PreviewPromptName = promptName;

        foreach (var prompt in _itemData.Prompts.Where(CanProcess))
        {
            // Every processable prompt still runs, so earlier results exist for the target. Only
            // the prompt whose name matches is flagged as a preview through the isPreview
            // argument.
            await RunPromptAsync(dataObjects, prompt, _itemData.AiSdkOptions, prompt.Name == promptName);
        }

        // Returns the first completed prompt with the requested name. Without a match it falls
        // back to the last completed prompt's text, or null when nothing completed.
        for (var i = 0; i < RunContext.CompletedPrompts.Count; i++)
        {
            if (RunContext.CompletedPrompts[i].Prompt.Name == promptName)
            {
                return RunContext.CompletedPrompts[i].ResolvedText;
            }
        }

        return RunContext.CompletedPrompts.LastOrDefault()?.ResolvedText;
    }

    public string PreviewResolvedSystemPrompt(IEnumerable<IDataObject> objects, string promptName)
    {
        // Unlike CanProcess, blank prompt text is not rejected here. No prompt is run; the system
        // text is resolved directly against the given records and the current context.
        var prompt = _itemData.Prompts.FirstOrDefault(p => p.IsEnabled && p.Name == promptName);
        if (prompt is null)
        {
            return null;
        }

        var dataObjects = objects.ToArray();
        var resolver = new PromptInterpolationResolutionContext(dataObjects, RunContext);
        return resolver.ResolveSystemPrompt(prompt);
    }

    private bool CanProcess(Prompt item)
        => item.IsEnabled && !string.IsNullOrWhiteSpace(item.Text);

    private void RunPrompt(IEnumerable<IDataObject> objects, Prompt prompt, AiSdkOptions options, bool isPreview = false, bool useJsonFormat = false)
    {
        var dataObjects = objects.ToArray();

        var runInfo = new PromptRunInfo(prompt, dataObjects, options, 0, isPreview)
        {
            UseJsonFormat = useJsonFormat
        };

        var runStrategy = PromptRunStrategy.Create(prompt, RunContext);

        runStrategy.Run(runInfo);
    }

    /// <summary>
    /// The item index is always 0, and the records are materialised to an array separately for each
    /// prompt.
    /// </summary>
    private async Task RunPromptAsync(IEnumerable<IDataObject> objects, Prompt prompt, AiSdkOptions options, bool isPreview = false, bool useJsonFormat = false)
    {
        var dataObjects = objects.ToArray();

        var runInfo = new PromptRunInfo(prompt, dataObjects, options, 0, isPreview)
        {
            UseJsonFormat = useJsonFormat,
        };

        var runStrategy = PromptRunStrategy.Create(prompt, RunContext);

        await runStrategy.RunAsync(runInfo);
    }

    /// <summary>
    /// Only Text output is handled. Because this is an iterator, the ArgumentOutOfRangeException
    /// for other types is raised when the sequence is enumerated, not when the method is called.
    /// </summary>
    private IEnumerable<CDataObject> BuildOutputObjects(IEnumerable<LLMCompletionResponse> responses, PromptResultType resultType)
    {
        if (resultType == PromptResultType.Text)
        {
            yield return BuildSingleValueObject(responses);
        }
        else
        {
            throw new ArgumentOutOfRangeException(nameof(resultType));
        }
    }

    private CDataObject BuildSingleValueObject(IEnumerable<LLMCompletionResponse> responses)
    {
        var output = CreateOutputRecordObject(responses);

        return output;
    }

    private RecordObject CreateOutputRecordObject(IEnumerable<LLMCompletionResponse> responses)
    {
        // The output record is shaped by the meta referenced at index 1 of the outbound meta. A
        // meta with neither referenced metas nor elements cannot hold results, so it is rejected.
        var output = new RecordObject(_itemData.OutboundMeta.GetReferencedAt(1));

        if (output.Meta.Referenced.Count == 0 && output.Meta.Elements.Count == 0)
        {
            throw new CPException(Localizable.Messages.AddAReferenceOrElementInOutputObject.Text);
        }

        AddResultsValue(responses, output);

        return output;
    }

    private void AddResultsValue(IEnumerable<LLMCompletionResponse> results, RecordObject obj)
    {
        // Fields are copied by property name using reflection, so each name must match a property
        // of LLMCompletionResponse. With evaluation metrics on, three metric fields follow Result.
        var fieldNames = new[] { nameof(LLMCompletionResponse.Result) };

        if (_itemData.AiSdkOptions.EvaluationMetrics)
        {
            fieldNames = [.. fieldNames,
                nameof(LLMCompletionResponse.OutputTokens),
                nameof(LLMCompletionResponse.PerplexityScore),
                nameof(LLMCompletionResponse.LogProbs)];
        }

        // Here chaining is decided by the first prompt alone. In that case the last response's
        // values go straight onto the output record.
        if (IsChainingStrategy())
        {
            var result = results.Last();

            foreach (var field in fieldNames)
            {
                obj.SetValue(field, result.GetType().GetProperty(field).GetValue(result));
            }
        }
        else
        {
            // One child record is built for each meta referenced by the output meta, and response
            // i fills child i. With three referenced metas and two responses, the third child is
            // still attached but left without values.
            var referenced = _itemData.OutboundMeta.GetReferencedAt(1);

            var count = referenced.Referenced.Count;
            for (var i = 0; i < count; i++)
            {
                var data = new RecordObject(referenced.GetReferencedAt(i));
                var result = results.ElementAtOrDefault(i);

                if (result != null && data != null)
                {
                    foreach (var field in fieldNames)
                    {
                        data.SetValue(field, result.GetType().GetProperty(field)?.GetValue(result));
                    }
                }

                obj.SetReferenced(data, i);
            }
        }
    }

    /// <summary>
    /// An empty prompt list gives null, which does not equal Chain, so the result is false.
    /// </summary>
    private bool IsChainingStrategy() => _itemData.Prompts.FirstOrDefault()?.RunStrategyType == PromptRunStrategyType.Chain;


    /// <summary>
    /// Defaults to Text when no prompt has completed yet.
    /// </summary>
    public PromptResultType ResultType => RunContext.CompletedPrompts.LastOrDefault()?.Prompt.ResultType ?? PromptResultType.Text;
}
