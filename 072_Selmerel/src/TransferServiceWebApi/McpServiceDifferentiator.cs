/*
 * Identifies the hosted API service as the Mcp service type by always returning ApiService.Mcp.
 */
using ModelContextProtocol.Server;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Transfer;

namespace Selmerel.TransferServiceWebApi;

public class McpServiceDifferentiator : IApiServiceDifferentiator
{
    public ApiService GetServiceType()
    {
        return ApiService.Mcp;
    }
}
