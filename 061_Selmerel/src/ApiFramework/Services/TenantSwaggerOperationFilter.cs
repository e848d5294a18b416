/*
 * Adds a required string path parameter named tenantName as the first parameter of every
 * documented operation, creating the parameter list when it is null. This gives the /{tenantName}
 * prefix on each path a matching parameter definition.
 */
using System.Collections.Generic;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Selmerel.ApiFramework.Services;

public class TenantSwaggerOperationFilter : IOperationFilter
{
    public void Apply(OpenApiOperation operation, OperationFilterContext context)
    {
        // Add tenant parameter to each operation
        
        operation.Parameters ??= new List<OpenApiParameter>();
        operation.Parameters.Insert(0, new OpenApiParameter
        {
            Name = "tenantName",
            In = ParameterLocation.Path,
            Required = true,
            Schema = new OpenApiSchema
            {
                Type = "string"
            },
            Description = "The tenant identifier.",
        });
    }
}
