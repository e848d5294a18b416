using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// XML shape of a bulk-insert configuration file: the code page of the data file and its
    /// columns, in the order the data file holds them.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "table")]
    public class BulkInsertConfigTable
    {
        [XmlAttribute(AttributeName = "codepage")]
        public BulkInsertConfigCodePage codepage;

        [XmlArray(ElementName = "row")]
        [XmlArrayItem(ElementName = "column")]
        public List<BulkInsertConfigTableColumn> row = new List<BulkInsertConfigTableColumn>();
    }
}
