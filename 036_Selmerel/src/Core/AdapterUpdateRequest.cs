/*
 * Serializable request that bundles an adapter's Guid, the DataRows to write back, their table
 * mapping and the adapter properties.
 */
using System.Data;
using System.Data.Common;

namespace Selmerel.Core
{
    [Serializable]
    public class AdapterUpdateRequest
    {
        public Guid AdapterGuid { get; set; }

        public DataRow[] Rows { get; set; }

        public DataTableMapping Mapping { get; set; }

        public AgentAdapterProperties Properties { get; set; }
    }
}
