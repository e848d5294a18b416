namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// One batch to add to an open job; the contents are sent whole as the request body.
    /// </summary>
    public class SfCreateBatchRequest
    {
        public string JobId { get; set; }
        public SfBatchContentType BatchContentType { get; set; }
        public string BatchContents { get; set; }
    }
}
