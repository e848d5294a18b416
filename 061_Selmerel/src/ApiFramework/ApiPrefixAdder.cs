/*
 * Swagger document filter that, in cloud deployments, re-adds every path with "/api" put in front
 * of its key, so "/users" becomes "/api/users"; elsewhere the keys go back unchanged.
 */
using Selmerel.Core;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Linq;

namespace Selmerel.ApiFramework
{
    public class ApiPrefixAdder : IDocumentFilter
    {
        public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            var paths = swaggerDoc.Paths.ToDictionary(pathItem => (JaldaLinContext.IsCloudDeployment ? "/api" : "") + pathItem.Key,
                pathItem => pathItem.Value);
            // The paths are copied out first because dictionary keys cannot be renamed in place.
            swaggerDoc.Paths.Clear();

            foreach (var path in paths)
            {
                swaggerDoc.Paths.Add(path.Key, path.Value);
            }
        }
    }
}
