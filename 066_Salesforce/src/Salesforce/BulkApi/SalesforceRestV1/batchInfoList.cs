using System.Xml.Serialization;

namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// The batches of one Bulk API job.
    /// </summary>
    [XmlRoot("batchInfoList", Namespace = SfBulkApiClient.AsyncApiNamespace)]
    public class batchInfoList
    {
        [XmlElement("batchInfo")]
        public batchInfo[] batchInfo;
    }
}
