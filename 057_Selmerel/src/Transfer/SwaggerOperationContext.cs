/*
 * Gathers what the operation components share for one flow document. That is the document, its
 * REST input item, all its outputs, the operation type derived from the input's REST method, and
 * the target document's schema dictionary. All values are read once in the constructor.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Microsoft.OpenApi.Models;
using System.Collections.Generic;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class SwaggerOperationContext : DisposableBase
    {
        public readonly RDataflowDocument Document;
        public readonly DataflowItemDataRestRequest Request;
        public readonly IEnumerable<FlowDocumentItemAction> Responses;
        public readonly OperationType OperationType;

        /// <summary>
        /// This is the document's own component schema dictionary passed in by Start, so schemas
        /// added through it land in the document.
        /// </summary>
        public readonly IDictionary<string, OpenApiSchema> Schemas;

        public SwaggerOperationContext(RDataflowDocument document, IDictionary<string, OpenApiSchema> schemas)
        {
            Document = document;
            Request = document.GetInputItem();
            Responses = document.GetAlllRDataflowOutputs();
            OperationType = Request.RestMethod.GetOperationType();
            Schemas = schemas;
        }

        public string GetFlowName()
        {
            // The file name without extension serves as the operation summary.
            return Document.Name.GetFileNameWithoutExtension();
        }
    }
}
