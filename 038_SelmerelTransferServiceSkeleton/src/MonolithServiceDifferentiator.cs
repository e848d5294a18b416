using Selmerel.ApiFramework;
using Selmerel.Transfer;

namespace Selmerel.TransferServiceSkeleton
{
    /// <summary>
    /// Tells the shared API framework that this host is the monolith, which serves the platform.
    /// </summary>
    public class MonolithServiceDifferentiator : IApiServiceDifferentiator
    {
        public ApiService GetServiceType()
        {
            return ApiService.Platform;
        }
    }
}
