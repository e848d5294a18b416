/*
 * Resets a Swagger document to a base state: the title comes from the context with version 1.0,
 * and one server entry points at the host URL.
 */
using Selmerel.Core;
using Microsoft.OpenApi.Models;


namespace Selmerel.Transfer
{
    public class SwaggerDocBasicInfoBuilder : ISwaggerDocumentBuilder
    {
        public void Build(SwaggerContext context)
        {
            var document = context.Document;

            document.Info = new OpenApiInfo
            {
                Title = context.Title,
                Version = "1.0",              
            };

            // Fresh components and paths discard anything added earlier, so this builder runs
            // before the auth and endpoint builders.
            document.Components = new OpenApiComponents();
            document.Paths = new OpenApiPaths();

            document.Servers.Add(new OpenApiServer
            {
                Url = new EndpointBaseUrl().GetHostUrl(false, false)
            });
        }
    }
}
