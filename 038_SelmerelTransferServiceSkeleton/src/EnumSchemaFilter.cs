using System;
using System.Linq;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Selmerel.TransferServiceSkeleton
{
    /// <summary>
    /// Documents enum schemas by their member names, so the listener API shows readable values
    /// instead of bare numbers.
    /// </summary>
    public class EnumSchemaFilter : ISchemaFilter
    {
        public void Apply(OpenApiSchema schema, SchemaFilterContext context)
        {
            if (!context.Type.IsEnum)
            {
                return;
            }

            schema.Enum.Clear();
            foreach (var name in Enum.GetNames(context.Type).Distinct())
            {
                schema.Enum.Add(new OpenApiString(name));
            }
        }
    }
}
