/*
 * Turns every quoted -H, --header or -h argument of a curl command into a request header. Each
 * header is split at its first colon, trimmed, stored in CurlRequest.Headers and also added as a
 * string header parameter. The parameter list is rebuilt on each call and replaces the request's
 * list only when at least one header was found.
 */
using Selmerel.Core;
using System.Text.RegularExpressions;
using System.Linq;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlHeaderParser : ICurlParser
    {
        /// <summary>
        /// The field is reset on every Extract because one parser instance serves repeated TryParse
        /// calls on the same CurlParser.
        /// </summary>
        private RestParameterPropertiesList _restParameters = new RestParameterPropertiesList();


        public void Extract(CurlRequest curlRequest, string curlCommand)
        {
            if (curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
            {
                return;
            }

            _restParameters = new RestParameterPropertiesList();

            Regex regex = new Regex(@"(?:--header|-H|-h)\s+(?:""(.*?)""|'(.*?)')");
            var headerMatches = regex.Matches(curlCommand);

            if (!headerMatches.Any())
            {
                return;
            }

            ProcessHeaders(headerMatches, curlRequest);

            // This replaces the whole RestParameterProperties list, so anything added earlier is
            // lost. CurlQueryParser runs after this parser and appends its query parameters to the
            // new list.
            curlRequest.RestParameterProperties = _restParameters;
        }

        private void ProcessHeaders(MatchCollection headerMatches, CurlRequest curlRequest)
        {
            foreach (Match currentMatch in headerMatches)
            {
                if (!currentMatch.Success)
                {
                    continue;
                }

                string header = GetFirstMatchingHeader(currentMatch);

                ProcessHeader(header, curlRequest);
            }
        }

        /// <summary>
        /// Skips group 0, the whole match, and returns the first successful quote group: group 1
        /// for double quotes, group 2 for single quotes.
        /// </summary>
        private string GetFirstMatchingHeader(Match currentMatch)
        {
            return currentMatch?.Groups?.Values?
                .FirstOrDefault(match => match != null && match.Success && match.Value != currentMatch.Value)
                ?.Value;
        }

        private void ProcessHeader(string header, CurlRequest curlRequest)
        {
            if (string.IsNullOrWhiteSpace(header))
            {
                return;
            }

            // The limit of 2 keeps later colons in the value: "Authorization: Bearer a:b" gives
            // the key "Authorization" and the value "Bearer a:b".
            string[] headerParts = header.Split(':', 2);

            if(!IsValidHeader(headerParts)) return;

            FillHeaderInfo(headerParts, curlRequest);
        }

        /// <summary>
        /// A header with no colon gives one part and is skipped.
        /// </summary>
        private bool IsValidHeader(string[] headerParts)
        {
            return headerParts.Length == 2;
        }

        private void FillHeaderInfo(string[] headerParts, CurlRequest curlRequest)
        {
            string rawKey = headerParts[0];
            string rawValue = headerParts[1];

            string key = TrimIfNotNull(rawKey);
            string value = TrimIfNotNull(rawValue);

            // For a repeated key, the dictionary keeps the last value, while the parameter list
            // below keeps one entry per occurrence.
            curlRequest.Headers[key] = value;

            _restParameters.Add(new RestParameterProperties
            {
                Name = key,
                ParameterType = RestParameterLocationType.Header,
                DataType = DataType.String,
                Value = value,
            });
        }

        private string TrimIfNotNull(string value) => value?.Trim() ?? string.Empty;
    }
}
