/*
 * Adds informational or error messages tied to an endpoint request.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IDiagnosticLogger
{
    void AddInfo(EndpointRequest request, string message);
    void AddError(EndpointRequest request, string message);
}
