/*
 * Takes a snapshot of an ASP.NET Core request into plain settable properties: method, URL parts,
 * content details, the body as text, form fields with files, and headers. Form and Headers are
 * dictionaries hidden from System.Text.Json. FormItems and HeaderItems stand in for them as
 * arrays, built from the dictionaries on read and rebuilding them on write. Uploaded files stay
 * only in Form.Files and are not part of FormItems.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Primitives;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class RestRequestContext
    {
        public RestRequestContext()
        {
        }

        public RestRequestContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            Method = context.Request.Method;
            ContentType = context.Request.ContentType;
            QueryString = context.Request.QueryString.Value;
            Path = context.Request.Path;
            HostName = context.Request.Host.Host;
            EncodedUrl = context.Request.GetEncodedUrl();
            Scheme = context.Request.Scheme;
            Protocol = context.Request.Protocol;
            IsHttps = context.Request.IsHttps;
            // A request without a Content-Length header records 0.
            ContentLength = context.Request.ContentLength ?? 0;
            // For form content, ReadBody leaves the stream unread, and the fields are taken from
            // Request.Form below.
            RequestData = ReadBody(context);
            HasFormContentType = context.Request.HasFormContentType;
            Form = context.Request.HasFormContentType
                ? new RequestFormContext(context.Request.Form.ToDictionary(i => i.Key, i => i.Value))
                : null;
            // A header with several values becomes one string, with its values joined by commas.
            Headers = context.Request.Headers.ToDictionary(i => i.Key, i => i.Value.ToString());

            if (context.Request.HasFormContentType)
                context.Request.Form?.Files?.ForEach(f => Form.Files.Add(f));
        }

        public string Method { get; set; }
        public string ContentType { get; set; }
        public string QueryString { get; set; }
        public string Path { get; set; }
        public string HostName { get; set; }

        public string EncodedUrl { get; set; }
        public string Scheme { get; set; }
        public string Protocol { get; set; }
        public bool IsHttps { get; set; }
        public long ContentLength { get; set; }
        public string RequestData { get; set; }
        public bool HasFormContentType { get; set; }

        [JsonIgnore]
        public RequestFormContext Form { get; set; }

        public FormItem[] FormItems
        {
            get
            {
                // Reading this property sets Form to an empty context when it is null.
                this.Form ??= new RequestFormContext(new Dictionary<string, StringValues>());
                var formItems = new FormItem[Form.Count];
                var index = 0;
                foreach (var (key, value) in Form)
                {
                    // The key comes first, then the values: a field tags with values a and b
                    // becomes [tags, a, b].
                    formItems[index] = new FormItem { StringValues = StringValues.Concat(new StringValues(key), value) };
                    index++;
                }

                return formItems;
            }
            set
            {
                Form = new RequestFormContext(new Dictionary<string, StringValues>());
                // Replaces Form, so any files are dropped. The first element of each item is the
                // key and the rest are its values, so [tags, a, b] gives tags with {a, b}. A
                // repeated key throws from Dictionary.Add.
                value.ForEach(i => Form.Add(i.StringValues[0], new StringValues(i.StringValues.Skip(1).ToArray())));
            }
        }

        [JsonIgnore]
        public Dictionary<string, string> Headers { get; set; }

        public HeaderItem[] HeaderItems
        {
            get
            {
                this.Headers ??= new Dictionary<string, string>();
                var headerItems = new HeaderItem[Headers.Count];
                int index = 0;
                foreach (var (key, value) in Headers)
                {
                    headerItems[index] = new HeaderItem { Key = key, Value = value };
                    index++;
                }

                return headerItems;
            }
            set
            {
                Headers = new Dictionary<string, string>();
                // Replaces Headers. A repeated key throws from Dictionary.Add.
                value.ForEach(i => Headers.Add(i.Key, i.Value));
            }
        }

        public string ReadBody(Microsoft.AspNetCore.Http.HttpContext context)
        {
            // With no body, or with a form body, no text is read; the stream's own ToString
            // result, or null, is returned instead.
            if (!CanReadBody(context)) return context.Request.Body?.ToString();

            // Blocks on the asynchronous read until the whole body is in memory as text.
            Task<string> task = new StreamReader(context.Request.Body).ReadToEndAsync();
            task.Wait();
            return task.Result;
        }

        private bool CanReadBody(Microsoft.AspNetCore.Http.HttpContext context)
        {
            return context.Request?.Body != null && !context.Request.HasFormContentType;
        }
    }
}
