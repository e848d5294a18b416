/*
 * Request processor with an applicability flag, initialisation, and a boolean Process result per
 * endpoint request.
 */
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IRequestProcessor
{
    bool IsApplicable { get; }
    void Initialize();
    bool Process(EndpointRequest endpointRequest);
}
