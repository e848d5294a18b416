/*
 * Bulk-load data container that can also return a string through GetString.
 */
namespace Selmerel.Transfer
{
    internal interface IBulkLoadDataContainerString : IBulkLoadDataContainer
    {
        string GetString();
    }
}
