/*
 * Turns the JSON text that describes a document's structure into a ReportLayout tree.
 * BuildReportLayout repairs the JSON, converts it into a DocumentItem tree, post-processes that
 * tree and assigns text positions from the report lines. ProcessItems then walks the tree
 * recursively, turning field items into layout fields and all other items into child or referenced
 * layouts. When the document has no combined fields, a second pass builds floating label patterns
 * and rebases field lines within each region. The Lines and Document fields are set inside
 * BuildReportLayout and read by the pattern helpers, so those helpers only work after that call.
 */
using Selmerel.Core;
using System.Text.Json;

namespace Selmerel.Transfer;

/// <summary>
/// Handles the conversion of JSON document structure to an internal model which then
/// can then be used to build a report layout.
/// </summary>
internal class JsonToLayoutConverter
{
    private ReportLayoutBuilderOptions Options;
    private ReportLine[] Lines;
    private DocumentItem Document;

    public JsonToLayoutConverter(ReportLayoutBuilderOptions options)
    {
        Options = options;
        // Starts as an empty array so nothing reads a null Lines before BuildReportLayout replaces
        // it.
        Lines = [];
    }

    public ReportLayout BuildReportLayout(string json, ReportLine[] lines)
    {
        // The repaired text is what gets parsed below and also what the debug branch writes to
        // disk.
        json = new CleanupAndFixJson().AttemptJsonRepair(json);

        // The pattern helpers index this array by each field's StartLine, so it must be filled
        // before SetPatternForLabelValue runs.
        Lines           = Options.Lines;
        Document        = DocumentItemBuilder.Convert(json, lines);

        Document = DocumentItemPostprocessor.PostProcess(Document);

        var textPositionProcessor = new TextPositionProcessor(lines);

        textPositionProcessor.SetFieldPositions(Document);

        if (JaldaLinContext.IsDebug)
        {
            // In debug mode, the repaired JSON is saved beside Options.FilePath with its extension
            // changed to .json.
            var jsonFilePath = Path.ChangeExtension(Options.FilePath, ".json");
            FilePath.WriteAllText(jsonFilePath, json);
        }

        var reportLayout = new ReportLayout
        {
            Name       = "Record",
            RegionType = RegionType.Top,
        };

        // With combined fields, the whole document is processed as one item. Otherwise its
        // top-level items are processed directly and then get label-value patterns.
        if (Document.CombinedFields.Count() > 0)
        {
            ProcessItems([Document], reportLayout, true);
        }
        else
        {
            List<DocumentItem> items = Document.Items;
            ProcessItems(items, reportLayout, true);
            SetPatternForLabelValue(reportLayout);
        }

        return ApplyHeuristics(reportLayout);
    }

    /// <summary>
    /// Field items become layout fields on this layout. Every other item becomes a new Data region
    /// that is either placed under Children or Referenced, or skipped, and is filled by a recursive
    /// call.
    /// </summary>
    private static void ProcessItems(
        IEnumerable<DocumentItem> items, 
        ReportLayout layout, 
        bool isTop = false)
    {
        var docItems = items.ToArray();

        // A field is skipped when the layout already holds a field with the same name, compared
        // case-insensitively.
        var fields = docItems
            .Where(item => item.IsField).Select(@field => @field.CreateField())
            .Where(@field => !layout.Fields.Cast<ReportLayoutField>().Any(f => f.Name.Equals(@field.Name, StringComparison.OrdinalIgnoreCase)));

        fields.ForEach(item => layout.Fields.Add(item));

        foreach (var childItem in docItems.Where(item => !item.IsField))
        {

            var childLayout = new ReportLayout
            {
                Name        = childItem.Name.MakeValidName(),
                Description = childItem.Label,
                RegionType  = RegionType.Data,
            };


            if (isTop)
            {
                childLayout.RegionType = RegionType.Data;
            }

            // An array item becomes a repeating region. A table is used only when IsGrid is true;
            // false or null gives label-value.
            if (childItem.IsArray)
            {
                // An array with no elements produces no region at all.
                if (childItem.Items.Count == 0)
                    continue;

                childLayout.RegionFormat = childItem.IsGrid == true
                    ? RegionFormat.Table
                    : RegionFormat.LabelValue;

                // Only the first element serves as the template. Its own fields are swapped for
                // the array's combined fields before recursing, which changes the document tree in
                // place.
                var firstItem = childItem.Items.First();
                firstItem.Items.RemoveAll(field => field.IsField);
                firstItem.Items.AddRange(childItem.CombinedFields);

                ProcessItems(firstItem.Items, childLayout);
                childLayout!.RegionType = RegionType.Data;
                // Any patterns gathered during the recursive call are dropped, so a table keeps
                // only its grid pattern and other arrays keep none.
                childLayout.Patterns!.Clear();

                if (childItem.IsGrid == true &&
                    !string.IsNullOrEmpty(childItem.GridPattern))
                {
                    childLayout.Patterns.Add(new LinePattern
                    {
                        PatternText = childItem.GridPattern
                    });
                }

                // At the top level, if no fields were added, the array region goes to Referenced.
                // Otherwise it becomes a child, unless a child with that name already exists.
                if (isTop && layout.Fields.Count == 0)
                {
                    layout.Referenced.Add(childLayout);
                }
                else
                {
                    if (!layout.Children.Contains(childLayout.Name))
                        layout.Children.Add(childLayout);
                }
            }
            else
            {
                // A non-array item is skipped when a referenced layout with the same name is
                // already present.
                if (layout.Referenced.Contains(childLayout.Name))
                    continue;

                ProcessItems(childItem.Items, childLayout);
                childLayout!.RegionType = RegionType.Data;
                layout.Referenced.Add(childLayout);
            }
        }
    }

