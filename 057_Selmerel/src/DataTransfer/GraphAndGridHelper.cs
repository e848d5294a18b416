/*
 * Turns lineage model objects into the DTOs shown in the graph and grid views. Nodes and edge
 * endpoints are named by an action's LineageDataSource, falling back to its Name. Actions whose
 * template name equals TemplateNames.SQLQueryDestination are always named by Name instead.
 * GraphViewManager calls CreateNode and CreateEdge while walking dependencies, and GridViewManager
 * calls CreateGridRow once per collected document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public static class GraphAndGridHelper
{
    public static LineageGraphEdgeDTO CreateEdge(LineageGraphNode fromNode, LineageGraphNode toNode, LineageViewMode mode)
    {
        LineageGraphEdgeDTO edge;
        // Only Field mode carries column handles; every other mode gets object edges with empty
        // handles.
        if (mode == LineageViewMode.Field)
        {
            edge = CreateEdgeForFieldMode(fromNode, toNode);
        }
        else
        {
            edge = CreateEdgeForObjectMode(fromNode, toNode);
        }

        return edge;
    }

    private static LineageGraphEdgeDTO CreateEdgeForObjectMode(LineageGraphNode fromNode, LineageGraphNode toNode)
    {
        // Edge ends must equal the ActionPath that CreateNode gives the same actions, since both
        // apply the same naming rule.
        var fromAction = LineageManagerBase.GetLineageAction(fromNode.Node);
        var toAction = LineageManagerBase.GetLineageAction(toNode.Node);

        var edge = new LineageGraphEdgeDTO
        {
            Source = fromAction.LineageDataSource ?? fromAction.Name,
            Target = toAction.LineageDataSource ?? toAction.Name,
            SourceHandle = String.Empty,
            TargetHandle = String.Empty,
        };

        // Example: an action with data source "db/orders", Name "n1" and the SQLQueryDestination
        // template first gets Source "db/orders", then Source "n1" here.
        if (UseActionName(fromAction))
        {
            edge.Source = fromAction.Name;
        }

        if (UseActionName(toAction))
        {
            edge.Target = toAction.Name;
        }

        return edge;
    }

    private static LineageGraphEdgeDTO CreateEdgeForFieldMode(LineageGraphNode fromNode, LineageGraphNode toNode)
    {
        var fromAction = LineageManagerBase.GetLineageAction(fromNode.Node);
        var toAction = LineageManagerBase.GetLineageAction(toNode.Node);

        // Handles are parsed from the node names, so a field edge joins two specific columns of
        // the two action nodes.
        var edge = new LineageGraphEdgeDTO
        {
            Source = fromAction.LineageDataSource ?? fromAction.Name,
            Target = toAction.LineageDataSource ?? toAction.Name,
            SourceHandle = NodeNameParser.ParseHandleName(fromNode.Node.Name),
            TargetHandle = NodeNameParser.ParseHandleName(toNode.Node.Name),
        };

        if (UseActionName(fromAction))
        {
            edge.Source = fromAction.Name;
        }

        if (UseActionName(toAction))
        {
            edge.Target = toAction.Name;
        }

        return edge;
    }

    public static LineageGraphNodeDTO CreateNode(LineageAction action)
    {
        // TemplateType is sent as the enum member's name through ToString.
        var node = new LineageGraphNodeDTO
        {
            Name = action.ActionName,
            DocumentPath = action.DocumentName,
            ActionPath = action.LineageDataSource ?? action.Name,
            Type = action.TemplateName,
            TemplateType = action.TemplateType.ToString(),
            ActionId = action.UniqueId,
        };

        if (UseActionName(action))
        {
            node.ActionPath = action.Name;
        }

        return node;
    }

    public static GridViewDTO CreateGridRow(LineageDocument document, List<string> parents)
    {
        // Deployments, jobs and parents are each joined with ", ", and an empty list gives an
        // empty string. ImpactedItem keeps only data sources whose parsed name is non-empty.
        var gridRow = new GridViewDTO
        {
            ImpactedDataAsset = FilePath.GetFileName(document.Name),
            Deployment = String.Join(", ", document.DependsOnDeployments),
            Schedules = String.Join(", ", document.DependsOnJobs),
            ParentAsset = String.Join(", ", parents),
            ImpactedItem = document.DataSources
                .Select(dataSource =>
                    NodeNameParser.ParseName(dataSource))
                .Where(parsedName => !String.IsNullOrEmpty(parsedName))
                .ToList()
        };

        return gridRow;
    }


    /// <summary>
    /// True only for the SQLStatementDestination template, compared by its template name.
    /// </summary>
    private static bool UseActionName(LineageAction action)
    {
        return action.TemplateName == TemplateNames.SQLQueryDestination;
    }
}
