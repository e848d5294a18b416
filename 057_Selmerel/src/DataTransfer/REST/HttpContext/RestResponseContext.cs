/*
 * Captures a response's content length (0 when unset) and its headers, with each multi-valued
 * header joined by commas into one string. HeaderItems is the array form that serializes in place
 * of the hidden Headers dictionary and rebuilds it on write.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class RestResponseContext
    {
        public RestResponseContext()
        {
        }

        public RestResponseContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            ContentLength = context.Response.ContentLength ?? 0;
            Headers = context.Response.Headers.ToDictionary(i => i.Key, i => i.Value.ToString());
        }

        public long ContentLength { get; set; }

        [JsonIgnore]
        public Dictionary<string, string> Headers { get; set; }

        public HeaderItem[] HeaderItems
        {
            get
            {
                // Headers must be set before this is read, because the getter does not create it.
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
                value.ForEach(i => Headers.Add(i.Key, i.Value));
            }
        }
    }
}
