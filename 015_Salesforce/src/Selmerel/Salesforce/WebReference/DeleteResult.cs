using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Outcome of delete for one id.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class DeleteResult
    {
        [XmlElement("errors")]
        public Error[] errors { get; set; }

        [XmlElement(IsNullable = true)]
        public string id { get; set; }

        public bool success { get; set; }
    }
}
