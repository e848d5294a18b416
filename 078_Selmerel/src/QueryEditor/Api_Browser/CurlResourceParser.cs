/*
 * Sets a CurlRequest's ResourceUrl and Summary to the request path taken from the first http or
 * https URL in a curl command. The URL's scheme, host and port must match the request's BaseUrl,
 * ignoring case. The base URL's own path is stripped from the front, and an empty result becomes
 * "/". Escaped braces are turned back into braces so that path templates survive. With no URL it
 * throws IncompleteCurlException; with a different endpoint it throws BaseUrlMismatchException.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Text.RegularExpressions;


namespace Selmerel.QueryEditor.Api_Browser
{
    internal class CurlResourceParser : ICurlParser
    {
        private string _baseUrl = string.Empty;


        public void Extract(CurlRequest curlRequest, string curlCommand)
        {
            if (curlRequest == null || string.IsNullOrWhiteSpace(curlCommand))
            {
                return;
            }

            Regex regex = new Regex(@"https?://[^\s]+");
            Match urlMatch = regex.Match(curlCommand);

            if (!urlMatch.Success) throw new IncompleteCurlException(Localizable.Messages.TheResourceUrlIsMissing.Text + " " + curlCommand);

            // _baseUrl must be set before ConstructUrl, because MatchUrls and GetUriPath read it.
            _baseUrl = curlRequest.BaseUrl;


            var url = ConstructUrl(urlMatch);

            curlRequest.ResourceUrl = url;
            curlRequest.Summary = curlRequest.ResourceUrl;
        }

        private string ConstructUrl(Match urlMatch)
        {
            var resource = CreateResource(urlMatch);

            if (string.IsNullOrWhiteSpace(resource))
            {
                resource = "/";
            }

            return DecodeUriParameters(resource);
        }

        private string CreateResource(Match urlMatch)
        {
            var url = urlMatch.Value?.RemoveSurroundingTextQualifiers('"').RemoveSurroundingTextQualifiers('\'');

            MatchUrls(url);

            // The Uri path component excludes the query string, so query parameters never reach
            // the resource; CurlQueryParser reads them instead.
            var uriPath = GetUriPath(url);
            var basePath = GetUriPath(_baseUrl);

            string finalResource;

            if (!string.IsNullOrWhiteSpace(basePath))
            {
                // Only the leading occurrence of the base path is removed;
                // e.g. base path "/api" and "/api/users" give "/users".
                finalResource = uriPath.StartsWith(basePath, StringComparison.Ordinal)
                    ? uriPath.Substring(basePath.Length)
                    : uriPath;
            }
            else
            {
                finalResource = uriPath;
            }

            return finalResource;
        }

        private void MatchUrls(string curlBaseUrl)
        {
            if (!IsCorrectBaseUrl(_baseUrl, curlBaseUrl, out var curlEndpointMatch))
                throw new BaseUrlMismatchException(
                    string.Format(Localizable.Messages.TheBaseUrlsDoNotMatch.Text), curlEndpointMatch);
        }

        bool IsCorrectBaseUrl(string baseUrl, string curlBaseUrl, out string curlEndpointMatch)
        {
            if (string.IsNullOrWhiteSpace(curlBaseUrl))
            {
                curlEndpointMatch = string.Empty;
                return false;
            }

            baseUrl = $"{baseUrl.TrimEnd('/')}{'/'}";
            curlBaseUrl = $"{curlBaseUrl.TrimEnd('/')}{'/'}";

            var baseEndpoint = Regex.Match(baseUrl, @"https?://[^/]+").Value;
            curlEndpointMatch = Regex.Match(curlBaseUrl, @"https?://[^/]+").Value;

            return string.Equals(baseEndpoint, curlEndpointMatch, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uri escapes braces in the path, so a segment written {id} comes back as %7Bid%7D and is
        /// restored to {id} here.
        /// </summary>
        private string DecodeUriParameters(string resource)
        {
            return resource
                .Replace("%7B", "{")
                .Replace("%7D", "}");
        }

        private string GetUriPath(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                return string.Empty;
            }

            // new Uri throws UriFormatException for a non-blank string that is not an absolute
            // URI, for example a relative BaseUrl.
            Uri uriInstance = new Uri(uri);
            return uriInstance.GetComponents(UriComponents.Path, UriFormat.UriEscaped);
        }
    }
}
