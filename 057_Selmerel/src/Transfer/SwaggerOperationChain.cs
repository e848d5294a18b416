/*
 * Builds one OpenAPI operation for a flow and places it in a document. The chain is a list of
 * request, response and security components in that order, all sharing one
 * SwaggerOperationContext. Initialize stores the still-empty Operation in the document's path item
 * under the context's HTTP method. Run then fills that same object through each component's Build.
 * Since the path item holds a reference, the filled operation shows in the document without
 * copying.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Microsoft.OpenApi.Models;
using System.Collections.Generic;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class SwaggerOperationChain : List<ISwaggerOperationComponent>
    {
        public OpenApiOperation Operation { get; }

        private readonly SwaggerOperationContext Context;

        public SwaggerOperationChain(SwaggerOperationContext context)
        {
            Operation = new OpenApiOperation();
            Context = context;
            this.Add(new SwaggerOperationComponentRequest(Context));
            this.Add(new SwaggerOperationComponentResponse(Context));
            this.Add(new SwaggerOperationComponentSecurity(Context));
        }

        public void Initialize(OpenApiDocument document)
        {
            var key = BuildPathKey(Context.Request);
            var pathItem = GetPathItem(key, document);
            SetOperation(pathItem, Context);

            // Remove followed by Add replaces an existing entry or inserts a new one; Add alone
            // would throw on a path already present.
            document.Paths.Remove(key);
            document.Paths.Add(key, pathItem);
        }
        
        private OpenApiPathItem GetPathItem(string key, OpenApiDocument document)
        {
            // An existing path item is reused so operations for other HTTP methods on the same
            // path are kept.
            if(!document.Paths.ContainsKey(key))
            {
                return new OpenApiPathItem();
            }

            return document.Paths[key];
        }

        private string BuildPathKey(DataflowItemDataRestRequest request)
        {
            // The path is the request's full resource under the namespace and version of the
            // catalog tied to the flow document, with a leading slash.
            var catalog = CatalogDocument.LoadAssociatedCatalogFile(Context.Document.Name, JaldaLinContext.ProjectController?.GetProjectContext());
            // If no catalog is found, null is passed for the namespace and version parts.
            return "/" + RestApiHelper.JoinPath(false, new[] { catalog?.Namespace.ToDepNamespace(), catalog?.Version, request.GetFullResource() });
        }

        private void SetOperation(OpenApiPathItem item, SwaggerOperationContext context)
        {
            // A second flow with the same path and method replaces the earlier operation instead
            // of making Add throw.
            item.RemoveOperationType(context);
            item.Operations.Add(context.OperationType, Operation);
        }

        public void Run()
        {
            // Components run in insertion order: request, then response, then security.
            this.ForEach(component => component.Build(Operation));
        }
    }
}
