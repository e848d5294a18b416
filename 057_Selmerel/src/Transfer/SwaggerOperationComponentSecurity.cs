/*
 * Attaches a bearer security requirement to every operation, pointing at the "Bearer" scheme that
 * SwaggerDocAuthBuilder registers in the document components. This component adds it whatever the
 * endpoint's auth setting. The empty scope list is what HTTP bearer schemes carry in OpenAPI.
 */
using System.Collections.Generic;
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
    public class SwaggerOperationComponentSecurity : SwaggerOperationComponentBase
    {
        private readonly SwaggerOperationContext _context;

        public SwaggerOperationComponentSecurity(SwaggerOperationContext context) : base(context)
        {
            _context = context;
        }

        public override void Build(OpenApiOperation operation)
        {
            AddSecurityPolicy(operation);
        }
        
        private void AddSecurityPolicy(OpenApiOperation operation)
        {
            var requirements = operation.Security;
            var requirement = new OpenApiSecurityRequirement
            {
                {
                    new OpenApiSecurityScheme
                    {
                        Reference = new OpenApiReference
                        {
                            Type = ReferenceType.SecurityScheme,
                            Id = "Bearer"
                        },
                        Scheme = "bearer",
                        Name = "bearer",
                        In = ParameterLocation.Header,
                        Type = SecuritySchemeType.Http
                    },
                    new List<string>()
                }
            };

            // Add appends, so calling Build twice on one operation leaves two identical
            // requirements.
            requirements.Add(requirement);
        }
    }
}
