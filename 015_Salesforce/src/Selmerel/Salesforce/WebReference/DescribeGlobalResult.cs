using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Answer of describeGlobal: the objects of the organization and the largest batch the
    /// service takes.
    /// </summary>
    [XmlType(Namespace = SoapClient.PartnerNamespace)]
    public class DescribeGlobalResult
    {
        public int maxBatchSize { get; set; }

        [XmlElement("sobjects")]
        public DescribeGlobalSObjectResult[] sobjects { get; set; }
    }
}
