/*
 * Contract for turning REST API deployments into an OpenAPI JSON document. Path items are created
 * from deployments and flow documents, and parameters, request bodies, operations and response
 * schemas are built from record fields, meta objects and flow actions.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Microsoft.OpenApi.Models;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.DataTransfer;

public interface IDeploymentOpenAPIConverter
{
    string CreateJsonDocument();
    void CreateOpenAPIPathItems(DeploymentConfigRestApi[] deployments);
    OpenApiParameter BuildParameterItem(RecordField parameter, OpenApiPathItem pathItem);
    void BuildSchemaFromMeta(OpenApiResponse response, IMetaObject record);
    OpenApiOperation BuildSchemaOperationItem(IEnumerable<FlowDocumentItemAction> responses);
    void FillPathItems(string prefix, RDataflowDocument RDataflowDocument);
    void BuildSchemaForRequestBody(OpenApiOperation operation, DataflowItemDataRestRequest inputItem);
}
