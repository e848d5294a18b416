namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// Format of a batch's contents; Csv is sent as text/csv.
    /// </summary>
    public enum SfBatchContentType
    {
        Csv
    }
}
