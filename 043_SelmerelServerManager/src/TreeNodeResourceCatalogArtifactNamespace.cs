/*
 * Groups the artifacts that share a namespace, using that namespace both as the node's title and
 * as its lookup key.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.WindowsControls;
namespace Selmerel.ServerManager;

public class TreeNodeResourceCatalogArtifactNamespace : TreeNodeResourceCatalogArtifactParent
    {
        public TreeNodeResourceCatalogArtifactNamespace(ResourceCatalogArtifact artifact)
            : base(ResourceCatalogServerBrowserTreeHelper.GetArtifactNamespace(artifact))
        {
            Namespace = ResourceCatalogServerBrowserTreeHelper.GetArtifactNamespace(artifact);
        }

        public string Namespace { get; }

        /// <summary>
        /// The object initializer runs after the constructor, so setting Header replaces the
        /// ArtifactPath text with the artifact's name.
        /// </summary>
        public override void BuildTree(ResourceCatalogArtifact artifact)
        {
            Items.Add(new TreeNodeResourceCatalogArtifact(artifact)
            {
                Header = artifact.Name
            });
        }
    }
