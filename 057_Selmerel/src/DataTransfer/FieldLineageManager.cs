/*
 * Builds the field-level lineage view for one element path. GetGraphAndGrid resolves the path
 * first, rewriting it into its consolidated data-source form when the element is absent from the
 * filtered graph. It then looks the element up and copies template and action details onto it from
 * a related source or destination action. Finally it hands the element to the base class's
 * GenerateGridAndGraph, with GetElement as the lookup. A missing path, element or parent action
 * ends in an exception carrying the LineageNotExists message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class FieldLineageManager : LineageManagerBase, ILineageManager
{
    public FieldLineageManager(
        IServerComponentHost host,
        string path,
        bool hideAllTransformation
    ) : base(host, path, hideAllTransformation)
    {
    }

    public override LineageViewMode LineageType { get; set; } = LineageViewMode.Field;

    public override LineageVisualizer GetGraphAndGrid(bool showLineage, bool showImpact)
    {
        var resolvedItemPath = ResolveItemPath();

        if (string.IsNullOrEmpty(resolvedItemPath))
        {
            throw new Exception(Messages.LineageNotExists.Text);
        }

        var rootElement = FilteredGraph.Elements.GetValueOrDefault(resolvedItemPath);
        if (rootElement == null)
        {
            throw new Exception(Messages.LineageNotExists.Text);
        }
        // The element's own fields are overwritten here and the same object is returned, so the
        // graph walk starts from the rewritten element.
        var fixedElement = FixElementTemplateTypes(showImpact, showLineage, rootElement);
        var visualizer = GenerateGridAndGraph(fixedElement, showLineage, showImpact, GetElement);

        var lineageAction = GetLineageAction(rootElement);
        if (lineageAction != null)
        {
            // RootPath prefers the action's LineageDataSource and falls back to its Name.
            visualizer.RootPath = lineageAction.LineageDataSource ?? lineageAction.Name;
        }

        return visualizer;
    }

    private string ResolveItemPath()
    {
        var resolvedItemPath = ItemPath;

        // The main graph is consulted only when the path is missing from the filtered graph; the
        // element must exist there, and its parent action is found by the element's
        // PathUptoAction.
        if (!string.IsNullOrEmpty(resolvedItemPath) && !FilteredGraph.Elements.Contains(ItemPath))
        {
            var itemElement = MainGraphSource.Elements.GetValueOrDefault(ItemPath);

            if (itemElement == null)
            {
                throw new Exception(Messages.LineageNotExists.Text);
            }

            var parentAction = MainGraphSource.DocumentActions.GetValueOrDefault(itemElement.PathUptoAction);

            if (parentAction == null)
            {
                throw new Exception(Messages.LineageNotExists.Text);
            }

            if (Filters.ConsolidateDataSources && !string.IsNullOrEmpty(parentAction.LineageDataSource))
            {
                // Builds three parts joined by PathDelimiter (the ConsolidatedDataSource prefix,
                // the action's LineageDataSource, the element path), which GetGraphAndGrid then
                // looks up in the filtered graph.
                resolvedItemPath = $"{ConsolidatedDataSource}{PathDelimiter}{parentAction.LineageDataSource}{PathDelimiter}{itemElement.ElementPath}";
            }
            else
            {
                // Without consolidation the original path is kept, so it can still be missing from
                // the filtered graph and fail later in GetGraphAndGrid.
                resolvedItemPath = ItemPath;
            }
        }

        return resolvedItemPath;
    }

    private LineageElement FixElementTemplateTypes(
        bool showImpact,
        bool showLineage,
        LineageElement rootElement
    )
    {
        LineageAction rootActionTemplateDataExtractPath = null;
        // Impact takes priority when both flags are set and aligns the root with a Source action.
        // Lineage alone aligns it with a Destination action. With neither flag set, the element is
        // returned unchanged.
        if (showImpact)
        {
            rootActionTemplateDataExtractPath = GetRootActionByTemplateType(FlowActionTemplateType.Source, rootElement);
        }
        else if (showLineage)
        {
            rootActionTemplateDataExtractPath =
                GetRootActionByTemplateType(FlowActionTemplateType.Destination, rootElement);
        }

        if (rootActionTemplateDataExtractPath is not null)
        {
            rootElement.TemplateName = rootActionTemplateDataExtractPath.TemplateName;
            rootElement.Action = rootActionTemplateDataExtractPath.ActionName;
            rootElement.ActionId = rootActionTemplateDataExtractPath.UniqueId;
        }

        return rootElement;
    }

    private LineageAction GetRootActionByTemplateType(
        FlowActionTemplateType templateType,
        LineageElement originalRootElement
    )
    {
        // Example: the element's action has data source "orders"; an impact view asks for Source,
        // so the first Source action with data source "orders" supplies the name, template and id.
        // If no action matches, the element's own action is used, or null if that is missing too.
        var rootAction = MainGraphSource.DocumentActions.FirstOrDefault(action =>
            action.UniqueId == originalRootElement.ActionId);

        var lineageAction = MainGraphSource.DocumentActions.FirstOrDefault(action =>
            action.LineageDataSource == rootAction?.LineageDataSource &&
            action.TemplateType == templateType);
        return lineageAction ?? rootAction;
    }

    /// <summary>
    /// Lookup passed to the base class for following dependency paths; it reads only the filtered
    /// graph.
    /// </summary>
    private LineageItem GetElement(string path)
    {
        return FilteredGraph.Elements.GetValueOrDefault(path);
    }
}
