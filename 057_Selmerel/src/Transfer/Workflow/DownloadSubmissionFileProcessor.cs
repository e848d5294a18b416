/*
 * Downloads one submission file from the submission API and writes it into the configured folder.
 * StartTask blocks on DownloadAndSaveFile, which authenticates and requests
 * api/DownloadSubmissionFile/{id}. It takes the file name from the response's Content-Disposition
 * header and streams the body to disk through SaveFile. SaveFile returns the open stream so the
 * finally block in DownloadAndSaveFile can close it. Errors are recorded on the monitoring info
 * before RaiseCompleted runs.
 */
using System.Net.Http.Headers;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    class DownloadSubmissionFileProcessor : TaskProcessorBase
    {
        private WorkflowItemDataDownloadSubmissionFile ItemData { get; }

        public DownloadSubmissionFileProcessor(WorkflowRuntimeContext context, WorkflowItemDataDownloadSubmissionFile data) : base(context, data.Name)
        {
            ItemData = data;
            // A FileTaskMonitoringInfo is installed here because SaveFile casts TaskMonitoringInfo
            // to that type to record the destination path.
            TaskMonitoringInfo = new FileTaskMonitoringInfo
            {
                Name = Name
            };
        }

        protected override void StartTask()
        {
            try
            {
                DownloadAndSaveFile().Wait();
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
            finally
            {
                RaiseCompleted();
            }
        }


        private async Task DownloadAndSaveFile()
        {
            Stream fs = null;
            try
            {
                var authToken = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);
                var filesRequestString = ItemData.ApiUrl + string.Format("api/DownloadSubmissionFile/{0}", ItemData.SubmissionId);
                using (var client = new HttpClient())
                {
                    if (!string.IsNullOrWhiteSpace(authToken.access_token))
                    {
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + authToken.access_token);
                    }

                    var apiResponse = await client.GetAsync(filesRequestString);
                    if (apiResponse.IsSuccessStatusCode)
                    {
                        var fileName = apiResponse.Content.Headers.ContentDisposition.FileName;
                        // Quotes around the header value are trimmed first, then only the leaf
                        // name is kept, so directory parts sent by the server are dropped.
                        fileName = GetLeafFileName(fileName.Trim('"'));

                        // A trailing backslash is removed, e.g. C:\out\ becomes C:\out, because
                        // SaveFile inserts its own separator; this changes the item's stored
                        // FilePath.
                        if(ItemData.FilePath.EndsWith("\\"))
                        {
                            ItemData.FilePath = ItemData.FilePath[..^1];
                        }

                        fs = await SaveFile(apiResponse, fileName);
                    }
                    else
                    {
                        TaskMonitoringInfo.ErrorInfo = new ErrorInfo(apiResponse.ReasonPhrase);
                        TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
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
                // Closes the stream handed back by SaveFile after the copy into it has finished.
                fs?.Close();
            }
        }

        /// <summary>
        /// Keeps the text after the last backslash or slash, so a/b/report.txt gives report.txt. A
        /// leaf made only of dots and spaces, such as "..", or the empty leaf of a name ending in a
        /// slash, throws InvalidDataException.
        /// </summary>
        private static string GetLeafFileName(string name)
        {
            var leaf = name[(name.LastIndexOfAny(['\\', '/']) + 1)..];
            if (leaf.Trim('.', ' ').Length == 0)
            {
                throw new InvalidDataException("The file name received from the server is not valid.");
            }
            return leaf;
        }

        private async Task<Stream> SaveFile(HttpResponseMessage apiResponse, string fileName)
        {
            // Joins folder and name with a backslash, e.g. C:\out and report.txt give
            // C:\out\report.txt; the path is published to the monitoring info before the copy
            // starts.
            var destinationPath = string.Format("{0}\\{1}", ItemData.FilePath, fileName);
            var fs = CPFileStream.CreateWrite(destinationPath);
            ((FileTaskMonitoringInfo)TaskMonitoringInfo).DestinationPath = destinationPath;
            await apiResponse.Content.CopyToAsync(fs);
            return fs;
        }
    }
}
