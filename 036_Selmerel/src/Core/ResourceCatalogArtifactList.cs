/*
 * Wraps one page of glossary-enriched artifacts with a TotalCount. The constructor stores
 * TotalCount as given rather than computing it from the list.
 */
namespace Selmerel.Core;

[Serializable]
public class ResourceCatalogArtifactList
{
    public int TotalCount { get; set; }
    public List<ResourceCatalogArtifactWithGlossary> List { get; set; }

    public ResourceCatalogArtifactList(List<ResourceCatalogArtifactWithGlossary> list, int totalCount)
    {
        List = list;
        TotalCount = totalCount;
    }
}
