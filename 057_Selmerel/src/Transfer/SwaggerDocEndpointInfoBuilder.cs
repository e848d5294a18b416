/*
 * Adds one Swagger operation per endpoint in the context. Process picks the flow document: a CAPI
 * source file gets a dataflow built by RDataflowForCapiBuilder, any other endpoint supplies its
 * own document, and a null document is skipped. Start wraps the flow and the document's shared
 * schema dictionary in a SwaggerOperationContext. It builds a SwaggerOperationChain, tags its
 * operation and registers it under its path. It then runs the request, response and security
 * components to fill it. Subclasses call Start directly with documents from other sources.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;
using Microsoft.OpenApi.Models;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class SwaggerDocEndpointInfoBuilder : DisposableBase,
        ISwaggerDocumentBuilder
    {
        private readonly DeploymentPersister Persister;
        private readonly IServerComponentHost Host;
        
        public SwaggerDocEndpointInfoBuilder(IServerComponentHost host)
        {
            Persister = new DeploymentPersister(host);
            Host = host;
        }

        public virtual void Build(SwaggerContext context)
        {
            // A null endpoint list adds no operations and throws nothing.
            context.Endpoints?.ForEach(endpoint =>
            {
                Process(endpoint, context);
            });
        }

        private void Process(Endpoint endpoint, SwaggerContext context)
        {
            RDataflowDocument document = IsCapiDocument(endpoint)
                ? GenerateCapiToRDataflow(endpoint, context)
                : endpoint.GetDocument("");

            if (document == null)
            {
                return;
            }
            
            Start(context, document);
        }

        protected void Start(SwaggerContext context, RDataflowDocument flow)
        {
            var schemas = context.Document.Components.Schemas;
            var operationContext = new SwaggerOperationContext(flow, schemas);
            var operationChain = new SwaggerOperationChain(operationContext);

            // Tags go on the operation object before Initialize stores that same object in the
            // path item, so the document sees them.
            GenerateTags(operationChain.Operation, flow);

            operationChain.Initialize(context.Document);
            operationChain.Run();
        }

        private void GenerateTags(OpenApiOperation operation, RDataflowDocument flow)
        {
            // For a flow whose MetaName is "Orders" the tag is "Deployed_Orders", grouping its
            // operations under that name.
            string GetTag(RDataflowDocument f) => "Deployed_" + f.MetaName;

            operation.Tags = new List<OpenApiTag>()
            {
                new() { Name = GetTag(flow) }
            };
        }

        /// <summary>
        /// An endpoint with no FlowPath counts as non-CAPI and falls back to its own document.
        /// </summary>
        private bool IsCapiDocument(Endpoint endpoint) => endpoint.FlowPath != null && endpoint.FlowPath.Path.GetFileType() == FileType.CapiSource;
        private RDataflowDocument GenerateCapiToRDataflow(Endpoint endpoint, SwaggerContext context)
        {
            var builder =
                new RDataflowForCapiBuilder(Host, endpoint);
            return builder.Build(context);
        }
    }
}
