/*
 * Describes one field of a file tree by its name, data type and format, each written as an XML
 * attribute.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class FileTreeFieldBase : INamed
    {
        [XmlAttribute]
        public DataType DataType { get; set; }

        [XmlAttribute]
        public string Format { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }
}
