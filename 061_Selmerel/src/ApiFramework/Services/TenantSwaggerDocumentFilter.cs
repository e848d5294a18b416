/*
 * Rewrites the generated OpenAPI document so that every path is prefixed with /{tenantName}; for
 * example, /api/jobs becomes /{tenantName}/api/jobs. This matches the tenant segment that
 * TenantPathMiddleware strips from real requests.
 */
using System.Linq;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Selmerel.ApiFramework.Services;

public class TenantSwaggerDocumentFilter : IDocumentFilter
{
    public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
    {
        // Rebuild paths to include {tenantName} in every path
        var patchedPaths = swaggerDoc.Paths
            .ToDictionary(
                path => "/{tenantName}" + path.Key,
                path => path.Value
            );

        swaggerDoc.Paths = new OpenApiPaths();
        foreach (var path in patchedPaths)
        {
            swaggerDoc.Paths.Add(path.Key, path.Value);
        }
    }
}
