/*
 * Bulk-load data container that can also create an IDataReader.
 */
using System.Data;

namespace Selmerel.Transfer
{
    internal interface IBulkLoadContainerWithReader : IBulkLoadDataContainer
    {
        IDataReader CreateReader();
    }
}
