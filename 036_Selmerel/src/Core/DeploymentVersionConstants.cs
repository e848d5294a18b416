/*
 * Holds deployment version key names in a file-scoped namespace. Version and HeaderParamVersion
 * share the value "Version", and defaultV1 is "v1".
 */
namespace Selmerel.Core;

public class DeploymentVersionConstants
{
    public const string DeploymentVersion = "DeploymentVersion";
    public const string Namespace = "Namespace";
    public const string Version = "Version";
    public const string DeploymentId = "DeploymentId";
    public const string Id = "Id";
    public const string NamespaceKey = "NamespaceKey";
    public const string defaultV1 = "v1";
    public const string HeaderParamVersion = "Version";
    public const string ResourceCatalogArtifactId = "ResourceCatalogArtifactId";
}
