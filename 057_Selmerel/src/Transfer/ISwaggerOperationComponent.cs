/*
 * Fills in part of the OpenApiOperation passed to Build.
 */
using Selmerel.Transfer.Server;
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
    public interface ISwaggerOperationComponent
    {
        void Build(OpenApiOperation operation);
    }
}
