/*
 * Fixed strings and limits for catalog artifact paths: the prefix for deployed artifacts, the dot
 * between path parts, and length caps for names and descriptions.
 */
namespace Selmerel.DataContracts;

public class ResourceCatalogConstants
{
    public const string DeployedPrefix = "Catalog:";
    public const string NamespaceSeparator = ".";
    public const string NameSeparator = "_";
    public const int ArtifactNameMaxLength = 512;
    public const int ArtifactDescriptionMaxLength = 800;
    public const int ServerBrowserTreeNodePosition = 1;
    public const string CatalogDocumentObjName = "Catalog Document";
    public const string CatalogDocumentCpObjName = "CatalogDocument";
}
