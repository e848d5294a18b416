/*
 * Endpoint service for calls to the Python helper server. Each call takes a typed request and
 * returns the server's reply as a string, except SavePagesAsImages, which returns no value. Most
 * calls accept a cancellation token; CheckPdfType does not. SplitTextAsync, CheckPdfType and
 * FileToTextAsync also accept extra HTTP headers, which default to null.
 */
using Selmerel.DataContracts.PythonServer;
using System.Net.Http;
using System.Threading;

namespace Selmerel.DataTransfer;

public interface IPythonServerService : IEndpointService
{
   Task<string> CrawlWebsiteAsync(CrawlWebsiteRequest request, CancellationToken cancellationToken);

   Task<string> SplitTextAsync(SplitTextRequest request, CancellationToken cancellationToken, 
       Dictionary<string, string> headers = null);

   /// <summary>
   /// PDF type can be Scanned, Searchable or Vector
   /// </summary>
   /// <param name="request"></param>
   /// <param name="headers"></param>
   /// <returns></returns>
   Task<string> CheckPdfType(CheckPDFTypeRequest request, Dictionary<string, string> headers = null);
   /// <summary>
   /// Unlike the calls around it, SavePagesAsImages takes the base request type and yields no
   /// string.
   /// </summary>
   Task<string> CreatePdfUsingAnnotationsAsync(TextToPdfRequest request, CancellationToken cancellationToken);
   Task SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken);
   Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken);
   Task<string> FileToTextAsync(FileConverterRequest request, CancellationToken cancellationToken, Dictionary<string, string> headers = null);
}