    private ReportLayout? ApplyHeuristics(ReportLayout reportLayout)
    {
        ChainReferencedLayouts(reportLayout);

        if (reportLayout.Fields.Count > 0)
        {
            // We need to wrap it into another layout to allow chained layouts since referenced only works for top region.
            var top = new ReportLayout
            {
                Name       = "Record",
                RegionType = RegionType.Top,
            };

            reportLayout.Name       = "Data";
            reportLayout.RegionType = RegionType.Data;

            top.Referenced.Add(reportLayout);
            
            reportLayout = top;
        }

        return reportLayout;
    }

    /// <summary>
    /// Turns the flat Referenced list into a chain. For example, [A, B, C] becomes Referenced [A],
    /// with B a child of A and C a child of B. Each next layout is added as a child whatever its
    /// format.
    /// </summary>
    private void ChainReferencedLayouts(ReportLayout layout)
    {
        // A null layout, or one with zero or one referenced layouts, is left unchanged.
        if (layout?.Referenced.Count is not > 1)
            return;

        List<ReportLayout> layouts = layout.Referenced.Cast<ReportLayout>().ToList();
        layout.Referenced.Clear();
        layout.Referenced.Add(layouts[0]);

        for (int i = 0; i < layouts.Count - 1; i++)
        {
            var current = layouts[i];
            var next    = layouts[i + 1];

            if (next.RegionFormat == RegionFormat.Table)
            {
                current.Children.Add(next);
            }
            else
            {
                current.Children.Add(next);
            }
        }
    }

    private void SetPatternForGrid(ReportLayout layout)
    {
        var fields = layout.Fields.Cast<ReportLayoutField>().ToArray();
        fields.ForEach(item => item.StartLine = 0);
        // Any field spanning more than one line makes the region end with its last field rather than
        // by line count.
        layout.EndType = fields.Any(item => item.LineCount > 1) ? RegionEndType.LastFieldEnds : RegionEndType.LineCount;
    }

    /// <summary>
    /// Recursively builds patterns for this layout, its referenced layouts and its label-value
    /// children. Table children are handled by SetPatternForGrid.
    /// </summary>
    private void SetPatternForLabelValue(ReportLayout layout)
    {
        BuildPattern(layout);

        layout.Referenced.Cast<ReportLayout>().ForEach(SetPatternForLabelValue);
        layout.Children.Cast<ReportLayout>().Where(item => item.RegionFormat == RegionFormat.Table).ForEach(SetPatternForGrid);
        layout.Children.Cast<ReportLayout>().Where(item => item.RegionFormat == RegionFormat.LabelValue).ForEach(SetPatternForLabelValue);
    }

    /// <summary>
    /// Builds a floating pattern from one field's label. Sets LineCount to the span of the labelled
    /// fields, then rebases field lines and optionally anchors fields to their labels. If no
    /// labelled field is found, or its label cannot be located on its line, the method returns
    /// before any of these changes.
    /// </summary>
    private void BuildPattern(ReportLayout layout)
    {
        var pattern = (LinePattern)layout.Pattern;
        layout.Pattern = pattern;

        ReportLayoutField[] fields = layout.Fields.Cast<ReportLayoutField>()
            .Where(item => !string.IsNullOrWhiteSpace(item.FieldLabel))
            .OrderBy(item => item.StartLine)
            .ThenBy(item => item.StartColumn)
            .ToArray();

        if (fields.Length == 0)
            return;

        // The pattern field is the earliest field whose label text appears on its own line in
        // Lines.
        var patternField = FindFieldWithLabel(layout);

        if (patternField == null)
            return;

        int labelPosition = FindLabelPosition(patternField);

        if (labelPosition == -1)
            return;

        // The label is indented to its matched column. For example, a match index of 9 gives nine
        // spaces followed by the label.
        pattern.PatternText = new string(' ', labelPosition) + patternField.FieldLabel;
        pattern.IsFloatingPattern = true;

        var firstField = fields.First(item => item.StartLine == fields.Min(minField => minField.StartLine));
        var lastField  = fields.First(item => item.StartLine == fields.Max(maxField => maxField.StartLine));

        layout.LineCount = (lastField.StartLine + lastField.LineCount) - firstField.StartLine;
        layout.EndType = RegionEndType.LineCount;

        // Rebasing must come after the LineCount calculation, which relies on the original line
        // numbers.
        AdjustFieldPositionsRelativeToPatternLine(layout, patternField);

        fields.ForEach(SetFieldPositionRelativeToLabel);
    }

