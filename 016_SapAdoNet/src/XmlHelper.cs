/*
 * Loads the table list from SapTables.xml, resolved against the current working directory, with
 * XmlSerializer mapping the TableList root and each Table element to a SapTable. A missing or
 * malformed file becomes a SapException with the original as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Sap.Ado.Net
{
    public class XmlHelper
    {
        public static TableList ReadTableNameFromXml()
        {
            TableList tables = null;
            XmlSerializer serializer = new XmlSerializer(typeof(TableList));
            try
            {
                using (FileStream reader = new FileStream("SapTables.xml", FileMode.Open))
                {
                    tables = (TableList)serializer.Deserialize(reader);
                }
            }
            catch (Exception exp)
            {
                throw new SapException("Supported Table list not found", exp);
            }

            return tables;
        }
    }

    [XmlRoot("TableList")]
    public class TableList
    {
        [XmlElement("Table")]
        public List<SapTable> Tables { get; set; }
    }
}
