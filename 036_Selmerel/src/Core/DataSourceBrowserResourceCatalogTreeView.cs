/*
 * Lists the tree layouts a data source browser can show for its resource catalog, with display
 * labels.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DataSourceBrowserResourceCatalogTreeView
{
    [EnumDescription("Artifact Type")] ArtifactType=0,
    [EnumDescription("Namespace")] ArtifactNamespace=1,
    [EnumDescription("Project Catalog")] ProjectCatalog=2,
    DataArtifactResourceCatalogTreeView = 3

}
