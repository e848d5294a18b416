/*
 * Keyword filters for the endpoint tree. Matching is a case-insensitive substring test against a
 * path's name, or an operation's method, summary, name or resource path. A null or empty keyword
 * matches everything.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.ServerManager;

public static class ActiveEndpointTreeSearch
{
    internal static bool IsPathMatched(string keyword, RestPath item)
    {
        // A path passes if its own name matches, or any one of its operations does.
        if (string.IsNullOrEmpty(keyword) ||
            item.Name.ToLower().Contains(keyword.ToLower()) ||
            item.Operations.FirstOrDefault (x => CheckInOperation(x, keyword)) != null)
        {
            return true;
        }

        return false;
    }

    private static bool CheckInOperation(RestOperation operation, string keyword)
    {
        return TryMatch(operation.Method, keyword) ||
                TryMatch(operation.Summary, keyword) ||
                TryMatch(operation.Name, keyword) ||
                TryMatch(operation.ResourcePath, keyword);
    }

    private static bool TryMatch(string match, string keyword)
    {
        // Null fields never match. The keyword is non-empty here because both public entry points
        // return early on an empty keyword.
        return match != null && match.ToLower().Contains(keyword.ToLower());
    }

    internal static bool IsSearchInOperation(string keyword, RestOperation item)
    {
        return string.IsNullOrEmpty(keyword) || CheckInOperation(item, keyword);
    }
}
