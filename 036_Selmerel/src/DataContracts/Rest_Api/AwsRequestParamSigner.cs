/*
 * Builds the canonical query line from the query of the context URL. Keys and values are
 * percent-encoded, keys are sorted ordinally and each key's values are sorted. All pairs are then
 * joined by & and appended with a newline, so an empty query appends just a newline.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RestSharp;
using System;
using System.Web;

namespace Selmerel.DataContracts.Rest_Api
{
    public class AwsRequestParamSigner : Aws4SignerBase
    {
        public AwsRequestParamSigner(Aws4SignContext context, System.Text.StringBuilder builder) : base(context,
            builder)
        {
        }

        public override void Sign(RestRequest request)
        {
            var queryCollection = HttpUtility.ParseQueryString(Context.CompleteUrl.Query);
            SignQueryParams(queryCollection);
        }

        private void SignQueryParams(NameValueCollection collection)
        {
            // Ordinal order compares code units of the encoded keys, so B sorts before a.
            var parsedValues = new SortedDictionary<string, IEnumerable<string>>(StringComparer.Ordinal);

            foreach (var key in collection.AllKeys)
            {
                var value = collection[key];
                // A bare token with no = is parsed under a null key; it is stored as token= and
                // keyed by itself.
                if (key == null)
                {
                    parsedValues.Add(Uri.EscapeDataString(value), new[] { Uri.EscapeDataString(value) + "=" });
                }
                else
                {
                    // Values are sorted before encoding, with the default string comparer.
                    parsedValues.Add(Uri.EscapeDataString(key),
                        collection.GetValues(key).OrderBy(v => v).Select(v => GetValue(key, v)).ToList());
                }
            }

            Add(parsedValues);
        }

        private void Add(SortedDictionary<string, IEnumerable<string>> parsedValues)
        {
            var values = parsedValues.SelectMany(a => a.Value);
            var request = string.Join("&", values);
            Builder.Append(request + "\n");
        }

        /// <summary>
        /// Writes one encoded key=value pair; the caller sorts repeated keys, so a=2 and a=1 give a=1 then a=2.
        /// </summary>
        private static string GetValue(string key, string value)
        {
            return Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
        }
    }
}
