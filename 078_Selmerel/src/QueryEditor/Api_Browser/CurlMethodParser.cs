/*
 * Sets the HTTP method from an explicit "-X NAME", where NAME must be uppercase letters. Otherwise
 * the method is "Post" when the command contains any body-type identifier, and "Get" when it does
 * not.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Linq;
using System.Text.RegularExpressions;


namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlMethodParser : ICurlParser
    { 
        public void Extract(CurlRequest curlRequest, string curlCommand)
        {
            if(curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
            {
                return;
            }

            // Lowercase names such as "-X post" do not match, so they fall back to inference.
            Regex regex = new Regex(@"-X\s+([A-Z]+)");
            Match methodMatch = regex.Match(curlCommand);

            curlRequest.HttpMethod = GetHttpMethod(methodMatch, curlCommand);

        }

        private string GetHttpMethod(Match methodMatch, string curlCommand)
        {
            if (!methodMatch.Success)
            {
                return DetermineHttpMethod(curlCommand);
            }

            Group group = methodMatch.Groups[1];

            if (group == null)
            {
                return null;
            }

            // The name is lower-cased and then passed to FirstCharToUpper, to match the
            // capitalised "Get" and "Post" fallbacks.
            return group.Value.ToLower().FirstCharToUpper();
            
        }

        private string DetermineHttpMethod(string curlCommand)
        {
            if (!IsMethodPost(curlCommand))
                return "Get";

            return "Post";
        }
        /// <summary>
        /// This uses a plain substring test, unlike the word-boundary test in
        /// CurlContentTypeParser.
        /// </summary>
        private bool IsMethodPost(string curlCommand)
        {
            return RestConstants.BodyTypeIdentifiers.Any(curlCommand.Contains);
        }
    }
}
