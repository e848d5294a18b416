/*
 * Takes the query string that follows the first "?" anywhere in a curl command and parses it with
 * HttpUtility.ParseQueryString, which decodes percent-escapes. Each key is then appended to the
 * request's RestParameterProperties as a string query parameter. If there is no "?" or nothing
 * after it, nothing is added.
 */
using Selmerel.Core;
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlQueryParser : ICurlParser
    {
        public void Extract(CurlRequest curlRequest, string curlCommand)
        {
            if (curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
            {
                return;
            }

            // Captures from the first "?" up to a quote or whitespace, so only the URL's query
            // string is taken, whether the URL is double-quoted, single-quoted or unquoted.
            Regex regex = new Regex(@"\?([^""'\s]+)");

            Match urlMatch = regex.Match(curlCommand);

            if (!urlMatch.Success)
            {
                return;
            }

            var urlFromCommand = urlMatch.Groups[1]?.Value;

            if (string.IsNullOrWhiteSpace(urlFromCommand))
            {
                return;
            }

            NameValueCollection queryString = HttpUtility.ParseQueryString(urlFromCommand);

            Parse(queryString, curlRequest);
        }

        private void Parse(NameValueCollection queryString, CurlRequest curlRequest)
        {
            // NameValueCollection merges repeated keys, so "?a=1&a=2" gives one parameter "a" with
            // the value "1,2".
            foreach (string key in queryString)
            {
                AddQueryParamToRestParameters(key, queryString[key], curlRequest);
                
            }
        }

        private void AddQueryParamToRestParameters(string key, string value, CurlRequest curlRequest)
        {
            // This appends to the list that CurlHeaderParser may already have replaced; it is
            // never cleared here.
            curlRequest.RestParameterProperties.Add(new RestParameterProperties
            {
                Name = key,
                ParameterType = RestParameterLocationType.Query,
                DataType = DataType.String,
                Value = value,

            });
        }
    }
}
