/*
 * Builds the dataflow document that loads one mapped table from a REST API. The constructor takes
 * the mapping and derives a parent table name from the first input parameter's source endpoint.
 * BuildDocument then adds three things in order: a shared connection action, an OpenAPI client
 * source, and a database source for the parent table, which it adds only when a parent name was
 * found. The client source's response layout is built from the stored JSON sample rather than from
 * a live call. Action names all start with the mapping's table name, and the API source refers to
 * the connection by that name.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using System.Text.RegularExpressions;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer
{
    class CapiToDataFlowBuilder
    {
        /// <summary>
        /// Created in the constructor with dots in the table name replaced by underscores, e.g.
        /// "sales.orders" gives "sales_orders". BuildDocument fills and returns this same instance.
        /// </summary>
        private readonly DataflowDocument _document;
        private readonly MappingConfig _mappingConfig;
        private readonly RestApiConnectInfo _apiConnectInfo;
        private readonly DataModelDocument _modelDocument;
        private DatabaseInfo DbInfo { get;  }
        /// <summary>
        /// Stays null when the mapping has no input parameters, and then BuildDocument skips the
        /// database source.
        /// </summary>
        private string _parentTable;

        public CapiToDataFlowBuilder(RestApiConnectInfo connectInfo, DatabaseInfo info,MappingConfig config, DataModelDocument modelDocument)
        {
            _apiConnectInfo = connectInfo;
            _mappingConfig = config;
            _modelDocument = modelDocument;
            DbInfo = info;
            _document = new DataflowDocument
            {
                Name = _mappingConfig.TableName.Replace('.', '_')
            };

            var inputParameter = _mappingConfig.InputParameters.FirstOrDefault();
            if (inputParameter != null)
            {
              _parentTable = ExtractParentTableName(inputParameter.SourceEndpoint);
            }
        }

        /// <summary>
        /// Returns the last path segment after trailing slashes are trimmed, e.g. "/v1/customers/"
        /// gives "customers". An empty endpoint gives an empty name, which BuildDocument treats as
        /// no parent.
        /// </summary>
        private string ExtractParentTableName(string sourceEndpoint)
        {
            var parts = sourceEndpoint.TrimEnd('/').Split('/');
            return parts[parts.Length - 1];
        }

        public async Task<DataflowDocument> BuildDocument()
        {
            var sharedConnection = CreateSharedConnection();
            _document.AddAction(sharedConnection);

            var apiSource = await CreateApiAction( _mappingConfig.Endpoint, sharedConnection.Name);
            _document.AddAction(apiSource);

            // The copy processor maps parent column values from this database source into the API
            // source's parameters.
            if (!string.IsNullOrWhiteSpace(_parentTable))
            {
                AddDatabaseSource();
            }

            return _document;
        }

        private void AddDatabaseSource()
        {
            var parentTableInfo = _modelDocument.GetTableInfo(_parentTable);
            var dbSource = DynamicActionBuilder.CreateDbSource(DbInfo
                ,parentTableInfo);
            _document.AddAction(dbSource);
        }

        private FlowDocumentItemAction CreateSharedConnection()
        {
            var actionName = _mappingConfig.TableName + "_Shared_Connection";

            var sharedAction = new FlowDocumentItemAction("SharedRestApiConnection", actionName);
            // The cast relies on the "SharedRestApiConnection" action type creating item data of
            // this type. Attaching the connect info here lets the API source use it through
            // SharedConnectionName.
            var sharedConnectionData = (DataflowItemDataSharedRestApiConnection)sharedAction.ItemData;
            sharedConnectionData.ApiConnectInfo = _apiConnectInfo;

            return sharedAction;
        }

        private async Task<FlowDocumentItemAction> CreateApiAction(string sourceUrl, string sharedConnName = null)
        {
            var actionName = _mappingConfig.TableName + "_API_Source";
            var apiSource = DynamicActionBuilder.CreateAction(
                0, 0,
                "OpenApiClient",
                actionName
            );

            // Every braced placeholder becomes "1" so the sample layout is built against a
            // concrete path, e.g. "/customers/{id}/orders" gives "/customers/1/orders".
            var resource = ReplacePathParameters(sourceUrl);

            var data = new DataflowItemDataRestOpenApi
            {
                BaseUrl = _apiConnectInfo.BaseUrl,
                Resource = resource,
                Name = actionName,
                RestMethod = RestMethod.Get,
                SharedConnectionName = sharedConnName,   
            };
             data.IgnoreErrorStatusCode = true;
             data.NumberOfRetries = 2;
             data.DelayBetweenRetries = 600000;    

            // Only parameters that have a default value become fixed REST parameters here. The
            // processor maps the others later.
            foreach (var param in _mappingConfig.InputParameters)
            {
                if (!string.IsNullOrEmpty(param.DefaultValue))
                {
                    data.RestParameters.Add(new RestParameterProperties
                    {
                        Name = param.ParameterName,
                        Value = param.DefaultValue,
                        DataType = DataType.String
                    });
                }
            }

            // Any non-null pagination info turns on next-URL paging, which reads the next page
            // address from next_page under the body root and reads to the end. The fields of the
            // pagination info itself are not read.
            if (_mappingConfig.PaginationInfo != null)
            {
                var paginationFields = new Selmerel.DataTransfer.REST.PaginationFieldsNextUrl
                {
                    NextUrlReceivedParameterPath = "Body.root.next_page",
                    ReadTillEnd = true
                };

                data.PaginationFields = paginationFields;
            }

             // The layout is built while Resource still holds the placeholder-free path. Resource
             // is then set back to the original templated URL before UpdateParametersList runs.
             BuildLayoutWithJson(data, _mappingConfig.JsonResponse);
             data.Resource = sourceUrl;
             data.UpdateParametersList();

             apiSource.ItemData = data;

            return apiSource;
        }
        
        /// <summary>
        /// Matches "{", then one or more characters other than "}", then "}". A bare "{}" is left
        /// unchanged.
        /// </summary>
        static string ReplacePathParameters(string url)
        {
            return Regex.Replace(url, @"\{[^}]+\}", "1");
        }

        /// <summary>
        /// Stores the sample as the item's response text before the layout builder chosen by the
        /// factory parses it.
        /// </summary>
        private void BuildLayoutWithJson(DataflowItemDataRestOpenApi itemData, string jsonResponse)
        {
            itemData.ResponseText = jsonResponse;
            var restClientLayoutBuilder = RestClientLayoutBuilderFactory.GetLayoutBuilderInstance(itemData);
            restClientLayoutBuilder.BuildLayoutWithJsonAndAddResponse(jsonResponse);
        }
    }
}
