/*
 * Creates a submission by getting a bearer token from the submission API, splitting the configured
 * file into parts and posting each part as a multipart form to api/UploadFile. StartTask gets the
 * token, builds a FileSubmission from the item data and blocks on UploadFile until the upload loop
 * ends. UploadFile reads each part and attaches it with chunk metadata from GetFormData. One
 * identifier is shared across all parts of the run. Failures are written to TaskMonitoringInfo as
 * an error with TerminatedDueToError status, and RaiseCompleted runs in the finally block whatever
 * the outcome.
 */
using System.Net.Http.Headers;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    class CreateSubmissionProcessor : TaskProcessorBase
    {
        /// <summary>
        /// Connection, credential and file settings supplied with the workflow item; this class
        /// reads them but never changes them.
        /// </summary>
        private WorkflowItemDataCreateSubmission ItemData { get; }

        public CreateSubmissionProcessor(WorkflowRuntimeContext context, WorkflowItemDataCreateSubmission data) : base(context, data.Name)
        {
            ItemData = data;
        }

        protected override void StartTask()
        {
            try
            {
                // The token is fetched before anything else, so an exception here skips the upload
                // entirely and lands in the catch below.
                var authToken = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);
                var fileSubmission = GetFileSubmissionForResponse();
                // Wait blocks the task thread until the asynchronous upload finishes, because
                // StartTask itself is synchronous.
                UploadFile(authToken, fileSubmission).Wait();
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
            finally
            {
                // Sits in finally so the workflow is told the task ended whether or not an error
                // was recorded.
                RaiseCompleted();
            }
        }

        private async Task UploadFile(SubmissionAuthenticationToken token, FileSubmission responseFile)
        {
            var fileUploadUtility = new SubmissionFileUploadUtility();
            ManuallyDisposableByteArrayContent fileContent = null;
            try
            {
                fileUploadUtility.FileName = ItemData.FilePath;
                // The split size of 1 MB matches FlowChunkSize below, so the chunk size sent with
                // each part agrees with how the file was split.
                fileUploadUtility.MaxFileSizeMB = 1;
                fileUploadUtility.SplitFile();
                using (var client = new HttpClient())
                {
                    // The Authorization header is added only when the token string is non-blank;
                    // otherwise requests are sent without it.
                    if (!string.IsNullOrWhiteSpace(token.access_token))
                    {
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
                    }

                    // These live outside the loop: the counter is bumped before each post so parts
                    // are numbered from 1, and the same GUID marks every part of this file.
                    var FlowChunkNumber = 0;
                    // 1 * 1024 * 1024 gives 1,048,576 bytes, sent as FlowChunkSize with each part.
                    var FlowChunkSize = 1 * 1024L * 1024L;
                    var FlowIdentifier = Guid.NewGuid().ToString();
                    foreach (var filePath in fileUploadUtility.FileParts)
                    {
                        FlowChunkNumber++;
                        using (var content = new MultipartFormDataContent())
                        {
                            // Each part is read fully into memory, and its own file name becomes
                            // the attachment name in the Content-Disposition header.
                            fileContent = new ManuallyDisposableByteArrayContent(FilePath.ReadAllBytes(filePath));
                            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                            { FileName = FilePath.GetFileName(filePath) };
                            content.Add(fileContent);

                            var FormDatas = GetFormData(responseFile, fileUploadUtility, FlowChunkNumber, FlowChunkSize, FlowIdentifier);
                            foreach (var formData in FormDatas)
                            {
                                // Each metadata pair becomes a string form field whose name is
                                // wrapped in double quotes, so FlowChunkNumber is sent as
                                // "FlowChunkNumber".
                                content.Add(new StringContent(formData.Value), "\"" + formData.Key + "\"");
                            }

                            // ApiUrl is joined without a separator, so the base URL must end in a
                            // slash to form the .../api/UploadFile path.
                            var requestString = ItemData.ApiUrl + "api/UploadFile";
                            var apiResponse = await client.PostAsync(requestString, content);
                            if (!apiResponse.IsSuccessStatusCode)
                            {
                                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(apiResponse.ReasonPhrase);
                                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
                            }
                        }
                        // Releases the part's byte buffer once its request has finished, before
                        // the next part is read.
                        fileContent?.DisposeManually(true);
                    }
                }
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex.Message);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
            finally
            {
                // Also runs when an exception bypassed the in-loop release; ClearTempFiles then
                // removes the temporary parts created by SplitFile.
                fileContent?.DisposeManually(true);
                fileUploadUtility?.ClearTempFiles();
            }
        }

        /// <summary>
        /// Null description, channel and email are sent as empty strings, so every field is present
        /// in every part. FlowFilename is the leaf of the full path: C:\in\orders.csv gives
        /// orders.csv. The totals come from the splitter, so SplitFile must have run first.
        /// </summary>
        private static KeyValuePair<string, string>[] GetFormData(FileSubmission responseFile, SubmissionFileUploadUtility fileUploadUtility, int FlowChunkNumber,
            long FlowChunkSize, string FlowIdentifier)
        {
            return
           [
               new KeyValuePair<string, string>("FlowChunkNumber", FlowChunkNumber.ToString()),
               new KeyValuePair<string, string>("FlowChunkSize", FlowChunkSize.ToString()),
               new KeyValuePair<string, string>("FlowIdentifier", FlowIdentifier),
               new KeyValuePair<string, string>("FlowFilename", FilePath.GetFileName(responseFile.FileName)),
               new KeyValuePair<string, string>("FlowTotalSize", fileUploadUtility.TotalFileSize.ToString()),
               new KeyValuePair<string, string>("FlowTotalChunks",fileUploadUtility.FileParts.Count.ToString()),
               new KeyValuePair<string, string>("FileTypeID", responseFile.FileTypeID.ToString()),
               new KeyValuePair<string, string>("OrganizationID", responseFile.OrganizationID.ToString()),
               new KeyValuePair<string, string>("FileNotes", responseFile.FileDescription ?? ""),
               new KeyValuePair<string, string>("Channel", responseFile.Channel ?? ""),
               new KeyValuePair<string, string>("EmailResponseTo", responseFile.EmailResponseTo ?? String.Empty),
           ];
        }

        /// <summary>
        /// Copies the item's settings into the shape GetFormData reads; FileName keeps the full
        /// configured path and is reduced to its leaf only when sent.
        /// </summary>
        private FileSubmission GetFileSubmissionForResponse()
        {
            var fileInfo = new FileSubmission
            {
                FileName = ItemData.FilePath
                , FileDescription = ItemData.Notes
                , FileTypeID = ItemData.FileTypeId
                , OrganizationID = ItemData.OrganizationId
                , Channel = ItemData.Channel
                , EmailResponseTo = ItemData.EmailResponseTo,
            };
            return fileInfo;
        }

        /// <summary>
        /// Plain holder built in StartTask and passed through UploadFile to GetFormData.
        /// </summary>
        class FileSubmission
        {
            public string FileName { get; set; }

            public string FileDescription { get; set; }

            public long OrganizationID { get; set; }

            public long FileTypeID { get; set; }

            public string Channel { get; set; }

            public string EmailResponseTo { get; set; }
        }
    }
}
