/*
 * A trie of path segments. Add walks one segment per level, creating children on first sight, and
 * stores the operations on the node where the path ends. Placeholder segments in braces all share
 * the key "*", so "/users/{id}" and "/users/{userId}" end at the same node.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.ServerManager;

public class ActiveEndpointTreePathParserInfo
{
    public string Name { get; set; }

    /// <summary>
    /// Case-insensitive keys, so "Users" and "users" share one child.
    /// </summary>
    public Dictionary<string, ActiveEndpointTreePathParserInfo> VisitedNodes = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);

    public NamedObjectList<RestOperation> Operations { get; set; } = new();

    /// <summary>
    /// offset is the index of the next segment to place. Reaching the segment count means this node
    /// stands for the whole path.
    /// </summary>
    public void Add(ActiveEndpointTreeParsedPath uri, NamedObjectList<RestOperation> operations, int offset = 0)
    {
        if (offset == uri.PathNodes.Count)
        {
            AddOperations(operations);
        }
        else
        {
            AddToChild(uri, operations, offset);
        }
    }

    private void AddOperations(NamedObjectList<RestOperation> operations)
    {
        if (Operations is null)
        {
            Operations = operations;
        }
        else
        {
            // Paths that end at the same node have their operations appended together.
            Operations.AddRange(operations);
        }
    }

    private void AddToChild(ActiveEndpointTreeParsedPath uri, NamedObjectList<RestOperation> operations, int offset)
    {
        var key = GetKey(uri, offset);
        if (VisitedNodes.TryGetValue(key, out var value))
        {
            value.Add(uri, operations, offset + 1);
        }
        else
        {
            MakeChild(uri, operations, offset);
        }
    }

    private void MakeChild(ActiveEndpointTreeParsedPath uri, NamedObjectList<RestOperation> operations, int offset)
    {
        var key = GetKey(uri, offset);
        // The child's Name keeps the first text seen. A later "{userId}" that reuses the "*" child
        // still shows as "{id}".
        var childInfo = new ActiveEndpointTreePathParserInfo {Name = GetText(uri, offset)};
        VisitedNodes[key] = childInfo;
        childInfo.Add(uri, operations, offset + 1);
    }

    private string GetKey(ActiveEndpointTreeParsedPath uri, int offset)
    {
        var key = GetText(uri, offset);
        return key.StartsWith("{") && key.EndsWith("}") ? "*" : key;
    }

    private string GetText(ActiveEndpointTreeParsedPath uri, int offset)
    {
        return uri.PathNodes[offset];
    }
}
