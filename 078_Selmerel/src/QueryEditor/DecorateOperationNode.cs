/*
 * Helpers for REST operation nodes in the API browser. AddBackColor highlights a node whose
 * description contains a search keyword. GetDescription picks the text to show for an operation,
 * and GetCompleteUrl joins a base URL and a resource path with exactly one slash between them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public static class DecorateOperationNode
    {
        internal static RestOperationNode AddBackColor(RestOperationNode operationNode, string description,
            string keywordForSearch)
        {

            // An empty or null keyword returns the node unchanged. Otherwise the match is a
            // case-insensitive substring test, and a matching node gets a WhiteSmoke background.
            // The same node instance is always returned.
            if (string.IsNullOrEmpty(keywordForSearch))
                return operationNode;

            if (description.ToLower().Contains(keywordForSearch.ToLower()))
                operationNode.Background = Brushes.WhiteSmoke;

            return operationNode;
        }

        internal static string GetDescription(RestOperation link)
        {
            // The text is chosen in this order: the description, a notice for an undefined method,
            // the summary, the resource path, and finally the name split into words. For an
            // undefined method the notice is also written back into link.Summary.
            if (!string.IsNullOrEmpty(link.Description))
            {
                return link.Description.TrimExtraMiddleSpace();
            }
            if (!Enum.IsDefined(typeof(RestMethod), link.Method))
            {
                link.Summary = Localizable.Strings.HTTPMethotnotSupported;
                return link.Summary;
            }
            if (!string.IsNullOrEmpty(link.Summary))
            {
                return link.Summary.TrimExtraMiddleSpace();
            }
            // A name that is empty or just repeats the HTTP method carries no information, so the
            // resource path is shown in its place.
            if (link.Name == link.Method || string.IsNullOrEmpty(link.Name))
            {
                return link.ResourcePath;
            }
            return link.Name.PascalCaseWithSpace().ReplaceAllSpecialCharWithSpace();
        }

        internal static string GetCompleteUrl(string baseUrl, string resourcePath)
        {
            // An empty base URL gives an empty result even when a resource path is present. For
            // example "a" + "b" gives "a/b", "a/" + "/b" gives "a/b", and "a/" + "b" is joined
            // unchanged.
            if (string.IsNullOrEmpty(baseUrl))
            {
                return string.Empty;
            }
            if (!baseUrl.EndsWith("/") && !resourcePath.StartsWith("/"))
            {
                baseUrl += "/";
            }
            if (baseUrl.EndsWith("/") && resourcePath.StartsWith("/"))
            {
                return baseUrl.Substring(0, baseUrl.Length - 1) + resourcePath;
            }
            return baseUrl + resourcePath;
        }
    }
}
