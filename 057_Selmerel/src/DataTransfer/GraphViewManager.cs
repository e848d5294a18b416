/*
 * Builds the lineage graph DTO by walking outward from one item. It goes upstream through
 * DependsOn when lineage is requested and downstream through Dependents when impact is requested.
 * Each distinct action gets one graph node and each dependency one edge. Every visited item is
 * also kept as a LineageGraphNode keyed by item name, and GetGraph returns that dictionary
 * alongside the graph. Columns are attached only after the walk ends. State persists on the
 * instance, so a second GetGraph call adds the root name again and Dictionary.Add throws on the
 * duplicate key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Transfer;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.DataTransfer
{
    public class GraphViewManager
    {
        /// <summary>
        /// Visited items keyed by item name; this acts as the visited set that keeps the recursive
        /// walk from looping.
        /// </summary>
        private readonly Dictionary<string, LineageGraphNode> _documentNodes;
        private readonly GraphViewDTO _graph;
        private readonly LineageViewMode _lineageType;

        public GraphViewManager(LineageViewMode mode)
        {
            _documentNodes = new();
            _graph = new();
            _lineageType = mode;
        }

        public (GraphViewDTO, Dictionary<string, LineageGraphNode>) GetGraph(
            LineageItem item,
            bool showLineage,
            bool showImpact,
            LineageManagerBase.LineageItemDelegate getItemDelegate
        )
        {
            BuildNodesAndLinks(item, showLineage, showImpact, getItemDelegate);
            FetchAndAttachColumns();
            return (_graph, _documentNodes);
        }

        private LineageGraphNode BuildNodesAndLinks(
            LineageItem item,
            bool showLineage,
            bool showImpact,
            LineageManagerBase.LineageItemDelegate getItemDelegate
        )
        {
            var node = CreateLineageGraphNode(item);

            var lineageAction = LineageManagerBase.GetLineageAction(item);

            var graphNode = GraphAndGridHelper.CreateNode(lineageAction);

            // Items that resolve to the same action share one graph node, matched on ActionId and
            // ActionPath.
            if (!_graph.Nodes.Any(node =>
                    node.ActionId == graphNode.ActionId &&
                    node.ActionPath == graphNode.ActionPath))
            {
                _graph.Nodes.Add(graphNode);
            }

            if (showLineage)
            {
                BuildLineageLinks(item, getItemDelegate, node);
            }

            if (showImpact)
            {
                BuildImpactLinks(item, getItemDelegate, node);
            }

            return node;
        }

        private LineageGraphNode CreateLineageGraphNode(LineageItem item)
        {
            var node = new LineageGraphNode(
                item,
                LineageManagerBase.PathResolver.GetNodeName(item)
            );

            if (item is LineageElement element)
            {
                node.Expressions = element.Expressions;
            }

            // The item is recorded before its dependencies are followed, so a cycle back to it
            // finds the entry and only adds an edge.
            _documentNodes.Add(item.Name, node);

            return node;
        }

        private void BuildLineageLinks(
            LineageItem item,
            LineageManagerBase.LineageItemDelegate getItemDelegate,
            LineageGraphNode node
        )
        {
            foreach (string dependsOn in item.DependsOn)
            {
                // Self-references are skipped so an item never gets an edge to itself.
                if (dependsOn == item.Name)
                {
                    continue;
                }

                var dependsOnItem = getItemDelegate(dependsOn);

                LineageGraphNode dependsOnNode = null;
                if (!_documentNodes.ContainsKey(dependsOn))
                {
                    // Recursion here follows lineage only, so an upstream item's other dependents
                    // are not pulled in. An item reached earlier from the impact side is not
                    // expanded upstream again.
                    dependsOnNode = BuildNodesAndLinks(dependsOnItem, true, false, getItemDelegate);
                }
                else
                {
                    dependsOnNode = _documentNodes[dependsOn];
                }

                var edge = GraphAndGridHelper.CreateEdge(dependsOnNode, node, _lineageType);

                _graph.Edges.Add(edge);
            }
        }

        private void BuildImpactLinks(
            LineageItem item,
            LineageManagerBase.LineageItemDelegate getItemDelegate,
            LineageGraphNode node
        )
        {
            foreach (string dependent in item.Dependents)
            {
                if (dependent == item.Name)
                {
                    continue;
                }

                var dependEsonItem = getItemDelegate(dependent);

                LineageGraphNode dependEsonNode = null;
                if (!_documentNodes.ContainsKey(dependent))
                {
                    dependEsonNode = BuildNodesAndLinks(dependEsonItem, false, true, getItemDelegate);
                }
                else
                {
                    dependEsonNode = _documentNodes[dependent];
                }


                // Edges always point downstream: here from the item to its dependent, just as
                // lineage edges run from the dependency to the item.
                var edge = GraphAndGridHelper.CreateEdge(node, dependEsonNode, _lineageType);

                _graph.Edges.Add(edge);
            }
        }

        private void FetchAndAttachColumns()
        {
            // Each parallel iteration writes only to its own node's lists. Every main-graph
            // element sharing the node's ActionId becomes a column, and all elements are scanned
            // once for each node.
            Parallel.ForEach(_graph.Nodes, node =>
            {
                var columns = LineageManagerBase.MainGraphSource.Elements
                    .Where(e => e.ActionId == node.ActionId);


                foreach (var column in columns)
                {
                    node.Columns.Add(column.ElementPath);

                    // Only columns with at least one expression get an entry pairing the column
                    // path with those expressions.
                    if (column.Expressions.Count > 0)
                    {
                        node.Expressions.Add(new LineageColumnExpression
                            { ColumnName = column.ElementPath, Expressions = column.Expressions });
                    }
                }
            });
        }
    }
}
