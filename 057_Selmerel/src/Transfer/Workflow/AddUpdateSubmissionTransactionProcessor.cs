/*
 * Posts one submission transaction as JSON to a web API. It gets a bearer token from
 * SubmissionAuthenticationToken using the configured API URL and credentials, copies the item data
 * into a TransactionView, and picks the add or update endpoint from the transaction Id. The post
 * runs synchronously. Any exception, including a non-success status, is recorded in
 * TaskMonitoringInfo with status TerminatedDueToError rather than thrown, and completion is raised
 * whether the call succeeds or fails.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Selmerel.Transfer.Workflow;

internal class AddUpdateSubmissionTransactionProcessor : TaskProcessorBase
{
    public AddUpdateSubmissionTransactionProcessor(WorkflowRuntimeContext context, WorkflowItemDataAddUpdateSubmissionTransaction data)
        : base(context, data.Name)
    {
        ItemData = data;
    }

    private WorkflowItemDataAddUpdateSubmissionTransaction ItemData { get; }

    protected override void StartTask()
    {
        try
        {
            // The token is fetched before any request is built, so a failure here goes straight to
            // the catch block.
            var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);

            // ApiUrl is joined by plain concatenation, so it must already end with "/" for the
            // path to form correctly.
            string url = ItemData.ApiUrl + "api/Transaction/";

            var transaction = new TransactionView()
            {
                Id = ItemData.TransactionId,
                SubmissionID = ItemData.SubmissionId.Value,
                InterchangeControlNumber = ItemData.InterchangeControlNumber,
                FunctionGroupControlNumber = ItemData.FunctionGroupControlNumber,
                TransactionSetControlNumber = ItemData.TransactionSetControlNumber,
                TransactionSetId = ItemData.TransactionSetId,
                Content = ItemData.Content
            };

            using (var client = new HttpClient())
            {
                // The Authorization header is only set for a non-blank token; otherwise the post
                // is sent without one.
                if (!string.IsNullOrWhiteSpace(token.access_token))
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
                }

                // An Id of 0 marks a new transaction and selects the add endpoint; any other Id
                // selects the update endpoint.
                if (transaction.Id == 0)
                {
                    url += Selmerel.Localization.Localizable.Strings.Add;
                }
                else
                {
                    url += Selmerel.Localization.Localizable.Strings.Update;
                   
                }
                // Blocks the thread until the async post finishes; the response body is never
                // read.
                var response = client.PostAsJsonAsync(url, transaction).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    // Turning a failed status into an exception sends it through the same
                    // error-recording path as a transport failure.
                    throw new Exception(Messages.ErrorConnectingApi_StatusCodeP0.FormatWith(response.StatusCode));
                }
            }
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
        finally
        {
            // Runs on both paths, so the workflow always sees this task finish.
            RaiseCompleted();
        }
    }

    /// <summary>
    /// JSON body for the transaction endpoint; the created/updated audit fields are left null by
    /// this processor.
    /// </summary>
    public class TransactionView
    {
        public long Id { get; set; }
        public DateTime? CreateDtTm { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? UpdateDtTm { get; set; }
        public string UpdatedBy { get; set; }
        public long? InterchangeControlNumber { get; set; }
        public long? FunctionGroupControlNumber { get; set; }
        public long? TransactionSetControlNumber { get; set; }
        public string TransactionSetId { get; set; }
        public string Content { get; set; }
        public long SubmissionID { get; set; }
    }
}
