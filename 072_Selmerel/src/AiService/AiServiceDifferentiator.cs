/*
 * Returns ApiService.Ai, marking this process as the Ai service.
 */
using Selmerel.ApiFramework;
using Selmerel.Transfer;

namespace Selmerel.AiService;

public class AiServiceDifferentiator : IApiServiceDifferentiator
{
    public ApiService GetServiceType()
    {
        return ApiService.Ai;
    }
}
