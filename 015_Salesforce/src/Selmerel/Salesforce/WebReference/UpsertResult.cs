using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Outcome of upsert for one record; created tells an insert from an update.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class UpsertResult
    {
        public bool created { get; set; }

        [XmlElement("errors")]
        public Error[] errors { get; set; }

        [XmlElement(IsNullable = true)]
        public string id { get; set; }

        public bool success { get; set; }
    }
}
