/*
 * Integration tests that send each PDF found under two directories to a "/check_pdf_type" endpoint
 * and check the reported type. MemberData calls GetPdfFiles with a directory constant, producing
 * one test case per PDF, including files in subdirectories. Each test builds a request from the
 * file path, posts it, and asserts that the response text contains "Scanned" or "Digital",
 * ignoring case. A failed assertion is rethrown with the file path and the full response, so a
 * single failing file can be identified among many cases.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;
using Xunit;
using Xunit.Sdk;

namespace Selmerel.Transfer
{
    public class PdfTypeTests
    {
        private const string ScannedPdfPath = @"\\fileshare.example\share\general\qa-user\Testing_Data\PDF_Files";
        private const string DigitalPdfPath = @"\\fileshare.example\share\general\qa-user\TextConverter\Output_Directory";
        
        private readonly AIHttpRequestsHandler _requestHandler;
        
        public PdfTypeTests()
        {
            _requestHandler = new AIHttpRequestsHandler("", "");
            _requestHandler.AuthToken = "";
        }

        [Theory]
        [MemberData(nameof(GetPdfFiles), parameters: ScannedPdfPath)]
        public async Task CheckScannedPdfs_ReturnsScanned(string filePath)
        {
            // The request is built from the path alone; the file itself is never opened by the
            // test.
            CheckPDFTypeRequest request = CheckPDFTypeRequestBuilder.BuildRequest(filePath);
            
            var response = await _requestHandler.SendPostRequestAsync("/check_pdf_type", request);
            
            try
            {
                // This is a substring check, so any response containing the word in any case
                // passes.
                Assert.Contains("Scanned", response, System.StringComparison.OrdinalIgnoreCase);
            }
            catch (ContainsException)
            {
                // Replaces the default Contains message, which would not name the file under test.
                throw new XunitException($"Test failed for file: {filePath}\nResponse: {response}");
            }
        }

        [Theory]
        [MemberData(nameof(GetPdfFiles), parameters: DigitalPdfPath)]
        public async Task CheckDigitalPdfs_ReturnsDigital(string filePath)
        {
            CheckPDFTypeRequest request = CheckPDFTypeRequestBuilder.BuildRequest(filePath);
            
            var response = await _requestHandler.SendPostRequestAsync("/check_pdf_type", request);
            
            try
            {
                Assert.Contains("Digital", response, System.StringComparison.OrdinalIgnoreCase);
            }
            catch (ContainsException)
            {
                throw new XunitException($"Test failed for file: {filePath}\nResponse: {response}");
            }
        }
        
        

        
        public static IEnumerable<object[]> GetPdfFiles(string directoryPath)
        {
            // Because this is an iterator, the missing-directory exception is thrown when xUnit
            // first enumerates the data, not when the method is called.
            if (!Directory.Exists(directoryPath))
            {
                throw new DirectoryNotFoundException($"Directory not found: {directoryPath}");
            }
            // AllDirectories adds one case for every PDF in nested folders as well.
            foreach (var file in Directory.GetFiles(directoryPath, "*.pdf", SearchOption.AllDirectories))
            {
                yield return new object[] { file };
            }
        }

    }
}
