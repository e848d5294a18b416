using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// One page of query rows; while done is false, queryLocator fetches the next page.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class QueryResult
    {
        public bool done { get; set; }

        [XmlElement(IsNullable = true)]
        public string queryLocator { get; set; }

        [XmlElement("records", IsNullable = true)]
        public sObject[] records { get; set; }

        public int size { get; set; }
    }
}
