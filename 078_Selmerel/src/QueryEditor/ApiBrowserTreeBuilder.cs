/*
 * Turns a RestApiSet into the top-level nodes of the API browser tree. Build feeds each path that
 * matches the search keyword into a fresh PathParserInfo, then visits its top-level entries. An
 * entry with child entries becomes one path node. An entry without child entries adds its
 * keyword-matching operations directly as highlighted operation nodes. Every node receives the
 * base URL captured from the set at construction.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
namespace Selmerel.QueryEditor
{
	public class ApiBrowserTreeBuilder
	{
		readonly string BaseUrl;
		readonly RestApiSet CurrentDataset;
		readonly string    KeywordToMatch;
		readonly List<TreeViewNode> OutputNode;

		PathParserInfo ParserInfo;
		public ApiBrowserTreeBuilder(RestApiSet apiSet, string keywordForSearch)
		{
			CurrentDataset = apiSet;
			KeywordToMatch = keywordForSearch;
			OutputNode     = new List<TreeViewNode>();
			BaseUrl        = apiSet.BaseUrl;
		}

		public List<TreeViewNode> Build()
		{
			ParserInfo = new PathParserInfo();
			CurrentDataset?.Paths?.ForEach(BuildPaths);

			PopulateTree();
			return OutputNode;
		}

		private void BuildPaths(RestPath path)
		{
			if (ApiBrowserSearch.IsPathMatched(KeywordToMatch, path))
				ParserInfo.Add(new ParsedPath(path), path.Operations);
		}
		private void PopulateTree()
		{
			ParserInfo?.VisitedNodes.ForEach(CreateNode);
		}
		private void CreateNode(KeyValuePair<string, PathParserInfo> obj)
		{
			AddPathNode(obj.Value);
			AddOperationNode(obj.Value);
		}
		private void AddPathNode(PathParserInfo value)
		{
			// An entry with children becomes a path node, and AddOperationNode then skips it. An
			// entry with neither children nor operations produces nothing.
			if (value.VisitedNodes.Any())
				OutputNode?.Add(new RestPathNode(value, BaseUrl, KeywordToMatch));
		}
		private void AddOperationNode(PathParserInfo value)
		{
			if (!value.VisitedNodes.Any() && value.Operations.Any())
				value.Operations.ForEach(AddOperation);
		}
		private void AddOperation(RestOperation obj)
		{
			if (!ApiBrowserSearch.IsSearchInOperation(KeywordToMatch, obj))
				return;

			var node = new RestOperationNode(obj, BaseUrl);
			// Returns the node with its background set according to how its text matches the
			// keyword.
			node     = DecorateOperationNode.AddBackColor(node, node.Text, KeywordToMatch);
			OutputNode?.Add(node);
		}
	}
}
