/*
 * Holds catalog entries both as a flat list and as a tree.
 */
namespace Selmerel.Core;

[Serializable]
public class ResourceURIListDTO
{
    public List<ResourceCatalogDTO> UriList { get; set; }

    public TreeNode<ResourceCatalogDTO> TreeStructure { get; set; }
}
