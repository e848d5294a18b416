/*
 * Reports which ApiService this process runs as; authorization branches on this.
 */
using Selmerel.Transfer;

namespace Selmerel.ApiFramework
{
    public interface IApiServiceDifferentiator
    {
        ApiService GetServiceType();
    }
}
