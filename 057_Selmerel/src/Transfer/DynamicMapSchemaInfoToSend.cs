/*
 * Copies a field's name, header, data type, length, index and primary-key flag into plain
 * properties, and describes a source by table or file name, schema and field count.
 */
using System;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
    public class DynamicMapFieldInfo
    {
        public DynamicMapFieldInfo(BaseField field)
        {
            Name = field.Name;
            ColumnOrHeader = field.Header;
            // The data type is kept as its ToString text rather than as the original value.
            DataType = field.DataType.ToString();
            Length = field.Length;
            Index = field.Index;
            IsPrimaryKey = field.IsPrimaryKey;
        }
        public string Name { get; set; }
        public string ColumnOrHeader { get; set; }
        public string DataType { get; set; }
        public long Length { get; set; }
        public int Index { get; set; }
        public bool IsPrimaryKey { get; set; }
    }

    public class DynamicMapSourceInfo
    {
        public string TableOrFileName { get; set; }
        public string Schema { get; set; }
        public int FieldCount { get; set; }
    }
}
