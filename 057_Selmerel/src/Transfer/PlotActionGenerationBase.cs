using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer;

/// <summary>
/// Provides graph api action generation functionalities.
/// </summary>
public class PlotActionGenerationBase
{
    protected IServerComponentHost Host;

    public PlotActionGenerationBase(IServerComponentHost host)
    {
        Host = host;
    }

    public virtual IEnumerable<FlowDocumentItemAction> GetActions()
    {
        return [];
    }

    public virtual IEnumerable<FlowDocumentItemAction> GetActions(string resource, Visualization.PlotType plotType)
    {
        return [];
    }

    /// <summary>
    /// Converts a given action into a RootInput
    /// </summary>
    /// <param name="dependent">The action to be converted.</param>
    /// <returns>The converted action.</returns>
    protected FlowDocumentItemAction ConvertAction(FlowDocument document, FlowDocumentItemAction dependent)
    {
        // Context parameters and singletons are left unchanged.
        if (dependent.IsContextParameterOrSingleton)
        {
            return dependent;
        }

        // The role must be set before ActionModified, which converts the item data using it.
        dependent.SourceActionRole = FlowActionRole.Transformation;

        // this will automatically convert the item data based on the SourceActionRole set above
        dependent.ItemData.ActionModified(GetDesignerContext(document, dependent));

        return dependent;
    }

    protected DesignerContext GetDesignerContext(FlowDocument document, FlowDocumentItemAction action)
    {
        var designerContext = new DesignerContext
        {
            DocumentContext = new FlowDocumentContext(document, "FlowDocument:591"),
            Action = action,
            IsSafeMode = false,
        };

        return designerContext;
    }

    /// <summary>
    /// Terminates a flow action and returns a response to the client
    /// </summary>
    /// <returns></returns>
    protected virtual FlowDocumentItemAction AppendRestResponse()
    {
        var output = new DataflowItemDataRestResponse
        {
            Name = Selmerel.Localization.Localizable.FlowTemplates.RestOutput.Prefix,
            UseBodyText = true,
            HttpStatusCode = System.Net.HttpStatusCode.OK,
            ResponseFormat = RestFormatType.Json,
            ContentType = RestFormatType.Json.GetDescription()
        };

        return new FlowDocumentItemAction("RestOutput", Selmerel.Localization.Localizable.FlowTemplates.RestOutput.Prefix) { ItemData = output };
    }

    /// <summary>
    /// Create a new REST API with a 'RootInput' start action
    /// </summary>
    protected FlowDocumentItemAction PreAppendRestRequest(string resource, RecordLayout parameters)
    {
        var input = new DataflowItemDataRestRequest
        {
            Name = Localizable.FlowTemplates.RestInput.Prefix,
            Description = string.Format(Localizable.Strings.GraphRequestDescription, resource),
            RestMethod = RestMethod.Get,
            Resource = resource,
            Parameters = parameters
        };

        return new FlowDocumentItemAction("RestInput", Selmerel.Localization.Localizable.FlowTemplates.RestInput.Prefix) { ItemData = input };
    }
}
