/*
 * XML writer that leaves out attributes and elements whose value is null and passes every other
 * value to the base writer; an empty string is not null, so it is still written.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public class XmlDataWriterExemptingNulls : XmlDataWriter
    {
        public XmlDataWriterExemptingNulls(
            IDataObject dataObject,
            List<XmlNodeInformation> attributes,
            StringWriter writer)
            : base(
                dataObject,
                attributes,
                writer)
        {
            
        }

        protected override void WriteAttributeString(string currentAttribute, string value)
        {
            if(value is null)
            {
                return;
            }
            
            base.WriteAttributeString(currentAttribute, value);
        }

        protected override void StartElementWriting(string currentTagName, string value)
        {
            if(value is null)
            {
                return;
            }
            
            base.StartElementWriting(currentTagName, value);
        }
    }
}
