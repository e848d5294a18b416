/*
 * Holds the variable model and PostmanVariablesResolver, which turns a request's raw URL into a
 * resource path. The raw URL is split on '/'. Each {{name}} segment is replaced by the matching
 * variable's value, and each :name segment by a parameter from RestApiHelper.BuildUrlParam. The
 * query string and base URL are then removed, and the result is stored in request.Resource.
 * ResolvedVariables caches the replacements for one request, which is why the converter creates a
 * new resolver for every request.
 */
using Newtonsoft.Json.Linq;

namespace Selmerel.Core
{
    public class PostmanVariables
    {
        public string id { get; set; }
        public string key { get; set; }
        public string value { get; set; }
        public string type { get; set; }
        public string name { get; set; }
    }

    public class PostmanVariablesResolver
    {
        private readonly string BaseUrl;
        private readonly PostmanVariables[] Variables;
        /// <summary>
        /// Maps each original segment, such as "{{id}}" or ":id", to its replacement; TryAdd keeps
        /// the first value for a repeated segment.
        /// </summary>
        private readonly Dictionary<string, string> ResolvedVariables = new();

        public PostmanVariablesResolver(PostmanVariables[] variables, string baseUrl)
        {
            BaseUrl = baseUrl;
            Variables = variables;
        }

        /// <summary>
        /// this method will replace path variables(placeholders) with available postMan variables - messages/{{id}}
        /// </summary>
        /// <param name="request"></param>
        public void Resolve(PostmanRequest request)
        {
            // Without collection variables, Resource is left untouched, even for :name segments.
            if (Variables == null)
                return;

            var resource = ResolveRawUrl(request.url.raw);
            request.Resource = BeautifyResource(resource);
        }

        private string BeautifyResource(string rawUrl)
        {
            // The '?' is put back in front of what GetRightOf returns, so RemoveString strips the
            // query together with its marker.
            if (rawUrl.Contains(PostmanConstants.PostmanQueryParamPrefix))
            {
                var query = rawUrl.GetRightOf(PostmanConstants.PostmanQueryParamPrefix, true);
                query = PostmanConstants.PostmanQueryParamPrefix + query;
                rawUrl = rawUrl.RemoveString(query);
            }

            // Removing BaseUrl leaves the resource relative to the collection's base URL.
            return rawUrl.RemoveString(BaseUrl);
        }

        /// <summary>
        /// this method will replace placeholders with postMan variables - /messages/{{id}}
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private string ResolveRawUrl(string raw)
        {
            var nodes = raw.Split('/');
            // Empty segments from leading, trailing or doubled slashes are skipped; each remaining
            // segment is checked for a placeholder or a parameter.
            nodes.Where(name => !string.IsNullOrEmpty(name)).ForEach(Resolve);

            return ResolvedVariables.Count == 0 ?
                raw
                : GetResolveResource(nodes);
        }

        private string GetResolveResource(string[] nodes)
        {
            var paths = new List<string>();
            nodes.Where(name => !string.IsNullOrEmpty(name)).ForEach(key =>
            {
                if (ResolvedVariables.ContainsKey(key))
                    paths.Add(ResolvedVariables[key]);
                else
                    paths.Add(key);
            });

            return RestApiHelper.JoinPath(false, paths.ToArray());
        }

        private void Resolve(string name)
        {
            // Only segments that start with {{ or : are resolved; a segment such as "v1{{x}}"
            // stays as it is.
            if (IsPostmanVariable(name))
                ResolveVariable(name);
            else if (IsPostmanUriParam(name))
                ResolveUriParams(name);
        }

        private void ResolveUriParams(string name)
        {
            // The ':' is stripped before building, so ":id" is built from "id".
            var actual = RestApiHelper.BuildUrlParam(name.RemoveString(PostmanConstants.PostmanUrlParamPrefix));
            ResolvedVariables.TryAdd(name, actual);
        }

        private void ResolveVariable(string name)
        {
            var key = name;
            // Both brace pairs are removed to get the lookup key: "{{uid}}" looks up "uid", while
            // the cache keeps "{{uid}}" as its key.
            name =  name.RemoveString(PostmanConstants.PostmanVariablePrefix);
            name = name.RemoveString(PostmanConstants.PostmanVariablePostfix);
            Add(key, name);
        }
        private static bool IsPostmanUriParam(string name) => name.StartsWith(PostmanConstants.PostmanUrlParamPrefix);
        private static bool IsPostmanVariable(string name) => name.StartsWith(PostmanConstants.PostmanVariablePrefix);

        private void Add(string key, string name)
        {
            // The lookup is exact and case-sensitive. An unknown variable is not cached, so its
            // {{...}} segment stays in the resource.
            var variable = Variables.FirstOrDefault(x => x.key == name);
            if (variable == null) return;

            ResolvedVariables.TryAdd(key, variable.value);
        }
    }
}
