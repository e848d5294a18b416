using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// Stores values under separated paths and finds the value stored at the longest known prefix
    /// of a path.
    /// </summary>
    public class PathTree<TValue> where TValue : class
    {
        private readonly PathTreeNode<TValue> Paths;
        private readonly char Separator;

        public PathTree(StringComparer comparer = null, char separator = '.')
        {
            comparer ??= JaldaLinContext.Comparers.CaseSensitiveComparer;
            Paths = new PathTreeNode<TValue>(null, comparer);
            Separator = separator;
        }

        /// <summary>
        /// Trims spaces and trailing separators, then splits; a blank path gives no tokens.
        /// </summary>
        public string[] TokenizePath(string path)
        {
            path = path.Trim();
            while (path.Length > 0 && path[path.Length - 1] == Separator)
            {
                path = path[..^1];
            }

            if (string.IsNullOrWhiteSpace(path))
                return Array.Empty<string>();

            // A path starting with two backslashes gets a first token of one backslash, and the
            // rest is split after both.
            if (path.StartsWith("\\\\"))
            {
                return new[] { path[..1] }.Concat(path[2..].Split(Separator)).ToArray();
            }

            // A leading separator is kept as its own first token, so "/a" and "a" are stored under
            // different keys.
            if (path[..1] == Separator.ToString())
            {
                return new[] { path[..1] }.Concat(path[1..].Split(Separator)).ToArray();
            }

            return path.Split(Separator);
        }

        public void Add(string pathStr, TValue value)
        {
            string[] path = TokenizePath(pathStr);
            Paths.Add(path, value);
        }

        public (TValue, int) FindDepthFirst(string[] path)
        {
            return Paths.FindDeepestMatch(path);
        }

        public string BuildPath(IEnumerable<string> tokens)
        {
            return tokens.ToDelimitedPath(Separator.ToString());
        }

        private class PathTreeNode<T> where T : class
        {
            private readonly IEqualityComparer<string> Comparer;
            private readonly Dictionary<string, PathTreeNode<T>> Nodes;

            private T Value;
            public string Name { get; set; }

            public PathTreeNode(string name, IEqualityComparer<string> comparer)
            {
                Name = name;
                Nodes = new Dictionary<string, PathTreeNode<T>>(comparer);
                Comparer = comparer;
            }

            /// <summary>
            /// Walks the tokens, creating child nodes as needed, and stores the value on the node
            /// of the last token; an empty path stores it on the root.
            /// </summary>
            public void Add(IReadOnlyList<string> path, T value, int startAt = 0)
            {
                if (startAt >= path.Count)
                {
                    // We've reached the end of the path so set the value on this node and return
                    Value = value;
                }
                else
                {
                    var nodePath = path[startAt];
                    if (!Nodes.TryGetValue(nodePath, out PathTreeNode<T> child))
                    {
                        child = new PathTreeNode<T>(nodePath, Comparer);
                        Nodes.Add(nodePath, child);
                    }

                    child.Add(path, value, startAt + 1);
                }
            }

            /// <summary>
            /// Returns the value found and the number of tokens it covers; a full match gives 0 for
            /// that count.
            /// </summary>
            public (T, int) FindDeepestMatch(string[] path, int startAt = 0)
            {
                if (startAt >= path.Length) // Our recursion has hit the end of the path
                {
                    // Our path is exhausted, return this node's Value
                    return (Value, 0);
                }

                if (Nodes.TryGetValue(path[startAt], out PathTreeNode<T> child))
                {
                    // We found the path that we're looking for, move on to the next element in the path
                    var match = child.FindDeepestMatch(path, startAt + 1);
                    if (match.Item1 is not null || Value is null)
                        return match;
                }

                // When the next token has no child, or the child path holds no value, this node's
                // value is the deepest match: stored "a.b" and looked up "a.b.c" gives (value, 2).
                if (Value is not null)

                    // If we've hit a branch and we have a Value, return it
                    return (Value, startAt);

                // We didn't find the path that we were looking for
                return (null, 0);
            }
        }
    }
}
