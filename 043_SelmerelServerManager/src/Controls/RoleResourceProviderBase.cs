/*
 * Abstract base for role resource providers that leaves building, listing and rebuilding from a
 * deployed resource to subclasses.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager.Controls;

public abstract class RoleResourceProviderBase : IProvideRoleResource
{
    public abstract void BuildResources();
    public abstract List<SecurableResource> GetAllResource();
    public abstract void ReBuildResources(ServerBrowserResource deployedResource);
}
