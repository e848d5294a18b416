/*
 * Appends the AgentAuth entries of a server browser resource to the shared list; Clear is not
 * overridden, so it stays a no-op.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class RoleAgentResourceBuilder : RoleResourceBuilder
    {
        public RoleAgentResourceBuilder(List<SecurableResource> resources) : base(resources) { }

        public override void Build(ServerBrowserResource resource)
        {
            _AllResources.AddRange(resource.AgentAuth);
        }
    }
}
