using System.Collections.Generic;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// The per-record results of one batch request.
    /// </summary>
    public class BatchResultList
    {
        public List<BatchResult> Items { get; } = new List<BatchResult>();
    }
}
