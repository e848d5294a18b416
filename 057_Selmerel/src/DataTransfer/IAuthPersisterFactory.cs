/*
 * Builds an auth persister for an optional service type and a host provider.
 */
using Selmerel.Core;
using Selmerel.Transfer;
namespace Selmerel.DataTransfer;

public interface IAuthPersisterFactory
{
    public IAuthPersister CreateAuthPersister(ApiService? serviceType, IProvidesHost tenantService);
}
