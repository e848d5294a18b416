using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// One object in the describeGlobal answer.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class DescribeGlobalSObjectResult
    {
        public string name { get; set; }

        public bool queryable { get; set; }

        public bool createable { get; set; }

        public bool updateable { get; set; }
    }
}
