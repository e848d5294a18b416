/*
 * Workflow task that reports a submission's status to the submission service. StartTask blocks on
 * the async update and then always calls RaiseCompleted, so errors end the task with
 * FinishedWithErrors on its monitoring info instead of propagating. The update first obtains a
 * token, then sends a PUT to one of two endpoints, chosen by whether an error message is present.
 * The token is attached as a bearer header when it has one.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Selmerel.Transfer.Workflow
{
    internal class UpdateSubmissionProcessor : TaskProcessorBase
    {
        private WorkflowItemDataUpdateSubmission ItemData { get; }

        public UpdateSubmissionProcessor(WorkflowRuntimeContext context, WorkflowItemDataUpdateSubmission data)
            : base(context, data.Name)
        {
            ItemData = data;
        }

        protected override void StartTask()
        {
            try
            {
                // Blocking keeps StartTask running until the update ends, so RaiseCompleted below
                // fires only after any error status is recorded.
                UpdateSubmission().Wait();
            }
            catch (Exception e)
            {
                ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(e);
                ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
            }
            finally
            {
                // Runs on success and failure alike, so the workflow always sees the task
                // complete; the status set above tells the two outcomes apart.
                RaiseCompleted();
            }
        }

        /// <summary>
        /// Updates a submission status record in the submission service.
        /// </summary>
        /// <returns></returns>
        private async Task UpdateSubmission()
        {
            try
            {
                var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);
                // A failed token request stops here, without calling the update endpoint.
                if (!string.IsNullOrEmpty(token.serverErrorResponse))
                {
                    ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(token.serverErrorResponse);
                    ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
                    return;
                }

                string url = ItemData.ApiUrl;
                if (string.IsNullOrEmpty(ItemData.ErrorMessage))
                {
                    // Only the error text is URL-encoded; the id and status are inserted as they
                    // format, so an id of 42 gives a query starting "?submissionID=42&status=".
                    url = url + "api/UpdateSubmissionStatus?submissionID=" + ItemData.SubmissionId + "&status=" + ItemData.Status;
                }
                else
                {
                    string errors = HttpUtility.UrlEncode(ItemData.ErrorMessage);
                    url = url + "api/UpdateSubmissionStatusWithError?submissionID=" + ItemData.SubmissionId + "&status=" + ItemData.Status + "&errors=" + errors;
                }

                // All parameters travel in the query string, so the PUT body is an empty form.
                var data = new List<KeyValuePair<string, string>>();
                var content = new FormUrlEncodedContent(data);
                using (var client = new HttpClient())
                {
                    // Without an access token, the request goes out with no Authorization header.
                    if (!string.IsNullOrWhiteSpace(token.access_token))
                    {
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
                    }

                    var response = await client.PutAsync(url, content);
                    if (!response.IsSuccessStatusCode)
                    {
                        // The error body is read as JSON with a Message property, and a non-empty
                        // message is appended in parentheses, e.g. "Bad Request (Invalid status)".
                        // A body that is not JSON throws here and is recorded by the catch below.
                        var errorMessage = JsonConvert.DeserializeAnonymousType(await response.Content.ReadAsStringAsync(), new { Message = string.Empty });
                        var errorString = response.ReasonPhrase + (!string.IsNullOrEmpty(errorMessage?.Message) ? " (" + errorMessage.Message + ")" : string.Empty);
                        ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(errorString);
                        ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(ex.Message);
                ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
            }
        }
    }
}
