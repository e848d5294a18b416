/*
 * Keeps entries in a tree of path tokens, with per-method nodes hanging off the node where a path
 * ends. Add, Remove and Find each recurse one token per call from startAt. Add creates missing
 * children, and tokens wrapped in braces become parameter nodes. Remove prunes emptied children on
 * the way back, and Find builds a RouteInfo holding the values matched by parameter nodes.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public abstract class EndpointTreeNodeBase<T> where T : class
{
    public abstract string Name { get; init; }

    protected abstract bool IsParameter { get; }

    protected abstract bool SearchMatch(string name);

    protected abstract bool RouteMatch(string name);

    public List<EndpointTreeNodeBase<T>> Children { get; set; } = [];

    public List<EndpointTreeNodeMethod<T>> Methods { get; set; } = [];

    protected EndpointTreeNodeBase(string name, T data)
    {
        Name = name;
        DataBag ??= [];
        DataBag.Add(data);
    }

    public List<T>? DataBag { get; set; }

    /// <summary>
    /// The node's own data, the first entry of DataBag.
    /// </summary>
    public T? Data => DataBag?.FirstOrDefault();

    /// <summary>
    /// Yields this node when it has no children, then the leaves of every child depth first; method
    /// nodes in Methods are not visited.
    /// </summary>
    public IEnumerable<EndpointTreeNodeBase<T>> LeafNodes
    {
        get
        {
            if (Children.Count == 0)
            {
                yield return this;
            }

            foreach (var node in Children.SelectMany(child => child.LeafNodes))
            {
                yield return node;
            }
        }
    }

    /// <summary>
    /// At the end of the tokens, data goes to the method node found by SearchMatch: a new one, or
    /// the existing one's DataBag, so adding the same path and method twice keeps both items.
    /// Example: Add(["users","{id}"], "GET", d) on an empty root creates constant "users",
    /// parameter "{id}" under it, then a GET method node.
    /// </summary>
    public void Add(string[] tokens, string method, T data, int startAt = 0)
    {
        if (tokens.Length == startAt)
        {
            var endpointTreeNodeMethod =
                Methods.FirstOrDefault(c => c.SearchMatch(method));

            if (endpointTreeNodeMethod is null)
            {
                Methods.Add(new EndpointTreeNodeMethod<T>(method, data));
            }
            else
            {
                TryAdd(data, endpointTreeNodeMethod);
            }

            return;
        }

        if (tokens.Length > startAt)
        {
            var treeNode = Children.FirstOrDefault(c => c.SearchMatch(tokens[startAt]));

            if (treeNode is null)
            {
                treeNode = CreateNode(tokens[startAt]);

                // A child created for the last token also gets data in its own DataBag, besides
                // the method node the recursive call adds.
                if (tokens.Length == startAt + 1)
                {
                    TryAdd(data, treeNode);
                }

                Children.Add(treeNode);
            }

            treeNode.Add(tokens, method, data, startAt + 1);
        }
    }

    private static void TryAdd(T data, EndpointTreeNodeBase<T> found)
    {
        found.DataBag ??= [];
        found.DataBag.Add(data);
    }

    /// <summary>
    /// Removes the method at the end of the path, then prunes each child that has no children and
    /// no methods left on the way back up.
    /// </summary>
    public void Remove(string[] tokens, string method, int startAt = 0)
    {
        if (tokens.Length == startAt)
        {
            Methods.RemoveAll(c => c.SearchMatch(method));
            return;
        }

        if (tokens.Length > startAt)
        {
            var treeNode = Children.FirstOrDefault(c => c.SearchMatch(tokens[startAt]));

            if (treeNode is not null)
            {
                treeNode.Remove(tokens, method, startAt + 1);

                // Example: removing GET from ["users","{id}"] when it was the only entry leaves
                // "{id}" empty, so it is dropped here, and "users" is then dropped one level up if
                // nothing else remains.
                if (treeNode.Children.Count == 0 && treeNode.Methods.Count == 0)
                {
                    Children.Remove(treeNode);
                }
            }
        }
    }

    /// <summary>
    /// Returns null as soon as a token has no matching child; otherwise the RouteInfo's node is
    /// null when no method RouteMatch accepts method. urlParameters is passed down so values
    /// collect in path order.
    /// </summary>
    public RouteInfo<T>? Find(string[] tokens, string method, int startAt = 0, List<NameValue>? urlParameters = null)
    {
        urlParameters ??= [];

        if (tokens.Length == startAt)
        {
            return new RouteInfo<T>(Methods.FirstOrDefault(c => c.RouteMatch(method)), urlParameters);
        }

        if (tokens.Length > startAt)
        {
            var child = GetChild(tokens, startAt);

            if (child is not null)
            {
                if (child.IsParameter)
                {
                    // The name stored is the node name with its braces, paired with the actual
                    // token, e.g. ("{id}", "42").
                    urlParameters.Add(new NameValue(child.Name, tokens[startAt]));
                }

                return child.Find(tokens, method, startAt + 1, urlParameters);
            }
        }

        return null;
    }

    private EndpointTreeNodeBase<T>? GetChild(string[] tokens, int startAt)
    {
        var token = tokens[startAt];

        // An exact name match wins over RouteMatch, so a constant "me" beside "{id}" is chosen for
        // token "me" whatever the child order.
        var child = Children.FirstOrDefault(child => child.Name == token);

        return child ?? Children.FirstOrDefault(c => c.RouteMatch(token));
    }

    private static EndpointTreeNodeBase<T> CreateNode(string name, T? data = null) =>
        name.StartsWith('{') && name.EndsWith('}')
            ? new EndpointTreeNodeParameter<T>(name, data)
            : new EndpointTreeNodeConstant<T>(name, data);
}
