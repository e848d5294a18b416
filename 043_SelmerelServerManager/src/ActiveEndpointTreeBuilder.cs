/*
 * Builds the endpoint tree for one API set, keeping only the paths and operations that match the
 * search keyword. Build first feeds each matching path's segments into a fresh
 * ActiveEndpointTreePathParserInfo trie, then walks the trie's top-level children. A child that
 * has deeper segments becomes an ActiveEndpointTreeRestPathNode, which builds its own subtree. A
 * child with no deeper segments has its operations placed straight under the root.
 */
using System.Linq;

namespace Selmerel.ServerManager;

using Selmerel.BaseControls;
using Selmerel.Core;

public class ActiveEndpointTreeBuilder
{
    private readonly string BaseUrl;
    private readonly RestApiSet CurrentDataset;
    private readonly string KeywordToMatch;
    private readonly TreeViewNode OutputNode;

    /// <summary>
    /// Root of the segment trie; the root itself has no Name, and only its children are turned into
    /// tree nodes.
    /// </summary>
    private ActiveEndpointTreePathParserInfo ParserInfo;

    public ActiveEndpointTreeBuilder(RestApiSet apiSet, string keywordForSearch)
    {
        CurrentDataset = apiSet;
        KeywordToMatch = keywordForSearch;
        OutputNode = new TreeViewNode();
        BaseUrl = apiSet.BaseUrl;
    }

    public TreeViewNode Build()
    {
        // A new trie on each Build, so segments from an earlier build are not merged into this
        // one.
        ParserInfo = new ActiveEndpointTreePathParserInfo();
        CurrentDataset?.Paths.ForEach(BuildPaths);

        PopulateTree();

        return OutputNode;
    }

    private void BuildPaths(RestPath path)
    {
        if (ActiveEndpointTreeSearch.IsPathMatched(KeywordToMatch, path))
        {
            ParserInfo.Add(new ActiveEndpointTreeParsedPath(path), path.Operations, 0);
        }
    }

    private void PopulateTree()
    {
        ParserInfo?.VisitedNodes.ForEach(CreateNode);
    }

    private void CreateNode(System.Collections.Generic.KeyValuePair<string, ActiveEndpointTreePathParserInfo> obj)
    {
        AddPathNode(obj.Value);
        AddOperationNode(obj.Value);
    }

    private void AddPathNode(ActiveEndpointTreePathParserInfo value)
    {
        // This check and the one in AddOperationNode exclude each other. For paths "/users" and
        // "/users/{id}", "users" has a child and becomes a folder node, while a lone "/health"
        // puts its operations at the top level.
        if (value.VisitedNodes.Any())
        {
            OutputNode?.Items.Add(new ActiveEndpointTreeRestPathNode(value, BaseUrl, KeywordToMatch));
        }
    }

    private void AddOperationNode(ActiveEndpointTreePathParserInfo value)
    {
        if (!value.VisitedNodes.Any() && value.Operations.Any())
        {
            value.Operations.ForEach(AddOperation);
        }
    }

    private void AddOperation(RestOperation obj)
    {
        // Each operation is tested on its own fields. A path kept because its name matched still
        // shows only the operations whose method, summary, name or resource path contain the
        // keyword.
        if (!ActiveEndpointTreeSearch.IsSearchInOperation(KeywordToMatch, obj))
        {
            return;
        }

        var operationNode = new ActiveEndpointTreeRestOperationNode(obj);
        operationNode = ActiveEndpointTreeDecorateOperationNode.AddBackColor(operationNode, operationNode.Text, KeywordToMatch); //sets a special highlight while keyword match
        OutputNode?.Items.Add(operationNode);
    }
}
