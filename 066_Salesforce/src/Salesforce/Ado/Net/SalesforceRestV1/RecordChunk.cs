using System.Data;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// One page of query results and the nextRecordsUrl of the page after it (empty on the last).
    /// </summary>
    public class RecordChunk
    {
        public string nextrecordsurl;
        public DataTable records;
    }
}
