/*
 * Exposes the database info used to view table data and schema.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsViewTableDataAndSchema
    {
        DatabaseInfo DbInfo { get; }
    }
}
