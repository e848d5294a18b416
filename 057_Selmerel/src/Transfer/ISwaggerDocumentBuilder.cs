/*
 * Builds Swagger document content through a single Build call given a SwaggerContext.
 */
using Selmerel.Transfer;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer
{
    public interface ISwaggerDocumentBuilder
    {
        void Build(SwaggerContext context);
    }
}
