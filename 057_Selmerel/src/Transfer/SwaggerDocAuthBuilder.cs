/*
 * Registers an HTTP bearer security scheme under the id "Bearer" in a Swagger document's
 * components, but only when at least one endpoint in the context requires authentication. Build
 * asks CanAddAuth first and then AddAuth writes the scheme. Both Build and CanAddAuth are virtual.
 * The id matches the reference that SwaggerOperationComponentSecurity puts on each operation.
 */
using Microsoft.OpenApi.Models;
using System.Linq;

namespace Selmerel.Transfer
{
    public class SwaggerDocAuthBuilder 
        : ISwaggerDocumentBuilder
    {
        public virtual void Build(SwaggerContext context)
        {
            if (!CanAddAuth(context))
            {
                return;
            }

            AddAuth(context.Document);
        }

        protected virtual bool CanAddAuth(SwaggerContext context)
        {
            // A null, empty or all-anonymous endpoint list leaves the document with no security scheme.
            return context.Endpoints?.Any(ep => 
                !ep.RequiresNoAuth) == true;
        }

        private void AddAuth(OpenApiDocument document)
        {
            var securityScheme = GetSecurityScheme();
            // Dictionary Add throws if "Bearer" is already present, so Build runs once per
            // document. It also needs Components to exist, as SwaggerDocBasicInfoBuilder sets it.
            document.Components.SecuritySchemes.Add("Bearer", securityScheme);
        }

        private OpenApiSecurityScheme GetSecurityScheme()
        {
            var securityScheme = new OpenApiSecurityScheme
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
            };

            return securityScheme;
        }
    }
}
