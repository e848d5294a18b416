/*
 * Base for dataflow steps that send records to a language model. The constructor writes the
 * provider's model id into the SDK options and creates the AI processor factory. CreateProcessor
 * takes the first prompt's run strategy, copies it onto every prompt, and returns the subclass for
 * that strategy. Subclasses build inbound objects and hand batches to
 * ProcessObjectsAndReleaseOutputAsync, which runs the prompts and releases each result attached to
 * an input object at referenced slot 1. InitializeJobContext replaces the connection with a shared
 * one when the default connection is not used.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer;


internal abstract class LlmGenerationProcessor : AsyncSetProcessorBase, IRequireJobContext
{
    private readonly IAiProcessorFactory _aiProcessorFactory;
    private readonly DataflowItemDataLlmGeneration _itemData;

    protected LlmGenerationProcessor(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context)
        : base(itemData.Name)
    {
        Context = context;
        _itemData = itemData;
        // Runs after _itemData is assigned because it reads that field, and it changes the shared
        // AiSdkOptions object in place.
        SelectModelByProvider();
        _aiProcessorFactory = new AiProcessorFactory();
    }

    /// <summary>
    /// Selects an AI model based on the selected provider.
    /// </summary>
    private void SelectModelByProvider()
    {
        var options = _itemData.AiSdkOptions;


        // Any provider not listed here leaves the model as an empty string.
        options.Model = _itemData.AiProvider switch
        {
            "OpenAi" => GetOpenAiModel(),
            "LlamaApi" => LlamaApiModelsEnum.EnumToString(_itemData.LlamaModels.ToString()),
            "TogetherAi" => TogetherAIModelsEnum.EnumToString(_itemData.SelectTogetherAiModel.ToString()),
            "Anthropic" => _itemData.AnthropicModels.ToModelId(),
            _ => string.Empty
        };
    }


    private string GetOpenAiModel()
    {
        // Fine-tuned mode uses the selected model name as given. Otherwise the base model enum is
        // converted to its string id.
        return _itemData.ModelType == global::ModelType.UseFinetunedModels
            ? _itemData.SelectFinetunedModel
            : OpenAiModelsEnum.EnumToString(_itemData.BaseModel.ToString());
    }

    /// <summary>
    /// Calls the factory on every read, using the current item data and context.
    /// </summary>
    public IAiProcessor AiProcessor => _aiProcessorFactory.CreateAiProcessor(_itemData, Context);


    protected DataflowItemDataLlmGeneration ItemData => _itemData;

    protected RecordObject BuildInboundObject(IDataflowTask task)
    {
        // Create our own RecordObject to ensure we don't inadvertently pull items off the mapped one, because we
        // operate on our inbound object cumulatively rather than instance by instance.
        RecordObject inboundObject = new(_itemData.DisplayMeta);
        // Without a mapped object, the inbound record stays empty apart from its metadata.
        if (task.Mapped is object)
        {
            inboundObject.SetReferenced(task.Mapped.GetReferenced(0), 0);
            inboundObject.Tag = task.Mapped.Tag;
        }

        return inboundObject;
    }

    /// <summary>
    /// Builds a <see cref="CDataObject" /> out if the outbound <see cref="RecordObject" /> and outputs it to downstream nodes.
    /// </summary>
    /// <param name="recordObject"></param>
    /// <param name="inputObject"></param>
    protected void BuildOutboundObjectAndRelease(CDataObject recordObject, CDataObject inputObject)
    {
        // The model output goes into referenced slot 1, next to the mapped input that
        // BuildInboundObject placed at slot 0.
        inputObject.SetReferenced(recordObject, 1);
        RaiseTaskCompleted(inputObject, false);
    }

    /// <summary>
    /// Builds the recordObject by populating it with single string recordObject (text) produced by LLM.
    /// </summary>
    /// <param name="response">Response string that was received from OpenAI process.</param>
    /// <returns>Populated recordObject.</returns>
    private CDataObject BuildSingleValueObject(string response)
    {
        var recordObject = new RecordObject(_itemData.OutboundMeta.GetReferencedAt(1));
        recordObject.SetValue(0, response);

        return recordObject;
    }

    /// <summary>
    /// Processes the inputed CDataObject's and releases output.
    /// </summary>
    /// <param name="dataObjects"></param>
    protected void ProcessObjectsAndReleaseOutput(CDataObject[] dataObjects)
    {
        // Blocks the calling thread until the asynchronous run finishes.
        ProcessObjectsAndReleaseOutputAsync(dataObjects).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Processes the inputed CDataObject's and releases output.
    /// </summary>
    /// <param name="dataObjects"></param>
    protected async Task ProcessObjectsAndReleaseOutputAsync(CDataObject[] dataObjects)
    {
        // A new template runner is created for each batch, with an AI processor freshly obtained
        // from the factory.
        var processor = new LlmTemplateRunProcessor(_itemData, Context, AiProcessor);
        try
        {
            var recordObjects = (await processor.GeneratePromptResultsAsync(dataObjects)).ToArray();
            // The first input object is the base for every output. An empty batch makes First
            // throw, and the catch below reports that exception.
            var originalInputObject = dataObjects.First();

            recordObjects.ForEach(item =>
            {
                // When there are several results, each one gets its own copy so that the slot 1
                // assignments do not overwrite one another. For example, three results give three
                // copies, released one by one. A single result reuses the original object.
                CDataObject? objectToBuild = recordObjects.Length > 1
                    ? CreateCopyWithTag(originalInputObject)
                    : originalInputObject;

                BuildOutboundObjectAndRelease(item, objectToBuild);
            });
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    private static CDataObject CreateCopyWithTag(CDataObject original)
    {
        // Create a clean copy without runtime context
        var copyObject = new RecordObject(original);

        // Restore tag manually if needed
        if (original is RecordObject recordObject &&
            recordObject.Tag is object)
        {
            copyObject.Tag = recordObject.Tag;
        }

        return copyObject;
    }

    /// <summary>
    /// Once maps to many-to-one. OncePerItem maps to the union variant when UnionJsonResults is set
    /// and to one-to-one otherwise. Chain maps to one-to-one. A missing strategy, such as when
    /// there are no prompts, reaches the default arm and throws.
    /// </summary>
    public static IProcessor CreateProcessor(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context)
    {
        var promptRunStrategyType = GetPromptRunStrategyType(itemData);
        // Makes every prompt carry the first prompt's strategy. Nothing changes when no strategy
        // was found.
        SetPromptRunStrategyType(itemData, promptRunStrategyType);


        return promptRunStrategyType switch
        {
            PromptRunStrategyType.Once => new LlmGenerationProcessorManyToOne(itemData, context),
            PromptRunStrategyType.OncePerItem => itemData.UnionJsonResults
                ? new LlmGenerationProcessorOncePerItemUnion(itemData, context)
                : new LlmGenerationProcessorOneToOne(itemData, context),
            PromptRunStrategyType.Chain => new LlmGenerationProcessorOneToOne(itemData, context),
            _ => throw new InvalidOperationException("Invalid prompt run strategy type")
        };
    }

    private static void SetPromptRunStrategyType(DataflowItemDataLlmGeneration itemData,
        PromptRunStrategyType? strategyType)
    {
        if (strategyType.HasValue)
        {
            foreach (var prompt in itemData.Prompts)
            {
                prompt.RunStrategyType = strategyType.Value;
            }
        }
    }

    private static PromptRunStrategyType? GetPromptRunStrategyType(DataflowItemDataLlmGeneration itemData)
    {
        // Null when the item data, its prompt list or the first prompt is missing.
        return itemData?.Prompts?.FirstOrDefault()?.RunStrategyType;
    }


    public void InitializeJobContext(Job jobContext)
    {
        var archive = jobContext.Archive;

        // Nothing is resolved without an archive or a provider name.
        if (archive is null || string.IsNullOrWhiteSpace(_itemData.AiProvider))
        {
            return;
        }

        var sharedItemsManager = (SharedItemsManager)archive.SharedItemsProvider;

        // The provider name is used to look up the shared connection action, and that action's
        // item data becomes the step's connection. The casts throw if the provider or the action's
        // item data has a different type.
        if (!_itemData.IsDefaultConnection)
        {
            var action =
                sharedItemsManager.GetSharedConnectionAction(_itemData.AiProvider);
            _itemData.LlmConnection = (DataflowItemDataSharedLLMConnection)action.ItemData;
        }
    }
}
