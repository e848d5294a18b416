/*
 * Adds one Catalog-typed securable resource per catalog artifact of a server browser resource,
 * naming it by artifact path and building its Uri through ResourceCatalogPathHandler.
 */
using Selmerel.DataContracts;
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class RoleCatalogResourceBuilder : RoleResourceBuilder
    {
        public RoleCatalogResourceBuilder(List<SecurableResource> resources) : base(resources) { }

        public override void Build(ServerBrowserResource resource)
        {
            resource.CatalogArtifacts.ForEach(BuildArtifactResource);
        }

        public override void Clear()
        {
            // Removes only Catalog entries from the shared list, so resources added by other
            // builders survive, and a Clear followed by Build replaces the catalog entries without
            // duplicating them.
            _AllResources.RemoveAll(resource => resource.ResourceType == SecurableResourceType.Catalog);
        }

        private void BuildArtifactResource(ResourceCatalogArtifact artifact)
        {
            _AllResources.Add(new SecurableResource()
            {
                ResourceType = SecurableResourceType.Catalog,
                Name = artifact.ArtifactPath,
                Uri = new ResourceCatalogPathHandler().GetRoleResourceArtifactUri(artifact),
                Description = artifact.Description
            });
        }
    }
}
