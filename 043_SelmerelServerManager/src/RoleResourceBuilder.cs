/*
 * Base for builders that all write into one list handed in by their owner. Each of the three hooks
 * defaults to a no-op, so a subclass overrides only those it needs.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public abstract class RoleResourceBuilder : IRoleResourceBuilder
    {
        protected readonly List<SecurableResource> _AllResources;

        protected RoleResourceBuilder(List<SecurableResource> resources)
        {
            _AllResources = resources;
        }

        public virtual void Build() { }

        public virtual void Build(ServerBrowserResource resource) { }

        public virtual void Clear() { }
    }
}
