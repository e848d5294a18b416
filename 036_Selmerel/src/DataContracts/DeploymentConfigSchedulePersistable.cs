/*
 * Display object carrying a schedule deployment configuration, marked for storage as an XML
 * column.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigSchedulePersistable : DeploymentConfigDisplayObjectBase
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public DeploymentConfigBase Instance { get; set; } = new DeploymentConfigSchedules();
    }
}
