/*
 * Drives the Salesforce Bulk API 2.0 ingest jobs over HTTP. CreateJob posts the job definition and
 * returns its id, and the other calls place that id in their endpoint paths: UploadDataToSaleForce
 * sends the CSV, UpdateStatusComplete or UpdateStatusTerminate change the job state, GetJobStatus
 * polls until processing stops, and WriteErrorFile saves the failed rows. Every request goes
 * through InvokeApi, which adds the Accept and bearer headers from the shared connection, repeats
 * the call after a token refresh on 401, and throws on other errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using Newtonsoft.Json;
using Salesforce.Ado.Net;

namespace Selmerel.Salesforce
{
    public class SfBulkApiClientv2
    {
        /// <summary>
        /// One HttpClient is shared by all instances. The headers are set on each request, so the
        /// bearer token used is the one current at that call.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Supplies the base service URL, the current access token and the token refresh that
        /// InvokeApi relies on.
        /// </summary>
        private readonly SfConnection Connection;

        public const string CreateJobEndpoint = "/services/data/v{0}/jobs/ingest/";

        public const string UploadDataEndpoint = "/services/data/v{0}/jobs/ingest/{1}/batches/";

        public const string JobStatusEndpoint = "/services/data/v{0}/jobs/ingest/{1}/";

        public const string GetFailedJobEndpoint = "/services/data/v{0}/jobs/ingest/{1}/failedResults";

        public readonly string Version;

        public SfBulkApiClientv2(SfConnection connection)
        {
            Connection = connection;
            // Fills the {0} slot of each endpoint, so the status endpoint for job id "abc" becomes
            // "/services/data/v41.0/jobs/ingest/abc/".
            Version = "41.0";
        }

        public Task<SfJobInfo> UpdateStatusComplete(SfJobInfo jobInfo)
        {
            // Marks the upload as finished so that Salesforce starts processing the job.
            return UpdateJobStatus(new SfStatusRequest {State = SfJobStatus.UploadComplete.GetName()}, jobInfo);
        }

        public Task<SfJobInfo> UpdateStatusTerminate(SfJobInfo jobInfo)
        {
            return UpdateJobStatus(new SfStatusRequest {State = SfJobStatus.Aborted.GetName()}, jobInfo);
        }

        /// <summary>
        /// Serializes the request to JSON and posts it; the returned SfJobInfo holds the Id that
        /// later calls need.
        /// </summary>
        public async Task<SfJobInfo> CreateJob(SfJobRequest jobRequest)
        {
            var jobJSON = JsonConvert.SerializeObject(jobRequest);

            var body = GetBodyString(jobJSON, "application/json", Encoding.UTF8);

            var endpoint = String.Format(CreateJobEndpoint, Version);

            var responseString = await InvokeApi(HttpMethod.Post, endpoint, body);

            return JsonConvert.DeserializeObject<SfJobInfo>(responseString);
        }

        public async Task UploadDataToSaleForce(string content, SfJobInfo jobInfo)
        {
            // The CSV body is sent with the charset parameter removed, so the Content-Type header
            // is plain text/csv.
            var body = GetBodyString(content, "text/csv", Encoding.UTF8, false);

            var endpoint = String.Format(UploadDataEndpoint, Version, jobInfo.Id);

            await InvokeApi(HttpMethod.Put, endpoint, body);
        }

        /// <summary>
        /// Requests the status again straight away for as long as the state is InProgress or
        /// UploadComplete, with no delay between requests. It then throws with the job's error
        /// message when the job failed, and returns the final info for any other state.
        /// </summary>
        public async Task<SfJobInfo> GetJobStatus(SfJobInfo jobInfo)
        {
            var endpoint = String.Format(JobStatusEndpoint, Version, jobInfo.Id);

            SfJobInfo deserializedResponse;
            do
            {
                var responseString = await InvokeApi(HttpMethod.Get, endpoint, null);

                deserializedResponse = JsonConvert.DeserializeObject<SfJobInfo>(responseString);
            } while (deserializedResponse.State.Equals(SfJobStatus.InProgress.GetName()) ||
                     deserializedResponse.State.Equals(SfJobStatus.UploadComplete.GetName()));

            if (deserializedResponse.State.Equals(SfJobStatus.Failed.GetName()))
            {
                throw new Exception(deserializedResponse.ErrorMessage);
            }

            return deserializedResponse;
        }

        public async Task WriteErrorFile(SfJobInfo jobInfo, string filePath)
        {
            // The response text, which is the failed-results data, is appended unchanged to the
            // file.
            var endpoint = String.Format(GetFailedJobEndpoint, Version, jobInfo.Id);

            // Make request
            var response = await InvokeApi(HttpMethod.Get, endpoint, null);

            // Append mode keeps earlier content, and FileShare.Read lets others read the file
            // while it is being written.
            using (Stream fs = CPFileStream.Create(
                       filePath,
                       FileMode.Append,
                       FileAccess.Write,
                       FileShare.Read))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine(response);
                }
            }
        }

        /// <summary>
        /// Sends the new state as JSON to the job's status endpoint using PATCH, created by name,
        /// and returns the updated job info.
        /// </summary>
        private async Task<SfJobInfo> UpdateJobStatus(SfStatusRequest statusRequest, SfJobInfo jobInfo)
        {
            var jobJSON = JsonConvert.SerializeObject(statusRequest);

            var body = GetBodyString(jobJSON, "application/json", Encoding.UTF8);

            var endpoint = String.Format(JobStatusEndpoint, Version, jobInfo.Id);

            var methodStr = "PATCH";
            var method = new HttpMethod(methodStr);

            var responseString = await InvokeApi(method, endpoint, body);

            return JsonConvert.DeserializeObject<SfJobInfo>(responseString);
        }

        /// <summary>
        /// A new request message is built on each call, so after a token refresh the repeated call
        /// carries the new bearer token.
        /// </summary>
        private async Task<string> InvokeApi(HttpMethod httpMethod, string endpoint, HttpContent body)
        {
            var request = new HttpRequestMessage()
            {
                Method = httpMethod,
                RequestUri = new Uri(Connection.ServiceURL + endpoint),
                Content = body
            };
            SetHttpClient(request, "application/json", true);

            // Make request
            var response = await Client.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();

            // The body is read before the status check so that the error branch below can parse
            // it.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                Connection.RefreshToken();
                return await InvokeApi(httpMethod, endpoint, body);
            }

            // Failed responses are expected to hold a JSON array of SfError. Only the first
            // entry's message is thrown.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(JsonConvert.DeserializeObject<SfError[]>(responseString).First().ErrorMessage);
            }

            return responseString;
        }

        private StringContent GetBodyString(string json, string contentType, Encoding encoding, bool includeCharset = true)
        {
            var content = new StringContent(json, encoding, contentType);
            
            if (!includeCharset)
            {
                // Clearing CharSet removes the "; charset=utf-8" suffix that StringContent adds by
                // default.
                content.Headers.ContentType.CharSet = String.Empty;
            }

            return content;
        }

        /// <summary>
        /// Headers are placed on the request, not on the shared client, so concurrent instances do
        /// not overwrite each other's token.
        /// </summary>
        private void SetHttpClient(HttpRequestMessage request, string contentType, bool includeAuthToken)
        {
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

            if (includeAuthToken)
                request.Headers.Add("Authorization", $"Bearer {Connection.AuthToken}");
        }
    }
}
