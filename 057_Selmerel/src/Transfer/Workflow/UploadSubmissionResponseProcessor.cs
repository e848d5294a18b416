/*
 * Workflow task that uploads a submission's response file to the submission service in chunks.
 * StartTask fetches a token, describes the file as a RESPONSE submission and blocks on the upload,
 * always finishing with RaiseCompleted; errors are recorded on the monitoring info as
 * FinishedWithErrors rather than thrown. The upload splits the file into parts and posts each part
 * as a multipart form to api/UploadFile. Each post carries Flow fields giving the chunk number, a
 * shared identifier and the totals. The temporary parts are removed at the end.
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
    internal class UploadSubmissionResponseProcessor : TaskProcessorBase
    {
        private WorkflowItemDataUploadSubmissionResponse ItemData { get; }
        public UploadSubmissionResponseProcessor(WorkflowRuntimeContext context, WorkflowItemDataUploadSubmissionResponse data)
            : base(context, data.Name)
        {
            ItemData = data;
        }

        protected override void StartTask()
        {
            try
            {
                // The token's serverErrorResponse is not checked here; an empty access_token only
                // means the upload requests carry no Authorization header.
                var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);
                var responseFile = GetFileSubmissionForResponse();
                UploadFile(token, responseFile).Wait();
            }
            catch (Exception e)
            {
                ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(e);
                ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
            }
            finally
            {
                RaiseCompleted();
            }
        }

        /// <summary>
        /// Uploads a response file to the submission service.
        /// </summary>
        /// <returns></returns>
        private async Task UploadFile(SubmissionAuthenticationToken token, FileSubmission responseFile)
        {
            //split the file into chunks if it is large
            SubmissionFileUploadUtility fileUploadUtility = new SubmissionFileUploadUtility
            {
                FileName = ItemData.FilePath,
                MaxFileSizeMB = 1
            };
            // Splitting fills FileParts and TotalFileSize, which the loop and the form fields
            // read. The FlowChunkSize sent below is 1048576 bytes (1024 x 1024), alongside the
            // MaxFileSizeMB of 1 set here.
            fileUploadUtility.SplitFile();
            // Declared outside the loop so the finally block can release the last part's bytes if
            // an exception skips the release inside the loop.
            ManuallyDisposableByteArrayContent fileContent = null;
            try
            {
                using (var client = new HttpClient())
                {
                    if (!string.IsNullOrWhiteSpace(token.access_token))
                    {
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
                    }

                    // Chunk numbers start at 1 because they are incremented before each part is
                    // sent: three parts go out as 1, 2 and 3, with FlowTotalChunks of 3.
                    int FlowChunkNumber = 0;
                    long FlowChunkSize = 1048576;
                    // A single identifier for the whole upload lets the service group every chunk
                    // of this file.
                    string FlowIdentifier = Guid.NewGuid().ToString();

                    //Add each part of the file to the request body in a multipart form 
                    foreach (var fileToUpload in fileUploadUtility.FileParts)
                    {
                        FlowChunkNumber += 1;
                        using (var content = new MultipartFormDataContent())
                        {
                            // Each part is read fully into memory. The overridden Dispose of this
                            // content does nothing, so disposing the multipart form does not
                            // release it; DisposeManually is called explicitly instead.
                            fileContent = new ManuallyDisposableByteArrayContent(FilePath.ReadAllBytes(fileToUpload, null));
                            fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
                            {
                                FileName = FilePath.GetFileName(fileToUpload)
                            };
                            content.Add(fileContent);

                            foreach (var param in GetUploadData(responseFile, fileUploadUtility, FlowChunkNumber, FlowChunkSize, FlowIdentifier))
                            {
                                // Field names are wrapped in double quotes to form the
                                // content-disposition name.
                                content.Add(new StringContent(param.Value), "\"" + param.Key + "\"");
                            }

                            string urlUploadFile = ItemData.ApiUrl + "api/UploadFile";
                            var requestUpload = new HttpRequestMessage(HttpMethod.Post, new Uri(urlUploadFile))
                            {
                                Version = HttpVersion.Version11,
                                Content = content
                            };
                            // A failed chunk records its reason phrase but the loop goes on with
                            // the next part; nothing later resets the FinishedWithErrors status.
                            using (var response = await client.SendAsync(requestUpload))
                            {
                                if (!response.IsSuccessStatusCode)
                                {
                                    ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(response.ReasonPhrase);
                                    ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
                                }
                            }
                            fileContent.DisposeManually(true);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ((TaskMonitoringInfo)TaskMonitoringInfo).ErrorInfo = new ErrorInfo(ex.Message);
                ((TaskMonitoringInfo)TaskMonitoringInfo).Status = JobStatus.FinishedWithErrors;
            }
            finally
            {
                // Temporary part files are removed whether the upload succeeded or not.
                fileUploadUtility.ClearTempFiles();
                fileContent?.DisposeManually(true);
            }
        }

        /// <summary>
        /// Builds the form fields sent with every chunk; only FlowChunkNumber changes between
        /// parts. FlowFilename carries the response file's name, while each part's own name goes in
        /// the attachment header.
        /// </summary>
        private static KeyValuePair<string, string>[] GetUploadData(FileSubmission responseFile, SubmissionFileUploadUtility fileUploadUtility, int FlowChunkNumber, long FlowChunkSize, string FlowIdentifier)
        {
            return new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("FlowChunkNumber", FlowChunkNumber.ToString()),
                new KeyValuePair<string, string>("FlowChunkSize", FlowChunkSize.ToString()),
                new KeyValuePair<string, string>("FlowIdentifier", FlowIdentifier),
                new KeyValuePair<string, string>("FlowFilename", FilePath.GetFileName(responseFile.FileName)),
                new KeyValuePair<string, string>("FlowTotalSize", fileUploadUtility.TotalFileSize.ToString()),
                new KeyValuePair<string, string>("FlowTotalChunks", fileUploadUtility.FileParts.Count.ToString()),
                new KeyValuePair<string, string>("FileTypeID", responseFile.FileTypeID.ToString()),
                new KeyValuePair<string, string>("OrganizationID", responseFile.OrganizationID.ToString()),
                new KeyValuePair<string, string>("FileDescription", responseFile.FileDescription),
                new KeyValuePair<string, string>("UploadFileType", responseFile.UploadFileType),
                new KeyValuePair<string, string>("SubmissionID", responseFile.SubmissionID.ToString()),
                new KeyValuePair<string, string>("IsTechnicalAcknowledgement", responseFile.IsTechnicalAcknowledgement.ToString()),
                new KeyValuePair<string, string>("IsFunctionalAcknowledgement", responseFile.IsFunctionalAcknowledgement.ToString())
            };
        }


        /// <summary>
        /// Fills in fixed values: an empty description, type and organization 0, and upload type
        /// RESPONSE. The submission id and the acknowledgement flags come from the item data.
        /// </summary>
        private FileSubmission GetFileSubmissionForResponse()
        {
            var fileSubmission = new FileSubmission
            {
                FileName = ItemData.FilePath,
                FileDescription = string.Empty,
                FileTypeID = 0,
                OrganizationID = 0,
                UploadFileType = "RESPONSE",
                SubmissionID = ItemData.SubmissionId.Value,
                IsTechnicalAcknowledgement = ItemData.IsTechnicalAcknowledgement,
                IsFunctionalAcknowledgement = ItemData.IsFunctionalAcknowledgement
            };

            return fileSubmission;
        }

        /// <summary>
        /// Properties of the uploaded file that GetUploadData sends as form fields.
        /// </summary>
        private class FileSubmission
        {
            public string FileName { get; set; }
            public string FileDescription { get; set; }
            public long OrganizationID { get; set; }
            public long FileTypeID { get; set; }
            public string UploadFileType { get; set; }
            public long SubmissionID { get; set; }
            public bool IsTechnicalAcknowledgement { get; set; }
            public bool IsFunctionalAcknowledgement { get; set; }

        }
    }
}
