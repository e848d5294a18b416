/*
 * Locates where field values and labels sit in a fixed set of report lines while walking a
 * DocumentItem tree. SetFieldPositions first decides whether an array item is a grid, meaning its
 * fields' labels are not on their value lines. It then places each direct field's label and value,
 * and for a grid it builds one combined column per field name, with its span and alignment, plus a
 * grid pattern. Text is matched with whitespace-bounded regexes in which each space in the
 * searched text stands for any run of whitespace. An item is handled before its Children and
 * Referenced items.
 */
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.Transfer;

// ReSharper disable once InconsistentNaming
internal class TextPositionProcessor
{
    private ReportLine[] _lines;

    public TextPositionProcessor(ReportLine[] lines)
    {
        _lines = lines;
    }

    public void SetFieldPositions(DocumentItem documentItem)
    {
        var isGrid = IsACollectionGrid(documentItem);
        // Non-array items end with IsGrid false, while an array keeps any value it already had.
        documentItem.IsGrid = isGrid;

        // For grid items the label search is skipped for each field, and only value placement
        // runs.
        documentItem.Fields.ForEach(field => SetValueAndLabelPositions(field, isGrid));

        if (isGrid)
        {
            documentItem.CombinedFields = SetGridPositions(documentItem).ToArray().CloneWithXmlSerialization();
            documentItem.IsArray = true;
        }
        else if (documentItem.IsArray)
        {
            // For a plain array, the combined fields are the first instance of each name in item
            // order. For example, items {A,B} and {B,C} give A and B from the first item and C
            // from the second.
            var fieldInstances = documentItem.Items.SelectMany(obj => obj.Fields).ToArray();

            var fieldsWithSameName = fieldInstances.GroupBy(field => field.Name).ToArray();

            documentItem.CombinedFields = fieldsWithSameName
                .SelectMany(group => group)
                .DistinctBy(f => f.Name)
                .ToArray();
        }

        documentItem.Children.ForEach(SetFieldPositions);
        documentItem.Referenced.ForEach(SetFieldPositions);
    }

    private bool IsACollectionGrid(DocumentItem container)
    {
        if (!container.IsArray)
        {
            return false;
        }

        if (container.IsGrid.HasValue)
        {
            return container.IsGrid.Value;
        }

        var fieldsToReturn = GetFieldsToReturn(container);
        // An array is a grid unless every representative field's label is found on its value line,
        // as with column headings printed above the rows. The answer is stored on the container,
        // so later calls reuse it.
        container.IsGrid = !LabelsAreOnTheSameLine(fieldsToReturn);

        return container.IsGrid.Value;
    }

    private static DocumentItem[] GetFieldsToReturn(DocumentItem container)
    {
        var items = container.Items.ToArray();

        var fieldInstances = items.SelectMany(item => item.Fields).ToArray();

        var fieldsWithSameName = fieldInstances.GroupBy(item => item.Name).ToArray();

        var fieldsToReturn = fieldsWithSameName
            .SelectMany(group => group)
            .DistinctBy(item => item.Name)
            .ToArray();

        return fieldsToReturn;
    }

    /// <summary>
    /// An empty field list gives true, so an array without fields is not a grid. Contains is a
    /// case-sensitive substring test, so a label may match inside a longer word.
    /// </summary>
    private bool LabelsAreOnTheSameLine(DocumentItem[] fieldsToReturn)
    {
        return fieldsToReturn.All(field =>
        {
            // If value and label are the same, then the labels are not on the same line
            if (field.Value == field.Label)
            {
                return false;
            }

            // A field whose value line is outside the lines, such as line -1, counts as its label
            // not being on that line.
            return !string.IsNullOrWhiteSpace(field.Label)
                   && field.ValuePosition.Line >= 0 && field.ValuePosition.Line < _lines.Length
                   && _lines[field.ValuePosition.Line].Text.Contains(field.Label);
        });
    }

