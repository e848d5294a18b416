/*
 * Carries settable REST API connection info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IHasRestApiConnectInfo
{
    RestApiConnectInfo ApiConnectInfo { get; set; }
}
