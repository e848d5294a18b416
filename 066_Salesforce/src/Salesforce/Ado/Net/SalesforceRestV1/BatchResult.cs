namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// The outcome of one record in a batch request; Errors is set only when it failed.
    /// </summary>
    public class BatchResult
    {
        public string Id { get; set; }
        public bool Success { get; set; }
        public bool Created { get; set; }
        public BatchResultErrors Errors { get; set; }
    }
}
