/*
 * Holds one resource list shared by four builders, keyed by their class names. A first build fills
 * the list from the server-level builder alone. A full rebuild clears the list and lets every
 * builder add entries from a server browser resource. The deployed operations reach only the REST
 * and catalog builders through their Clear and Build.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.ServerManager.Controls;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class RoleResourceProvider : RoleResourceProviderBase
    {
        private readonly List<SecurableResource> _AllResources;

        private readonly Dictionary<string, RoleResourceBuilder> _ResourceBuilders;

        public RoleResourceProvider()
        {
            _AllResources = new List<SecurableResource>();
            _ResourceBuilders = new Dictionary<string, RoleResourceBuilder>
            {
                {nameof(RoleLorlaviaResourceBuilder), new RoleLorlaviaResourceBuilder(_AllResources)},
                {nameof(RoleAgentResourceBuilder), new RoleAgentResourceBuilder(_AllResources)},
                {nameof(RoleRestResourceBuilder), new RoleRestResourceBuilder(_AllResources)},
                {nameof(RoleCatalogResourceBuilder), new RoleCatalogResourceBuilder(_AllResources)}
            };
        }

        public override List<SecurableResource> GetAllResource()
        {
            // The live list is returned, so later rebuilds change what callers already hold.
            return _AllResources;
        }

        public override void BuildResources()
        {
            // Any existing entries, including ones from a full rebuild, make this call a no-op.
            if (_AllResources.Count > 0)
            {
                return;
            }

            var lorlaviaBuilder = _ResourceBuilders[nameof(RoleLorlaviaResourceBuilder)];
            lorlaviaBuilder.Build();
        }

        public override void ReBuildResources(ServerBrowserResource resource)
        {
            _AllResources.Clear();
            // Each builder appends into the list emptied just above, so entries from earlier
            // builds do not pile up.
            _ResourceBuilders.Values.ForEach(builder => { builder.Build(resource); });
        }

        public void RebuildDeployedResources(ServerBrowserResource resource)
        {
            GetDeployedResourceBuilders().ForEach(builder => { builder.Clear(); builder.Build(resource); });
        }

        public void RemoveDeployedResources()
        {
            GetDeployedResourceBuilders().ForEach(builder => { builder.Clear(); });
        }

        private IEnumerable<RoleResourceBuilder> GetDeployedResourceBuilders()
        {
            return new RoleResourceBuilder[]
                        {
                            _ResourceBuilders[nameof(RoleRestResourceBuilder)],
                            _ResourceBuilders[nameof(RoleCatalogResourceBuilder)]
                        };
        }
    }
}
