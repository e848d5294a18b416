using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
namespace Selmerel.Transfer;

/// <summary>
/// Represents the dataflow item data for building a string.
/// </summary>
[FlowTemplateName("BuildString")]
public class DataflowItemDataBuildString: DataflowItemDataExpressionListBase
{

    /// <summary>
    /// Represents the dataflow item data used to build strings.
    /// </summary>
    public DataflowItemDataBuildString()
    {
        // Starts with an empty layout so elements can be added in the designer.
        Layout = new RecordLayout();
    }

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;

    /// <summary>
    /// Any object path is accepted as a new element.
    /// </summary>
    public override bool CanAddElement(string objectPath)
    {
        return true;
    }

    [Parameterize(ParameterValueType.Text, SupportsInterpolation = true)]
    public string Text { get; set; }

    /// <summary>
    /// Lists the field properties shown for each element, including the interpolated prompt.
    /// </summary>
    public override FieldPropertyTypes[] SupportedFieldProperties => [
        FieldPropertyTypes.Name,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.Input,
        FieldPropertyTypes.Output,
        FieldPropertyTypes.InterpolatedPrompt
        ];
}
