/*
 * Fetches one submission record from a web API and copies its fields onto the workflow item's data
 * object. StartTask blocks on the asynchronous request. GetSubmissionDetails gets a bearer token,
 * sends a GET for the submission id, deserializes the JSON body and passes it to MapItemData.
 * Failures are not thrown: they are written as ErrorInfo with status TerminatedDueToError on the
 * task's FileTaskMonitoringInfo, and StartTask raises completed whatever the outcome.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Workflow;

internal class GetSubmissionDetailsProcessor : TaskProcessorBase
{
    public GetSubmissionDetailsProcessor(WorkflowRuntimeContext context, WorkFlowItemDataGetSubmissionDetails data)
        : base(context, data.Name)
    {
        ItemData = data;
        // Created in the constructor because the error paths write ErrorInfo and Status straight
        // into it.
        TaskMonitoringInfo = new FileTaskMonitoringInfo { Name = Name };
    }

    /// <summary>
    /// The caller's own data object; MapItemData writes into it, so the fetched values are visible
    /// to whoever holds that object.
    /// </summary>
    private WorkFlowItemDataGetSubmissionDetails ItemData { get; }

    protected override void StartTask()
    {
        try
        {
            // Blocks the calling thread until the request and the mapping finish; an exception
            // coming out of Wait lands in the catch below.
            GetSubmissionDetails().Wait();

        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
        finally
        {
            // Completion is raised in every case, including errors, so success and failure can
            // only be told apart by the status in TaskMonitoringInfo.
            RaiseCompleted();
        }
    }

    private async Task GetSubmissionDetails()
    {
        try
        {
            // The token is requested with the item's URL and credentials before the client is
            // built; if that call throws, the catch below records it like a failed request.
            var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);
            // ApiUrl is joined without a separator, so it must end with a slash: a base ending in
            // "/v1/" with SubmissionId 42 gives ".../v1/api/Submission/42", while a base without
            // the slash runs "v1" and "api" together.
            var apiUrl = $"{ItemData.ApiUrl}api/Submission/{ItemData.SubmissionId}";
            using (var client = new HttpClient())
            {
                //Add the authentication token to the header
                if (!string.IsNullOrWhiteSpace(token.access_token))
                {
                    // The header is set only when a non-blank token came back; otherwise the
                    // request is sent without an Authorization header.
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
                }

                var response = await client.GetAsync(apiUrl);

                // IsSuccessStatusCode is true only for 200 to 299; any other status records the
                // server's reason phrase as the error, and the body is not parsed.
                if (response.IsSuccessStatusCode)
                {
                    var content = AsyncHelpers.RunAndResult<string>(response.Content.ReadAsStringAsync);
                    // Json.NET also matches property names case-insensitively; fields missing from
                    // the JSON keep their defaults, for example 0 for Status and null for
                    // MappingId.
                    var submission = JsonConvert.DeserializeObject<Submission>(content);
                    MapItemData(submission);
                }
                else
                {
                    TaskMonitoringInfo.ErrorInfo = new ErrorInfo(response.ReasonPhrase);
                    TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
                }
            }
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
    }

    /// <summary>
    /// Copies 19 of Submission's 20 properties onto the item data, leaving out Id; a null
    /// submission throws here, and GetSubmissionDetails catches that.
    /// </summary>
    private void MapItemData(Submission submission)
    {
        ItemData.Channel = submission.Channel;
        ItemData.CreatedByName = submission.CreatedByName;
        ItemData.EdiDialectInd = submission.EdiDialectInd;
        ItemData.FileIdentifier = submission.FileIdentifier;
        ItemData.FileName = submission.FileName;
        ItemData.FileSize = submission.FileSize;
        ItemData.FileType = submission.FileType;
        ItemData.FileTypeID = submission.FileTypeID;
        ItemData.FileTypeSummary = submission.FileTypeSummary;
        ItemData.LastActionDtTm = submission.LastActionDtTm;
        ItemData.MappingId = submission.MappingId;
        ItemData.Notes = submission.Notes;
        ItemData.OrganizationID = submission.OrganizationID;
        ItemData.OrganizationName = submission.OrganizationName;
        ItemData.Status = submission.Status;
        ItemData.StatusDescription = submission.StatusDescription;
        ItemData.UpdatedByName = submission.UpdatedByName;
        ItemData.UserId = submission.UserId;
        ItemData.EmailResponseTo = submission.EmailResponseTo;
    }

    /// <summary>
    /// Target type for the JSON body of the submission endpoint, used only as input to MapItemData.
    /// </summary>
    internal class Submission
    {
        public long Id { get; set; }
        public long FileTypeID { get; set; }
        public string FileName { get; set; }
        public long? MappingId { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
        public DateTime? LastActionDtTm { get; set; }
        public string FileIdentifier { get; set; }
        public long FileSize { get; set; }
        public string FileType { get; set; }
        public string FileTypeSummary { get; set; }
        public string CreatedByName { get; set; }
        public string UpdatedByName { get; set; }
        public long OrganizationID { get; set; }
        public string OrganizationName { get; set; }
        public string Notes { get; set; }
        public string Channel { get; set; }
        public string EmailResponseTo { get; set; }
        public int EdiDialectInd { get; set; }
        public string UserId { get; set; }
    }
}
