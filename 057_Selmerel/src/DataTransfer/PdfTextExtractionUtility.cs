/*
 * Converts a PDF to plain text by having a converter write a .txt file into a temp directory,
 * reading that file back and then deleting it. ConvertAsync adapts this to the converter-strategy
 * interface, using the request's source path and the shared temp directory, and ExtractTextFromPdf
 * is a blocking wrapper over the async method. Failures inside the extraction are rethrown as a
 * CPException that wraps the original.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class PdfTextExtractionUtility : IConverterStrategy
    {        
        public Task<string> ConvertAsync(IModelConverterRequest request, CancellationToken cancellationToken,
            IFlowRuntimeContext context,
            Dictionary<string, string> headers = null)
            => ExtractTextFromPdfAsync(request.SourceFilePath, TempFileManager.TempDirectory,
                cancellationToken);
        
        public static async Task<string> ExtractTextFromPdfAsync(string filePath, string tempDirectory, CancellationToken cancellationToken = default)
        {
            try
            {
                // The output name comes from the source file's stem, so "C:\in\report.pdf" becomes
                // "report.txt" inside tempDirectory.
                var tempTextFile = Path.Combine(tempDirectory, Path.GetFileNameWithoutExtension(filePath) + ".txt");
                
                var document = new UdDocument();
                document.Options.PdfOptions = new PdfOptions
                {
                    MaintainOriginalLayout = true,
                    DeleteTempFile = true
                };
                
                var pdfConverter = new PdfToTextConverter(document);
                pdfConverter.Convert(filePath, tempTextFile);
                
                // The converter reports nothing back, so the output file's presence is the only
                // success signal checked here.
                if (File.Exists(tempTextFile))
                {
                    var text = await File.ReadAllTextAsync(tempTextFile, cancellationToken);
                    try
                    {
                        // A failed delete is swallowed, so the text that was already read is still
                        // returned.
                        File.Delete(tempTextFile);
                    }
                    catch
                    {
                        // ignored
                    }
                
                    return text;
                }
                
                throw new Exception("PDF to text conversion failed - output file not created");
            }
            catch (Exception ex)
            {
                // This also catches the missing-output exception above and any cancellation raised
                // during the read, so all of them surface as CPException with the original kept as
                // the inner exception.
                throw new CPException("PDF to text extraction failed: " + ex.Message, ex);
            }
        }
        
        public static string ExtractTextFromPdf(string filePath, string tempDirectory)
        {
            // Blocks the calling thread until the async extraction finishes and rethrows its
            // CPException directly rather than inside an AggregateException.
            return ExtractTextFromPdfAsync(filePath, tempDirectory).GetAwaiter().GetResult();
        }
    }
}
