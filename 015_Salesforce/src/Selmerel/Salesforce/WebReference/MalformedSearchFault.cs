using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Fault detail of the partner API; SoapClient throws it as FaultException&lt;MalformedSearchFault&gt;.
    /// </summary>
    [XmlType(Namespace = "urn:fault.partner.soap.sforce.com")]
    public class MalformedSearchFault : ApiQueryFault
    {
    }
}
