/*
 * Runs OCR through Tesseract in two flows. In the client flow, DoOCR, started asynchronously by
 * StartOCRAsync, gets the paths from OCRHelper and stops early when a converted file already
 * exists. Otherwise it uploads the source, has the current server run the script, downloads the
 * result and passes it on to be read. In the server flow, DoOCRServer runs the script in process
 * through OCRServerHelper and returns the output path, or null on failure. Progress goes out
 * through the optional handler, and errors are reported through OCRHelper, not thrown.
 */
using Selmerel.Core;
using System;
using Selmerel.Localization;
using System.Threading.Tasks;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.IO;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class TesseractOCR : IOcrProvider
    {
        /// <summary>
        /// May be null; every call uses ?., and the handler is also passed to each OCRHelper.
        /// </summary>
        private EventHandler<ProgressPopUpArgs> reportReadProgress;

        public TesseractOCR(string SourcePath, int confidence, bool removeTables, int dpi, EventHandler<ProgressPopUpArgs> reportReadProgress)
        {
            this.SourcePath = SourcePath;
            Confidence = confidence;
            DPI = dpi;
            RemoveTables = removeTables;
            this.reportReadProgress = reportReadProgress;
        }

        public string SourcePath { get; set; }

        public string TargetPath { get; set; }

        public int Confidence { get; set; }

        public int DPI { get; set; }

        public bool RemoveTables { get; set; }

        public string StartOCRForServer()
        {
            return DoOCRServer();
        }

        public void StartOCRAsync()
        {
            AsyncHelpers.Start(DoOCR);
        }

        public async Task DoOCR()
        {
            // Each run builds its own helper from the current property values.
            var helper = new OCRHelper(SourcePath, Confidence, DPI, reportReadProgress);
            try
            {
                reportReadProgress?.Invoke(null, new ProgressPopUpArgs { Completed = false });

                string outputFilePath, outputFileClient;
                // GetFilePaths yields two paths: the first becomes the script's output, and the
                // second is where the client looks for an existing result and saves the download.
                helper.GetFilePaths(out outputFilePath, out outputFileClient);
                if (helper.ConvertedFileExists(outputFileClient))
                {
                    return;
                }

                string uploadedFilePath = helper.UploadFileToServer();
                var resp = await PerformOCR(uploadedFilePath, outputFilePath);
                // A true result from the helper ends the flow before anything is downloaded.
                if (helper.InvokeExceptionsIfAny(resp.ErrorString))
                {
                    return;
                }

                await helper.DownloadFileFromServer(outputFileClient, resp.OutputFilePath);
                helper.InvokeReadFile(outputFileClient);
            }
            catch (Exception ex)
            {
                // The exception is passed to the helper as a message and not rethrown, so the
                // async flow simply ends.
                helper.InvokeExceptionsIfAny(ex.Message);
            }
        }

        public string DoOCRServer()
        {
            var helper = new OCRHelper(SourcePath, Confidence, DPI, reportReadProgress);
            try
            {
                reportReadProgress?.Invoke(null,
                    new ProgressPopUpArgs
                    {
                        Completed = false,
                        Message =
                            string.Format(Localizable.Messages.OCRConversionStartedP0.Text,
                                Path.GetFileName(SourcePath))
                    });

                // Only the second path is used, both for the existing-file check and as the
                // script's output name; Path.Combine in OCRServerHelper leaves it unchanged if it
                // is rooted.
                helper.GetFilePaths(out _, out string outputFilePath);
                if (helper.ConvertedFileExists(outputFilePath))
                {
                    return outputFilePath;
                }

                // The server flow calls the script directly; only the client flow goes through a server proxy.
                var response = Server.OCRServerHelper.RunOCRPytesseractScript(
                    SourcePath, outputFilePath, Confidence, RemoveTables, DPI).Result;

                // An error string from the script, or from a Terminated response, makes this flow
                // return null.
                if (helper.InvokeExceptionsIfAny(response.ErrorString))
                {
                    return null;
                }

                reportReadProgress?.Invoke(null,
                    new ProgressPopUpArgs
                    {
                        Completed = true,
                        Message =
                            string.Format(Localizable.Messages.OCRConversionCompletedP0.Text,
                                Path.GetFileName(SourcePath))
                    });
                // Returns the path computed above, not the outputFilePath reported in the script's
                // response.
                return outputFilePath;
            }
            catch (Exception ex)
            {
                helper.InvokeExceptionsIfAny(ex.Message);
                return null;
            }
        }

        public async Task<OCRResponse> PerformOCR(string uploadedFilePath, string outputFile)
        {

            OCRResponse ocrResp = new OCRResponse();

            // The request goes to the current server; only its output path and error string are
            // copied into the response.
            var server = JaldaLinContext.Servers.CurrentAsync;

            var result = await server.RunOCRPytesseractScript(uploadedFilePath, outputFile, Confidence, RemoveTables, DPI);
            ocrResp.OutputFilePath = result.outputFilePath;
            ocrResp.ErrorString = result.ErrorString;

            return ocrResp;

        }

        /// <summary>
        /// Carries the two fields that the client flow reads back from the server call.
        /// </summary>
        public class OCRResponse
        {
            public string OutputFilePath { get; set; }

            public string ErrorString { get; set; }
        }
    }
}
