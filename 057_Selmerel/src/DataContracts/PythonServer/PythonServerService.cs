/*
 * Sends work to the Python server over HTTP. Each public method rejects a null request, picks a
 * fixed endpoint path and posts the request through one shared AIHttpRequestsHandler, built from
 * the config's Python server address and port. The handler's string response is returned as is,
 * except by SavePagesAsImages, which only awaits completion. Some methods pass caller headers, and
 * CheckPdfType passes no cancellation token.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using System.Net.Http.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts.PythonServer
{
    /// <summary>
    /// Service for handling requests to the Python server.
    /// </summary>
    public class PythonServerService : IPythonServerService
    {
        private AIHttpRequestsHandler RequestsHandler;

        public PythonServerService(AppConfig config)
        {
            // A null config, or a config without PythonServerConfigInput, is accepted here and
            // gives the handler null address and port; PythonServerServiceSync constructs this
            // class with a null config.
            RequestsHandler = new AIHttpRequestsHandler(config?.PythonServerConfigInput?.ipAddress, config?.PythonServerConfigInput?.port);
        }

        public async Task<string> CrawlWebsiteAsync(CrawlWebsiteRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);

            // The endpoint is resolved first, so an unsupported crawler type throws before any
            // request is sent.
            var endpoint = GetCrawlerEnpoint(request.CrawlerType);
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, cancellationToken: cancellationToken);
            return result;
        }

        /// <summary>
        /// Scrapy and BeautifulSoup map to their own paths; any other value throws with the
        /// localized InvalidCrawlerType message.
        /// </summary>
        private string GetCrawlerEnpoint(CrawlerType crawlerType)
        {
            return crawlerType switch
            {
                CrawlerType.Scrapy => "/scrapy_crawl_website",
                CrawlerType.BeautifulSoup => "/beautiful_soup_crawl_website",
                _ => throw new Exception(string.Format(Messages.InvalidCrawlerType.Text))
            };
        }

        public async Task<string> SplitTextAsync(SplitTextRequest request, 
            CancellationToken cancellationToken, 
            Dictionary<string, string>? headers = null)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/split_text";
            // Headers may be null and are passed straight to the handler together with the token.
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, headers, cancellationToken);
            return result;
        }

        public async Task<string> CheckPdfType(CheckPDFTypeRequest request, Dictionary<string, string>? headers = null)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/check_pdf_type";
            // No token is passed, so callers cannot cancel this request.
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, headers);
            return result;
        }

        public async Task<string> CreatePdfUsingAnnotationsAsync(TextToPdfRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/convert_text_to_pdf";
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, cancellationToken: cancellationToken);
            return result;
        }

        public async Task SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/split_pdf";
            // The response body is discarded; the caller only learns that the request completed or
            // threw.
            await RequestsHandler.SendPostRequestAsync(endpoint, request, cancellationToken: cancellationToken);
        }

        public async Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/pdf-to-text";
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, cancellationToken: cancellationToken);
            return result;
        }

        public async Task<string> FileToTextAsync(FileConverterRequest request, 
            CancellationToken cancellationToken,
            Dictionary<string, string>? headers = null)
        {
            ArgumentNullException.ThrowIfNull(request);

            var endpoint = "/convert_file";
            var result = await RequestsHandler.SendPostRequestAsync(endpoint, request, headers, cancellationToken);
            return result;
        }
    }
}
