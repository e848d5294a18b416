using System.Collections;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// The columns of a bulk-insert configuration, in the order the data file holds them.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "columns")]
    public class BulkInsertConfigTableColumnCollection : CollectionBase
    {
        public BulkInsertConfigTableColumnCollection()
        {
        }

        public BulkInsertConfigTableColumnCollection(IEnumerable<BulkInsertConfigTableColumn> columns)
        {
            foreach (var column in columns)
                Add(column);
        }

        public BulkInsertConfigTableColumn this[int index]
        {
            get => (BulkInsertConfigTableColumn)List[index];
            set => List[index] = value;
        }

        public int Add(BulkInsertConfigTableColumn column)
        {
            return List.Add(column);
        }
    }
}
