namespace Selmerel.Core
{
    /// <summary>
    /// OrderBy is used by persistent objects or DAL to pass/order the row returned. 
    /// </summary>
    [Serializable]
    public class OrderBy
    {
        /// <summary>
        /// Stored as given; nothing here checks it against a column.
        /// </summary>
        public string FieldName;
        public SortOrder SortOrder;

        /// <summary>
        /// Sort order defaults to ascending.
        /// </summary>
        public OrderBy(string strFieldName, SortOrder sortOrder = SortOrder.Ascending)
        {
            FieldName = strFieldName;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// Do not use this. Needed for serialization/deserialization.
        /// </summary>
        public OrderBy()
        {
        }
    }
}
