/*
 * Decides whether REST paths and operations pass a keyword filter by case-insensitive substring
 * search. A path matches on its own name or when any of its operations matches. An operation
 * matches on its method, summary, name or resource path, with null fields skipped. A null or empty
 * keyword matches everything.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public static class ApiBrowserSearch
    {
        internal static bool IsPathMatched(string keyword, RestPath item)
        {
            if (string.IsNullOrEmpty(keyword))
                return true;

            if (item.Name.ToLower().Contains(keyword.ToLower()))
                return true;

            var matchInOperations = item.Operations.FirstOrDefault(x => CheckInOperation(x, keyword));

            return matchInOperations != null;
        }

        private static bool CheckInOperation(RestOperation operation,string keyword)
        {
            return TryMatch(operation.Method, keyword)
                   || TryMatch(operation.Summary, keyword)
                   || TryMatch(operation.Name, keyword)
                   || TryMatch(operation.ResourcePath, keyword);
        }

        private static bool TryMatch(string match, string keyword)
        {
            // Both sides are lowered, so the keyword "get" matches a Method of "GET".
            return match != null && match.ToLower().Contains(keyword.ToLower());
        }

        internal static bool IsSearchInOperation(string keyword, RestOperation item)
        {
            return string.IsNullOrEmpty(keyword) || CheckInOperation(item, keyword);
        }
    }
}