    /// <summary>
    /// Returns no columns, and leaves GridPattern unchanged, when there are no items or when no
    /// field name is shared by every item.
    /// </summary>
    private DocumentItem[] SetGridPositions(DocumentItem container)
    {
        var collection = container.Items.ToArray();
        if (collection.Length == 0)
        {
            return [];
        }

        // Find fields that repeat across instances
        var repeatingFields = FindRepeatingFields(collection);
        if (!repeatingFields.Any())
        {
            return [];
        }

        var gridFields = new List<DocumentItem>();

        // For each repeating field, consolidate its instances
        foreach (var fieldName in repeatingFields)
        {
            // Takes the first field with this name from each item and drops items that lack it.
            var fieldInstances = collection
                .Select(item => item.Fields.FirstOrDefault(f => f.Name == fieldName))
                .Where(f => f != null)
                .ToArray();

            if (!fieldInstances.Any())
            {
                continue;
            }

            var field = new DocumentItem
            {
                Name = fieldName, Label = fieldInstances[0].Label, ValueLineCount = 1
            }; // Hard-coding the value line count since I'm concerned running other components that may be affected

            var spans = CalculateFieldSpans2(fieldInstances);
            // The column is the leftmost start over all instances, and the line is set to 0.
            field.ValuePosition = new TextPosition(0, spans.SmallestStart);
            field.LargestEnd = spans.LargestEnd;
            field.Alignment = spans.IsLeftAligned ? Alignment.Left : Alignment.Right;

            // Check if this field would intersect with any existing fields
            if (!HasIntersection(field, gridFields))
            {
                gridFields.Add(field);
            }
        }

        // Sort fields by their column position
        gridFields.Sort((a, b) => a.ValuePosition.Column.CompareTo(b.ValuePosition.Column));

        container.GridPattern = GridPatternBuilder.CreateGridPattern(container.Items.ToArray(), _lines);
        return gridFields.ToArray();
    }

