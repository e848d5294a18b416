/*
 * Defines the record layout of an LLM dataflow item, choosing an inference or a fine-tune field
 * set from LLMPropertyKind. The layout is built once in the constructor and replaced only when the
 * editor reports a change to LLMPropertyKind. Assigning the property in code does not rebuild it.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[FlowTemplateName("LLM")]
public partial class DataflowItemDataLLMSettings : DataflowItemDataExpressionListBase
{
    public DataflowItemDataLLMSettings()
    {
        // BuildLayout runs before any property is set, so the layout starts from the default
        // LLMPropertyKind and is rebuilt when the kind is changed in the editor; a kind outside
        // Inference and Finetune throws.
        Layout = BuildLayout();
    }

    public string ModelName { get; set; }

    /// <summary>
    /// Accepts an element at any object path, without examining the path.
    /// </summary>
    public override bool CanAddElement(string objectPath)
    {
        return true;
    }

    [Parameterize(28)]
    public LLMPropertyKind LLMPropertyKind { get; set; }

    protected override void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter, object newValue, object oldValue)
    {
        // A change to any other parameter leaves the layout alone, and a rebuild replaces the
        // whole Layout object rather than editing the existing one.
        if (parameter.Name == nameof(LLMPropertyKind))
            Layout = BuildLayout();
    }

    [Parameterize(31)]
    public string LLMModelName { get; set; }

    RecordLayout BuildLayout()
    {
        // Any value other than Inference or Finetune throws, so a new enum member needs its own
        // arm here.
        return LLMPropertyKind switch
        {
            LLMPropertyKind.Inference => BuildInferenceLayout(),
            LLMPropertyKind.Finetune => BuildFinetuneLayout(),
            _ => throw new ArgumentOutOfRangeException(nameof(LLMPropertyKind))
        };
    }

    static RecordLayout BuildFinetuneLayout()
    {
        var layout = new RecordLayout();
        // Fields given a third argument carry a second, snake_case name alongside the display
        // name. The rest use only a name and a type.
        layout.AddField("HfToken", DataType.String, "hf_token", null);
        layout.AddField("LLMType", DataType.String);
        layout.AddField("Model_Path", DataType.String, "base_model", null);
        layout.AddField("Name", DataType.String);
        layout.AddField("LLMAdapter", DataType.String);
        layout.AddField("DestinationDirectory", DataType.String, "output_dir", null);
        layout.AddField("LearningRate", DataType.Real, "learning_rate", null);
        layout.AddField("Epochs", DataType.Integer, "num_epochs", null);
        layout.AddField("BatchSize", DataType.Integer);
        layout.AddField("LoadInBits", DataType.Boolean, "load_in_8bit", null);

        layout.AddField("OverwriteWeights", DataType.Boolean);
        layout.AddField("ID", DataType.Integer);
        layout.AddField("LearningRate", DataType.Real);
        layout.AddField("Epochs", DataType.Integer);

        // Dataset entries form a nested child record named Datasets with three string fields,
        // attached under the top-level layout.
        var datasetsLayout = new RecordLayout { Name = "Datasets" };
        datasetsLayout.AddField("data_files", DataType.String);
        datasetsLayout.AddField("path", DataType.String);
        datasetsLayout.AddField("type", DataType.String);

        layout.Children.Add(datasetsLayout);

        return layout;
    }
}
