/*
 * Builds an OpenAPI 3 JSON description of REST deployments. Both CreateJsonDocument overloads
 * reset the document with SetBasicInfo, then pass each non-WebSocket endpoint's dataflow to
 * FillPathItems. FillPathItems keys a path by prefix and resource and adds one operation per HTTP
 * method. An operation's responses come from the dataflow outputs, and its request body and
 * parameters come from the input item. Nested layouts become named component schemas that the
 * operation references. ComponentSchemaKey is shared state that must be set for each operation
 * before any schema is built, and the Schemas dictionary keeps component keys unique across
 * everything one instance builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Writers;
using Selmerel.DataTransfer.REST;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using DeploymentFilter = Selmerel.Transfer.DeploymentFilter;

namespace Selmerel.DataTransfer
{
    public class DeploymentOpenAPIConverter : DisposableBase, IDeploymentOpenAPIConverter
    {
        /// <summary>
        /// Replaced by SetBasicInfo. Its Components and Paths must exist before schemas or paths
        /// are added, so SetBasicInfo has to run first.
        /// </summary>
        protected OpenApiDocument Document = new OpenApiDocument();
        /// <summary>
        /// Mirrors every schema added to Document.Components.Schemas and is what GetUniqueKey
        /// checks. SetBasicInfo does not clear it, so keys from earlier documents built by the same
        /// instance still force numeric suffixes.
        /// </summary>
        private Dictionary<string, OpenApiSchema> Schemas = new Dictionary<string, OpenApiSchema>();
        /// <summary>
        /// Prefix for the component schema names of the current operation, e.g. Get_orders. It is
        /// set by SetComponentShemaKey and read when responses and request bodies are built.
        /// </summary>
        private string ComponentSchemaKey { get; set; }

        /// <summary>
        /// Loads the deployment's name and its REST API configs. First() throws if no deployment
        /// has the given id.
        /// </summary>
        public string CreateJsonDocument(long deploymentID)
        {
            var deploymentPersister = new DeploymentPersister();
            var deploymentName = deploymentPersister.LoadDeployments(new DeploymentFilter { Id = deploymentID }).First().Name;

            var deployment = deploymentPersister.LoadDeploymentConfigs(null)
                       .Where(config => config.DeploymentId == deploymentID && config is DeploymentConfigRestApi)
                       .Cast<DeploymentConfigRestApi>()
                       .ToArray();

            return CreateOpenApiDocument(deployment, deploymentName);
        }

        /// <summary>
        /// Covers every REST API config except those named GraphConfig, under the title
        /// AllDeployments.
        /// </summary>
        public string CreateJsonDocument()
        {
            var deployments = new DeploymentPersister().LoadDeploymentConfigs(null)
                         .Where(c => c is DeploymentConfigRestApi && c.Name != "GraphConfig")
                         .Cast<DeploymentConfigRestApi>();

            return CreateOpenApiDocument(deployments.ToArray(), "AllDeployments");
        }

        private string CreateOpenApiDocument(DeploymentConfigRestApi[] deployments, string title)
        {
            SetBasicInfo(title);
            CreateOpenAPIPathItems(deployments);
            return SerializeDocumentIntoString();
        }

        /// <summary>
        /// Creates a fresh document with a version, empty components, one server at the host URL
        /// and empty paths.
        /// </summary>
        protected void SetBasicInfo(string Title)
        {
            Document = new OpenApiDocument
            {
                Info = new OpenApiInfo
                {
                    Title = Title,
                    Version = OpenAPIConstants.STR_Verion,
                },
                Components = new OpenApiComponents(),
            };

            Document.Servers.Add(new OpenApiServer
            {
                Url = new EndpointBaseUrl().GetHostUrl(false),
            });
            Document.Paths = new OpenApiPaths();
        }

        protected string SerializeDocumentIntoString()
        {
            using var sw = new StringWriter();
            var writer = new OpenApiJsonWriter(sw);

            // Writes OpenAPI 3 JSON into the StringWriter; the text is read only after
            // serialization finishes.
            Document.SerializeAsV3(writer);

            return sw.ToString();
        }

        /// <summary>
        /// Clears existing paths, then loads each endpoint's dataflow by deployment id and relative
        /// flow path. WebSocket endpoints are skipped.
        /// </summary>
        public void CreateOpenAPIPathItems(DeploymentConfigRestApi[] depFiles)
        {
            Document.Paths = new OpenApiPaths();

            foreach (DeploymentConfigRestApi deployment in depFiles)
            {

                foreach (EndpointDetails endpoints in deployment.EndpointDetails)
                {
                    if (endpoints.RequestType != RequestProcessingType.WebSocket)
                    {
                        RDataflowDocument RDataflowDocument = new DeploymentPersister().LoadApiFlowFromDeployment(deployment.DeploymentId, endpoints.FlowPath.RelativePath);
                        FillPathItems(endpoints.ResourcePrefix, RDataflowDocument);
                    }
                }
            }
        }

        /// <summary>
        /// The schema type is the DataType enum name lowercased, e.g. Integer gives integer. Body
        /// fields differ: they use the type's description text.
        /// </summary>
        public OpenApiParameter BuildParameterItem(RecordField field, OpenApiPathItem pathItem)
        {
            var parameter = new OpenApiParameter
            {
                In = SetParameterType(field.ParameterType),
                Name = field.Name,
                Required = field.RestParameterRequired,
                Description = field.ParameterDescription,
                Schema = new OpenApiSchema { Type = field.DataType.ToString().ToLower() },
            };

            return parameter;
        }

        /// <summary>
        /// Header maps directly, and Query and Form both become query parameters. Any other value
        /// is parsed by name, e.g. Path gives ParameterLocation.Path; a name with no matching
        /// ParameterLocation makes Enum.Parse throw.
        /// </summary>
        private ParameterLocation SetParameterType(RestParameterLocationType parameter)
        {
            if (parameter == RestParameterLocationType.Header)
            {
                return ParameterLocation.Header;
            }

            if (parameter == RestParameterLocationType.Query || parameter == RestParameterLocationType.Form)
            {
                return ParameterLocation.Query;
            }

            return (ParameterLocation)Enum.Parse(typeof(ParameterLocation), parameter.ToString());
        }

        /// <summary>
        /// Each referenced layout becomes a property of the top-level schema. Each child turns the
        /// schema into an array whose Items refer to that child, so with several children the last
        /// child's Items are kept.
        /// </summary>
        public void BuildSchemaFromMeta(OpenApiResponse response, IMetaObject record)
        {
            var media = new OpenApiMediaType { Schema = new OpenApiSchema() };
            var layout = new RecordLayout(record);
            layout.Referenced.ForEach(refer => AddReferenceToSchema(media, refer));
            layout.Children.ForEach(child => AddChildToSchema(media, child));
            response.Content.Add(OpenAPIConstants.STR_APPLICATIONJSON, media);
        }

        private void AddChildToSchema(OpenApiMediaType media, BaseLayout child)
        {
            // Example: ComponentSchemaKey Get_orders and child Lines give Get_orders_Lines, or
            // Get_orders_Lines_1 if that key is taken.
            var key = GetUniqueKey(ComponentSchemaKey + "_" + child.Name);
            media.Schema.Type = OpenAPIConstants.STR_Array;
            media.Schema.Items = CreateSchemaObject(child, key);
        }

        /// <summary>
        /// Returns the key unchanged when it is free. Otherwise it appends _1, _2 and so on until
        /// an unused key is found, e.g. with A_B and A_B_1 both taken it yields A_B_2.
        /// </summary>
        private string GetUniqueKey(string key)
        {
            if (!Schemas.ContainsKey(key))
            {
                return key;
            }

            int count = 1;
            string modifiedKey;
            do
            {
                modifiedKey = $"{key}_{count++}";
            } while (Schemas.ContainsKey(modifiedKey));

            return modifiedKey;
        }

        private void AddReferenceToSchema(OpenApiMediaType media, BaseLayout referenced)
        {
            OpenApiSchema schema = GetReferencedSchema(ComponentSchemaKey, referenced);
            media.Schema.Properties.Add(referenced.Name, schema);
        }

        private OpenApiSchema GetReferencedSchema(string ComponentKey, BaseLayout referenced)
        {
            string key = GetUniqueKey(ComponentKey + "_" + referenced.Name);
            return CreateSchemaObject(referenced, key);
        }

        /// <summary>
        /// Builds a schema whose reference points at the component registered under the key.
        /// ConvertMetaObjectToSchema runs here, so registering the component is a side effect.
        /// </summary>
        private OpenApiSchema CreateSchemaObject(BaseLayout MetaObject, string key)
        {
            return new OpenApiSchema()
            {
                Reference = new()
                {
                    ExternalResource = ConvertMetaObjectToSchema(MetaObject, key)
                }
            };
        }

        /// <summary>
        /// Registers the empty schema under its key before recursing, so the key is reserved while
        /// nested layouts pick their own keys. Those keys extend this one, e.g.
        /// Get_orders_Customer, then Get_orders_Customer_Address. Properties are then filled in
        /// place on the registered object, and the component reference path is returned.
        /// </summary>
        private string ConvertMetaObjectToSchema(BaseLayout MetaObject, string Key)
        {
            var Schema = new OpenApiSchema();

            AddSchemaInComponent(Schema, Key);

            foreach (var referenced in MetaObject.Referenced)
            {
                Schema = AddReferencedIntoSchema(referenced, Schema, Key);
            }

            foreach (var child in MetaObject.Children)
            {
                Schema = AddChildrenIntoSchema(child, Schema, Key);
            }
            foreach (var field in MetaObject.Fields)
            {
                Schema.Properties.Add(field.Name, ConvertBaseField(field));
            }

            return "#/components/schemas/" + Key;
        }

        /// <summary>
        /// Adds the child layout as an array property whose items refer to a new component schema.
        /// </summary>
        private OpenApiSchema AddChildrenIntoSchema(BaseLayout MetaObject, OpenApiSchema Schema, string Key)
        {
            var key = GetUniqueKey(Key + "_" + MetaObject.Name);

            Schema.Properties.Add(MetaObject.Name, new OpenApiSchema()
            {
                Title = MetaObject.Name,
                Type = OpenAPIConstants.STR_Array.ToLower(),
                Items = CreateSchemaObject(MetaObject, key)
            });

            return Schema;
        }
        /// <summary>
        /// Marks the schema as an object and adds the referenced layout as a property pointing at
        /// its own component.
        /// </summary>
        private OpenApiSchema AddReferencedIntoSchema(BaseLayout MetaObject, OpenApiSchema Schema, string Key)
        {
            var key = GetUniqueKey(Key + "_" + MetaObject.Name);
            OpenApiSchema ReferencedSchema = CreateSchemaObject(MetaObject, key);
            Schema.Type = OpenAPIConstants.STR_Object;
            Schema.Properties.Add(MetaObject.Name, ReferencedSchema);
            return Schema;
        }

        /// <summary>
        /// Schemas.Add throws on a duplicate key, which is why callers obtain keys through
        /// GetUniqueKey.
        /// </summary>
        private void AddSchemaInComponent(OpenApiSchema Schema, string Key)
        {
            Schemas.Add(Key, Schema);
            Document.Components.Schemas.Add(Key, Schema);
        }

        private OpenApiSchema ConvertBaseField(BaseField field)
        {
            return new OpenApiSchema()
            {
                Title = field.Name,
                Type = GetValidType(field.DataType).ToLower(),
                Description = field.Description
            };
        }

        /// <summary>
        /// Both branches return the enum's description text, which ConvertBaseField lowercases.
        /// </summary>
        private string GetValidType(DataType type)
        {
            var fieldDataType = type switch
            {
                DataType.Integer => DataType.Integer.GetDescription(),
                _ => type.GetDescription(),
            };

            return fieldDataType;
        }

        /// <summary>
        /// Adds one response per output action, read from its ItemData as a REST response.
        /// </summary>
        public OpenApiOperation BuildSchemaOperationItem(IEnumerable<FlowDocumentItemAction> responses)
        {
            var operation = new OpenApiOperation();
            responses.ForEach(response => AddResponseInOperation(response.ItemData as DataflowItemDataRestResponse, operation));

            return operation;
        }

        /// <summary>
        /// Responses are keyed by the numeric status code, e.g. HttpStatusCode.NotFound gives
        /// "404". When two outputs share a code, TryAdd keeps the first one. A null description
        /// becomes an empty string.
        /// </summary>
        private void AddResponseInOperation(DataflowItemDataRestResponse itemdata, OpenApiOperation operation)
        {
            var response = new OpenApiResponse();

            response.Description = itemdata.Description ?? string.Empty;
            BuildSchemaFromMeta(response, itemdata.GetOuputMeta());
            operation.Responses.TryAdd(((int)itemdata.HttpStatusCode).ToString(), response);
        }

        /// <summary>
        /// Example: prefix v1 and full resource orders give /v1/orders; an empty or null prefix
        /// gives /orders.
        /// </summary>
        private string BuildPathKey(string prefix, RDataflowDocument RDataflowDocument)
        {
            var pathKey = $"/{RDataflowDocument.GetInputItem().GetFullResource()}";

            pathKey = string.IsNullOrEmpty(prefix) ? pathKey : $"/{prefix}{pathKey}";

            return pathKey;
        }

        /// <summary>
        /// The method name is parsed into OperationType, e.g. Post gives OperationType.Post. Any
        /// earlier operation for the same method is removed so the later Add does not throw on a
        /// duplicate key, and the latest dataflow wins. The schema key is set before responses and
        /// the request body are built, because both name their components from it. Parameters come
        /// last because they index the operation just added.
        /// </summary>
        private OpenApiPathItem AddOperationInPathItem(OpenApiPathItem pathItem, RDataflowDocument RDataflowDocument)
        {
            var operationType = (OperationType)Enum.Parse(typeof(OperationType), RDataflowDocument.GetEndPointMethod().ToString());

            pathItem.Operations.Remove(operationType);


            DataflowItemDataRestRequest inputItem = RDataflowDocument.GetInputItem();
            SetComponentShemaKey(operationType, inputItem);

            IEnumerable<FlowDocumentItemAction> outputItems = RDataflowDocument.GetAlllRDataflowOutputs();

            OpenApiOperation operation = BuildSchemaOperationItem(outputItems);
            BuildSchemaForRequestBody(operation, inputItem);

            SetOperationDescription(
                RDataflowDocument.GetInputItem().Description,
                operation
                );

            SetOperationSummary(
                FilePath.GetFileNameWithoutExtension(RDataflowDocument.Name),
                operation
                );

            pathItem.Operations.Add(operationType, operation);

            pathItem = AddParameterInOperation(pathItem, operationType, RDataflowDocument);

            return pathItem;
        }

        private static void SetOperationDescription(string description, OpenApiOperation operation)
        {
            operation.Description = description;
        }

        private static void SetOperationSummary(string flowName, OpenApiOperation operation)
        {
            operation.Summary = flowName;
        }

        /// <summary>
        /// Slashes in the resource become underscores, e.g. Post with orders/items gives
        /// Post_orders_items.
        /// </summary>
        private void SetComponentShemaKey(OperationType operationType, DataflowItemDataRestRequest inputItem)
        {
            string resource = inputItem.Resource.Replace(@"/", "_");
            ComponentSchemaKey = string.Concat(operationType.ToString(), "_", resource);
        }

        /// <summary>
        /// Does nothing when the input has no body. Otherwise it takes the required flag and the
        /// description from the input item.
        /// </summary>
        public void BuildSchemaForRequestBody(OpenApiOperation operation, DataflowItemDataRestRequest inputItem)
        {
            if (!inputItem.HasRequestBody)
            {
                return;
            }

            var requestBody = BuildSchemaFromLayout(inputItem);
            requestBody.Required = inputItem.IsRequestBodyRequired;
            requestBody.Description = inputItem.RequestBodyDescription;
            operation.RequestBody = requestBody;
        }

        /// <summary>
        /// Same shape as the response schemas: referenced layouts become properties and children
        /// make the body an array. Entries that are not BaseLayout are filtered out.
        /// </summary>
        private OpenApiRequestBody BuildSchemaFromLayout(DataflowItemDataRestRequest inputItem)
        {
            var record = new RecordObject(inputItem.InputLayout.Meta);

            var requestBody = new OpenApiRequestBody();
            var media = new OpenApiMediaType { Schema = new OpenApiSchema() };

            record.Meta.Referenced.OfType<BaseLayout>().ForEach(refer => AddReferenceToSchema(media, refer));
            record.Meta.Children.OfType<BaseLayout>().ForEach(child => AddChildToSchema(media, child));

            requestBody.Content.Add(OpenAPIConstants.STR_APPLICATIONJSON, media);

            return requestBody;
        }

        /// <summary>
        /// Replaces the operation's parameter list, then adds one parameter per RecordField of the
        /// input item. Other field types are skipped.
        /// </summary>
        private OpenApiPathItem AddParameterInOperation(OpenApiPathItem pathItem, OperationType operationType, RDataflowDocument RDataflowDocument)
        {
            pathItem.Operations[operationType].Parameters = new List<OpenApiParameter>();

            RDataflowDocument.GetInputItem().Parameters.Fields.OfType<RecordField>().ForEach(x =>
            {
                pathItem.Operations[operationType].Parameters.Add(BuildParameterItem(x, pathItem));
            });

            return pathItem;
        }

        /// <summary>
        /// An existing path item is reused, so operations for other HTTP methods on the same path
        /// are kept. A dataflow with no output adds no operation but still registers the path.
        /// Remove then Add replaces the entry whether or not it was already present.
        /// </summary>
        public void FillPathItems(string prefix, RDataflowDocument RDataflowDocument)
        {
            string pathKey = BuildPathKey(prefix, RDataflowDocument);

            var outputItem = Document.Paths.ContainsKey(pathKey)
                ? Document.Paths[pathKey]
                : new OpenApiPathItem();

            if (RDataflowDocument.GetAlllRDataflowOutputs().FirstOrDefault() != null)
            {
                outputItem = AddOperationInPathItem(outputItem, RDataflowDocument);
            }

            Document.Paths.Remove(pathKey);
            Document.Paths.Add(pathKey, outputItem);
        }
    }
}
