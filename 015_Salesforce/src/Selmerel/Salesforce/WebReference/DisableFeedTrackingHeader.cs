using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// SOAP header of the partner API. The callers set none of its values, so it goes out empty
    /// and SoapClient leaves it out of the envelope.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class DisableFeedTrackingHeader
    {
    }
}
