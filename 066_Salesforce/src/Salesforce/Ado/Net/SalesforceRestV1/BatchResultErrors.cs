using System.Collections.Generic;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// The error the service reported for one record: its status code, message and field names.
    /// </summary>
    public class BatchResultErrors
    {
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public List<string> Fields { get; set; }
    }
}
