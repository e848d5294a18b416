/*
 * Splits a REST path into its non-empty segments. A leading slash is added first. For example
 * "users/{id}" becomes "/users/{id}" and then ["users", "{id}"]. A null or empty path leaves the
 * list empty.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class ParsedPath
    {
        public List<string> PathNodes;

        public ParsedPath(RestPath path)
        {
            PathNodes = new List<string>();
            Parse(path.Name);
        }

        public ParsedPath(string path)
        {
            PathNodes = new List<string>();
            Parse(path);
        }

        private void Parse(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;

            url = Beautify(url);
            ParsePath(url);
        }

        private void ParsePath(string url)
        {
            // The root path becomes a single "/" node. Its split gives two empty tokens, and
            // CreatePath skips both.
            if (url == "/")
                CreatePath(url);

            var tokens = url.Split('/');
            tokens.ForEach(CreatePath);
        }

        private void CreatePath(string token)
        {
            if (string.IsNullOrEmpty(token))
                return;

            PathNodes.Add(token);
        }

        private string Beautify(string url)
        {
            return !url.StartsWith("/") ? "/" + url : url;
        }
    }
}
