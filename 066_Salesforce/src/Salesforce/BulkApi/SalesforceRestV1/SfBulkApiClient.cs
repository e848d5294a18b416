using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Salesforce.Ado.Net.SalesforceRestV1;

namespace Salesforce.BulkApi.SalesforceRestV1
{
    /// <summary>
    /// Client for the XML Bulk API: creates a job, adds batches to it, closes or aborts it, waits
    /// for its batches and writes their results. Every call is sent with the connection's token as
    /// the session id.
    /// </summary>
    public class SfBulkApiClient
    {
        public const string AsyncApiNamespace = "http://www.force.com/2009/06/asyncapi/dataload";

        private static readonly HttpClient Client = new HttpClient();
        private static readonly XNamespace Ns = AsyncApiNamespace;

        private readonly SfConnection Connection;
        private readonly Encoding Encoding;

        public SfBulkApiClient(SfConnection connection, Encoding encoding)
        {
            Connection = connection;
            Encoding = encoding;
        }

        private string JobUrl => Connection.ServiceURL + "/services/async/" + SfRestHelper.apiversion.TrimStart('v') + "/job";

        public jobInfo CreateJob(SfCreateJobRequest request)
        {
            var operation = typeof(SfJobOperation).GetField(request.Operation.ToString()).GetCustomAttribute<XmlEnumAttribute>().Name;
            var job = new XElement(Ns + "jobInfo",
                new XElement(Ns + "operation", operation),
                new XElement(Ns + "object", request.Object),
                request.ExternalIdFieldName == null ? null : new XElement(Ns + "externalIdFieldName", request.ExternalIdFieldName),
                new XElement(Ns + "contentType", request.ContentType.ToString()));
            return Send<jobInfo>(HttpMethod.Post, JobUrl, XmlContent(job));
        }

        public jobInfo CloseJob(string jobId)
        {
            return SetJobState(jobId, "Closed");
        }

        public jobInfo TerminateJob(string jobId)
        {
            return SetJobState(jobId, "Aborted");
        }

        /// <summary>
        /// Polls the job every second until none of its batches is queued or in progress.
        /// </summary>
        public jobInfo GetCompletedJob(string jobId)
        {
            var job = Send<jobInfo>(HttpMethod.Get, JobUrl + "/" + jobId, null);
            while (job.numberBatchesQueued + job.numberBatchesInProgress > 0)
            {
                Thread.Sleep(1000);
                job = Send<jobInfo>(HttpMethod.Get, JobUrl + "/" + jobId, null);
            }
            return job;
        }

        public batchInfo CreateBatch(SfCreateBatchRequest request)
        {
            // Csv is the only batch content type.
            var content = new StringContent(request.BatchContents, Encoding, "text/csv");
            return Send<batchInfo>(HttpMethod.Post, JobUrl + "/" + request.JobId + "/batch", content);
        }

        /// <summary>
        /// Appends the result rows (Id, Success, Created, Error) of every batch of the job to the file.
        /// </summary>
        public void WriteBatchResults(string jobId, string filePath)
        {
            var batches = Send<batchInfoList>(HttpMethod.Get, JobUrl + "/" + jobId + "/batch", null);
            using (Stream fs = CPFileStream.Create(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
            using (var sw = new StreamWriter(fs))
            {
                foreach (var batch in batches.batchInfo ?? new batchInfo[0])
                {
                    sw.Write(Invoke(HttpMethod.Get, JobUrl + "/" + jobId + "/batch/" + batch.id + "/result", null));
                }
            }
        }

        private jobInfo SetJobState(string jobId, string state)
        {
            var job = new XElement(Ns + "jobInfo", new XElement(Ns + "state", state));
            return Send<jobInfo>(HttpMethod.Post, JobUrl + "/" + jobId, XmlContent(job));
        }

        private static HttpContent XmlContent(XElement element)
        {
            return new StringContent(new XDeclaration("1.0", "UTF-8", null) + element.ToString(), Encoding.UTF8, "application/xml");
        }

        private T Send<T>(HttpMethod method, string url, HttpContent content)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(Invoke(method, url, content)));
        }

        /// <summary>
        /// A failing call throws SfException with the service's exceptionMessage, or the whole
        /// response when it has none.
        /// </summary>
        private string Invoke(HttpMethod method, string url, HttpContent content)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };
            request.Headers.Add("X-SFDC-Session", Connection.AuthToken);
            var response = Client.SendAsync(request).GetAwaiter().GetResult();
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                var message = text.StartsWith("<")
                    ? XElement.Parse(text).Descendants().FirstOrDefault(e => e.Name.LocalName == "exceptionMessage")?.Value
                    : null;
                throw new SfException(message ?? text);
            }
            return text;
        }
    }
}
