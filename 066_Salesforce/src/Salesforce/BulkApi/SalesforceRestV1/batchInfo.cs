using System.Xml.Serialization;

namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// One batch of a Bulk API job as the service returns it.
    /// </summary>
    [XmlRoot("batchInfo", Namespace = SfBulkApiClient.AsyncApiNamespace)]
    public class batchInfo
    {
        public string id;
        public string jobId;
        public string state;
        public string stateMessage;
        public int numberRecordsProcessed;
        public int numberRecordsFailed;
    }
}
