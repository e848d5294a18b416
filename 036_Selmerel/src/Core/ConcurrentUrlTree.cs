using System;

namespace Selmerel.Core
{
    /// <summary>
    /// This class implements the thread safe concurrent url tree.
    /// </summary>
    public class ConcurrentUrlTree<T> where T : class
    {
        /// <summary>
        /// Guards only writes; Find reads without the lock, so nodes must stay consistent while
        /// being added.
        /// </summary>
        readonly object _lock = new object();
        EndpointTreeNodeBase<T> TopNode { get; } = new EndpointTreeNodeConstant<T>(null,null);

        /// <summary>
        /// This method adds a route to the concurrent url tree.
        /// </summary>
        public void AddUrl(string resource, string method, T data)
        {
            lock (_lock)
            {
                resource = RestApiHelper.CleanPath(resource);
                // The path is split on "/" after cleaning, so each segment becomes one tree level
                // and the method is matched last.
                TopNode.Add(resource.Split('/'),method,data);
            }
        }

        /// <summary>
        /// This method removes the route of a resource and method from the concurrent url tree.
        /// </summary>
        public void Remove(string resource, string method)
        {
            lock (_lock)
            {
                resource = RestApiHelper.CleanPath(resource);
                TopNode.Remove(resource.Split('/'), method);
            }
        }

        /// <summary>
        /// The matched node and the url parameters by name, e.g. "{id}" matched by "42" gives
        /// id = "42"; both are null when no route matches.
        /// </summary>
        public (EndpointTreeNodeBase<T> node, Dictionary<string, string> urlParameters) RouteSearch(string resource, string method)
        {
            var route = Find(resource, method);
            return (route?.LeafNode, route?.UrlParameters?.ToDictionary(p => p.Name, p => p.Value));
        }

        /// <summary>
        /// This method finds the route for a resource and method in the concurrent url tree.
        /// </summary>
        protected RouteInfo<T> Find(string resource,string method)
        {
            resource = RestApiHelper.CleanPath(resource);
            return TopNode.Find(resource.Split('/'), method);
        }
    }
}
