/*
 * A content result that also carries pipeline control. CanMoveNext tells the executor whether to
 * run the next preprocessor, and an optional FileStreamResult replaces the text content when a
 * file is returned. Each Set method puts the result into one outcome by setting the status code,
 * the content and usually Error; terminal outcomes clear CanMoveNext, while success outcomes keep
 * it true.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text.Json;

namespace Selmerel.ApiFramework.Services
{
    public class EndpointResult : ContentResult
    {
        public bool CanMoveNext { get; set; } = true;
        public FileStreamResult? FileStreamResult { get; private set; }
        /// <summary>
        /// Stays empty on success; the error setters write the same text here and to Content.
        /// </summary>
        public string Error { get; set; } = string.Empty;
        public int ContentLength { get; set; }

        /// <summary>
        /// The download name is the last path segment, e.g. "out/report.csv" gives "report.csv"; a
        /// null path gives no name.
        /// </summary>
        internal void SetStreamResponse(Stream stream, string contentType = "application/text", string path = null)
        {
            FileStreamResult = new FileStreamResult(stream, contentType);
            FileStreamResult.FileDownloadName = Path.GetFileName(path);
            CanMoveNext = true;
        }

        public void SetDisabledByAdmin(string msg)
        {
            CanMoveNext = false;
            StatusCode = 405;
            Content = Error = msg;
        }

        /// <summary>
        /// Status and content type are copied first because ProcessContent decides on the copied
        /// ContentType.
        /// </summary>
        public void SetResponse(ContentResult contentResult, EndpointRequest endpointRequest, EndpointResponse response)
        {
            StatusCode = contentResult.StatusCode;
            ContentType = contentResult.ContentType;
            ProcessContent(contentResult, endpointRequest, response);
        }

        private void ProcessContent(ContentResult contentResult, EndpointRequest endpointRequest, EndpointResponse response)
        {
            // This is a plain substring test, so "multipart/form-data; boundary=x" also takes the
            // multipart path.
            if (ContentType != null && ContentType.Contains("multipart/form-data"))
            {
                ProcessMultipartContent(contentResult.Content, endpointRequest, response);
                return;
            }

            Process(contentResult);
        }

        private void Process(ContentResult contentResult)
        {
            Content = contentResult.Content;
            CanMoveNext = true;
        }

        private void ProcessMultipartContent(string content, EndpointRequest endpointRequest, EndpointResponse response)
        {
            var processor = new MultipartResponseProcessor(content, response, this);
            var multipartResponse = processor.GetResponse();

            // When the processor yields nothing, the result is left as it was, including
            // CanMoveNext.
            if (multipartResponse == null) return;

            var fileStreamResult = new FileStreamResult(multipartResponse.Stream, multipartResponse.ContentType);

            fileStreamResult.FileDownloadName = multipartResponse.ResolvedSingleFileName;

            // The file names reach the caller as a "FileNames" response header when an HTTP
            // context is present.
            endpointRequest.SerializableHttpContext?.Response.Headers.Add("FileNames", multipartResponse.Filenames);

            FileStreamResult = fileStreamResult;
            CanMoveNext = true;
        }

        public void SetException(Exception ex)
        {
            CanMoveNext = false;
            StatusCode = GetStatusCode(ex);
            Content = Error = ex.GetErrorDetail();
        }

        /// <summary>
        /// File system errors map to 400, API exceptions to their own error code and anything else
        /// to 500; e.g. an ApiExceptionBase whose ErrorCode has value 404 yields 404.
        /// </summary>
        private static int GetStatusCode(Exception ex)
        {
            if (ex is Core.Files.FSException)
                return 400;

            if (ex is not ApiExceptionBase apiEx)
                return 500;

            return (int)apiEx.ErrorCode;
        }

        internal void SetAgentNotResponding()
        {
            CanMoveNext = false;
            StatusCode = 504;
            Content = Strings.AgentFailedToRespond;
        }

        internal void SetDirectoryNotConfigured()
        {
            CanMoveNext = false;
            StatusCode = 412;
            Content = Error = Strings.FileUpDirectoryNotConfigured;
        }

        public void SetNotAuthenticated()
        {
            CanMoveNext = false;
            StatusCode = 401;
            Content = Error = Strings.NotAuthenticated;
        }

        /// <summary>
        /// The upload list is written as indented JSON, and ContentLength is the character count of
        /// that string.
        /// </summary>
        public void SetUploadedResponse(FileUploadList uploads)
        {
            CanMoveNext = true;
            StatusCode = 200;
            Content = JsonSerializer.Serialize(uploads, new JsonSerializerOptions()
            {
                WriteIndented = true,
            });
            ContentType = "application/json";
            ContentLength = Content.Length;
        }

        /// <summary>
        /// Takes the status, content and type from the async result but leaves CanMoveNext as it
        /// was.
        /// </summary>
        public void SetAsyncResponse(AsyncEndpointResult output)
        {
            StatusCode = output.StatusCode;
            Content = output.Content;
            ContentType = output.ContentType;
        }

        public void SetUnAuthorized()
        {
            CanMoveNext = false;
            StatusCode = 401;
            Content = Error = Strings.NotAuthorized;
        }

        /// <summary>
        /// A 202 still lets the pipeline continue.
        /// </summary>
        public void SetAccepted()
        {
            CanMoveNext = true;
            StatusCode = 202;
            Content = Error = Strings.RequestAccepted;
        }

        public void SetNotFound()
        {
            CanMoveNext = false;
            StatusCode = 404;
            Content = Error = Messages.ProvideValidInput.Text;
        }

        public void SetBadRequest()
        {
            CanMoveNext = false;
            StatusCode = 400;
            Content = Error = Messages.BadRequestPleaseRectifyTheParameters.Text;
        }

        /// <summary>
        /// Builds a one-property JSON object; e.g. status "Running" gives {"Status": "Running"} as
        /// the content, with status 200.
        /// </summary>
        public void SetAsyncStatus(string status)
        {
            CanMoveNext = true;
            StatusCode = 200;
            JObject jsonObj = new JObject();
            jsonObj.Add("Status", new JValue(status));
            Content = jsonObj.ToString();
            ContentType = "application/json";
        }

        public void SetNullService()
        {
            CanMoveNext = false;
            StatusCode = 400;
            Content = Messages.ServiceNameNull.Text;
        }

        public void SetNotPermitted()
        {
            CanMoveNext = false;
            StatusCode = 401;
            Content = Messages.NotPermitted.Text;
        }
    }
}
