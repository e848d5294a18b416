/*
 * Builds a tree of path segments, one node per segment, with REST operations attached at the node
 * where a path ends. Add walks a ParsedPath one segment at a time from the offset, making or
 * reusing a child for each segment. Segments in braces share the key "*", so "/users/{id}" and
 * "/users/{userId}" reach the same child, and that child keeps the name seen first. Keys ignore
 * case.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class PathParserInfo
    {
        public string Name { get; set; }
        public NamedObjectList<RestOperation> Operations { get; set; } = new NamedObjectList<RestOperation>();
        /// <summary>
        /// A key is the literal segment, or "*" for a placeholder segment.
        /// </summary>
        public Dictionary<string, PathParserInfo> VisitedNodes = new Dictionary<string, PathParserInfo>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        public void Add(ParsedPath uri, NamedObjectList<RestOperation> operations, int offset = 0)
        {
            // Once every segment has been used, the operations belong to this node. An empty path
            // therefore attaches them to the node it was called on.
            if (offset == uri.PathNodes.Count)
            {
                AddOperations(operations);
                return;
            }

            AddToChild(uri, operations, offset);
        }

        private void AddOperations(NamedObjectList<RestOperation> operations)
        {
            // Operations starts as an empty list, so this branch only runs after something has set
            // it to null. In that case the caller's list itself is stored.
            if (Operations == null)
            {
                Operations = operations;
                return;
            }

            Operations.AddRange(operations);
        }

        private void AddToChild(ParsedPath uri, NamedObjectList<RestOperation> operations, int offset)
        {
            var key = GetKey(uri, offset);

            if (VisitedNodes.TryGetValue(key, out var value))
                value.Add(uri, operations, offset + 1);
            else
                MakeChild(uri, operations, offset);
        }

        private void MakeChild(ParsedPath uri, NamedObjectList<RestOperation> operations, int offset)
        {
            var key = GetKey(uri, offset);
            var child = new PathParserInfo { Name = GetText(uri, offset) };
            // The child is stored before it is filled, so a later path with the same key reuses
            // it.
            VisitedNodes[key] = child;
            child.Add(uri, operations, offset + 1);
        }

        private string GetKey(ParsedPath uri, int offset)
        {
            var text = GetText(uri, offset);
            return text.StartsWith("{") && text.EndsWith("}") ? "*" : text;
        }

        private string GetText(ParsedPath uri, int offset)
        {
            return uri.PathNodes[offset];
        }
    }
}
