/*
 * Supports an OCR conversion round trip with a server. GetFilePaths derives a local result path
 * and a temporary server name from the source file. ConvertedFileExists reports that result
 * through the progress callback when it is already on disk. Otherwise the source can be uploaded,
 * and DownloadFileFromServer writes the result locally, fetching it in chunks through cmr.
 * Completion and error reports all go through the same callback with a null sender.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class OCRHelper
    {
        private EventHandler<ProgressPopUpArgs> reportReadProgress;
        
        public OCRHelper(string SourcePath, int confidence, int dpi, EventHandler<ProgressPopUpArgs> reportReadProgress)
        {
            this.SourcePath = SourcePath;
            Confidence = confidence;
            DPI = dpi;
            this.reportReadProgress = reportReadProgress;
        }

        public string SourcePath { get; set; }
        public int Confidence { get; set; }
        public int DPI { get; set; }

        public bool ConvertedFileExists(string ResultFilePath)
        {
            if (File.Exists(ResultFilePath))
            {
                InvokeReadFile(ResultFilePath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports completion with the error text, and returns true only when exceptions is
        /// non-empty.
        /// </summary>
        public bool InvokeExceptionsIfAny(string exceptions)
        {
            if (!string.IsNullOrEmpty(exceptions))
            {
                reportReadProgress?.Invoke(null, new ProgressPopUpArgs
                {
                    Completed = true,
                    Exceptions = exceptions
                });
            }

            return !string.IsNullOrEmpty(exceptions);
        }
        
        public void InvokeReadFile(string ResultFilePath)
        {
            reportReadProgress?.Invoke(null, new ProgressPopUpArgs
            {
                Completed = true,
                ConvertedFile = ResultFilePath
            });
        }

        /// <summary>
        /// The result name joins the base name, last write time, confidence and DPI with no
        /// separators. For example, scan.tif at confidence 80 and 300 DPI gives scan, then the
        /// timestamp, then 80300.pdf. Changing any of these values gives a new file name.
        /// </summary>
        public void GetFilePaths(out string outputFileServer, out string ResultFilePath)
        {
            string targetFilename = Path.GetFileNameWithoutExtension(SourcePath) + File.GetLastWriteTime(SourcePath).ToString("yyyy-MM-dd-HH-mm-ss") + Confidence.ToString() + DPI.ToString() + ".pdf";
            outputFileServer = Path.GetFileNameWithoutExtension(targetFilename) + "Lorlavia Server.tmp";
            ResultFilePath = Path.Combine(TempFileManager.TempDirectory, targetFilename);            
        }

        public string UploadFileToServer()
        {
            FileUploadSettings fileUploadsettings = new FileUploadSettings
            {
                UserFilePath = SourcePath,
                TargetFileName = Path.GetFileName(SourcePath),
                EncryptFile = false
            };

            // Blocks until the async upload finishes and returns its result. The file is sent
            // unencrypted under its own name.
            return AsyncHelpers.RunAndResult(() => JaldaLinContext.Servers?.CurrentAsync?.UploadFileOnServer(fileUploadsettings));
        }

        public async Task DownloadFileFromServer( string ResultFilePath, string serverFilePath)
        {
            FileGetPostArgs readFileInfo;
            
            int StartItem = 0;

            using (var fileStream = CPFileStream.CreateWrite(ResultFilePath))
            {
                using (var writer = new BinaryWriter(fileStream))
                {
                    // Each pass asks for data at the current offset and advances the offset by the
                    // bytes written. It stops on a null reply or when MoreData is false.
                    do
                    {
                        readFileInfo = await cmr(serverFilePath, StartItem);

                        if (readFileInfo == null)
                            break;
                       
                        if (readFileInfo.Data != null)
                        {
                            StartItem += readFileInfo.Data?.Length ?? 0;
                            writer.Write(readFileInfo.Data);
                        }
                    }
                    while (readFileInfo.MoreData);
                }
            }
        }

        internal static async Task<FileGetPostArgs> cmr(string tempResult, int StartItem)
        {
            // Requests at most 524288 bytes, starting at StartItem.
            FileDataRequest fileRquest = new FileDataRequest
            {
                StartIndex = StartItem, 
                MaxCount = 524288, 
                FileToFetch = tempResult
            };

            return await JaldaLinContext.Servers.CurrentAsync.GetFileData(fileRquest);
        }

    }
}
