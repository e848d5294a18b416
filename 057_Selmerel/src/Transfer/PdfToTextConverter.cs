/*
 * Converts a PDF report file into a UTF-8 text file by running the external pdftotext program.
 * Convert first asks GetFileToProcess for a local PDF that has been page-filtered and, if NeedsOCR
 * is set, OCR-processed. That PDF can be reused from the report's TempSourceFilePath when the
 * source hash matches PdfHash. Convert then builds the command line from PdfOptions and runs the
 * program. Any standard-error text is treated as a warning, or as a failure when no output file
 * appears. The report object carries this cache state between calls, and temporary files are
 * removed in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Each Convert call is independent except for the PdfHash and TempSourceFilePath values it
    /// reads and writes on the report.
    /// </summary>
    internal class PdfToTextConverter : IReportFileConverter
    {
        private readonly PdfOptions _options;
        //this is an actual report layout and not the copy of original
        private readonly UdDocument _report;

        public PdfToTextConverter(UdDocument report)
        {
            // A missing PdfOptions falls back to a default instance, so later reads of _options
            // need no null check.
            _options = report.Options.PdfOptions ?? new();
            _report = report;
        }

        public void Convert(string sourceFile, string targetFile, TraceWriter? traceWriter = null, IFileContext? context = null)
        {
            // Captured up front so the finally block acts on the same value whichever path is
            // taken.
            bool deleteTempFile = _options.DeleteTempFile;
            
            // An empty result means filtering failed without throwing or OCR was started
            // asynchronously; in both cases Convert returns here without producing a target file.
            string fileToProcess = GetFileToProcess(traceWriter, sourceFile, context);

            if (string.IsNullOrEmpty(fileToProcess) || !File.Exists(fileToProcess))
            {
                return;
            }

            // when target file contains unicode characters with higher code points like "\ua789" (Jawar-Low-Tone), process itss with pdftotext and generate umlaut  letters with shifted unicode
            // code point. Later in Reader.cs File gets converted to Windows1252 encoding and shifted code point is converted back to correct version of
            // unicode. Without this, c reader's Read file method gets confused when converting to to CP1252
            bool renameFile = targetFile.Any(c => c > 0x7f);
            // Example: a target path containing 'ü' (0xFC, above 0x7F) makes pdftotext write to a
            // GUID-named .txt in the temp folder, which is copied to the target only after the
            // run.
            string convertedFile = renameFile ? Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.txt") : targetFile;

            var startInfo = new ProcessStartInfo();

            // Optional flags are added before -enc and the two file paths, which pdftotext takes
            // last.
            if (_options.MaintainOriginalLayout)
            {
                startInfo.ArgumentList.Add("-layout");
            }

            if (_options.ScalingFactor > 0)
            {
                // A positive ScalingFactor is passed as the value of -fixed in its default string
                // form, e.g. 3 gives "-fixed" "3"; zero or a negative value omits the flag.
                startInfo.ArgumentList.Add("-fixed");
                startInfo.ArgumentList.Add($"{_options.ScalingFactor}");
            }

            startInfo.ArgumentList.Add("-enc");
            startInfo.ArgumentList.Add("UTF-8");
            startInfo.ArgumentList.Add(fileToProcess);
            startInfo.ArgumentList.Add(convertedFile);

            // The executable is a bare name on Linux, a relative path on macOS and a file next to
            // the entry assembly on Windows; on any other platform FileName stays unset, Start
            // fails, and the catch block reports it.
            if (JaldaLinContext.IsLinux)
            {
                startInfo.FileName = "pdftotext";
            }
            else if (JaldaLinContext.IsMac)
            {
                startInfo.FileName = "pdf/pdftotext";
            }
            else if (JaldaLinContext.IsWindows)
            {
                startInfo.FileName = FilePath.Combine(FilePath.GetDirectoryName(Assembly.GetEntryAssembly()?.Location, true), "pdftotext.exe");
            }

            // Standard error must be redirected for the ReadToEnd call below, and redirection
            // requires UseShellExecute to be false.
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            try
            {
                using (var exeProcess = new Process())
                {
                    exeProcess.StartInfo = startInfo;
                    exeProcess.Start();
                    // Waits at most three minutes; if the wait times out, the process is killed
                    // and the conversion fails.
                    if (!exeProcess.WaitForExit(3 * 60000))
                    {
                        exeProcess.Kill();
                        throw new TransferException($"Converter did not finish within the time limit for {sourceFile}.");
                    }
                    // Any text on standard error, even a mere warning, leaves the clean-success
                    // path.
                    var error = exeProcess.StandardError.ReadToEnd();
                    if (string.IsNullOrEmpty(error))
                    {
                        // On a clean run the temp output is copied over the target and deleted;
                        // without renameFile, pdftotext already wrote the target directly.
                        if (renameFile && File.Exists(convertedFile))
                        {
                            File.Copy(convertedFile, targetFile, true);
                            File.Delete(convertedFile);
                        }
                        return;
                    }
                    // The messages are only traced as a warning; the conversion still counts as
                    // done when the output file exists.
                    traceWriter?.WriteJobTrace($"Errors found when converting PDF file {sourceFile}. {error}", TraceSeverity.Warning, TraceEvent.ConversionWarning, null, null);

                    if (!FilePath.FileExists(convertedFile))
                    {
                        throw new TransferException(error);
                    }
                    else if (renameFile && File.Exists(convertedFile))
                    {
                        File.Copy(convertedFile, targetFile, true);
                        File.Delete(convertedFile);
                    }
                }
            }
            catch (Exception exception)
            {
                string errorMessage = !FilePath.FileExists(startInfo.FileName)
                    ? $"Error converting PDF source file. Converter {startInfo.FileName} not found."
                    : $"Error converting PDF source file {fileToProcess}.";

                throw new TransferException(errorMessage + exception.Message, exception);
            }
            finally
            {
                // Deletes the processed PDF after success and failure alike; when that file is the
                // cached TempSourceFilePath, this also defeats reuse, since DoesTempFileExist
                // requires the file to exist.
                if (deleteTempFile)
                {
                    FilePath.DeleteFileIfExists(fileToProcess);
                }

                // Removes the temp output when the copy step was not reached.
                if (renameFile)
                {
                    FilePath.DeleteFileIfExists(convertedFile);
                }
            }
        }

        /// <summary>
        /// Hashes a local copy from the Paginator, then either reuses the cached filtered file or
        /// filters the copy and, with NeedsOCR, passes it to OCR; returns an empty string when
        /// filtering reports a non-throwing error or OCR runs asynchronously.
        /// </summary>
        private string GetFileToProcess(TraceWriter? traceWriter, string sourceFile, IFileContext? context)
        {
            string readPath;
            bool deleteFile;
            // deleteFile tells the finally block whether the Paginator made a copy that must be
            // removed after use.
            readPath = _options.Paginator.GetLocalCopyPath(sourceFile, out deleteFile, context);
            string fileToProcess = string.Empty;
            try
            {
                // The cache key is the ToSha256 result of the Base64 text of the whole file, so
                // reuse is keyed on file content rather than path.
                string passwordProtectedPdfHash = System.Convert.ToBase64String(FilePath.ReadAllBytes(readPath, context)).ToSha256();

                // Reuse is limited to non-server runs and needs both a matching stored hash and a
                // stored temp file still on disk.
                if (!_options.IsRunningOnServer && DoesTempFileExist(passwordProtectedPdfHash))
                {
                    fileToProcess = _report.TempSourceFilePath;
                }
                else
                {
                    if (FilterPdf(readPath, sourceFile, traceWriter, out string filteredFilePath))
                    {
                        // The hash is recorded only after filtering succeeds.
                        _report.PdfHash = passwordProtectedPdfHash;
                        if (_options.NeedsOCR)
                        {
                            // OCR output is not recorded in TempSourceFilePath.
                            fileToProcess = PerformOcrTesseract(filteredFilePath);
                        }
                        else
                        {
                            fileToProcess = filteredFilePath;
                            if (!_options.IsRunningOnServer)
                            {
                                _report.TempSourceFilePath = fileToProcess;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (deleteFile)
                {
                    FilePath.DeleteFileIfExists(readPath);
                }
            }
            return fileToProcess;
        }

        /// <summary>
        /// True only when the hash equals the one recorded by the last successful filter and the
        /// recorded temp file still exists.
        /// </summary>
        private bool DoesTempFileExist(string hash)
        {
            return hash == _report.PdfHash && !string.IsNullOrEmpty(_report.TempSourceFilePath) && File.Exists(_report.TempSourceFilePath);
        }

        /// <summary>
        /// Does OCR action using Tesseract if "NeedsOCR" is flagged.
        /// </summary>
        /// <param name="sourceFile">source file path to do action -OCR- on.</param>
        private string PerformOcrTesseract(string sourceFile)
        {
            // The OcrOptions object from PdfOptions is filled in place, so its source, destination
            // and resolution reflect the latest call.
            OcrOptions options = _options.OcrOptions;
            options.SourceFilePath = sourceFile;
            options.DestinationFilePath = TempFileManager.GetTempFileName("RM", ".pdf", null);
            options.Resolution = _options.OCRResolution;

            if (!options.IsAsync)
            {
                return options.OcrManager.GetTesseractOcredFile(options);
            }

            // The task is stored on OcrTask and can be cancelled through
            // options.CancellationToken; this method then returns an empty path, so Convert runs
            // no pdftotext for this call.
            options.OcrTask = Task.Run(() => options.OcrManager.GetTesseractOcredFile(options),
                options.CancellationToken.Token);
            Thread.Sleep(500);

            return string.Empty;
        }

        /// <summary>
        /// Filters pages and page ranges using Paginator.
        /// </summary>
        /// <param name="filePath">Source file path to filter.</param>
        /// <param name="originalSourceFile">Original source file used as trace writer.</param>
        /// <param name="filteredFilePath">Out string with file path to get the rough filtered file path coming from Paginator.</param>
        /// <returns>True if finished without errors.</returns>
        private bool FilterPdf(string filePath, string originalSourceFile, TraceWriter? traceWriter, out string filteredFilePath)
        {
            var options = new FilterPdfOptions(
                _options.PagesFilter,
                _options.OwnerPassword.Value,
                _options.UserPassword.Value);

            filteredFilePath = _options.Paginator.FilterPagesFromPDF(filePath, options, "");

            // An empty result path or an Exception or Error (no pages) error type all count as a failed
            // filter.
            bool hasFilterError = string.IsNullOrEmpty(filteredFilePath)
                || (_options.Paginator.FilterPageRangeErrorType == FilterErrorType.Exception || _options.Paginator.FilterPageRangeErrorType == FilterErrorType.Error);

            if (hasFilterError)
            {
                // Server runs always throw on a filter error; elsewhere only the Exception type
                // throws, while Error is traced and returned as false, leaving GetFileToProcess
                // with an empty path.
                bool throwError = _options.IsRunningOnServer ||
                                 _options.Paginator.FilterPageRangeErrorType == FilterErrorType.Exception;

                string message = $"Errors found when converting PDF file {originalSourceFile}. {_options.Paginator.ErrorMessage}";

                traceWriter?.WriteJobTrace(message, TraceSeverity.Error, TraceEvent.ConversionWarning, null, null);

                if (throwError)
                {
                    throw new TransferException(message);
                }

                return false;
            }

            return true;
        }
    }
}
