/*
 * Builds the document-level lineage view. The item path is looked up among the filtered graph's
 * documents, and the base class's GenerateGridAndGraph walks outward from it, using GetDocument to
 * resolve every dependency path.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class DocumentLineageManager : LineageManagerBase, ILineageManager
{
    public DocumentLineageManager(
        IServerComponentHost host,
        string path,
        bool hideAllTransformation
    ) : base(host, path, hideAllTransformation)
    {
    }

    public override LineageViewMode LineageType { get; set; } = LineageViewMode.Document;

    public override LineageVisualizer GetGraphAndGrid(bool showLineage, bool showImpact)
    {
        // Only an empty path is rejected here; there is no null check after the lookup, so an
        // unknown path reaches GenerateGridAndGraph as whatever GetValueOrDefault yields for a
        // missing key.
        if (string.IsNullOrEmpty(ItemPath))
        {
            throw new Exception(Messages.LineageNotExists.Text);
        }

        var rootDocument = FilteredGraph.Documents.GetValueOrDefault(ItemPath);

        var visualizer = GenerateGridAndGraph(rootDocument, showLineage, showImpact, GetDocument);

        return visualizer;
    }


    private LineageItem GetDocument(string path)
    {
        return FilteredGraph.Documents.GetValueOrDefault(path);
    }
}
