/*
 * Class-level attribute naming a table and an XML data field, and saying whether that data is
 * compressed; PersistableBase.IsXmlDataCompressed reads this last setting.
 */
namespace Selmerel.Core
{
    [AttributeUsage(System.AttributeTargets.Class)]
    public class PersistableTableAttribute : System.Attribute
    {
        public PersistableTableAttribute()
        {
        }
        public PersistableTableAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; set; }
        public string XmlDataField { get; set; }
        public bool IsXmlDataCompressed { get; set; }
    }
}
