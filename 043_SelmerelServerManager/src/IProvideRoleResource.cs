/*
 * Contract for building, rebuilding from a deployed resource, and listing securable role
 * resources.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager;

public interface IProvideRoleResource
{
    void BuildResources();
    void ReBuildResources(ServerBrowserResource deployedResource);
    List<SecurableResource> GetAllResource();
}
