/*
 * A top-level view that sorts artifacts into one node per namespace, using the namespace returned
 * by ResourceCatalogServerBrowserTreeHelper. The first artifact of a namespace creates its node,
 * and the rest are appended to it in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class TreeNodeResourceCatalogNamespaceView : TreeNodeResourceCatalogView
    {
        public TreeNodeResourceCatalogNamespaceView()
            : base(DeploymentBrowserView.ResourceCatalogNamespace.GetDescription())
        { }

        public override void BuildTree(IEnumerable<ResourceCatalogArtifact> artifacts)
        {
            artifacts.ForEach(BuildTree);
        }

        protected override void BuildTree(ResourceCatalogArtifact artifact)
        {
            // The static Equals treats two null namespaces as equal, so artifacts that have no
            // namespace share one node.
            var catalogArtifactNamespace = Nodes
                .OfType<TreeNodeResourceCatalogArtifactNamespace>()
                .FirstOrDefault(node => Equals(node.Namespace, ResourceCatalogServerBrowserTreeHelper.GetArtifactNamespace(artifact)));

            if (catalogArtifactNamespace == null)
            {
                catalogArtifactNamespace = new TreeNodeResourceCatalogArtifactNamespace(artifact);
                Items.Add(catalogArtifactNamespace);
            }

            catalogArtifactNamespace.BuildTree(artifact);
        }
    }
}
