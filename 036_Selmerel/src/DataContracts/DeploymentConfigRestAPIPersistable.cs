/*
 * Display object carrying a REST API deployment configuration, marked for storage as an XML
 * column.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigRestAPIPersistable : DeploymentConfigDisplayObjectBase
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public DeploymentConfigBase Instance { get; set; } = new DeploymentConfigRestApi();
    }
}
