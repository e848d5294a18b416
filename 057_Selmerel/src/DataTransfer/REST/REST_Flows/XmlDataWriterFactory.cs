/*
 * Picks the XML writer for a request body: the writer that leaves out null values when the item
 * excludes them, otherwise the plain XmlDataWriter, both over the same input, node list and output
 * writer.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal static class XmlDataWriterFactory
    {
        public static XmlDataWriter GetInstance(
            bool itemDataExcludeNullValue,
            RecordObject input,
            List<XmlNodeInformation> itemDataXmlNodes,
            StringWriter writer)
        {
            if(itemDataExcludeNullValue)
            {
                return new XmlDataWriterExemptingNulls(input, itemDataXmlNodes, writer);
            }
            
            return new XmlDataWriter(input, itemDataXmlNodes, writer);
        }
    }
}
