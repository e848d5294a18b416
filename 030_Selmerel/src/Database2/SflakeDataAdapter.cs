/*
 * Adds no members of its own, so all adapter behavior comes from DbDataAdapter.
 */
using System.Data.Common;

namespace Selmerel.Database2
{
    public class SflakeDataAdapter : DbDataAdapter
    {
        public SflakeDataAdapter()
        {
        }
    }
}
