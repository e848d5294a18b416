/*
 * Result of an endpoint tree Find: the matched method node, possibly null, and the collected URL
 * parameter values.
 */
namespace Selmerel.Core;

public class RouteInfo<T>(EndpointTreeNodeBase<T>? leafNode, List<NameValue>? urlParameters) where T : class
{
    public readonly List<NameValue>? UrlParameters = urlParameters;

    public readonly EndpointTreeNodeBase<T>? LeafNode = leafNode;
}
