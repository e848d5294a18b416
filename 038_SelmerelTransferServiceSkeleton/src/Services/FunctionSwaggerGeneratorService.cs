/*
 * Builds one OpenAPI document that describes the function APIs. The function service supplies a
 * dataflow document for each function. Each dataflow document is run through an operation chain
 * that adds its path and schemas to a shared context. The context is then serialized to a string.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Microsoft.OpenApi.Models;
using Endpoint = Selmerel.DataContracts.Endpoint;

namespace Selmerel.TransferServiceSkeleton.Services;

public class FunctionSwaggerGeneratorService
{
    public string GetSwagger()
    {
        var functionService = new RDataflowFunctionService();
        var docs = functionService.GenerateApiFlowsForFunction();
        return GenerateSwaggerDocs(docs);
    }
    
    private string GenerateSwaggerDocs(List<RDataflowDocument> docs)
    {
        // The context starts with no endpoints; the function dataflows supply every path.
        var context = new SwaggerContext(Array.Empty<Endpoint>(), "Function Apis");
            
        // Must run before ProcessSwagger, which reads Components.Schemas from the document and
        // would otherwise find no Components.
        BuildSwaggerContext(context);

        foreach(var flow in docs)
        {
            ProcessSwagger(context, flow);
        }

        return context.GetSwagger();
    }

    private void BuildSwaggerContext(SwaggerContext context)
    {
        var doc = context.Document;
        doc.Info = new OpenApiInfo{Title = context.Title, Version = "v1"};
        doc.Components = new OpenApiComponents();
        doc.Paths = new OpenApiPaths();
    }

    /// <summary>
    /// Tags are set on the operation before Initialize and Run, so the chain works with an
    /// operation that already carries its tag.
    /// </summary>
    private void ProcessSwagger(SwaggerContext context,RDataflowDocument flow)
    {
        var componentSchemas = context.Document.Components.Schemas;
        var command = new SwaggerOperationChain(new SwaggerOperationContext(flow, componentSchemas));

        GenerateTags(command.Operation, flow);

        command.Initialize(context.Document);
        command.Run();
    }
    
    private void GenerateTags(OpenApiOperation operation, RDataflowDocument flow)
    {
        string GetTag(RDataflowDocument doc)
        {
            // A flow named "LeftStr" gets the tag "Function_LeftStr".
            return "Function" + "_" + doc.Name;
        }

        operation.Tags = new List<OpenApiTag>
        {
            new OpenApiTag {Name = GetTag(flow)}
        };
    }
}
