/*
 * Splits a path's name into its non-empty segments, adding a leading slash first. For example,
 * "api/users/{id}" gives ["api", "users", "{id}"]. A null or empty name gives no segments.
 */
using System.Collections.Generic;

namespace Selmerel.ServerManager;

using Selmerel.Core;

public class ActiveEndpointTreeParsedPath
{
    public List<string> PathNodes;

    public ActiveEndpointTreeParsedPath(RestPath path)
    {
        PathNodes = new List<string>();
        Parse(path.Name);
    }

    private void Parse(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        url = Beautify(url);
        ParsePath(url);
    }

    private void ParsePath(string url)
    {
        // The bare root "/" is kept as the single segment "/". Its split only yields empty
        // strings, which CreatePath drops.
        if (url == "/")
        {
            CreatePath(url);
        }

        url.Split('/').ForEach(CreatePath);
    }

    private void CreatePath(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return;
        }

        PathNodes.Add(token);
    }

    private string Beautify(string url)
    {
        return !url.StartsWith("/") ? "/" + url : url;
    }
}
