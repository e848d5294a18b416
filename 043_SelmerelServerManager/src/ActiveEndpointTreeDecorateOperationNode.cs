/*
 * Helpers for operation nodes: keyword highlighting, the display text of an operation, and joining
 * a base URL with a resource path.
 */
using System;
using System.Windows.Media;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager;

public static class ActiveEndpointTreeDecorateOperationNode
{
    internal static ActiveEndpointTreeRestOperationNode AddBackColor(ActiveEndpointTreeRestOperationNode operationNode, string description, string keywordForSearch)
    {
        if (string.IsNullOrEmpty(keywordForSearch))
        {
            return operationNode;
        }

        // Case-insensitive containment. With keyword "ORD", the text "Get orders" gets the
        // WhiteSmoke background.
        if (description.ToLower().Contains(keywordForSearch.ToLower()))
        {
            operationNode.Background = Brushes.WhiteSmoke;
        }
        return operationNode;
    }

    internal static string GetDescription(RestOperation link)
    {
        // For an unknown method, the message is written into the operation's Summary, so the
        // operation object itself is changed.
        if (!Enum.IsDefined(typeof(RestMethod), link.Method))
        {
            link.Summary = Strings.HTTPMethotnotSupported;
            return link.Summary;
        }
        if (!string.IsNullOrEmpty(link.Summary))
        {
            return link.Summary.TrimExtraMiddleSpace();
        }

        // Falls back to the last path segment when Name is empty or just repeats the method. For
        // resource "api/orders/list", the text is "list".
        return link.Name == link.Method || string.IsNullOrEmpty(link.Name)
            ? GetLastResource(link.ResourcePath)
            : link.Name.PascalCaseWithSpace().ReplaceAllSpecialCharWithSpace();
    }

    internal static string GetLastResource(string resource)
    {
        var resourcePathComponents = resource.Split("/");
        return resourcePathComponents.GetAt(resourcePathComponents.Length - 1);
    }

    internal static string GetCompleteUrl(string baseUrl, string resourcePath)
    {
        if (string.IsNullOrEmpty(baseUrl))
        {
            return string.Empty;
        }

        if (!baseUrl.EndsWith("/") && !resourcePath.StartsWith("/"))
        {
            baseUrl += "/";
        }

        return baseUrl.EndsWith("/") && resourcePath.StartsWith("/")
            ? baseUrl[..^1] + resourcePath
            : baseUrl + resourcePath;
    }
}
