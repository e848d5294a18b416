/*
 * Builds a tree node for a PathParserInfo node and its subtree, keeping only operations that match
 * the search keyword. Child path nodes are added before the operations of this node. A child with
 * no sub-paths and at most one operation gets no node of its own; its operation is added directly
 * to this node.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor
{
    public class RestPathNode : RestPathNodeBase
    {
        private readonly string BaseUrl;
        private readonly string KeywordToMatch;

        public RestPathNode(PathParserInfo value, string baseUrl, string keyword) : base(value.Name.PascalCaseWithSpace())
        {
            BaseUrl = baseUrl;
            KeywordToMatch = keyword;
            PopulateSubTree(value);
        }

        private void PopulateSubTree(PathParserInfo value)
        {
            AddPathNode(value.VisitedNodes);

            AddOperationNode(value.Operations);
        }

        private void AddOperationNode(NamedObjectList<RestOperation> operations)
        {
            if (operations.Any()) operations.ForEach(AddOperation);
        }

        private void AddOperation(RestOperation obj)
        {
            // Operations that do not match the keyword are dropped, so a path node may end up with
            // no items.
            if (!ApiBrowserSearch.IsSearchInOperation(KeywordToMatch, obj)) return;

            var operationNode = new RestOperationNode(obj, BaseUrl);
            // The decorator may return a different node instance, so its result replaces the local
            // before the node is added.
            operationNode = DecorateOperationNode.AddBackColor(operationNode, operationNode.Text, KeywordToMatch);

            Items.Add(operationNode);
        }

        private void AddPathNode(System.Collections.Generic.Dictionary<string, PathParserInfo> visitedNodes)
        {
            if (visitedNodes.Values.Any()) visitedNodes.Values.ForEach(AddChildNode);
        }

        private void AddChildNode(PathParserInfo obj)
        {
            // For example, "/users/{id}" with only a GET shows that GET directly under "users". If
            // the same node also had a DELETE, it would get its own "{id}" node.
            if (obj.VisitedNodes.Any() || obj.Operations.Count > 1)
                Items.Add(new RestPathNode(obj, BaseUrl, KeywordToMatch));
            else
                AddOperationNode(obj.Operations);
        }
    }
}
