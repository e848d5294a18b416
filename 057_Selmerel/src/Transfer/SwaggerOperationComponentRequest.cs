/*
 * Fills an operation's request side from the flow's REST input item. The description comes from
 * the item and the summary from the flow file name, and each record field becomes one parameter. A
 * request body is added only when the item declares one. Its schema comes from OpenApiMediaBuilder
 * over the input layout's meta and is stored under the item's content type.
 */
using Selmerel.Core;
using Microsoft.OpenApi.Models;
using System.Linq;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Rest;

using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class SwaggerOperationComponentRequest : SwaggerOperationComponentBase
    {
        private readonly DataflowItemDataRestRequest InputItem;

        public SwaggerOperationComponentRequest(SwaggerOperationContext context)
            : base(context)
        {
            InputItem = context.Request;
        }

        public override void Build(OpenApiOperation operation)
        {
            SetOperationDescription(operation);
            SetOperationSummary(operation);
            SetParameters(operation);
            
            // Without a request body the operation keeps only its description, summary and
            // parameters, and RequestBody stays unset.
            if (!InputItem.HasRequestBody) { return; }
            
            SetBody(operation);
        }

        private void SetParameters(OpenApiOperation operation)
        {
            // OfType drops fields that are not RecordField, so they yield no parameter.
            InputItem.Parameters.Fields.OfType<RecordField>()
                .Select(field => field.ToOpenApiParameter())
                .ForEach(operation.Parameters.Add);
        }

        private void SetOperationDescription(OpenApiOperation operation) 
            => operation.Description = InputItem.Description;

        private void SetOperationSummary(OpenApiOperation operation)
            => operation.Summary = Context.GetFlowName();

        private void SetBody(OpenApiOperation operation)
        {
            var body = BuildSchemaFromLayout();
            body.Required = InputItem.IsRequestBodyRequired;
            body.Description = InputItem.RequestBodyDescription;
            operation.RequestBody = body;
        }
        
        private OpenApiRequestBody BuildSchemaFromLayout()
        {
            var input = new RecordObject(InputItem.InputLayout.Meta);
            var requestBody = new OpenApiRequestBody();

            // The builder is disposed when the method returns, after its media has been taken.
            using var builder = new OpenApiMediaBuilder(input.Meta, Context, null);

            var media = builder.Build();
            // A new request body starts with empty content, so this Add cannot meet a duplicate
            // content type.
            requestBody.Content.Add(InputItem.ContentType, media);
            return requestBody;
        }
    }
}
