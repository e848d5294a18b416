using Selmerel.Core;
using Selmerel.Transfer;
namespace Selmerel.DataTransfer;

/// <summary>
/// Manages access to available connections. Current connections
/// include local filesystem, Communication Server, and REST API.
/// </summary>
public interface IConnectionManager
{
    /// <summary>
    /// Returns a dictionary of connections that are currently available.
    /// </summary>
    /// <param name="filter">Filter for available connections retrieved.</param>
    /// <returns>A dictionary of connections.</returns>
    IDictionary<string, ISharedResource> GetConnections(ILicenseManager licenseManager, SharedResourceFilter filter = null);
}
