/*
 * Fills a CurlRequest's body-type identifier and content type from a curl command. The identifier
 * is the first entry of RestConstants.BodyTypeIdentifiers that the command contains with a word
 * boundary after it, so the order of that list decides ties. An explicit quoted Content-Type
 * header wins; otherwise the content type is mapped from the identifier, with application/json for
 * an unknown or missing one.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlContentTypeParser : ICurlParser
    {
        public void Extract(CurlRequest curlRequest, string curlCommand)
        {
            if (curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
            {
                return;
            }

            SetCurlRequestIdentifierAndContentType(curlCommand, curlRequest);
        }

        private void SetCurlRequestIdentifierAndContentType(string curlCommand, CurlRequest curlRequest)
        {
            // Matches only a Content-Type header, in any letter case, whose value follows the colon
            // with optional whitespace and sits inside double or single quotes; the two alternatives
            // land in groups 1 and 2.
            Regex regex = new Regex(@"(?:--header|-H|-h)\s+(?:""(?i:Content-Type):\s*(.*?)""|'(?i:Content-Type):\s*(.*?)')");
            Match contentTypeMatch = regex.Match(curlCommand);

            // Identifier must be set first, because GetContentType reads it when no header is
            // found.
            curlRequest.Identifier = FindBodyTypeIdentifier(curlCommand);
            curlRequest.ContentType = GetCurlContent(contentTypeMatch, curlRequest);
        }

        /// <summary>
        /// Each identifier is used as a regex pattern with "\b" appended; if none matches, the
        /// result is null.
        /// </summary>
        private string FindBodyTypeIdentifier(string curlCommand)
        {
            return RestConstants.BodyTypeIdentifiers.FirstOrDefault(id => Regex.IsMatch(curlCommand, id + @"\b"));
        }

        private string GetCurlContent(Match contentTypeMatch, CurlRequest curlRequest)
        {
            if (!contentTypeMatch.Success)
            {
                return GetContentType(curlRequest);
            }

            return GetFirstMatchingGroupValue(contentTypeMatch);
        }

        /// <summary>
        /// Groups includes group 0, the whole match, so comparing with match.Value skips it and the
        /// one successful quote group is returned. An empty header value gives "" rather than null.
        /// </summary>
        private string GetFirstMatchingGroupValue(Match match)
        {
            return match.Groups.Values
                        .FirstOrDefault(group => group.Success && group.Value != match.Value)?.Value 
                        ?? string.Empty;
        }


        /// <summary>
        /// A null Identifier falls to the default arm. For example, a command with "--data-binary"
        /// and no Content-Type header gives application/octet-stream.
        /// </summary>
        private string GetContentType(CurlRequest curlRequest)
        {
            return curlRequest.Identifier switch
            {
                "-F" => "multipart/form-data",
                "--data-urlencode" => "application/x-www-form-urlencoded",
                "--data-binary" => "application/octet-stream",
                "--data-ascii" or "--data-raw" => "text/plain",
                _ => "application/json",
            };
        }
    }
}
