using System;
using System.IO;
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Newtonsoft.Json;
using RestSharp;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Request context for calls whose input or output content type is multipart; output parts are
    /// streamed to files and the response content is rewritten afterwards.
    /// </summary>
    public class RestMultipartRequestContext : RestApiContext
    {
        /// <summary>
        /// Non-empty only once a multipart response has been saved to disk; an empty value means
        /// nothing was downloaded.
        /// </summary>
        public string DownloadPath = string.Empty;
        /// <summary>
        /// Takes priority over any other content when the response body is rewritten in
        /// ExecuteRequestGetResponse.
        /// </summary>
        public string ErrorResponse = string.Empty;
        public RestInvokerTraceWriter RestInvokerTraceWriter { get; set; }
        /// <summary>
        /// Holds a body that was read from the stream in the response hook, because that stream
        /// cannot be read a second time.
        /// </summary>
        private string NonMultipartContent = string.Empty;

        private bool _FileDownloaded => !string.IsNullOrEmpty(DownloadPath);

        public RestMultipartRequestContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData)
            : base(host, itemData) { }

        /// <summary>
        /// A multipart input gets the multipart builder; any other input content type gets the
        /// plain builder with no trace writer.
        /// </summary>
        protected override RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler)
        {
            if (ApiContentTypeChecker.IsMultipartContentType(ItemData.InputContentType))
                return new RestApiMultipartRequestBuilder(Host, ItemData, Input, ResolvedResource, traceHandler);

            return new RestApiRequestBuilder(Host, ItemData, Input, ResolvedResource);
        }

        /// <summary>
        /// Unlike the base class, this writes logs before signing, and the response hook is
        /// attached before signing so the signer sees the finished request.
        /// </summary>
        public override void MakeCall(RestInvokerTraceWriter traceHandler)
        {
            RestInvokerTraceWriter = traceHandler;
            var request = BuildRequest(traceHandler);
            WriteLogs(traceHandler, request);

            // Must run before execution, because the hook has to be on the request when the
            // response arrives.
            SaveMultipartResponse(request);

            SignRequest(request);
            RestRequestExecuterBase executer =
                RestRequestExecuterFactory.GetInstance(this, ItemData);
            executer.ExecuteRequest(request);
            ResponseContent.SetRawRequest(RestClient, request);
        }

        /// <summary>
        /// Only a multipart output type with a usable output layout gets a response hook that reads
        /// the body first; otherwise the client reads the body as usual.
        /// </summary>
        private void SaveMultipartResponse(RestRequest request)
        {
            if (ItemData != null && ApiContentTypeChecker.IsMultipartContentType(ItemData.OutputContentType))
            {
                var records = GetRecords();
                if (records == null)
                    return;

                // The checks run in order: saved multipart parts first, then a non-multipart body,
                // and only then error capture.
                request.OnAfterRequest = response =>
                {
                    var stream = response.Content.ReadAsStream();
                    if (MultipartContentSaved(stream, response, records))
                        return ValueTask.CompletedTask;

                    if (ResponseIsNotMultipart(stream, response))
                        return ValueTask.CompletedTask;

                    HandleErrorResponse(stream, response);
                    return ValueTask.CompletedTask;
                };
            }
        }

        /// <summary>
        /// Saves multipart content.
        /// </summary>
        /// <param name="stream">Multipart response stream.</param>
        /// <param name="response">Response.</param>
        /// <param name="records">Cached record.</param>
        /// <returns>Returns true if content is saved.</returns>
        private bool MultipartContentSaved(Stream stream, HttpResponseMessage response, RecordField[] records)
        {
            var headerProcessor = new MultipartHeaderProcessor(response);
            var filenames = headerProcessor.GetFileNames();
            // A null list means the response headers name no files, so the stream is left for the
            // later checks.
            if (filenames == null)
                return false;

            var responseBuilder = new MultipartApiClientResponseBuilder(this, stream, records);
            return IsSuccessful(responseBuilder, filenames);
        }

        private bool IsSuccessful(MultipartApiClientResponseBuilder responseBuilder, string[] filenames)
        {
            try
            {
                return responseBuilder.IsResponseBuilt(filenames);
            }
            catch (Exception e)
            {
                // The message is kept so it becomes the response content, and the exception is
                // still rethrown.
                ErrorResponse = e.Message;
                throw;
            }
        }


        /// <summary>
        /// Checks if response content is not multipart.
        /// </summary>
        /// <param name="stream">Response content.</param>
        /// <param name="response">Response.</param>
        /// <returns>Return true if response content is not multipart.</returns>
        private bool ResponseIsNotMultipart(Stream stream, HttpResponseMessage response)
        {
            // A missing or empty content type counts as non-multipart here and falls through to
            // error handling.
            if (stream.CanRead && IsNonMultipartContent(response.Content.Headers.ContentType?.ToString()))
            {
                var streamReader = new StreamReader(stream);
                NonMultipartContent = streamReader.ReadToEnd();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles response error cases.
        /// </summary>
        /// <param name="stream">Response stream.</param>
        /// <param name="response">Response.</param>
        private void HandleErrorResponse(Stream stream, HttpResponseMessage response)
        {
            // A 200 response that was neither saved nor read leaves ErrorResponse empty.
            if (response.StatusCode == HttpStatusCode.OK)
                return;            

            try
            {
                var streamReader = new StreamReader(stream);
                ErrorResponse = streamReader.ReadToEnd();
            }
            catch (Exception)
            {
                // When the body cannot be read, a localized message replaces it so the error is
                // never empty.
                ErrorResponse = Messages.ErrorParsingContentError.Text;
            }
        }

        private string GetResponseContent(RestResponse response)
        {
            // ErrorResponse always wins, even over a successfully downloaded file.
            if (string.IsNullOrEmpty(ErrorResponse))
                return ReturnValidContent(response);

            return ErrorResponse;
        }

        private string ReturnValidContent(RestResponse response)
        {
            // A downloaded file is reported as a JSON-serialized FilePath instead of the raw body.
            if (_FileDownloaded)
                return ReturnMultipartContent();

            if (IsNonMultipartContent(response.ContentType))
                return ReturnNonMultipartContent(response);

            // A multipart response with no downloaded file yields empty content.
            return string.Empty;
        }

        private string ReturnMultipartContent()
        {
            return JsonConvert.SerializeObject(new FilePath(DownloadPath, true));
        }

        private string ReturnNonMultipartContent(RestResponse response)
        {
            // Falls back to the client's content when the hook did not consume the stream.
            if (string.IsNullOrEmpty(NonMultipartContent))
                return response.Content;

            return NonMultipartContent;
        }

        private bool IsNonMultipartContent(string contentType)
        {
            return !string.IsNullOrEmpty(contentType) && !ApiContentTypeChecker.IsMultipartContentType(contentType);
        }

        private RecordField[] GetRecords()
        {
            // Flattens every field of the output layout, nested ones included, to use as the
            // target records for the parts.
            var recordObject = new RecordObject(ItemData.OutputLayout) { Meta = ItemData.OutputLayout.Meta };
            var combined = recordObject.Meta.GetAllFields().Cast<RecordField>();
            return combined.ToArray();
        }

        public override RestResponse ExecuteRequestGetResponse(RestRequest request)
        {
            // The client's content is always replaced after execution, so callers see the error
            // text, file path or body chosen above.
            var response = RestClient.Execute(request);
            response.Content = GetResponseContent(response);
            return response;
        }
    }
}
