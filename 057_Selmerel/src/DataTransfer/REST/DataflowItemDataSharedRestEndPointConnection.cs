/*
 * Represents a shared REST endpoint connection as a dataflow resource whose layout fields mirror
 * the endpoint's parameters. UpdateParametersList merges parameters derived from the base URL into
 * the parameter list, adding only names not yet present, then calls RefreshParameters to rebuild
 * the layout from that list. BuildLayout, by contrast, only appends fields for parameters the
 * layout lacks and never removes or reorders fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST;

[FlowTemplateName("SharedRestEndPointConnection")]
public class DataflowItemDataSharedRestEndPointConnection : DataflowItemDataBase, IHasRestEndpointConnectInfo, IHasLayout,
    ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
{
    public RestParameterPropertiesList UpdateParametersList(DesignerContext designerContext = null)
    {
        // Creates the list on first use, so the merge and the rebuild below never enumerate a null
        // list.
        ApiEndpointConnectInfo.Parameters ??= new RestParameterPropertiesList();

        var namesInBaseUrl = RestApiHelper.GetUrlParametersFromSharedBaseUrl(BaseUrl);

        foreach (var item in namesInBaseUrl)
        {
            // The name match keeps entries the user already has, together with their settings,
            // when the URL repeats them.
            if (ApiEndpointConnectInfo.Parameters.FirstOrDefault(i => i.Name == item.Name) == null)
            {
                ApiEndpointConnectInfo.Parameters.Add(item);
            }
        }

        RefreshParameters();

        return ApiEndpointConnectInfo.Parameters;
    }

    protected void RefreshParameters()
    {
        // Every field is rebuilt from the parameters, so edits made to existing fields are
        // replaced by the parameter values.
        Layout.Fields.Clear();

        foreach (RestParameterProperties parameter in ApiEndpointConnectInfo.Parameters)
        {
            Layout.Fields.Add(new RecordField()
            {
                Name = parameter.Name,
                DataType = parameter.DataType,
                DefaultValue = parameter.Value,
            });
        }

        // The loop walks backwards so that RemoveAt does not shift the indices still to be
        // visited. The cast throws if a field is not a RecordField.
        for (int i = Layout.Fields.Count - 1; i >= 0; i--)
        {
            var field = (RecordField)Layout.Fields[i];
            if (!ApiEndpointConnectInfo.Parameters.Contains(field.Name))
                Layout.Fields.RemoveAt(i);
        }

        // OrderByDescending on a bool puts fields flagged as shared connection parameters first,
        // keeping their relative order. ToArray snapshots the fields, so clearing the list next
        // does not empty the lazy query's source.
        var sortedFields = Layout.Fields.ToArray().OrderByDescending(x => ((RecordField)x).IsSharedConnectionParameter);

        Layout.Fields.Clear();
        Layout.Fields.AddRange(sortedFields);
    }

    public bool SupportsTreeLayout => false;

    public BaseLayout GetLayout(string objectPath) => Layout;

    public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
    {
        var parameters = ApiEndpointConnectInfo.Parameters;

        if (parameters != null && parameters.Count > 0)
        {
            foreach (RestParameterProperties parameter in ApiEndpointConnectInfo.Parameters)
            {
                // Unlike RefreshParameters, this leaves existing fields untouched and does not
                // copy the parameter type.
                if (!Layout.Fields.Contains(parameter.Name))
                    Layout.Fields.Add(new RecordField()
                    {
                        Name = parameter.Name,
                        DataType = parameter.DataType,
                        DefaultValue = parameter.Value,
                    });
            }
        }
    }

    public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode)
    {
        BuildLayout(context, mode);
    }
    private string BaseUrl { get; set; }
    public bool RefreshDependent() => false;
    public bool RefreshEnabled => true;

    public void RefreshItemDataLayout(IFlowContext context)
    {
    }

    public FieldPropertyTypes[] SupportedFieldProperties => new FieldPropertyTypes[]
    {
        FieldPropertyTypes.Name,
        FieldPropertyTypes.RestParameterLocation,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.DefaultValue,
    };

    public IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();
    public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;
    public bool IsDestination => false;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

    [Parameterize(14)]
    public RestEndpointConnectInfo ApiEndpointConnectInfo { get; set; } = new RestEndpointConnectInfo();

    public BaseLayout Layout { get; set; } = new RecordLayout();
}
