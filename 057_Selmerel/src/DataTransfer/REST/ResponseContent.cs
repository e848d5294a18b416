/*
 * Captures one RestSharp response for a REST dataflow item and reads it in the item's terms. The
 * constructor copies status, body, raw bytes and headers, and builds the ResponseInfo record
 * through ResponseMetaHandler. It then adds a client or server error message to that record for
 * 4xx and 5xx codes. GetDataObject parses the body against the item's OutputLayout: XML layouts
 * use an XmlReader (with JSON bodies mapped into XML), and other layouts use a format-specific
 * reader. The remaining members classify the status, build error text and headers, fill the raw
 * request into ResponseInfo, and throw API exceptions.
 */
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;
using RestSharp;
using Parameter = RestSharp.Parameter;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    public class ResponseContent
    {
        private readonly DataflowItemDataRestBase Rest;

        public ResponseContent(DataflowItemDataRestBase rest, RestResponse response)
        {
            // ResponseInfo is built first because VerifyResponseInfo, at the end of the
            // constructor, appends to its Messages.
            ResponseInfo = ResponseMetaHandler.BuildDataObject(response, rest);

            Content = response.Content;
            ContentType = response.ContentType;
            // Encoding names are joined into one string; for example "gzip" and "br" give "gzip,
            // br". An empty list gives an empty string, and CreateJsonReader then falls back to
            // UTF-8.
            ContentEncoding = string.Join(", ", response.ContentEncoding);
            Rest = rest;
            RawBytes = response.RawBytes;
            // Content headers such as Content-Type stand apart from the response headers; both count.
            Headers = response.Headers?.Concat(response.ContentHeaders ?? []).ToList<Parameter>();
            ErrorMessage = response.ErrorMessage;
            ResponseStatus = response.ResponseStatus;
            ErrorException = response.ErrorException;
            StatusCode = response.StatusCode;
            // GetHeader returns an empty string when the header or the header list is missing.
            RedirectUrl = GetHeader(response, "Location");
            ETag = GetHeader(response, "ETag");
            ServerName = response.Server;
            ProtocolVersion = response.Version;

            VerifyResponseInfo();
        }

        public IList<Parameter> Headers { get; }

        public string RedirectUrl { get; set; }

        public string ETag { get; set; }

        public bool IsTransportError => ResponseStatus == ResponseStatus.Error;

        public bool IsServerError
        {
            get
            {
                // The range is 5xx only; for example 503 counts and 499 or 600 do not.
                var num = (int)StatusCode;
                return num >= 500 && num < 600;
            }
        }

        /// <summary>
        /// Covers both a client-side timeout and an HTTP 408 answer from the server.
        /// </summary>
        public bool TimedOut =>
            ResponseStatus == ResponseStatus.TimedOut || StatusCode == HttpStatusCode.RequestTimeout;

        internal bool IsEmptyOutput => string.IsNullOrWhiteSpace(Content);

        public Exception ErrorException { get; }

        public ResponseStatus ResponseStatus { get; }

        public HttpStatusCode StatusCode { get; }

        public string Content { get; private set; }

        public byte[] RawBytes { get; }

        public string ErrorMessage { get; }

        public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);

        public string ContentType { get; }

        public string ContentEncoding { get; }

        public RecordObject ResponseInfo { get; }

        public string ServerName { get; }
        public Version ProtocolVersion { get; }

        private static string GetHeader(RestResponse response, string name)
        {
            var headers = response.Headers;
            if (headers == null)
                return string.Empty;

            // Names are compared with ==, so the match is case-sensitive and only the first header
            // with the name is used.
            var header = headers.FirstOrDefault(x => x.Name == name);
            if (header == null)
                return string.Empty;

            return header.Value?.ToString();
        }

        private void VerifyResponseInfo()
        {
            // A 404 adds the client error text and a 502 adds the server error text. Codes outside
            // 400–599, including 0 when no response arrived, add nothing.
            var errorMessage = GetErrorMessage((int)StatusCode);

            if (string.IsNullOrEmpty(errorMessage)) return;

            ResponseInfo.Messages.Add(errorMessage);
        }

        private string GetErrorMessage(int statusCode)
        {
            var errorMessage = statusCode switch
            {
                >= 400 and < 500 => Strings.ClientError,
                >= 500 and < 600 => Strings.ServerError,
                _ => string.Empty
            };

            return errorMessage;
        }

        public XmlReader CreateXmlReader()
        {
            // A JSON output format is read from the raw bytes through JsonReaderWriterFactory,
            // which presents the JSON as XML. Any other format parses the string Content directly
            // as XML.
            var isJson = Rest.OutputFormat == RestFormatType.Json;
            var reader = isJson
                ? CreateJsonReader(RawBytes, ContentEncoding)
                : XmlReader.Create(new StringReader(Content));
            return reader;
        }

        private static XmlReader CreateJsonReader(byte[] bytes, string encodingName)
        {
            var encoding = string.IsNullOrEmpty(encodingName)
                ? GetDefaultJSonEncoding()
                : Encoding.GetEncoding(encodingName);
            // Raising the string-length quota lets very long JSON string values be read instead of
            // being rejected at the default limit.
            var quotas = new XmlDictionaryReaderQuotas
            {
                MaxStringContentLength = int.MaxValue
            };

            var reader = JsonReaderWriterFactory.CreateJsonReader(bytes, 0, bytes.Length, encoding, quotas, null);
            return reader;
        }

        private static Encoding GetDefaultJSonEncoding()
        {
            return Encoding.UTF8;
        }

        public RecordObject GetDataObject()
        {
            // Null is returned when there is no output layout, when its meta is empty, or when the
            // body is blank or whitespace.
            if (Rest.OutputLayout?.Meta == null || Rest.OutputLayout.Meta.IsEmpty() || IsEmptyOutput ||
                Rest.OutputLayout == null)
            {
                return null;
            }

            try
            {
                // XmlLayout goes through CreateXmlReader, chosen by OutputFormat. Other layouts
                // use a reader from the factory, chosen by ResponseFormat.
                if (Rest.OutputLayout is XmlLayout)
                {
                    using var xmlReader = CreateXmlReader();
                    using var recordReader = new XmlStringRecordReader(Rest.OutputLayout as XmlLayout);
                    recordReader.Open();
                    return recordReader.Parse(xmlReader);
                }

                var outputObj = new RecordObject(Rest.OutputLayout)
                {
                    Meta = Rest.OutputLayout.Meta
                };

                var reader = DataReaderRestFactory.CreateInsatnce(Rest.ResponseFormat);
                // ValidateContent may blank Content first, so the reader then gets an empty string
                // instead of malformed JSON.
                ValidateContent(reader);
                return new RecordObject(reader.Read(Content, outputObj.Meta));
            }
            catch (Newtonsoft.Json.JsonReaderException ex)
            {
                throw new CPException(string.Format(Messages.ErrorReadingResponseDataP0.Text, Content), ex);
            }
        }

        public void ValidateContent(IDataReaderRest reader)
        {
            // Only applies to the JSON reader. Item1 of the validation tuple is the validity flag,
            // and invalid JSON replaces Content for the rest of this object's life, which also
            // affects IsEmpty and the error text.
            if (reader is JsonDataReader && !string.IsNullOrEmpty(Content) && !JsonHelpers.ValidateJson(Content).Item1)
                Content = string.Empty;
        }

        public RestParameterPropertiesList GetHeaders()
        {
            var headers = new RestParameterPropertiesList();
            // Each header value is turned into text with ToString.
            foreach (var header in Headers)
            {
                headers.Add(new RestParameterProperties
                {
                    Name = header.Name, Value = header.Value.ToString(),
                });
            }

            return headers;
        }

        public void SetRawRequest(RestClient client, RestRequest restRequest)
        {
            // The raw request is built only when the ResponseInfo meta has a RawRequest element,
            // which depends on the IncludeRawRequest option.
            if (ResponseInfo.Meta.Elements.IndexOf(ResponseMetaHandler.STR_RawRequest) < 0)
                return;

            using var builder = new RawPacketBuilder(client, restRequest);
            ObjectExtensionMethods.SetValue(ResponseInfo, ResponseMetaHandler.STR_RawRequest, builder.Build());
        }

        public string GetContentBeginning()
        {
            if (!string.IsNullOrEmpty(Content))
            {
                // Caps the body at 500 characters; for example a 1200-character body yields its
                // first 500 characters, and an 80-character body is returned whole.
                return Content.Substring(0, Math.Min(Content.Length, 500));
            }

            return string.Empty;
        }

        public string CreateErrorMessage()
        {
            return string.Format(Messages.ErrorInRestResponseP0P1.Text, GetResponseStatus(),
                GetErrorContent());
        }

        private string GetErrorContent()
        {
            // Precedence: the start of the body, then the transport error message, then a fixed
            // "no response" text.
            var contentBeginning = GetContentBeginning();
            if (!string.IsNullOrEmpty(contentBeginning))
                return contentBeginning;

            if (string.IsNullOrEmpty(ErrorMessage))
                return Messages.NoResponseReceivedFromServer.Text;

            return ErrorMessage;
        }

        private string GetResponseStatus()
        {
            return ResponseStatus.ToString() ?? string.Empty;
        }

        public void ThrowApiException(Exception ex)
        {
            // The exception type and its advice text both come from the status code, and the
            // caught exception is kept as the inner exception and in ErrorInfo. This method never
            // returns normally.
            var exception = ApiExceptionBase.Create(StatusCode,
                ApiExceptionBase.GetMessageToRectifyError(StatusCode), ex);

            exception.ErrorInfo = new ErrorInfo(ex);

            throw exception;
        }

        public bool IsResponseGood()
        {
            // Only 2xx counts as good; a 304 or a 0 (no response) does not.
            int statusCode = (int)StatusCode;
            return statusCode >= 200 && statusCode < 300;
        }

        public bool IsEmpty()
        {
            // Only exact "[]" or "{}" count as empty besides blank text; "[ ]" with a space does
            // not.
            if (string.IsNullOrWhiteSpace(Content)) return true;

            var content = Content;
            return content == "[]" ||
                   content == "{}";
        }

        public object GetHeaderValue(string name)
        {
            // The match is exact and case-sensitive, and a missing header throws. The error text
            // names a pagination parameter.
            var param = Headers.FirstOrDefault(param => param.Name == name);
            if (param == null)
            {
                throw new CPException(
                    string.Format(Strings.PaginationParameterNotFoundInResponseHeadersP0, name));
            }

            return param.Value;
        }
    }
}
