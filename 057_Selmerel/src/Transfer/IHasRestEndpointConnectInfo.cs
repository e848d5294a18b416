/*
 * Carries settable REST endpoint connection info as ApiEndpointConnectInfo.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IHasRestEndpointConnectInfo
{
    RestEndpointConnectInfo ApiEndpointConnectInfo { get; set; }
}
