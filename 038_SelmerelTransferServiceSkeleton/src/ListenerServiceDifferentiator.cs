/*
 * Reports the running API service as the Listener kind to framework code that asks.
 */
using Selmerel.ApiFramework;
using Selmerel.Transfer;

namespace Selmerel.TransferServiceSkeleton
{
    public class ListenerServiceDifferentiator : IApiServiceDifferentiator
    {
        public ApiService GetServiceType()
        {
            return ApiService.Listener;
        }
    }
}
