/*
 * Base for nodes that hold artifact children. Unless a subclass overrides BuildTree, each artifact
 * is added directly as a leaf that shows its ArtifactPath.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.WindowsControls;
namespace Selmerel.ServerManager;

public class TreeNodeResourceCatalogArtifactParent : TreeNodeWithPopupMenu
{
    public TreeNodeResourceCatalogArtifactParent(string nodeText)
        : base(nodeText)
    {
        ImageKey = "ResourceCatalogArtifactCategoryNode";
    }

    /// <summary>
    /// Gets the tree node type for the current node.
    /// </summary>
    protected override ApiDeploymentNodeType GetNodeType()
    {
        return ApiDeploymentNodeType.ResourceCatalogFolder;
    }

    public virtual void BuildTree(ResourceCatalogArtifact artifact)
    {
        Items.Add(new TreeNodeResourceCatalogArtifact(artifact));
    }
}
