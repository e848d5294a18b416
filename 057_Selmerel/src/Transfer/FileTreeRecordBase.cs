/*
 * Names one record of a file tree, says whether it is a collection and holds its record type
 * value.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class FileTreeRecordBase : INamed
    {
        [XmlAttribute]
        public string Name { get; set; }

        public bool IsCollection { get; set; }

        public string RecordTypeValue { get; set; }
    }
}
