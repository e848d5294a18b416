/*
 * Stores records and finds every record whose key matches a given key array.
 */
namespace Selmerel.Transfer
{
    internal interface ISearchableIndexedList
    {
        void Add(RecordObject record);
        IEnumerable<RecordObject> FindMultipleRecords(object[] matchingKey);
    }
}
