/*
 * Holds the design-time settings of an LLM generation dataflow step: the AI provider, the shared
 * connection, one model selector per provider, the SDK options, the prompts and the parallelism
 * options. Property-editor callbacks keep AiSdkOptions.Model following the active provider's
 * selector, load fine-tuned OpenAI model ids from the connection, and show only the fields that
 * fit the current provider, workflow and run strategy. The Input and Output record layouts are
 * turned into meta objects that are cached lazily and cleared whenever a layout element, the
 * template, the action or its name changes. CanMoveNext and Verify check the connection, prompts
 * and parallelism, and GetState/SetState expose the settings as a JSON state object.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using System.Collections.Generic;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.AIFeatures;
using Newtonsoft.Json;
using NJsonSchema;
using Selmerel.DataTransfer;
using Betalgo.Ranul.OpenAI.ObjectModels;

namespace Selmerel.Transfer;

/// <summary>
/// Each enum-valued model selector is stored in a private field and has two faces: an XmlIgnore
/// enum property for the editor and a string XmlElement property that parses case-insensitively and
/// falls back to a fixed member when the stored text does not parse.
/// </summary>
[FlowTemplateName("LLMGenerate")]
public class DataflowItemDataLlmGeneration
    : DataflowItemDataWithLayout, ILlmGenerationTemplate, IHasSharedAction, IAppliesSharedConnectionInfo, ISupportMcpTool, ISupportsParallelism
{
   /// <summary>
   /// Bounds for DegreeOfParallelism, applied in three places: the editor clamps typed values,
   /// Verify reports out-of-range values when UseParallelism is on, and SetState clamps incoming
   /// values.
   /// </summary>
   private const int MinParallelism = 1;
   private const int MaxParallelism = 50;
   /// <summary>
   /// Cached meta objects for the inbound, outbound and display views; null means the next property
   /// access rebuilds it, and ResetMetas sets all three back to null.
   /// </summary>
   private IMetaObject _TransformationInboundMeta;

    private IMetaObject _TransformationOutboundMeta;

    private IMetaObject _TransformationDisplayMeta;
    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.LLM;

    /// <summary>
    /// Filled by HandleSharedConnectionChanged from the property editor; while it is null,
    /// CanMoveNext refuses to continue and Verify stops after one message.
    /// </summary>
    public RestApiConnectInfo connectInfo;

    /// <summary>
    /// Only read by VerifyLlmConnection, which checks it for null.
    /// </summary>
    public DataflowItemDataSharedLLMConnection LlmConnection { get; set; }

    /// <summary>
    /// Backing field shared by BaseModel (editor view) and BaseModelXml (persisted view), so both
    /// always show the same selection.
    /// </summary>
    private OpenAiModelsEnum.OpenAi _baseModel;
    private AnthropicModels _anthropicModels;

    private LlamaApiModelsEnum.LlamaApi _llamaModels;

    private TogetherAIModelsEnum.TogetherAI _selectTogetherAiModel;
    public bool SharingConnection { get; set; } = true;

    /// <summary>
    /// AI provider - OpenAi/Anthropic/LlamaApi/TogetherAi
    /// </summary>
    [Parameterize(parameterOrder: 38, ValueType = ParameterValueType.DropdownEditor, Description = "Specifies the service provider powering the LLM (e.g., OpenAI, Anthropic).")]
    public string AiProvider { get; set; } = "OpenAi";

    /// <summary>
    /// Cleared by HandleAiProviderValueChange whenever AiProvider changes, and a change of this
    /// value makes the editor reload connectInfo.
    /// </summary>
    [Parameterize(parameterOrder: 41,
        ValueType = ParameterValueType.StateCapturingDropdownEditor,
        ParameterLabel = "Shared Connection",
        Description = "Shared Action containing credentials for accessing an AI provider")]
    public string SharedConnectionName { get; set; } = string.Empty;

    /// <summary>
    /// Represents the Workflow type.
    /// </summary>
    [Parameterize(parameterOrder: 44)]
    public SageMakerModelsEnum.WorkflowType WorkflowType { get; set; }

    /// <summary>
    /// Represents the Model type.
    /// </summary>
    [Parameterize(parameterOrder: 45)]
    public ModelType ModelType { get; set; }

    /// <summary>
    /// Represents the pre-trained model name.
    /// </summary>
    [Parameterize(parameterOrder: 47)]
    public SageMakerModelsEnum.SageMakerModels Model { get; set; }
        = SageMakerModelsEnum.SageMakerModels.meta_textgeneration_llama_2_7b;

    /// <summary>
    ///  Holds the custom AWS SageMaker endpoint.
    /// </summary>
    [Parameterize(parameterOrder: 49, ValueType = ParameterValueType.DropdownEditor, ItemsSourceMember = nameof(SageMakerEndpoints))]
    public string SageMakerEndpoint { get; set; }

    /// <summary>
    /// Excluded from XML, so the endpoint list exists only for the editing session.
    /// </summary>
    [XmlIgnore]
    public IEnumerable<string> SageMakerEndpoints { get; set; }
        = new List<string>();

    /// <summary>
    /// Indicates whether the selected AI provider is one of the default platforms.
    /// </summary>
    public bool IsDefaultConnection => LLMConstants.DefaultPlatforms.Contains(AiProvider);

    /// <summary>
    /// Holds the Base Model.
    /// </summary>
    [Parameterize(parameterOrder: 56, Description = "Specifies the AI Model to be used for inference")]
    [XmlIgnore]
    public OpenAiModelsEnum.OpenAi BaseModel
    {
        get => _baseModel;
        // The enum's zero value is never stored: assigning it yields Gpt_4_o_Mini instead, which
        // matches SetItemSource leaving the zero value out of the dropdown.
        set => _baseModel = value == default(OpenAiModelsEnum.OpenAi) ? OpenAiModelsEnum.OpenAi.Gpt_4_o_Mini : value;
    }

    /// <summary>
    /// Persisted string form of BaseModel; the getter writes the enum member name.
    /// </summary>
    [XmlElement("BaseModel")]
    public string BaseModelXml
    {
        get => _baseModel.ToString();
        // Parsing ignores case; a parsed zero value becomes Gpt_4_o_Mini, while null, empty or
        // unparseable text becomes Gpt_4. For example "GPT_4_O_MINI" parses to Gpt_4_O_Mini, and
        // an unknown name stored by another build lands on Gpt_4.
        set =>
            _baseModel = Enum.TryParse(value, true, out OpenAiModelsEnum.OpenAi result)
                ? (result == default(OpenAiModelsEnum.OpenAi)
                    ? OpenAiModelsEnum.OpenAi.Gpt_4_o_Mini
                    : result)
                : OpenAiModelsEnum.OpenAi.Gpt_4;
    }

    /// <summary>
    /// Filled by HandleOpenAiProvider with every id from the connection's model list that does not
    /// start with "ft:".
    /// </summary>
    [XmlIgnore]
    public IEnumerable<string> OpenAiBaseModels { get; set; } = new List<string>();

    /// <summary>
    /// Kept as a plain string because fine-tuned ids come from the live model list rather than from
    /// an enum.
    /// </summary>
    [Parameterize(parameterOrder: 85, ValueType = ParameterValueType.DropdownEditor, Description = "Specifies the custom AI Model to be used for inference", ItemsSourceMember = nameof(OpenAiFinetunedModels))]
    public string SelectFinetunedModel { get; set; }

    /// <summary>
    /// Holds the ids starting with "ft:"; CanMoveNext requires it to be non-empty when OpenAi is
    /// used with fine-tuned models.
    /// </summary>
    [XmlIgnore]
    public IEnumerable<string> OpenAiFinetunedModels { get; set; } = new List<string>();
    //Anthropic section

    [Parameterize(parameterOrder: 90, Description = "Specifies the AI Model to be used for inference")]
    [XmlIgnore]
    public AnthropicModels AnthropicModels
    {
        get => _anthropicModels;
        set => _anthropicModels = value;
    }

    [XmlElement("AnthropicModels")]
    public string AnthropicModelsXml
    {
        get => _anthropicModels.ToString();
        // Text that does not parse falls back to the first value returned by Enum.GetValues, which
        // orders members by their underlying value.
        set => _anthropicModels = Enum.TryParse(value, true, out AnthropicModels result) ? result : Enum.GetValues<AnthropicModels>().First();
    }
    // LlamaApi section

    [Parameterize(parameterOrder: 117, Description = "Specifies the AI Model to be used for inference")]
    [XmlIgnore]
    public LlamaApiModelsEnum.LlamaApi LlamaModels
    {
        get => _llamaModels;
        set => _llamaModels = value;
    }

    [XmlElement("LlamaModels")]
    public string LlamaModelsXml
    {
        get => _llamaModels.ToString();
        // Null, empty or unknown names fall back to Llama3_1_8b.
        set => _llamaModels = Enum.TryParse(value, true, out LlamaApiModelsEnum.LlamaApi result)
        ? result
        : LlamaApiModelsEnum.LlamaApi.Llama3_1_8b;
    }

    //Together Ai implementation

    [Parameterize(parameterOrder: 144,
       Description = "Specifies the AI Model to be used for inference")]
    [XmlIgnore]
    public TogetherAIModelsEnum.TogetherAI SelectTogetherAiModel
    {
        get => _selectTogetherAiModel;
        set => _selectTogetherAiModel = value;
    }

    [XmlElement("SelectTogetherAiModel")]
    public string SelectTogetherAiModelXml
    {
        get => _selectTogetherAiModel.ToString();
        // Null, empty or unknown names fall back to Mistral_7B_Instruct_v0_1.
        set => _selectTogetherAiModel = Enum.TryParse(value, true, out TogetherAIModelsEnum.TogetherAI result)
                ? result
                : TogetherAIModelsEnum.TogetherAI.Mistral_7B_Instruct_v0_1;
    }

    [XmlIgnore]
    public IEnumerable<string> TogetherAiModels { get; set; } = new List<string>();

    /// <summary>
    /// Holds the AiSdkOptions.
    /// </summary>
    [ParameterContainer(Order = 169)]
    public AiSdkOptions AiSdkOptions
    {
        // Defaults: 3000 max tokens, a 200-second timeout, temperature 0, TopP 0.1 and the
        // gpt-4o-mini SDK model; SetState overwrites the numeric values and the metrics flag each
        // time it succeeds in parsing.
        get;
        set;
    } = new AiSdkOptions { MaxTokens = 3000, Model = Models.Gpt_4o_mini, Timeout = TimeSpan.FromSeconds(200), Temperature = 0, TopP = 0.1 };

    /// <summary>
    /// Runs after each edit in the property editor. The steps run in a fixed order: clamp
    /// parallelism, reload connection info, reload fine-tuned models, reset state on a provider
    /// change, and finally route the edited value into AiSdkOptions.Model. Any exception empties
    /// four dropdown sources and turns its message into a validation message on the edited
    /// parameter.
    /// </summary>
    protected override void OnParameterValueChanged(
       IPropertyEditorHelper sender,
       ParameterPropertyInfo parameter,
       object newValue,
       object oldValue)
    {
       try
       {
          // Example: typing 75 stores 50 and typing 0 stores 1, and in both cases the editor is
          // told the allowed range; values already inside 1..50 pass through untouched.
          if (parameter.Name == nameof(DegreeOfParallelism) && newValue is int parallelism)
          {
             var clampedValue = Math.Clamp(parallelism, MinParallelism, MaxParallelism);
             if (clampedValue != parallelism)
             {
                DegreeOfParallelism = clampedValue;
                // The editor value is written back only for property-grid parameters; the property
                // itself is clamped either way.
                if (parameter is PropertyGridParameterPropertyInfo prop)
                {
                   sender.SetValue(prop, clampedValue);
                }
                sender.RaiseValidationEvent(parameter.Name, $"Degree of Parallelism must be between {MinParallelism} and {MaxParallelism}.");
             }
          }

          if (parameter.Name == nameof(SharedConnectionName) && newValue != oldValue)
          {
             HandleSharedConnectionChanged(sender);
          }

          // Any ModelType edit triggers the reload; HandleOpenAiProvider itself does nothing
          // unless the provider is OpenAi and fine-tuned models are chosen.
          if (parameter.Name == nameof(ModelType))
          {
             HandleOpenAiProvider(sender);
          }

          // Provider names are compared ignoring case, and two nulls count as equal. The
          // connection is cleared before SyncModelWithProvider, so the model is taken from the new
          // provider's current selector.
          if (parameter.Name == nameof(AiProvider)
              && !String.Equals(newValue?.ToString(), oldValue?.ToString(), StringComparison.CurrentCultureIgnoreCase))
          {
             HandleAiProviderValueChange();
             HandleEvaulationMetrics();
             SyncModelWithProvider();
          }

          // Called for every edited parameter; it only acts when the parameter is a model selector
          // of the active provider.
          HandleModelChanges(sender, parameter, newValue);

       }
       catch (Exception e)
       {
          // The dropdowns are emptied so that lists loaded for a previous connection or provider
          // are not offered after a failure.
          sender.SetItemSource(() => SageMakerEndpoint, new List<string>());
          sender.SetItemSource(() => BaseModel, new List<string>());
          sender.SetItemSource(() => SelectFinetunedModel, new List<string>());
          sender.SetItemSource(() => SelectTogetherAiModel, new List<string>());

          sender.RaiseValidationEvent(parameter.Name, e.Message);
       }
    }

    /// <summary>
    /// Invoked only when AiProvider really changed, from OnParameterValueChanged.
    /// </summary>
    private void HandleAiProviderValueChange()
    {
        // Clear the Shared connection name since data structures are not compatible with each provider
        SharedConnectionName = string.Empty;
    }

    /// <summary>
    /// Checks before removing, so names that the base parameter list does not contain are skipped.
    /// </summary>
    private void RemoveParameterIfExists(ActionParameterInfo parameters, string parameterName)
    {
       if (parameters.Parameters.Contains(parameterName))
       {
          parameters.Parameters.Remove(parameterName);
       }
    }

    /// <summary>
    /// Gets the parameters required for this object.
    /// </summary>
    /// <returns>An <see cref="ActionParameterInfo"/> object.</returns>
    public override ActionParameterInfo GetParameters()
    {
       // Starts from the parameters the base class builds and drops the nested evaluation-metrics
       // option, addressed by its dotted path, and the three SageMaker parameters.
       var parameters = base.GetParameters();
       RemoveParameterIfExists(parameters, "AiSdkOptions.EvaluationMetrics");
       RemoveParameterIfExists(parameters, nameof(Model));
       RemoveParameterIfExists(parameters, nameof(WorkflowType));
       RemoveParameterIfExists(parameters, nameof(SageMakerEndpoint));
       return parameters;
    }

    /// <summary>
    /// This only ever turns metrics off; switching back to OpenAi or Anthropic leaves the flag
    /// false until it is set again, and SetPropertyVisible shows the option only for those two
    /// providers.
    /// </summary>
    private void HandleEvaulationMetrics()
    {
        // Disable eval metrics for providers that don't support it
        if (AiProvider == "TogetherAi" || AiProvider == "LlamaApi")
        {
            AiSdkOptions.EvaluationMetrics = false;
        }
    }

    /// <summary>
    /// A blank name leaves connectInfo as it was; any exception from the fine-tuned model reload is
    /// swallowed so that the connection change still succeeds.
    /// </summary>
    private void HandleSharedConnectionChanged(IPropertyEditorHelper sender)
    {
        if (!String.IsNullOrWhiteSpace(SharedConnectionName))
        {
            // The connection details come from the editor, which resolves the shared action by
            // name.
            connectInfo = sender.GetRestApiConnectInfo(SharedConnectionName);

            try
            {
                if (AiProvider == "OpenAi" && ModelType == ModelType.UseFinetunedModels)
                {
                    HandleOpenAiProvider(sender);
                }
            }
            catch (Exception)
            {

            }
        }
    }
    private void HandleSageMakerProvider(IPropertyEditorHelper sender)
    {
        if (connectInfo != null)
        {
            SageMakerEndpoints = SageMakerModelsEnum.LoadEndpointsAsync(connectInfo.AuthenticationInfo.AwsSignature).Result;
        }
        sender.SetItemSource(() => SageMakerEndpoint, SageMakerEndpoints ?? new List<string>());
        SageMakerEndpoint ??= SageMakerEndpoints?.FirstOrDefault();
    }

    /// <summary>
    /// Only acts for OpenAi with fine-tuned models. With a connection that has an API key it
    /// fetches all model ids and splits them by the "ft:" prefix; without one, the previously
    /// loaded lists are kept and offered again.
    /// </summary>
    private void HandleOpenAiProvider(IPropertyEditorHelper sender)
    {
        if (AiProvider == AiProviderType.OpenAi.ToString() && ModelType == ModelType.UseFinetunedModels)
        {
            if (connectInfo != null && connectInfo.AuthenticationInfo.ApiKeyValue.Value != null)
            {
                try
                {
                    var allModels = OpenAiApiModels.LoadModelsAsync(connectInfo.AuthenticationInfo.ApiKeyValue.Value).Result;
                    // base models and finetuned models aren't differentiable in the models list endpoint,
                    // so we use hard-coding to filter them
                    OpenAiBaseModels = allModels.Where(model => !model.StartsWith("ft:")).ToList();
                    // The two filters test the same prefix with opposite results, so each id lands
                    // in exactly one list: an id starting with "ft:" goes to the fine-tuned list,
                    // any other id to the base list.
                    OpenAiFinetunedModels = allModels.Where(model => model.StartsWith("ft:")).ToList();
                }
                catch (Exception)
                {
                    // this could fail if the API is already loading models, so we fail silently for now
                    OpenAiFinetunedModels = new List<string>(); // Set to empty to display an empty list
                }

            }
            sender.SetItemSource(() => SelectFinetunedModel, OpenAiFinetunedModels ?? new List<string>()); // Useful for when User is trying to focus to connection property
            // The first fine-tuned id is picked only when nothing is selected yet; an existing
            // selection is kept even if the freshly loaded list no longer contains it.
            SelectFinetunedModel ??= OpenAiFinetunedModels?.FirstOrDefault();
        }
    }


    /// <summary>
    /// Fine-tuned ids and Anthropic enum names are passed through as text, while the LlamaApi,
    /// OpenAI base and TogetherAi enum names go through each enum helper's EnumToString before
    /// reaching the SDK.
    /// </summary>
    private void HandleModelChanges(IPropertyEditorHelper sender, ParameterPropertyInfo parameter, object newValue)
    {
       // The model id sent to the SDK follows whichever selector changed last. It only changes
       // when the edited field belongs to the active provider and workflow. Switching the provider
       // sets AiSdkOptions.Model from that provider's current selection.
       if (parameter.Name == nameof(SageMakerEndpoint) && WorkflowType == SageMakerModelsEnum.WorkflowType.UseDeployedModels && AiProvider == "SageMaker")
       {
          // IsEndpoint is set true for a deployed SageMaker endpoint and false for a JumpStart
          // model, so the two SageMaker branches always set it together with the model.
          AiSdkOptions.Model = newValue?.ToString();
          AiSdkOptions.IsEndpoint = true;
       }
       else if (parameter.Name == nameof(Model) && WorkflowType == SageMakerModelsEnum.WorkflowType.UseJumpStartModels && AiProvider == "SageMaker")
       {
          AiSdkOptions.Model = newValue?.ToString();
          AiSdkOptions.IsEndpoint = false;
       }
       else if (parameter.Name == nameof(SelectFinetunedModel) && ModelType == global::ModelType.UseFinetunedModels && AiProvider == "OpenAi")
       {
          // A null new value clears the model, because newValue?.ToString() yields null.
          AiSdkOptions.Model = newValue?.ToString();
       }
       else if (parameter.Name == nameof(AnthropicModels) && AiProvider == "Anthropic")
       {
          AiSdkOptions.Model = newValue?.ToString();
       }
       else if (parameter.Name == nameof(LlamaModels) && AiProvider == "LlamaApi")
       {
          AiSdkOptions.Model = LlamaApiModelsEnum.EnumToString(newValue?.ToString());
       }
       else if (parameter.Name == nameof(BaseModel) && AiProvider == "OpenAi")
       {
          AiSdkOptions.Model = OpenAiModelsEnum.EnumToString(newValue?.ToString());
       }
       else if (parameter.Name == nameof(SelectTogetherAiModel) && AiProvider == "TogetherAi")
       {
          AiSdkOptions.Model = TogetherAIModelsEnum.EnumToString(newValue?.ToString());
       }
    }

    /// <summary>
    /// Called after a provider change to read the new provider's current selector. A provider that
    /// matches none of the branches leaves AiSdkOptions.Model unchanged.
    /// </summary>
    private void SyncModelWithProvider()
    {
       if (AiProvider == "SageMaker" && WorkflowType == SageMakerModelsEnum.WorkflowType.UseDeployedModels)
       {
          AiSdkOptions.Model = SageMakerEndpoint;
          AiSdkOptions.IsEndpoint = true;
       }
       else if (AiProvider == "SageMaker" && WorkflowType == SageMakerModelsEnum.WorkflowType.UseJumpStartModels)
       {
          AiSdkOptions.Model = Model.ToString();
          AiSdkOptions.IsEndpoint = false;
       }
       else if (AiProvider == "OpenAi")
       {
          // Example: OpenAi with UseDefaultModels sends EnumToString of the BaseModel name, while
          // UseFinetunedModels sends SelectFinetunedModel, which may still be null if no list was
          // loaded.
          AiSdkOptions.Model = ModelType == global::ModelType.UseFinetunedModels
             ? SelectFinetunedModel
             : OpenAiModelsEnum.EnumToString(BaseModel.ToString());
       }
       else if (AiProvider == "Anthropic")
       {
          AiSdkOptions.Model = AnthropicModels.ToString();
       }
       else if (AiProvider == "LlamaApi")
       {
          AiSdkOptions.Model = LlamaApiModelsEnum.EnumToString(LlamaModels.ToString());
       }
       else if (AiProvider == "TogetherAi")
       {
          AiSdkOptions.Model = TogetherAIModelsEnum.EnumToString(SelectTogetherAiModel.ToString());
       }
    }

    #region Llm Generation

    /// <summary>
    /// Input layout for the LLM.
    /// </summary>
    public RecordLayout InputLayout { get; set; } = new RecordLayout();

    /// <summary>
    /// Prompts to be sent to the LLM.
    /// </summary>
    public PromptList Prompts { get; set; } = new PromptList();

    /// <summary>
    /// Defaults to 2 and is clamped to 1..50 by the editor and by SetState; it is shown only while
    /// UseParallelism is on and the first prompt is not Chain.
    /// </summary>
    [Parameterize(parameterOrder: 412, Category = "Loop Options", ParameterLabel = "Degree Of Parallelism", Description = "Number of concurrent LLM requests (1-50)")]
    public int DegreeOfParallelism { get; set; } = 2;

    [Parameterize(parameterOrder: 415, Category = "Loop Options", ParameterLabel = "Preserve Order", Description = "Maintain input order in output when processing in parallel")]
    public bool PreserveOrder { get; set; } = true;

    public override bool SupportsTreeLayout => true;

    #endregion

    /// <summary>
    /// Layout must start as a RecordLayout because OutputLayout casts Layout to that type.
    /// </summary>
    public DataflowItemDataLlmGeneration()
    {
        Layout = new RecordLayout();
    }

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

    /// <summary>
    /// Aliases the base Layout; if Layout holds any other layout type, the getter throws
    /// InvalidCastException.
    /// </summary>
    public RecordLayout OutputLayout
    {
        get => (RecordLayout)Layout;
        set => Layout = value;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return LlmGenerationProcessor.CreateProcessor(this, context);
    }

    /// <summary>
    /// The prompt interpreter compiles against DisplayMeta, whose root holds both the Input and the
    /// Output objects.
    /// </summary>
    public override NetInterpreter CreateInterpreter(IFlowContext context)
    {
        return PromptVerifier.CreateCompileInterpreter(DisplayMeta);
    }

    /// <summary>
    /// Copies layouts, provider, prompts and cardinality from another template, then drops the
    /// cached metas so they follow the copied layouts.
    /// </summary>
    public void SetTemplate(ILlmGenerationTemplate template)
    {
        InputLayout = template.InputLayout;
        OutputLayout = template.OutputLayout;
        AiProvider = template.AiProvider;
        Prompts = template.Prompts;
        CardinalityType = template.CardinalityType;

        // The cached metas are cleared so the next access rebuilds them from the new template.
        ResetMetas();
        BuildOutboundMeta();
    }

    /// <summary>
    /// Copied by SetTemplate and carried by name in GetState and SetState.
    /// </summary>
    public LlmGeneratorCardinalityType CardinalityType { get; set; }

    /// <summary>
    /// Shown only when the first prompt's run strategy is not Chain.
    /// </summary>
    [Parameterize(parameterOrder: 409, Category = "Loop Options", ParameterLabel = "Run Items In Parallel", Description = "Enable parallel processing of LLM requests")]
    public bool UseParallelism { get; set; }

    /// <summary>
    /// Shown only when the first prompt runs once per item.
    /// </summary>
    [Parameterize(parameterOrder: 418, Category = "General", ParameterLabel = "Union JSON Results", Description = "Union JSON results when running once per item")]
    public bool UnionJsonResults { get; set; }

    /// <summary>
    /// New elements and objects may only go where IsInboundPath accepts the path, so the Output
    /// side cannot be edited through these calls.
    /// </summary>
    public override bool CanAddElement(string objectPath)
    {
        return IsInboundPath(objectPath);
    }

    public override bool CanAddObject(string containerPath)
    {
        return IsInboundPath(containerPath);
    }

    /// <summary>
    /// Strips the action-name prefix and resolves the rest under InputLayout with "Input" as the
    /// root name. A path that resolves to something other than a layout, such as a plain field,
    /// raises CPException.
    /// </summary>
    public override BaseLayout GetLayout(string objectPath)
    {
        string layoutFullPath = RemoveNamePrefix(objectPath);

        var path = new ObjectPath(layoutFullPath);

        path.Validate(InputLayout, "Input");

        if (path.Meta is BaseLayout layout)
            return layout;

        throw new CPException(Localizable.Messages.LayoutCouldNotBeGenerated.Text);
    }

    /// <summary>
    /// The field is built from the template first and then added to the resolved layout; the metas
    /// are reset afterwards so the next access shows the new field.
    /// </summary>
    public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
    {
        var newField = CreateField(template);
        var layout = GetLayout(objectPath);
        var field = base.AddElement(layout, newField);

        ResetMetas();

        return field;
    }

    /// <summary>
    /// The name prefix is stripped once here, and the same stripped path is passed both to
    /// GetLayout and to the base removal.
    /// </summary>
    public override void RemoveElement(string elementPath)
    {
        string objectPath = RemoveNamePrefix(elementPath);
        var layout = GetLayout(objectPath);
        RemoveElement(layout, objectPath);

        ResetMetas();
    }

    public override void RemoveObject(string objectPath)
    {
        string path = RemoveNamePrefix(objectPath);
        var layout = GetLayout(path);
        RemoveObject(layout, path);

        ResetMetas();
    }

    /// <summary>
    /// Removes the first node only when the path has more than one node and that node equals the
    /// action Name. Example: with Name "Gen", the nodes [Gen, Input, Orders] become [Input,
    /// Orders], while a single node [Gen] is returned unchanged.
    /// </summary>
    private string RemoveNamePrefix(string path)
    {
        bool hasPrefix = path.GetNodeCount() > 1 && path.GetNode(0) == Name;
        if (!hasPrefix) return path;

        return path.RemoveNode(0);
    }

    /// <summary>
    /// Any designer-side modification invalidates the cached metas after the base handling runs.
    /// </summary>
    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        ResetMetas();
    }

    private void ResetMetas()
    {
        _TransformationDisplayMeta = _TransformationInboundMeta = _TransformationOutboundMeta = null;
    }

    /// <summary>
    /// The root metas carry the action Name, so a rename must drop them for the new name to appear.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        _TransformationDisplayMeta = _TransformationInboundMeta = _TransformationOutboundMeta = null;
    }

    /// <summary>
    /// Each meta is built on first access and reused until ResetMetas or OnRenamed sets it back to
    /// null.
    /// </summary>
    public override IMetaObject InboundMeta =>
       _TransformationInboundMeta ??= BuildInboundMeta();

    public override IMetaObject OutboundMeta =>
       _TransformationOutboundMeta ??= BuildOutboundMeta();

    /// <summary>
    /// Built through BuildOutboundMeta like OutboundMeta, but cached in its own field.
    /// </summary>
    public override IMetaObject DisplayMeta =>
        _TransformationDisplayMeta ??= BuildOutboundMeta();
    /// <summary>
    /// The inbound view is a wrapper named after the action that references only the Input object.
    /// </summary>
    protected virtual IMetaObject BuildInboundMeta()
    {
        WrapperMetaObject rootMeta = new WrapperMetaObject
        {
            Name = Name,
        };

        var inboundLayout = BuildInbound();

        rootMeta.Referenced.Add(inboundLayout);
        return rootMeta;
    }

    private MetaObject BuildInbound()
    {
        var inboundLayout = MetaObjectBuilder.Build(InputLayout, "Input", true);
        return inboundLayout;
    }

    protected virtual IMetaObject BuildDisplayMeta()
    {
        MetaObject rootMeta = new MetaObject
        {
            Name = Name,
        };

        var inboundLayout = BuildInbound();
        var outboundLayout = MetaObjectBuilder.Build(base.OutboundMeta, "Output", true);

        rootMeta.Referenced.Add(inboundLayout);
        rootMeta.Referenced.Add(outboundLayout);

        return rootMeta;
    }

    /// <summary>
    /// The root named after the action references Input and Output; Output has no inbound port and
    /// receives the result fields from AddResultsMeta.
    /// </summary>
    protected virtual IMetaObject BuildOutboundMeta()
    {
        MetaObject rootMeta = new MetaObject
        {
            Name = Name,
        };

        var inboundLayout = BuildInbound();
        var outboundLayout = MetaObjectBuilder.Build(OutputLayout, "Output", true);
        outboundLayout.InboundPortVisible = false;

        AddResultsMeta(outboundLayout);

        rootMeta.Referenced.Add(inboundLayout);
        rootMeta.Referenced.Add(outboundLayout);

        return rootMeta;
    }

    /// <summary>
    /// Only the first prompt decides the strategy; a null or empty prompt list counts as not Chain.
    /// </summary>
    private bool IsChainRunStrategy()
    {
        return Prompts?.FirstOrDefault()?.RunStrategyType == PromptRunStrategyType.Chain;
    }

    private bool HasSchemaField()
    {
        if (InputLayout?.Fields == null)
            return false;

        for (int i = 0; i < InputLayout.Fields.Count; i++)
        {
            var field = InputLayout.Fields[i];
            if (string.Equals(field.Name, "schema", StringComparison.OrdinalIgnoreCase))
                return true;
        }

        return false;
    }

    /// <summary>
    /// With Chain, a single Result element, plus the metric elements when enabled, goes directly on
    /// Output. Otherwise each enabled prompt adds a child object named after the prompt, or
    /// "prompt" when the name is blank. Example: metrics on and an enabled prompt "Summary" give
    /// Output.Summary with Result, OutputTokens, LogProbs and PerplexityScore.
    /// </summary>
    private void AddResultsMeta(MetaObject layout)
    {
        if (IsChainRunStrategy())
        {
            layout.AddReadOnlyElement("Result");
            AddEvaluationMetricsMeta(layout);
            return;
        }

        string GetPromptName(Prompt prompt)
        {
            if (string.IsNullOrWhiteSpace(prompt.Name))
            {
                return "prompt";
            }
            return prompt.Name;
        }

        foreach (var prompt in Prompts.Where(p => p.IsEnabled))
        {
            var metaObject = new MetaObject
            {
                Name = GetPromptName(prompt),
                InboundPortVisible = false
            };

            string[] baseFieldNames = ["Result"];
            // The three metric fields follow Result only when EvaluationMetrics is set, the same
            // condition AddEvaluationMetricsMeta uses for the Chain case.
            var fieldsToAdd = AiSdkOptions.EvaluationMetrics
                ? [.. baseFieldNames, .. new[] { "OutputTokens", "LogProbs", "PerplexityScore" }]
                : baseFieldNames;

            foreach (var fieldName in fieldsToAdd)
            {
                metaObject.AddReadOnlyElement(fieldName);
            }
            layout.Referenced.Add(metaObject);
        }
    }

    private void AddEvaluationMetricsMeta(MetaObject layout)
    {
        if (AiSdkOptions.EvaluationMetrics)
        {
            layout.AddReadOnlyElement("OutputTokens");
            layout.AddReadOnlyElement("LogProbs");
            layout.AddReadOnlyElement("PerplexityScore");
        }
    }

    /// <summary>
    /// Requires a loaded connectInfo and a non-blank connection name. For OpenAi with fine-tuned
    /// models it also requires at least one loaded fine-tuned id, though it does not require one to
    /// be selected.
    /// </summary>
    public override bool CanMoveNext()
    {
        if (connectInfo == null || string.IsNullOrWhiteSpace(SharedConnectionName))
        {
            PropertyEditor.RaiseValidationEvent(Name, Localizable.Messages.SelectAValidSharedAction.Text);
            return false;
        }

        if (AiProvider == AiProviderType.OpenAi.ToString() && ModelType == ModelType.UseFinetunedModels && (OpenAiFinetunedModels?.Count() ?? 0) == 0)
        {
            PropertyEditor.RaiseValidationEvent(Name, "Please select a valid shared connection and a finetuned model to continue.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the base checks first. A missing connection yields one message and ends the check;
    /// otherwise the prompts are checked for at least one enabled prompt and for text on every
    /// enabled prompt.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (connectInfo == null || string.IsNullOrWhiteSpace(SharedConnectionName))
        {
            verifier.AddMessage(name, Localizable.Messages.SelectAValidSharedAction.Text);
            return;
        }

        if (Prompts.Count == 0 || !Prompts.Any(p => p.IsEnabled))
        {
            verifier.AddMessage(Name, Localizable.Messages.AtLeastOneEnabledPromptRequired.Text);
        }

        if (Prompts.Any(p => p.IsEnabled && string.IsNullOrWhiteSpace(p.Text)))
        {
            verifier.AddMessage(Name, Localizable.Messages.PromptTextIsRequiredForAllEnabledPrompts.Text);
        }

        // The range is checked only when parallelism is enabled; otherwise the value is ignored.
        if (UseParallelism && (DegreeOfParallelism < MinParallelism || DegreeOfParallelism > MaxParallelism))
        {
            verifier.AddMessage(Name, $"Degree of Parallelism must be between {MinParallelism} and {MaxParallelism}.");
        }

        VerifyLlmConnection();

    }

    private void VerifyProviderConnection(string name, FlowDocumentVerifier verifier)
    {
        var awsSignature = connectInfo.AuthenticationInfo.AwsSignature;

        // Check connection configuration based on the selected provider
        if (AiProvider == "SageMaker")
        {
            // For SageMaker, validate AWS credentials
            if (string.IsNullOrWhiteSpace(awsSignature.AccessKey.Value) ||
                string.IsNullOrWhiteSpace(awsSignature.SecretKey.Value))
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.ProviderConnectionNotConfigured.Text, "SageMaker"));
                return;
            }
        }

        // Check the API keys
        var apiKey = connectInfo.AuthenticationInfo.ApiKeyValue.Value;

        // Only check providers we know
        var providers = new[] { "OpenAi", "TogetherAi", "Anthropic", "LlamaApi"};

        foreach (var provider in providers)
        {
            if (!IsApiKeyConfiguredForProvider(name, provider, apiKey, verifier))
            {
                return;
            }
        }
    }


    private bool IsApiKeyConfiguredForProvider(string actionName, string providerName, string apiKey, FlowDocumentVerifier verifier)
    {
        if (string.Equals(AiProvider, nameof(AiProviderType.OpenAi), StringComparison.CurrentCultureIgnoreCase)
            && string.IsNullOrWhiteSpace(apiKey))
        {
            verifier.AddMessage(actionName, string.Format(Localizable.Messages.ProviderConnectionNotConfigured.Text, nameof(AiProviderType.Anthropic)));
            return false;
        }
        return true;
    }

    private void VerifyPrompts(FlowDocumentVerifier verifier)
    {
        if (Prompts.Count == 0)
        {
            verifier.AddMessage(Name, Localizable.Messages.AtLeastOneEnabledPromptRequired.Text);
            return;
        }

        foreach (var prompt in Prompts)
        {
            Verify(verifier, prompt);
        }
    }

    /// <summary>
    /// Returns true only when LlmConnection is set and AiProvider is not blank.
    /// </summary>
    private bool VerifyLlmConnection()
    {
        if (LlmConnection == null || string.IsNullOrWhiteSpace(AiProvider))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stores the token on the SDK options so later requests can observe it; with no options object
    /// the token is dropped.
    /// </summary>
    internal void SetCancellationToken(CancellationToken cancellationToken)
    {
        if (AiSdkOptions == null)
        {
            return;
        }

        AiSdkOptions.CancellationToken = cancellationToken;
    }

    /// <summary>
    /// Example: AiProvider "OpenAi" with UseDefaultModels shows ModelType and BaseModel and hides
    /// the SageMaker, Anthropic, LlamaApi, TogetherAi and fine-tuned selectors.
    /// </summary>
    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        base.SetPropertyVisible(editor, parameter);

        // The metrics option is visible only for OpenAi and Anthropic, matching
        // HandleEvaulationMetrics, which turns it off for TogetherAi and LlamaApi.
        editor.SetVisibility(() => AiSdkOptions.EvaluationMetrics, AiProvider == AiProviderType.OpenAi.ToString() || AiProvider == AiProviderType.Anthropic.ToString());

        editor.SetVisibility(() => WorkflowType, AiProvider == "SageMaker");
        editor.SetVisibility(() => Model, WorkflowType == SageMakerModelsEnum.WorkflowType.UseJumpStartModels && AiProvider == "SageMaker");
        editor.SetVisibility(() => SageMakerEndpoint, WorkflowType == SageMakerModelsEnum.WorkflowType.UseDeployedModels && AiProvider == "SageMaker");

        editor.SetVisibility(() => ModelType, AiProvider == "OpenAi");
        editor.SetVisibility(() => BaseModel, ModelType == ModelType.UseDefaultModels && AiProvider == "OpenAi");
        editor.SetVisibility(() => SelectFinetunedModel, ModelType == ModelType.UseFinetunedModels && AiProvider == "OpenAi");

        editor.SetVisibility(() => AnthropicModels, AiProvider == "Anthropic");
        editor.SetVisibility(() => LlamaModels, AiProvider == "LlamaApi");

        editor.SetVisibility(() => SelectTogetherAiModel, AiProvider == "TogetherAi");

        // hideParallelismConfigs holds true when the first prompt is not Chain, and in that case
        // the parallel options are shown.
        bool hideParallelismConfigs = !IsChainRunStrategy();
        var isOncePerItemRunStrategy = hideParallelismConfigs && IsOncePerItemRunStrategy();

        editor.SetVisibility(() => UseParallelism, hideParallelismConfigs);
        // DegreeOfParallelism and PreserveOrder also need UseParallelism to be on.
        editor.SetVisibility(() => DegreeOfParallelism, hideParallelismConfigs && UseParallelism);
        editor.SetVisibility(() => PreserveOrder, hideParallelismConfigs && UseParallelism);
        editor.SetVisibility(() => UnionJsonResults, isOncePerItemRunStrategy);
    }

    /// <summary>
    /// Like IsChainRunStrategy, only the first prompt is inspected, and an empty list yields false.
    /// </summary>
    private bool IsOncePerItemRunStrategy()
    {
        return Prompts?.FirstOrDefault()?.RunStrategyType == PromptRunStrategyType.OncePerItem;
    }

    /// <summary>
    /// The BaseModel dropdown leaves out the enum's zero value, which the BaseModel setter would
    /// replace anyway.
    /// </summary>
    protected override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
    {
        base.SetItemSource(editor, parameter);

        if (parameter.Name == nameof(BaseModel))
        {
            var models = Enum.GetValues<OpenAiModelsEnum.OpenAi>()
                .Where(v => v != default)
                .ToArray();

            editor.SetItemSource(() => BaseModel, models);
        }
    }


    /// <summary>
    /// The schema is generated from the LlmGenerationActionState type, the same type GetState fills
    /// and SetState parses.
    /// </summary>
    public virtual string GetSchemaForAction()
    {
        var schema = JsonSchema.FromType<LlmGenerationActionState>();

        return schema.ToJson();
    }

    /// <summary>
    /// Builds a snapshot with enums as member names and null strings as empty strings. The timeout
    /// is cast to whole seconds, so 200.7 seconds is reported as 200. Each prompt contributes its
    /// name, text, system text and run strategy.
    /// </summary>
    public virtual object GetState()
    {
        var prompts = Prompts.Select(p => new PromptState
        {
            Name = p.Name,
            Text = p.Text ?? string.Empty,
            SystemText = p.SystemText ?? string.Empty,
            RunStrategyType = p.RunStrategyType.ToString()
        }).ToList();

        var state = new LlmGenerationActionState
        {
            AiProvider = AiProvider,
            SharedConnectionName = SharedConnectionName,
            WorkflowType = WorkflowType.ToString(),
            ModelType = ModelType.ToString(),
            Model = Model.ToString(),
            SageMakerEndpoint = SageMakerEndpoint ?? string.Empty,
            BaseModel = BaseModel.ToString(),
            SelectFinetunedModel = SelectFinetunedModel ?? string.Empty,
            AnthropicModels = AnthropicModels.ToString(),
            LlamaModels = LlamaModels.ToString(),
            SelectTogetherAiModel = SelectTogetherAiModel.ToString(),
            MaxTokens = AiSdkOptions.MaxTokens,
            TimeoutSeconds = (int)AiSdkOptions.Timeout.TotalSeconds,
            Temperature = AiSdkOptions.Temperature,
            TopP = AiSdkOptions.TopP,
            EvaluationMetrics = AiSdkOptions.EvaluationMetrics,
            CardinalityType = CardinalityType.ToString(),
            UseParallelism = UseParallelism,
            DegreeOfParallelism = DegreeOfParallelism,
            PreserveOrder = PreserveOrder,
            UnionJsonResults = UnionJsonResults,
            Prompts = prompts
        };

        return state;
    }

    /// <summary>
    /// Blank input, or JSON that deserializes to null, is reported as a schema failure. String
    /// fields are applied only when they are non-blank and, for enums, parse ignoring case, so
    /// unknown names are skipped silently. The numeric SDK options and the booleans are overwritten
    /// with whatever the parsed state holds. Parse exceptions become a failure that carries the
    /// message and details.
    /// </summary>
    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            LlmGenerationActionState parsedState = null;

            if (!String.IsNullOrWhiteSpace(state))
            {
                parsedState = JsonConvert.DeserializeObject<LlmGenerationActionState>(state);
            }

            if (parsedState == null)
            {
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        Code = "ValidationError",
                        Message = "SetState failed: The provided state does not follow the required schema."
                    },
                    McpStateErrorType.Schema);
            }

            var currentState = GetState();

            // Setting properties here bypasses OnParameterValueChanged, so a new provider does not
            // clear the connection, resync AiSdkOptions.Model or reload connectInfo.
            if (!String.IsNullOrWhiteSpace(parsedState.AiProvider))
            {
                AiProvider = parsedState.AiProvider;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.SharedConnectionName))
            {
                SharedConnectionName = parsedState.SharedConnectionName;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.WorkflowType) &&
                Enum.TryParse<SageMakerModelsEnum.WorkflowType>(parsedState.WorkflowType, true, out var workflowType))
            {
                WorkflowType = workflowType;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.ModelType) &&
                Enum.TryParse<ModelType>(parsedState.ModelType, true, out var modelType))
            {
                ModelType = modelType;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.Model) &&
                Enum.TryParse<SageMakerModelsEnum.SageMakerModels>(parsedState.Model, true, out var sageMakerModel))
            {
                Model = sageMakerModel;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.SageMakerEndpoint))
            {
                SageMakerEndpoint = parsedState.SageMakerEndpoint;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.BaseModel) &&
                Enum.TryParse<OpenAiModelsEnum.OpenAi>(parsedState.BaseModel, true, out var baseModel))
            {
                // Going through the BaseModel setter, a parsed zero value is stored as
                // Gpt_4_o_Mini.
                BaseModel = baseModel;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.SelectFinetunedModel))
            {
                SelectFinetunedModel = parsedState.SelectFinetunedModel;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.AnthropicModels) &&
                Enum.TryParse<AnthropicModels>(parsedState.AnthropicModels, true, out var anthropicModels))
            {
                AnthropicModels = anthropicModels;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.LlamaModels) &&
                Enum.TryParse<LlamaApiModelsEnum.LlamaApi>(parsedState.LlamaModels, true, out var llamaModels))
            {
                LlamaModels = llamaModels;
            }

            if (!String.IsNullOrWhiteSpace(parsedState.SelectTogetherAiModel) &&
                Enum.TryParse<TogetherAIModelsEnum.TogetherAI>(parsedState.SelectTogetherAiModel, true, out var togetherAiModel))
            {
                SelectTogetherAiModel = togetherAiModel;
            }

            AiSdkOptions.MaxTokens = parsedState.MaxTokens;
            AiSdkOptions.Timeout = TimeSpan.FromSeconds(parsedState.TimeoutSeconds);
            AiSdkOptions.Temperature = parsedState.Temperature;
            AiSdkOptions.TopP = parsedState.TopP;
            AiSdkOptions.EvaluationMetrics = parsedState.EvaluationMetrics;

            if (!String.IsNullOrWhiteSpace(parsedState.CardinalityType) &&
                Enum.TryParse<LlmGeneratorCardinalityType>(parsedState.CardinalityType, true, out var cardinalityType))
            {
                CardinalityType = cardinalityType;
            }

            UseParallelism = parsedState.UseParallelism;
            // Zero or negative values keep the current setting, and larger values are clamped: 80
            // becomes 50, and 0 leaves the value unchanged.
            if (parsedState.DegreeOfParallelism > 0)
            {
                DegreeOfParallelism = Math.Clamp(parsedState.DegreeOfParallelism, MinParallelism, MaxParallelism);
            }
            PreserveOrder = parsedState.PreserveOrder;

            UnionJsonResults = parsedState.UnionJsonResults;

            // The prompt list is replaced only when the state brings at least one prompt; a null
            // or empty list keeps the existing prompts.
            if (parsedState.Prompts != null && parsedState.Prompts.Count > 0)
            {
                Prompts.Clear();
                foreach (var promptState in parsedState.Prompts)
                {
                    var prompt = new Prompt
                    {
                        Name = promptState.Name,
                        Text = promptState.Text,
                        SystemText = promptState.SystemText
                    };

                    // An unparseable run strategy leaves the new prompt with whatever
                    // RunStrategyType its construction gave it.
                    if (!String.IsNullOrWhiteSpace(promptState.RunStrategyType) &&
                        Enum.TryParse<PromptRunStrategyType>(promptState.RunStrategyType, true, out var runStrategy))
                    {
                        prompt.RunStrategyType = runStrategy;
                    }

                    Prompts.Add(prompt);
                }
            }

            return McpSetStateResponse.CreateSuccess();
        }
        catch (Exception ex)
        {
            return McpSetStateResponse.CreateFailure(
                new
                {
                    Code = "SetStateError",
                    Message = "SetState failed: The provided state does not follow the required schema. " +
                        ex.Message,
                    Details = ex.ToString()
                },
                McpStateErrorType.Schema);
        }
    }
}
