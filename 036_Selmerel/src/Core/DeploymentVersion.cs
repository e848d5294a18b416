/*
 * A persisted DeploymentVersion row that links a resource catalog artifact id to a namespace and
 * version.
 */
namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "DeploymentVersion")]
    public class DeploymentVersion : PersistableTableBase
    {
        public long ResourceCatalogArtifactId { get; set; }

        public string Namespace { get; set; }

        public string Version { get; set; }
    }
}
