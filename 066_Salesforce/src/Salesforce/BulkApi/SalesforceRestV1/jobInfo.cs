using System.Xml.Serialization;

namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// A Bulk API job as the service returns it; elements missing from the response keep their
    /// defaults.
    /// </summary>
    [XmlRoot("jobInfo", Namespace = SfBulkApiClient.AsyncApiNamespace)]
    public class jobInfo
    {
        public string id;
        public string operation;
        [XmlElement("object")]
        public string @object;
        public string state;
        public string externalIdFieldName;
        public string contentType;
        public int numberBatchesQueued;
        public int numberBatchesInProgress;
        public int numberBatchesCompleted;
        public int numberBatchesFailed;
        public int numberBatchesTotal;
        public int numberRecordsProcessed;
        public int numberRecordsFailed;
    }
}
