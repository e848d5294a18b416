using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Outcome of create or update for one record.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class SaveResult
    {
        [XmlElement("errors")]
        public Error[] errors { get; set; }

        [XmlElement(IsNullable = true)]
        public string id { get; set; }

        public bool success { get; set; }
    }
}
