/*
 * Validates an endpoint request, answering with an EndpointResponse.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IEndpointRequestValidator
{
    EndpointResponse Validate(EndpointRequest request);
}
