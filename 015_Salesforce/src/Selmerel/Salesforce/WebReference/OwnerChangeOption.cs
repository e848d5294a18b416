using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Entry of a list header of the partner API. The callers send only empty lists of it, which
    /// SoapClient leaves out of the envelope.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class OwnerChangeOption
    {
    }
}
