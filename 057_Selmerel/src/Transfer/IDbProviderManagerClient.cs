using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// The provider manager of a client (designer) process.
/// </summary>
public interface IDbProviderManagerClient : IDbProviderManager
{
}
