using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// One error of a record operation: its status code, text and the fields it concerns. The
    /// status code is kept as the text the service sends.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class Error
    {
        [XmlElement("fields")]
        public string[] fields { get; set; }

        public string message { get; set; }

        public string statusCode { get; set; }
    }
}
