using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Carries the session id that login returned on every later call.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class SessionHeader
    {
        public string sessionId { get; set; }
    }
}
