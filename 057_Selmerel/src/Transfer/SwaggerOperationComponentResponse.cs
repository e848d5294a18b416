/*
 * Adds one OpenAPI response per REST output of the flow, keyed by the output's numeric HTTP status
 * code. Responses is a deferred query, re-run on each enumeration, that keeps only outputs whose
 * item data is DataflowItemDataRestResponse. Each response builds its schema from its own output
 * meta. It stores that media under the content type of every REST output, not just its own.
 */
using Selmerel.Core;
using Microsoft.OpenApi.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Rest;

namespace Selmerel.Transfer
{
    public class SwaggerOperationComponentResponse : SwaggerOperationComponentBase
    {
        private readonly IEnumerable<DataflowItemDataRestResponse> Responses;

        public SwaggerOperationComponentResponse(SwaggerOperationContext context)
            : base(context)
        {
            Responses = context.Responses
                .Select(x => x.ItemData)
                .OfType<DataflowItemDataRestResponse>();
        }

        public override void Build(OpenApiOperation operation)
        {
            Responses.ForEach(resp => AddResponseInOperation(resp, operation));
        }

        private void AddResponseInOperation(DataflowItemDataRestResponse itemdata, OpenApiOperation operation)
        {
            // An output without its own description falls back to the request's description.
            var responseDescription = itemdata.Description ?? Context.Request.Description;

            var responseOpenApi = new OpenApiResponse { Description = responseDescription };

            BuildSchemaFromMeta(responseOpenApi, itemdata.GetOuputMeta(), itemdata.Name);

            // The enum's numeric value becomes the key, for example HttpStatusCode.NotFound gives
            // "404".
            var responseCode = ((int)itemdata.HttpStatusCode).ToString();

            // TryAdd keeps the first response for a status code, and later outputs with the same
            // code are dropped.
            operation.Responses.TryAdd(responseCode, responseOpenApi);
        }

        private void BuildSchemaFromMeta(OpenApiResponse response, IMetaObject metaObject, string name)
        {
            OpenApiMediaType media;
            
            using (var builder = new OpenApiMediaBuilder(metaObject, Context, name))
            {
                media = builder.Build();

                Responses.ForEach(responseItemData =>
                {
                    // When outputs share a content type, only the first media added under it
                    // stays.
                    response.Content.TryAdd(responseItemData.ContentType, media);
                });
            }
        }
    }
}
