/*
 * A folder node for one trie segment, which builds its whole subtree in its constructor. It adds
 * child segments first, then its own operations, filtering each operation by the keyword and
 * highlighting matches.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.ServerManager;

public class ActiveEndpointTreeRestPathNode : RestPathNodeBase
{
    private readonly string BaseUrl;
    private readonly string KeywordToMatch;

    /// <summary>
    /// The caption comes from the segment text via PascalCaseWithSpace.
    /// </summary>
    public ActiveEndpointTreeRestPathNode(ActiveEndpointTreePathParserInfo value, string baseUrl, string keyword) : base(value.Name.PascalCaseWithSpace())
    {
        this.BaseUrl = baseUrl;
        this.KeywordToMatch = keyword;
        PopulateSubTree(value);
    }

    private void PopulateSubTree(ActiveEndpointTreePathParserInfo value)
    {
        AddPathNode(value.VisitedNodes);
        AddOperationNode(value.Operations);
    }

    private void AddOperationNode(NamedObjectList<RestOperation> value)
    {
        if (value.Any())
        {
            value.ForEach(AddOperation);
        }
    }

    private void AddOperation(RestOperation obj)
    {
        if (!ActiveEndpointTreeSearch.IsSearchInOperation(KeywordToMatch, obj))
        {
            return;
        }

        var operationNode = new ActiveEndpointTreeRestOperationNode(obj);
        operationNode = ActiveEndpointTreeDecorateOperationNode.AddBackColor(operationNode, operationNode.Text, KeywordToMatch); //sets a special highlight while keyword match
        Items.Add(operationNode);
    }

    private void AddPathNode(System.Collections.Generic.Dictionary<string, ActiveEndpointTreePathParserInfo> visitedNodes)
    {
        if (visitedNodes.Values.Any())
        {
            visitedNodes.Values.ForEach(AddChildNode);
        }
    }

    private void AddChildNode(ActiveEndpointTreePathParserInfo obj)
    {
        // A child with deeper segments, or more than one operation, gets its own folder. Otherwise
        // its single operation, if any, is flattened into this node. Under "users", a "{id}" child
        // holding only GET shows GET directly; with GET and DELETE it gets a "{id}" folder. The
        // root builder does not apply this count test.
        if (obj.VisitedNodes.Any() || obj.Operations.Count > 1)
        {
            Items.Add(new ActiveEndpointTreeRestPathNode(obj, BaseUrl, KeywordToMatch));
        }
        else
        {
            AddOperationNode(obj.Operations);
        }
    }
}
