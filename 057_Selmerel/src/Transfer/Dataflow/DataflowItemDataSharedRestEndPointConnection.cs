/*
 * Holds a shared REST endpoint as a flow resource and keeps a record layout that mirrors its REST
 * parameters. BuildLayout only adds fields for parameters missing from the layout.
 * UpdateParametersList merges parameters taken from BaseUrl into the parameter list and then has
 * RefreshParameters rebuild the layout from scratch, putting shared-connection parameters first.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("SharedRestEndPointConnection")]
    public class DataflowItemDataSharedRestEndPointConnection : DataflowItemDataBase, IHasRestEndpointConnectInfo, IHasLayout, 
        ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
		[Parameterize]
        public RestEndpointConnectInfo ApiEndpointConnectInfo { get; set; } = new RestEndpointConnectInfo();
        public bool SupportsTreeLayout => false;
        public BaseLayout GetLayout(string objectPath) => Layout;

        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
        {
            var restParams = ApiEndpointConnectInfo.Parameters;

            if (restParams != null && restParams.Count > 0)
            {
                foreach (RestParameterProperties propertiesSet in ApiEndpointConnectInfo.Parameters)
                {
                    // Fields are matched by name and only added. Unlike the rebuild in
                    // RefreshParameters, existing fields keep their old type and default.
                    if (!Layout.Fields.Contains(propertiesSet.Name))
                    {
                        Layout.Fields.Add(new RecordField()
                        {
                            Name = propertiesSet.Name,
                            DataType = propertiesSet.DataType,
                            DefaultValue = propertiesSet.Value,
                        });
                    }
                }
            }
        }

        public bool RefreshDependent() => false;
        public bool RefreshEnabled => true;

        public void RefreshItemDataLayout(IFlowContext context)
        {
            // no need to refresh layout
        }

        public FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.Name, FieldPropertyTypes.RestParameterLocation, FieldPropertyTypes.DataType, FieldPropertyTypes.DefaultValue
        };

        /// <summary>
        /// A single flags value built by OR-ing the supported types.
        /// </summary>
        public DataType SupportedDataTypes => DataType.String | DataType.Real | DataType.Date | DataType.Boolean | DataType.Integer;

        public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        public bool IsDestination => false;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

        private string BaseUrl { get; set; }

        /// <summary>
        /// Creates the list when it is missing and appends each URL parameter whose name isn't
        /// already present. It then rebuilds the layout and returns the same list now held by
        /// ApiEndpointConnectInfo.
        /// </summary>
        public RestParameterPropertiesList UpdateParametersList(DesignerContext designerContext = null)
        {
            if (ApiEndpointConnectInfo.Parameters == null)
                ApiEndpointConnectInfo.Parameters = new RestParameterPropertiesList();
            var parameters = RestApiHelper.GetUrlParametersFromSharedBaseUrl(BaseUrl);
            foreach (var item in parameters)
            {
                // Existing entries keep their settings. For example, with "id" already listed and
                // the URL giving "id" and "region", only "region" is appended.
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
            // Every field is recreated from the current parameters, so earlier field edits in the
            // layout are dropped.
            Layout.Fields.Clear();

            foreach (RestParameterProperties propertiesSet in ApiEndpointConnectInfo.Parameters)
            {
                Layout.Fields.Add(new RecordField()
                {
                    Name = propertiesSet.Name,
                    DataType = propertiesSet.DataType,
                    DefaultValue = propertiesSet.Value

                });
            }

            // Walking from the end keeps the indices still to be visited valid after each
            // RemoveAt.
            for (int i = Layout.Fields.Count - 1; i >= 0; i--)
            {
                // The cast holds because every field was just added as a RecordField.
                var f = (RecordField)Layout.Fields[i];
                if (!ApiEndpointConnectInfo.Parameters.Contains(f.Name))
                {
                    Layout.Fields.RemoveAt(i);
                    continue;
                }
            }

            // ToArray snapshots the fields before the Clear, because OrderByDescending is lazy and
            // would otherwise read the emptied list. The sort is stable, so [a(false), b(true),
            // c(false)] becomes [b, a, c].
            var orderedFields = Layout.Fields
                .ToArray()
                .OrderByDescending(x => ((RecordField)x).IsSharedConnectionParameter);

            Layout.Fields.Clear();
            Layout.Fields.AddRange(orderedFields);
        }

        public BaseLayout Layout { get; set; } = new RecordLayout();
    }
}
