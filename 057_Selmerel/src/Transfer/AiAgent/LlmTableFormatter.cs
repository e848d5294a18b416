using Selmerel.Core;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Provides formatting methods for IDataObject and IMetaObject collections into tabular formats.
/// This includes text-based tables with aligned columns and markdown tables.
/// </summary>
public static class LlmTableFormatter
{
    /// <param name="dataObject">The IDataObject or IMetaObject to format as a table.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject is null.</exception>
    public static string FormatAsTable(IDataObject dataObject, bool includeHeader = true, int? maxRows = null, string columnSeparator = "|")
    {
        // Wraps the single object in a one-item array, so single and multiple inputs share one
        // layout path.
        if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));

        return FormatMultipleAsTable(new[] { dataObject }, includeHeader, maxRows, columnSeparator);
    }

    /// <param name="dataObjects">The collection of compatible IDataObjects sharing the same IMetaObject.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObjects is null.</exception>
    public static string FormatMultipleAsTable(IEnumerable<IDataObject> dataObjects, bool includeHeader = true, int? maxRows = null, string columnSeparator = "|")
    {
        if (dataObjects == null) throw new ArgumentNullException(nameof(dataObjects));

        var dataList = dataObjects.ToList();
        // An empty sequence returns an empty string with no header, because there is no first
        // object to read the column structure from.
        if (dataList.Count == 0) return string.Empty;

        // Use the meta from the first object to determine table structure
        var meta = dataList[0].Meta;
        // Columns come only from the first object's meta, so every later object must share that
        // structure or GetValue(i) reads the wrong fields.
        var elements = meta.Elements.Cast<IMetaElement>().ToList();

        // Calculate column widths considering both headers and data values
        var columnWidths = new int[elements.Count];
        for (int i = 0; i < elements.Count; i++)
        {
            // A column starts as wide as its header name, so a short value never makes it narrower
            // than its title.
            columnWidths[i] = elements[i].Name.Length;

            // Check all data objects for this column's width
            foreach (var dataObject in dataList)
            {
                // Widths are measured over every object, including rows later cut by maxRows. This
                // keeps the alignment the same whatever the limit. Null values count as width 0.
                var valueStr = dataObject.GetValue(i)?.ToString() ?? string.Empty;
                // For example, a header "Id" (2) with values "7" and "1234" gives a width of 4.
                columnWidths[i] = Math.Max(columnWidths[i], valueStr.Length);
            }
        }

        // Build the table
        var result = new StringBuilder();

        // Add header row if requested
        if (includeHeader)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                // The separator is padded with a space on each side, so the dash line below must
                // also add 2 characters per separator to line up.
                if (i > 0) result.Append($" {columnSeparator} ");
                result.Append(elements[i].Name.PadRight(columnWidths[i]));
            }
            result.AppendLine();

            // Add separator line
            for (int i = 0; i < elements.Count; i++)
            {
                // This is the dash form of " | ". For example, widths 2 and 4 give "--|----" under
                // "Id | Name".
                if (i > 0) result.Append($"-{columnSeparator}-");
                result.Append(new string('-', columnWidths[i]));
            }
            result.AppendLine();
        }

        // Add data rows
        int rowsToProcess = maxRows.HasValue ? Math.Min(dataList.Count, maxRows.Value) : dataList.Count;
        
        for (int rowIndex = 0; rowIndex < rowsToProcess; rowIndex++)
        {
            var dataObject = dataList[rowIndex];

            for (int colIndex = 0; colIndex < elements.Count; colIndex++)
            {
                if (colIndex > 0) result.Append($" {columnSeparator} ");

                var value = dataObject.GetValue(colIndex);
                var formattedValue = value?.ToString() ?? string.Empty;

                // Values are padded to the column width, so the last column also carries trailing
                // spaces.
                result.Append(formattedValue.PadRight(columnWidths[colIndex]));
            }
            result.AppendLine();
        }

        // Add truncation notice if we limited the rows
        if (maxRows.HasValue && dataList.Count > maxRows.Value)
        {
            result.AppendLine($"[{dataList.Count - maxRows.Value} more rows...]");
        }

        return result.ToString();
    }

    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childIndex">The zero-based index of the child array to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when childIndex is out of range.</exception>
    public static string FormatChildAsTable(IDataObject dataObject, int childIndex, bool includeHeader = true, int? maxRows = null, string columnSeparator = "|")
    {
        if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));
        // Bounds are checked against the child definitions in the meta, not against the data, so a
        // valid index may still hold a null child.
        if (childIndex < 0 || childIndex >= dataObject.Meta.Children.Count)
            throw new ArgumentOutOfRangeException(nameof(childIndex));

        var child = dataObject.GetChild(childIndex);
        // A null child yields an empty table rather than an exception.
        if (child == null) return string.Empty;

        // Convert the child to IDataObjects - child should be a collection
        var childDataObjects = child.Cast<IDataObject>();
        return FormatMultipleAsTable(childDataObjects, includeHeader, maxRows, columnSeparator);
    }

    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childName">The name of the child array to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject or childName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified child is not found.</exception>
    public static string FormatChildAsTable(IDataObject dataObject, string childName, bool includeHeader = true, int? maxRows = null, string columnSeparator = "|")
    {
        if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));
        if (string.IsNullOrEmpty(childName)) throw new ArgumentException("Child name cannot be null or empty", nameof(childName));

        // The name is resolved through the meta, so an unknown name fails here before any data is
        // read.
        var childIndex = dataObject.Meta.GetChildIndex(childName);
        if (childIndex < 0) throw new ArgumentException($"Child '{childName}' not found", nameof(childName));

        return FormatChildAsTable(dataObject, childIndex, includeHeader, maxRows, columnSeparator);
    }

    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedIndex">The zero-based index of the referenced object to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns, or empty string if reference is null.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when referencedIndex is out of range.</exception>
    public static string FormatReferencedAsTable(IDataObject dataObject, int referencedIndex, bool includeHeader = true, string columnSeparator = "|")
    {
        if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));
        if (referencedIndex < 0 || referencedIndex >= dataObject.Meta.Referenced.Count)
            throw new ArgumentOutOfRangeException(nameof(referencedIndex));

        // Check if the referenced object is null
        if (dataObject.IsReferencedNull(referencedIndex))
            return string.Empty;

        // For a single referenced object, we format it as if it's a collection with one item
        var referencedObject = dataObject.GetReferenced(referencedIndex);
        // Passing null for maxRows means a referenced object is never truncated.
        return FormatAsTable(referencedObject, includeHeader, null, columnSeparator);
    }

    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="columnSeparator">The character or string to use as column separator. Default is "|".</param>
    /// <returns>A formatted table string with aligned columns, or empty string if reference is null.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject or referencedName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified referenced object is not found.</exception>
    public static string FormatReferencedAsTable(IDataObject dataObject, string referencedName, bool includeHeader = true, string columnSeparator = "|")
    {
        if (dataObject == null) throw new ArgumentNullException(nameof(dataObject));
        if (string.IsNullOrEmpty(referencedName)) throw new ArgumentException("Referenced name cannot be null or empty", nameof(referencedName));

        var referencedIndex = dataObject.Meta.GetReferencedIndex(referencedName);
        if (referencedIndex < 0) throw new ArgumentException($"Referenced object '{referencedName}' not found", nameof(referencedName));

        return FormatReferencedAsTable(dataObject, referencedIndex, includeHeader, columnSeparator);
    }

    /// <summary>
    /// Formats an IDataObject as a pipe-separated table with a header row,
    /// suitable for inclusion in <i>.md</i> files and AI chat windows.
    /// </summary>
    /// <param name="dataObject">The IDataObject or IMetaObject to format as a markdown table.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A pipe-separated table string.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject is null.</exception>
    public static string FormatAsMarkdownTable(IDataObject dataObject, int? maxRows = null)
    {
        // This uses the aligned text-table layout with "|" separators; it is the same as
        // FormatAsTable with a header.
        return FormatAsTable(dataObject, includeHeader: true, maxRows: maxRows, columnSeparator: "|");
    }

    /// <summary>
    /// Formats a collection of compatible IDataObjects as a pipe-separated table with a header row,
    /// suitable for inclusion in <i>.md</i> files and AI chat windows.
    /// </summary>
    /// <param name="dataObjects">The collection of compatible IDataObjects sharing the same IMetaObject.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A pipe-separated table string.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObjects is null.</exception>
    public static string FormatMultipleAsMarkdownTable(IEnumerable<IDataObject> dataObjects, int? maxRows = null)
    {
        // This matches FormatMultipleAsTable with a header and "|" separators.
        return FormatMultipleAsTable(dataObjects, includeHeader: true, maxRows: maxRows, columnSeparator: "|");
    }

    /// <summary>
    /// Formats an IDataObject as markdown code blocks containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The IDataObject or IMetaObject to format as a markdown code block.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting (e.g., "markdown", "csv", "text"). Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject is null.</exception>
    public static string FormatAsMarkdownCodeBlock(IDataObject dataObject, int? maxRows = null, string? language = null)
    {
        var tableContent = FormatAsTable(dataObject, includeHeader: true, maxRows: maxRows, columnSeparator: "|");
        // An empty table, for example from an empty input or a null reference, stays empty here
        // and does not become an empty code fence.
        return WrapInCodeBlock(tableContent, language);
    }

    /// <summary>
    /// Formats a collection of compatible IDataObjects as markdown code blocks containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObjects">The collection of compatible IDataObjects sharing the same IMetaObject.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting (e.g., "markdown", "csv", "text"). Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObjects is null.</exception>
    public static string FormatMultipleAsMarkdownCodeBlock(IEnumerable<IDataObject> dataObjects, int? maxRows = null, string? language = null)
    {
        var tableContent = FormatMultipleAsTable(dataObjects, includeHeader: true, maxRows: maxRows, columnSeparator: "|");
        return WrapInCodeBlock(tableContent, language);
    }

    /// <summary>
    /// Formats a child array as markdown code blocks containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childName">The name of the child array to format.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting (e.g., "markdown", "csv", "text"). Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject or childName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified child is not found.</exception>
    public static string FormatChildAsMarkdownCodeBlock(IDataObject dataObject, string childName, int? maxRows = null, string? language = null)
    {
        var tableContent = FormatChildAsTable(dataObject, childName, includeHeader: true, maxRows: maxRows, columnSeparator: "|");
        return WrapInCodeBlock(tableContent, language);
    }

    /// <summary>
    /// Formats a referenced object as markdown code blocks containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <param name="language">Optional language specification for syntax highlighting (e.g., "markdown", "csv", "text"). Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks, or empty string if reference is null.</returns>
    /// <exception cref="ArgumentNullException">Thrown when dataObject or referencedName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified referenced object is not found.</exception>
    public static string FormatReferencedAsMarkdownCodeBlock(IDataObject dataObject, string referencedName, string? language = null)
    {
        var tableContent = FormatReferencedAsTable(dataObject, referencedName, includeHeader: true, columnSeparator: "|");
        return WrapInCodeBlock(tableContent, language);
    }

    /// <param name="content">The formatted content to wrap in code blocks.</param>
    /// <param name="language">Optional language specification for syntax highlighting.</param>
    /// <returns>The content wrapped in markdown code blocks, or an empty string if content is null or empty.</returns>
    private static string WrapInCodeBlock(string content, string? language = null)
    {
        // Returning an empty string here stops callers from getting a bare ``` pair around
        // nothing.
        if (string.IsNullOrEmpty(content))
            return string.Empty;

        const string codeBlockDelimiter = "```";
        var codeBlock = new StringBuilder();

        // Add opening code block with optional language
        codeBlock.Append(codeBlockDelimiter);
        // The language tag goes directly after the opening fence with no space, as Markdown fence
        // syntax expects.
        if (!string.IsNullOrEmpty(language))
        {
            codeBlock.Append(language);
        }
        codeBlock.AppendLine(); // Add newline after opening delimiter

        // Add content
        codeBlock.Append(content);

        // Ensure content ends with newline before closing delimiter
        if (!content.EndsWith('\n'))
        {
            // Without this newline, content that does not end in one would put the closing fence
            // on its last line, and the block would not close.
            codeBlock.AppendLine();
        }

        // Add closing code block
        codeBlock.AppendLine(codeBlockDelimiter);

        return codeBlock.ToString();
    }
}
