/*
 * Holds a shared REST API connection as a flow resource: its connection info, a record layout
 * built from its REST parameters, and parameterization of the connection and access token.
 * BuildLayout adds a field for each REST parameter not yet in the layout and, in safe mode, gives
 * the layout the item's name. GetParameters exposes AccessToken and RestApiConnectInfo under fixed
 * names, and UpdateParameters looks replacements up by those same names, so the two must stay in
 * step. CreateSharedConnectionInfo wraps the connection info and item name for server-side
 * sharing.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("SharedRestApiConnection")]
    public class DataflowItemDataSharedRestApiConnection : DataflowItemDataBase, IHasRestApiConnectInfo, IHasLayout, 
        ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts, ICreatesServerSharedConnectionInfo
    {
        [Parameterize]
        public RestApiConnectInfo ApiConnectInfo { get; set; } = new RestApiConnectInfo();
        public bool SupportsTreeLayout => false;
        /// <summary>
        /// objectPath is ignored, so every path gets the same Layout.
        /// </summary>
        public BaseLayout GetLayout(string objectPath) => Layout;
        
        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode)
        {
            // The layout is renamed only when the item has a name, that name differs from the
            // layout's name, and the document is in safe mode.
            if (!string.IsNullOrEmpty(Name) && Layout.Name != Name && ISSafeMode(context))
            {
                Layout.Name = Name;
            }

            var restParams = ApiConnectInfo.Parameters;

            if (restParams != null && restParams.Count > 0)
            {
                foreach (RestParameterProperties propertiesSet in ApiConnectInfo.Parameters)
                {
                    // Fields are matched by name and only added, never updated or removed. For
                    // example, with parameters "id" and "page" and a layout already holding "id",
                    // only "page" is added, and "id" keeps its earlier type and default.
                    if (!Layout.Fields.Contains(propertiesSet.Name))
                    {
                        Layout.Fields.Add(new RecordField()
                        {
                            Name = propertiesSet.Name,
                            DataType = propertiesSet.DataType,
                            ParameterType = propertiesSet.ParameterType,
                            DefaultValue = propertiesSet.Value,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Reads the flag straight from the context's document, so DocumentContext and Document
        /// must be set.
        /// </summary>
        public bool ISSafeMode(IFlowContext context) =>
            context.DocumentContext.Document.SafeMode;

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

        public IReadOnlyList<DataType> SupportedDataTypes => [DataType.String, DataType.Real, DataType.Date, DataType.Boolean,
                                              DataType.Integer];

        public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        /// <summary>
        /// Runs the synchronous build and hands back an already completed task.
        /// </summary>
        public Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode)
        {
            BuildLayout(context, mode);
            return Task.CompletedTask;
        }

        public bool IsDestination => false;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;

        [Parameterize]
        public string AccessToken
        {
            get
            {
                // Any missing link in the chain yields null rather than throwing.
                return ApiConnectInfo?.AuthenticationInfo?.Token?.AccessToken?.Value;
            }

            set
            {
                // Without a Token object the value is dropped, and the getter keeps returning
                // null.
                if (ApiConnectInfo?.AuthenticationInfo?.Token != null)
                {
                    ApiConnectInfo.AuthenticationInfo.Token.AccessToken.Value = value;
                }
            }
        }

        public override void UpdateParameters(ActionParameterInfo replaceInfo)
        {
            // Base parameters are applied first. If both names are replaced, the token set below
            // goes into the old ApiConnectInfo, which is then swapped for the replacement object,
            // so the replacement's own token wins.
            base.UpdateParameters(replaceInfo);

            var accessTokenInfo = GetInfoByName(replaceInfo, nameof(AccessToken));
            if (accessTokenInfo != null)
            {
                AccessToken = (string)accessTokenInfo.NewValue;
                replaceInfo.AddTrace(accessTokenInfo.Name, accessTokenInfo.NewValue);
            }

            var apiInfo = GetInfoByName(replaceInfo, "RestApiConnectInfo");
            if (apiInfo != null)
            {
                ApiConnectInfo = (RestApiConnectInfo)apiInfo.NewValue;
                replaceInfo.AddTrace(apiInfo.Name, apiInfo.NewValue);
            }
        }

        public override ActionParameterInfo GetParameters()
        {
            var info = base.GetParameters();
            // These names must match the ones UpdateParameters looks up.
            info.AddSingleValue(nameof(AccessToken), AccessToken);
            info.AddRestApiConnectInfo("RestApiConnectInfo", ApiConnectInfo);

            return info;
        }

        private ParameterInfoBase GetInfoByName(ActionParameterInfo replaceInfo, string name)
        {
            // Takes the first modified parameter with exactly this name, or null when there is
            // none.
            return replaceInfo.ModifiedParameters.FirstOrDefault(x => x.Name == name);
        }

        public ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied)
        {
            return new ServerSharedRestConnectionInfo
            {
                Connection = ApiConnectInfo,
                Name = Name,
                IsAuthorizationApplied = isAuthorizationApplied
            };
        }

        public BaseLayout Layout { get; set; } = new RecordLayout();
    }
}
