/*
 * Identifies this API service as the landlord by always returning ApiService.Landlord.
 */
using Selmerel.ApiFramework;
using Selmerel.Transfer;

namespace MultitenantLandlordService;

public class LandlordServiceDifferentiator : IApiServiceDifferentiator
{
    public ApiService GetServiceType()
    {
        return ApiService.Landlord;
    }
}
