/*
 * Holds the parts of a REST path. GetFullPath joins Prefix and Parameters through
 * RestApiHelper.JoinPath, and GetFullPathWithQuery joins that result with QueryParameters the same
 * way.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class ApiPrefixAndParameters
    {
        public string Prefix { get; set; }

        public string Parameters { get; set; }
        public string QueryParameters { get; set; }

        public string GetFullPath()
        {
            return RestApiHelper.JoinPath(false, Prefix, Parameters);
        }
        public string GetFullPathWithQuery()
        {
            return RestApiHelper.JoinPath(false, GetFullPath(), QueryParameters);
        }
    }
}
