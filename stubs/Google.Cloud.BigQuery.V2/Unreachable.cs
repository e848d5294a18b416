// Stand-in for the Google BigQuery client libraries (no registry here serves Google.Cloud.BigQuery.V2), written
// from the product's calls. BigQuery is a cloud service that cannot be reached from here: every call that would
// reach it fails with Google.GoogleApiException saying that the service is unreachable.
using System.Collections.Generic;
using System.Net;
using Google;
using Google.Apis.Requests;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Builds the failure every service call ends in: BigQuery cannot be reached from this host.</summary>
    internal static class Unreachable
    {
        private const string ServiceName = "bigquery";

        public static GoogleApiException Fail(string projectId, string operation)
        {
            var where = string.IsNullOrEmpty(projectId) ? "" : $" for project {projectId}";
            var message = $"Google BigQuery{where} is unreachable: no BigQuery endpoint can be reached from this host ({operation} was not sent).";
            return new GoogleApiException(ServiceName, message)
            {
                HttpStatusCode = HttpStatusCode.ServiceUnavailable,
                Error = new RequestError
                {
                    Code = (int)HttpStatusCode.ServiceUnavailable,
                    Message = message,
                    Errors = new List<SingleError> { new SingleError { Domain = "global", Reason = "backendError", Message = message } }
                }
            };
        }
    }
}