    /// <summary>
    /// Spans are half-open, from ValuePosition.Column up to LargestEnd. A new field 10–15 and an
    /// existing one 15–20 do not intersect, while 10–16 does.
    /// </summary>
    private bool HasIntersection(DocumentItem newField, List<DocumentItem> existingFields)
    {
        var newStart = newField.ValuePosition.Column;
        var newEnd = newField.LargestEnd;

        foreach (var existingField in existingFields)
        {
            var existingStart = existingField.ValuePosition.Column;
            var existingEnd = existingField.LargestEnd;

            // Check for overlap
            if (newEnd > existingStart && newStart < existingEnd)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Intersects the field names of every item. For example, {A,B,C}, {A,C} and {C,A,D} leave
    /// {A,C}.
    /// </summary>
    private HashSet<string> FindRepeatingFields(DocumentItem[] collection)
    {
        if (collection.Length == 0)
        {
            return [];
        }

        var commonFields = collection[0].Fields.Select(f => f.Name).ToHashSet();

        foreach (var item in collection.Skip(1))
        {
            var itemFields = item.Fields.Select(f => f.Name).ToHashSet();
            commonFields.IntersectWith(itemFields);
        }

        return commonFields;
    }

    private string CreateGridPattern(List<DocumentItem> gridFields)
    {
        var sb = new StringBuilder();

        foreach (var field in gridFields)
        {
            var length = field.LargestEnd - field.ValuePosition.Column;
            sb.Append($"[{field.Name}:{length}]");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Finds the widest span that any instance's value takes on its own line, and whether the
    /// column is right-aligned. An empty input gives a FieldPosition carrying only an empty name.
    /// </summary>
    private FieldPosition CalculateFieldSpans2(IEnumerable<DocumentItem> fieldInstances)
    {
        var instances = fieldInstances.ToArray();
        if (instances.Length == 0)
        {
            return new FieldPosition(string.Empty);
        }

        var firstInstance = instances[0];
        var grid = firstInstance.Name;

        int smallestStart = int.MaxValue;
        int largestEnd = 0;

        bool left_aligned = true;

        // Search for the field value on its line(s)
        foreach (var instance in instances)
        {
            if (instance.ValuePosition.Line >= 0 && instance.ValuePosition.Line < _lines.Length &&
                !string.IsNullOrEmpty(instance.Value))
            {
                var lineText = _lines[instance.ValuePosition.Line].Text;
                var valueToFind = instance.Value;

                // Handle special formatting like currency symbols
                if (valueToFind.StartsWith("$"))
                {
                    valueToFind = valueToFind.TrimStart('$').TrimStart();
                }

                // Search for the value in the line
                int valueStart = lineText.IndexOf(valueToFind);
                // Fallback for numbers with grouping commas: if '1,200' is not found, '1200' is
                // searched instead, because the comma-free text parses as a decimal.
                if (valueStart < 0 && decimal.TryParse(valueToFind.Replace(",", ""), out _))
                {
                    // Try without commas for numbers
                    valueStart = lineText.IndexOf(valueToFind.Replace(",", ""));
                }

                if (valueStart >= 0)
                {
                    // If the original value had a currency symbol, adjust start position
                    if (instance.Value.StartsWith("$") && valueStart > 0 && lineText[valueStart - 1] == '$')
                    {
                        valueStart--;
                    }

                    // Example: value '$1,200' on the line 'Total  $1200' is found as '1200' at 8,
                    // moved back to 7 for the dollar sign, and gets an end of 7 + 6 = 13.
                    smallestStart = Math.Min(smallestStart, valueStart);

                    // Calculate end position - account for the full original value length
                    var valueEnd = valueStart + instance.Value.Length;
                    largestEnd = Math.Max(largestEnd, valueEnd);
                }
            }
        }

        // If we couldn't find positions in the text, fall back to the ValuePosition values
        if (smallestStart == int.MaxValue)
        {
            smallestStart = instances[0].ValuePosition.Column;
            largestEnd = smallestStart + (instances[0].Value?.Length ?? 0);
        }

        // Check if values are left-aligned or right-aligned by analyzing numeric instances
        // Left if: at least one value doesn't start with $ or isn't numeric
        var allInstancesAreNumericValues = instances.All(f =>
            !string.IsNullOrEmpty(f.Value) && (f.Value.StartsWith("$") || ValueConverter.IsValueValidForType(f.Value, DataType.Real.GetSystemType())));

        // Right alignment needs every instance, including those skipped above, to have a non-empty
        // value that starts with '$' or is valid as a Real. A single empty or text value keeps the
        // column left-aligned.
        if (allInstancesAreNumericValues)
        {
            left_aligned = false;
        }

        return new FieldPosition(grid) { SmallestStart = smallestStart, LargestEnd = largestEnd, IsLeftAligned = left_aligned };
    }

    private int FindCollectionLabelLine(DocumentItem[] fields, int firstLine)
    {
        var labelerField = fields.First();
        if (labelerField.LabelPosition.Line < firstLine)
        {
            return labelerField.LabelPosition.Line;
        }

        var maxLinesToSearch = 5;

        for (var i = firstLine - 1; i >= 0 && firstLine - i <= maxLinesToSearch; i--)
        {
            bool allFieldsFound(DocumentItem currentField)
            {
                var position = FindPosition(currentField, currentField.Label, i);

                return position.Column != -1;
            }

            if (fields.All(allFieldsFound))
            {
                return i;
            }
        }

        return -1; // Indicates that the label line was not found
    }

    private void SetValueAndLabelPositions(DocumentItem field, bool isGrid)
    {
        // Fields whose value line is -1 are left as they are.
        if (field.ValuePosition.Line == -1)
        {
            return;
        }

        if (!isGrid)
        {
            // For non-grid items the label is searched first on the value's line, then on the line
            // above the stored label line, then on the line below it, and the first hit replaces
            // LabelPosition. The nearby lines are tried only when the stored label line is above
            // 0.
            var labelPosition = GetLabelPosition(field, field.ValuePosition.Line);
            if (labelPosition.Column >= 0)
            {
                field.LabelPosition = labelPosition;
            }
            else if (field.LabelPosition.Line > 0)
            {
                labelPosition = GetLabelPosition(field, field.LabelPosition.Line - 1);
                if (labelPosition.Column >= 0)
                {
                    field.LabelPosition = labelPosition;
                }
                else if (field.LabelPosition.Line < _lines.Length - 1)
                {
                    labelPosition = GetLabelPosition(field, field.LabelPosition.Line + 1);
                    if (labelPosition.Column >= 0)
                    {
                        field.LabelPosition = labelPosition;
                    }
                }
            }
        }

        // The label may be after the value, so the line position must not be set again
        if (field.ValuePosition.Line == -1)
        {
            return;
        }

        var line = _lines[field.ValuePosition.Line];
        SetValuePosition(field, line);

        // SetValuePosition leaves the position unchanged when the value is empty or the label
        // reaches the end of the line, and otherwise always sets a column of at least 0. So this
        // retry on the label line runs only when one of those cases left a negative column.
        if (field.ValuePosition.Column < 0)
        {
            field.ValuePosition = FindPosition(field, field.Value, field.LabelPosition.Line);
        }

        // When the value still cannot be placed but the label was found, the field is marked as
        // following its label, and its value is put at column 0 of the label line.
        if (field.ValuePosition.Column < 0 && field.LabelPosition.Column >= 0)
        {
            field.FollowsLabelPattern = true;
            field.ValuePosition.Column = 0;
            field.ValuePosition.Line = field.LabelPosition.Line;
        }
    }

    /// <summary>
    /// Only the first line of a multi-line value is searched, starting just past the label; a
    /// negative label column counts as 0. Example: on the line 'Name: John Smith' with label
    /// 'Name:' at 0, the search starts at 5, and 'John Smith' matches at 1 in the rest, giving
    /// column 6. With no match the column falls back to start + 1, which here is also 6.
    /// </summary>
    private static void SetValuePosition(DocumentItem field, ReportLine line)
    {
        if (string.IsNullOrEmpty(field.Value))
        {
            return;
        }

        var index = field.Value.IndexOf('\n');
        var value = index == -1 ? field.Value : field.Value.Substring(0, index);
        var valueRegex = new Regex(@"(?<=^|\s)" + Regex.Escape(value).Replace(@"\ ", @"\s+") + "(?=\\s|$)");
        var start = Math.Max(field.LabelPosition.Column, 0);
        if (field.Label != null)
        {
            start += field.Label.Length;
        }

        if (start >= line.Text.Length)
        {
            return;
        }

        var valueMatch = valueRegex.Match(line.Text[start..]);
        field.ValuePosition = valueMatch.Success
            ? new TextPosition(line.LineIndex, valueMatch.Index + start)
            : new TextPosition(line.LineIndex, start + 1);
    }

    /// <summary>
    /// Returns Empty for an empty label, otherwise the label's column on that line or -1. The
    /// whitespace bounds stop 'Name' from matching inside 'Username'. The line index must lie
    /// within the lines.
    /// </summary>
    private TextPosition GetLabelPosition(DocumentItem field, int lineIndex)
    {
        var label = field.Label;
        var line = _lines[lineIndex];
        if (string.IsNullOrEmpty(label))
        {
            return TextPosition.Empty;
        }

        var labelRegex = new Regex(@"(?<=^|\s)" + Regex.Escape(label).Replace(@"\ ", @"\s+") + "(?=\\s|$)");
        var match = labelRegex.Match(line.Text);
        return new TextPosition(lineIndex, match.Success ? match.Index : -1);
    }

    /// <summary>
    /// Reads a block that starts at startColumn on startLine and continues down. Lines too short to
    /// reach the column are skipped, and the block ends at the first line whose text at the column
    /// is empty or begins with whitespace. Each piece is cut at its first double space, trimmed and
    /// joined with single spaces, so '12 Main St  Tel' and 'Springfield' give '12 Main St
    /// Springfield'.
    /// </summary>
    private string GetMultilineText(int startLine, int startColumn)
    {
        var result = new StringBuilder();
        for (var i = startLine; i < _lines.Length; ++i)
        {
            var line = _lines[i];
            if (line.Text.Length + 1 > startColumn)
            {
                var str = line.Text[startColumn..];
                if (str.Length == 0 || char.IsWhiteSpace(str[0]))
                {
                    break;
                }

                var extraSpacesStart = str.IndexOf("  ", 0, StringComparison.Ordinal);
                if (result.Length > 0)
                {
                    result.Append(' ');
                }

                result.Append(extraSpacesStart == -1 ? str.Trim() : str[..extraSpacesStart].Trim());
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Looks for the text's first line on startLine from startColumn, and returns Empty for empty
    /// text or a negative line. If that search fails, the field spans several lines and the text
    /// has no line break, the text is compared with the block GetMultilineText reads from the same
    /// point. An exact match after trimming returns that starting point.
    /// </summary>
    private TextPosition FindPosition(DocumentItem field, string text, int startLine, int startColumn = 0)
    {
        TextPosition FindTextPosition(string str)
        {
            var regex = new Regex(@"(?<=^|\s)" + Regex.Escape(str).Replace(@"\ ", @"\s+") + "(?=\\s|$)");
            var line = _lines[startLine];
            var match = regex.Match(line.Text[startColumn..]);
            if (match.Success)
            {
                return new TextPosition { Line = line.LineIndex, Column = match.Index + startColumn };
            }

            return TextPosition.Empty;
        }

        if (string.IsNullOrEmpty(text) || startLine < 0)
        {
            return TextPosition.Empty;
        }

        var firstLineBreakIndex = text.IndexOf('\n');
        var position = FindTextPosition(firstLineBreakIndex >= 0 ? text[..firstLineBreakIndex] : text);
        if (position.Column >= 0)
        {
            return position;
        }

        if (field.ValueLineCount <= 1 || firstLineBreakIndex >= 0)
        {
            return TextPosition.Empty;
        }

        // See what is on the rest of the lines from the start
        var textOnListOfLines = GetMultilineText(startLine, startColumn);
        if (textOnListOfLines.Trim() == text.Trim())
        {
            return new TextPosition(startLine, startColumn);
        }

        return TextPosition.Empty;
    }
}
