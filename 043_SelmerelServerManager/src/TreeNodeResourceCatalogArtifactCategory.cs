/*
 * Groups artifacts of one catalog category under a node titled with the category's description.
 * The category is kept so that the type view can find this node again for later artifacts.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.WindowsControls;
namespace Selmerel.ServerManager;

public class TreeNodeResourceCatalogArtifactCategory : TreeNodeResourceCatalogArtifactParent
    {
        public TreeNodeResourceCatalogArtifactCategory(ResourceCatalogArtifact artifact)
            : base(artifact.ArtifactCategory.GetDescription())
        {
            ArtifactCategory = artifact.ArtifactCategory;
        }

        public CatalogArtifactCategory ArtifactCategory { get; }
    }
