using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// One key of a sort: the field (a name or a path relative to the layout) and its order.
    /// </summary>
    [Serializable]
    public class SortKey
    {
        public SortKey()
        {
        }

        public SortKey(string fieldName, SortOrder sortOrder = SortOrder.Ascending)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; set; }

        public SortOrder SortOrder { get; set; }

        /// <summary>
        /// The field as a path, set when the key is verified against its layout. A field, not a property: it is
        /// run-time state, and an MCP tool's parameter schema (built from properties) leaves it out.
        /// </summary>
        [XmlIgnore]
        public ObjectPath Path;

        public bool IsDescending => SortOrder == SortOrder.Descending;

        public override string ToString() => $"{FieldName} {SortOrder}";
    }
}
