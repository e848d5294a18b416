/*
 * A top-level view that sorts artifacts into one category node per CatalogArtifactCategory,
 * keeping the input order. The first artifact of a category creates that category's node, and
 * later artifacts of the same category are appended to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class TreeNodeResourceCatalogArtifactTypeView : TreeNodeResourceCatalogView
    {
        public TreeNodeResourceCatalogArtifactTypeView()
            : base(DeploymentBrowserView.ResourceCatalogArtifactType.GetDescription())
        { }

        public override void BuildTree(IEnumerable<ResourceCatalogArtifact> artifacts)
        {
            artifacts.ForEach(BuildTree);
        }

        protected override void BuildTree(ResourceCatalogArtifact artifact)
        {
            // Categories are matched with Equals, so each category value is meant to get a single
            // node.
            var catalogArtifactCategory = Nodes
                .OfType<TreeNodeResourceCatalogArtifactCategory>()
                .FirstOrDefault(node => node.ArtifactCategory.Equals(artifact.ArtifactCategory));

            if (catalogArtifactCategory == null)
            {
                catalogArtifactCategory = new TreeNodeResourceCatalogArtifactCategory(artifact);
                Items.Add(catalogArtifactCategory);
            }

            catalogArtifactCategory.BuildTree(artifact);
        }
    }
}
