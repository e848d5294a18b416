/*
 * Maps the nullable DataGovernanceUrl column of the ClusterSettings table.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Server
{
    [PersistableTable(TableName = "ClusterSettings")]
    public class DataGovernanceURLDTO
    {
        [PersistableColumn]
        public string? DataGovernanceUrl { get; set; }
    }
}
