using System.Xml;
using System.Xml.Serialization;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// A metadata document other than the WSDL, the schemas and the policy, kept in the metadata cache.
    /// </summary>
    public class MetadataSection
    {
        [XmlAttribute]
        public string Dialect { get; set; }

        [XmlAttribute]
        public string Identifier { get; set; }

        [XmlAnyElement]
        public XmlElement Metadata { get; set; }
    }
}
