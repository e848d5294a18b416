/*
 * Base for the parts of an operation chain: it keeps the shared SwaggerOperationContext and leaves
 * each subclass to fill the operation.
 */
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
    public abstract class SwaggerOperationComponentBase : ISwaggerOperationComponent
    {
        protected SwaggerOperationContext Context { get; }

        protected SwaggerOperationComponentBase(SwaggerOperationContext context)
        {
            Context = context;
        }

        public abstract void Build(OpenApiOperation operation);
    }
}