    /// <summary>
    /// Returns the lowest-line field that has a label, a non-negative StartLine and label text
    /// present on that line of Lines, or null if none qualifies. The StartLine check keeps the
    /// Lines index from going negative.
    /// </summary>
    private ReportLayoutField? FindFieldWithLabel(ReportLayout layout)
    {
        var field = layout.Fields
            .Cast<ReportLayoutField>()
            .OrderBy(item => item.StartLine)
            .FirstOrDefault(field =>
                       !string.IsNullOrWhiteSpace(field.FieldLabel) 
                       && field.StartLine >= 0 
                       && Lines[field.StartLine].Text.Contains(field.FieldLabel));
        return field;
    }

    /// <summary>
    /// Does nothing unless MakeFieldsRelativeToLabels is set and the item's label has a known line.
    /// A value on the label's line follows the escaped label plus whitespace as a regex. A value on
    /// the next line uses the label as a literal preceding string. Any other distance leaves the
    /// field unchanged.
    /// </summary>
    private void SetFieldPositionRelativeToLabel(ReportLayoutField field)
    {
        if (!Options.MakeFieldsRelativeToLabels) 
            return;

        DocumentItem item = field.DocumentItem!;

        if(string.IsNullOrEmpty(field.FieldLabel) || field.DocumentItem.LabelPosition.Line == -1)
            return;

        if(item.LabelPosition.Line == item.ValuePosition.Line)
        {
            field.PositionType = FieldPositionType.FollowsStringInCurrentLine;
            field.RegularExpressionMatch = true;
            field.PrecedingString = System.Text.RegularExpressions.Regex.Escape(item.Label) + "\\s+";
        }
        else if(item.LabelPosition.Line == item.ValuePosition.Line - 1)
        {
            field.PositionType    = FieldPositionType.StringInPreviousLine;
            field.PrecedingString = item.Label;
        }
    }

    private static void AdjustFieldPositionsRelativeToPatternLine(ReportLayout layout, ReportLayoutField patternField)
    {
        ReportLayoutField[] fields = layout.Fields.Cast<ReportLayoutField>()
            .Where(item => !string.IsNullOrWhiteSpace(item.Description))
            .OrderBy(item => item.StartLine)
            .ThenBy(item => item.StartColumn)
            .ToArray();

        layout.Pattern.ApplyToLine = 0;

        var firstField = fields.First(item => item.StartLine == fields.Min(minField => minField.StartLine));
        if (patternField == firstField)
        {
            layout.Pattern.ApplyToLine = 0;
        }
        else
        {
            layout.Pattern.ApplyToLine = patternField.StartLine - firstField.StartLine;
        }

        int relativeLineIndex = firstField.StartLine;
        foreach (var field in fields)
        {
            field.StartLine -= relativeLineIndex;
        }
    }

    /// <summary>
    /// Returns the index where the label first matches on the field's line as a whole word,
    /// optionally followed by a colon, or -1 if there is no match.
    /// </summary>
    private int FindLabelPosition(ReportLayoutField field)
    {
        string labelText = field.FieldLabel;
        var line = Lines[field.StartLine];

        if (string.IsNullOrEmpty(labelText))
        {
            return -1;
        }

        var regex = new System.Text.RegularExpressions.Regex(@"(^|\s)" + System.Text.RegularExpressions.Regex.Escape(labelText) + @":?(\s|$)");
        var match = regex.Match(line.Text);

        if (!match.Success) 
            return -1;

        // When the label is preceded by whitespace, the match starts at that whitespace character
        // rather than at the label itself.
        return match.Index;
    }

    /// <summary>
    /// Serializes an item tree to an indented file, including public fields as well as properties.
    /// </summary>
    private static void WriteToJson(string filePath, DocumentItem topItem)
    {
        var options = new JsonSerializerOptions
        {
            WriteIndented = true,
            IncludeFields = true,
        };

        string jsonString = JsonSerializer.Serialize(topItem, options);

        File.WriteAllText(filePath, jsonString);
    }
}
