using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Splits PDFs into page images, sends each page through rotation correction and OCR, rebuilds
    /// per-page PDFs and merges them. Temporary paths are queued in _pathsToDelete and only removed
    /// when DeleteTemporaryFiles runs.
    /// </summary>
    public class PdfHelper
    {
        private OcrHelper _ocrHelper;
        private IFlowRuntimeContext _context;
        public List<string> _pathsToDelete;

        public PdfHelper(IFlowRuntimeContext context)
        {
            _context = context;
            _ocrHelper = new OcrHelper(context);
            _pathsToDelete = new List<string>();
        }
        /// <summary>
        /// Null, empty and duplicate paths are ignored, so the same temp path can be registered
        /// from several places without being deleted twice.
        /// </summary>
        public void AddPathForDeletion(string path)
        {
            if (!string.IsNullOrEmpty(path) && !_pathsToDelete.Contains(path))
            {
                _pathsToDelete.Add(path);
            }
        }
        /// <summary>
        /// Cloud paths are deleted through CloudPath with forward slashes; local paths are tried as
        /// a directory (recursive) first, then as a file. Paths that no longer exist are skipped,
        /// and the list is cleared afterwards so a second call does nothing.
        /// </summary>
        public void DeleteTemporaryFiles()
        {
            foreach (var path in _pathsToDelete)
            {
                if (CloudPath.IsCloudPath(path))
                {
                    var convertedPath = path.Replace("\\", "/");
                    var fsItem = new FSItem { FullName = convertedPath, IsDirectory = false };
                    CloudPath.Delete(convertedPath, _context?.DocumentContext, fsItem);
                }
                else if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (FilePath.FileExists(path))
                {
                    FilePath.DeleteFile(path);
                }
            }
            _pathsToDelete.Clear();
        }
        public int GetNumberOfPages(string filePath)
        {
            using (var doc = PdfReader.Open(filePath, PdfDocumentOpenMode.ReadOnly))
            {
                return doc.PageCount;
            }
        }
        /// <summary>
        /// Expects one single-page part file per page, named "{baseFilePath}_{i}.pdf" for i from 0
        /// to fileCount-1, e.g. base_0.pdf and base_1.pdf for fileCount 2. Only the first page of
        /// each part is taken, and merge order follows i rather than the order in which pages
        /// finished.
        /// </summary>
        public void CombinePdfs(string outputFilePath, string baseFilePath, int fileCount)
        {
            using (PdfDocument outputDocument = new PdfDocument())
            {
                for (int i = 0; i < fileCount; i++)
                {
                    var sourceFilePath = $"{baseFilePath}_{i}.{FileType.Pdf.ToString().ToLower()}";

                    // A missing part aborts the whole merge instead of producing a PDF with a page
                    // silently dropped.
                    if (FilePath.FileExists(sourceFilePath))
                    {
                        using (PdfDocument partDocument = PdfReader.Open(
                                   sourceFilePath,
                                   PdfDocumentOpenMode.Import))
                        {
                            outputDocument.AddPage(partDocument.Pages[0]);
                        }
                    }
                    else
                    {
                        throw new FileNotFoundException(
                            string.Format(Selmerel.Localization.Localizable.Messages.PdfFileDoesNotExist.Text, sourceFilePath));
                    }
                }

                outputDocument.Save(outputFilePath); // Save the merged document
                // The merged file is queued for deletion here, so callers that want to keep it
                // must move it before DeleteTemporaryFiles runs.
                _pathsToDelete.Add(outputFilePath);
            }
        }
        /// <summary>
        /// This only queues the paths; nothing is removed until DeleteTemporaryFiles is called.
        /// </summary>
        public void DeleteTemporaryPdfFiles(string baseFileName, int fileCount)
        {
            for (int i = 0; i < fileCount; i++)
            {
                var tempFilePath = $"{baseFileName}_{i}.{FileType.Pdf.ToString().ToLower()}";

                AddPathForDeletion(tempFilePath);
            }
        }
        public void DeleteTemporaryImgFiles(string tempDirectory, string sourceFilePath)
        {
            string sourceFileNameWithoutExtension = Path.GetFileNameWithoutExtension(sourceFilePath);
            string tempFileName = Path.Combine(tempDirectory, sourceFileNameWithoutExtension);
            AddPathForDeletion(tempFileName);
        }
        /// <summary>
        /// pageCount must match the count passed to CombinePdfs so that every per-page part is
        /// queued. tempDirectory is not used here.
        /// </summary>
        public void DeleteTemporaryFiles(string tempBasePath, int pageCount, string tempDirectory)
        {
            DeleteTemporaryPdfFiles(tempBasePath, pageCount);
            DeleteTemporaryFiles();
        }
        public void DeleteTemporaryOutputFileIfNeeded(string outputFilePath, bool tempOutputFlag)
        {
            if (tempOutputFlag)
            {
                AddPathForDeletion(outputFilePath);
            }
        }
        /// <summary>
        /// Success is judged from the script output: both "Execution started" and "Execution
        /// completed" must appear, otherwise ErrorHandler is called. Null output counts as failure.
        /// </summary>
        public async Task CreatePdfUsingAnnotationsAsync(string annotationsJson, string outputFilePath, string converterType, CancellationToken cancellationToken)
        {
            var convertTextToPdfArgs = new ConvertTextToPdfPyArguments
            {
                Text = annotationsJson,
                OutputFilePath = outputFilePath,
                ConverterType = converterType
            };

            try
            {
                convertTextToPdfArgs.CreateArguments(null);
                PyExecuterBase pyExecuterBase = new();
                string output = pyExecuterBase.RunProcess(convertTextToPdfArgs);
                bool started = output?.Contains("Execution started") ?? false;
                bool completed = output?.Contains("Execution completed") ?? false;
                if (!started || !completed)
                {
                    pyExecuterBase.ErrorHandler(output, convertTextToPdfArgs);
                }
            }
            catch (PyScriptException pyEx)
            {
                throw new CPException("Python Script Error in Create PDF: " + pyEx.Message, pyEx);
            }
            catch (Exception ex)
            {
                throw new CPException(
                    $"Create PDF Process Failed: {ex.Message} (Type: {ex.GetType().Name})", ex);
            }
            finally
            {
                convertTextToPdfArgs?.DeleteTempFile();
                convertTextToPdfArgs?.CleanupTextFile();
            }
        }
        /// <summary>
        /// rotationCorrection is passed to the script as its --method value. The corrected image is
        /// expected to be written as "corrected_page_{n}.png", which ProcessPages then reads.
        /// </summary>
        public async Task CorrectImageRotationAsync(string imagePath, string tempDirectory, string rotationCorrection, CancellationToken cancellationToken)
        {
            var correctImageRotationArgs = new UnifiedRotationCorrectorPyArguments
            {
                ImagePath = imagePath,
                TempDirectory = tempDirectory,
                Method = rotationCorrection
            };
            try
            {
                correctImageRotationArgs.CreateArguments(null);
                PyExecuterBase pyExecuterBase = new();
                string output = pyExecuterBase.RunProcess(correctImageRotationArgs);
                bool started = output?.Contains("Execution started") ?? false;
                bool completed = output?.Contains("Execution completed") ?? false;
                if (!started || !completed)
                {
                    pyExecuterBase.ErrorHandler(output, correctImageRotationArgs);
                }
            }
            catch (PyScriptException pyEx)
            {
                throw new CPException("Python Script Error in Rotation Correction: " + pyEx.Message, pyEx);
            }
            catch (Exception ex)
            {
                throw new CPException(
                    $"Rotation Correction Process Failed: {ex.Message} (Type: {ex.GetType().Name})", ex);
            }
            finally
            {
                correctImageRotationArgs?.DeleteTempFile();
            }
        }
        public async Task<string> ExtractTextFromOCRedPdf(string filePath, string tempDirectory, CancellationToken cancellationToken)
        {
            var textContent = await PdfTextExtractionUtility.ExtractTextFromPdfAsync(filePath, tempDirectory, cancellationToken);
            return textContent;
        }
        /// <summary>
        /// The split output directory is queued for deletion even when splitting fails, so a
        /// partial set of page images is still cleaned up.
        /// </summary>
        public async Task SavePagesAsImages(string SourceFilePath, string outputDirectory, CancellationToken cancellationToken)
        {
            var splitPdfArgs = new SplitPdfPyArguments()
            {
                SourceFilePath = SourceFilePath,
                TempDirectory = outputDirectory
            };

            try
            {
                splitPdfArgs.CreateArguments(null);
                PyExecuterBase pyExecuterBase = new();
                string output = pyExecuterBase.RunProcess(splitPdfArgs);
                bool started = output?.Contains("Execution started") ?? false;
                bool completed = output?.Contains("Execution completed") ?? false;
                if (!started || !completed)
                {
                    pyExecuterBase.ErrorHandler(output, splitPdfArgs);
                }
            }
            catch (PyScriptException pyEx)
            {
                throw new CPException("Python Script Error in Split PDF: " + pyEx.Message, pyEx);
            }
            catch (Exception ex)
            {
                throw new CPException(
                    $"Split PDF Process Failed: {ex.Message} (Type: {ex.GetType().Name})", ex);
            }
            finally
            {
                splitPdfArgs?.DeleteTempFile();
                _pathsToDelete.Add(outputDirectory);
            }
        }
        /// <summary>
        /// At most 10 pages are processed at once. Pages are numbered from 0, and each page writes
        /// its own "{tempBasePath}_{page}.pdf" so that concurrent tasks never share an output file.
        /// </summary>
        public async Task ProcessPages(int no_of_pages, string outputDirectory, string tempBasePath, string endpoint, string rotationCorrection, CancellationToken cancellationToken)
        {
            var semaphore = new SemaphoreSlim(10, 10);
            try
            {
                var tasks = Enumerable.Range(0, no_of_pages)
                    .Select(async page =>
                    {
                        await semaphore.WaitAsync(cancellationToken);
                        try
                        {
                            var imagePath = $"page_{page}.{FileType.Png.ToString().ToLower()}";
                            var filePath = Selmerel.Core.FilePath.Combine(tempBasePath, imagePath);
                            var correctedFileName = $"corrected_page_{page}.{FileType.Png.ToString().ToLower()}";
                            // "None" and any unrecognised value skip correction and OCR the
                            // original page image. Only "OCR_Based" and "ML_Based" read the
                            // corrected copy.
                            switch (rotationCorrection)
                            {
                                case "None":
                                    correctedFileName = $"page_{page}.{FileType.Png.ToString().ToLower()}";
                                    break;
                                case "OCR_Based":
                                    await CorrectImageRotationAsync(filePath, outputDirectory, "osd", cancellationToken);
                                    break;
                                case "ML_Based":
                                    await CorrectImageRotationAsync(filePath, outputDirectory, "doctr", cancellationToken);
                                    break;
                                default:
                                    correctedFileName = $"page_{page}.{FileType.Png.ToString().ToLower()}";
                                    break;
                            }
                            var correctFilePath = Selmerel.Core.FilePath.Combine(tempBasePath, correctedFileName);
                            var base64Image = _ocrHelper.GetBase64ImageBytesAsString(correctFilePath);
                            var response = await _ocrHelper.PerformGoogleOCRApiCall(base64Image, endpoint, cancellationToken);
                            var annotations = _ocrHelper.ParseAnnotations(response);
                            var annotationsJson = _ocrHelper.SerializeToJson(annotations);
                            var outputFilePath = $"{tempBasePath}_{page}.{FileType.Pdf.ToString().ToLower()}";

                            // Convert text to PDF using the Python-based converter
                            await CreatePdfUsingAnnotationsAsync(annotationsJson, outputFilePath, "GoogleOCR", cancellationToken);
                        }
                        finally
                        {
                            semaphore.Release();
                        }
                    });

                // If any page fails, WhenAll rethrows, and the merge that follows is never
                // reached.
                await Task.WhenAll(tasks);
            }
            finally
            {
                semaphore?.Dispose();
            }
        }
    }
}
