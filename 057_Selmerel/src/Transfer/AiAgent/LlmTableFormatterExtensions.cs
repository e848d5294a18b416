using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Extension methods for LlmTableFormatter to provide convenient table formatting directly on IDataObject collections.
/// </summary>
public static class LlmTableFormatterExtensions
{
    /// <param name="dataObject">The IDataObject to format as a table.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    public static string ToLlmTable(this IDataObject dataObject, bool includeHeader = true, int? maxRows = null)
    {
        // Always uses the default "|" separator; callers who need another separator must call
        // LlmTableFormatter directly.
        return LlmTableFormatter.FormatAsTable(dataObject, includeHeader, maxRows);
    }

    /// <param name="dataObjects">The collection of IDataObjects to format as a table.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    public static string ToLlmTable(this IEnumerable<IDataObject> dataObjects, bool includeHeader = true, int? maxRows = null)
    {
        // Forwards to FormatMultipleAsTable, which reads the layout from the first object only.
        return LlmTableFormatter.FormatMultipleAsTable(dataObjects, includeHeader, maxRows);
    }

    /// <summary>
    /// Extension method for IDataObject to format as a pipe-separated table with a header row,
    /// suitable for inclusion in .md files and AI chat windows that understand markdown formatting.
    /// </summary>
    /// <param name="dataObject">The IDataObject to format as a markdown table.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A pipe-separated table string.</returns>
    public static string ToLlmMarkdownTable(this IDataObject dataObject, int? maxRows = null)
    {
        // Forwards to FormatAsMarkdownTable, so the output is the same as ToLlmTable with a
        // header.
        return LlmTableFormatter.FormatAsMarkdownTable(dataObject, maxRows);
    }

    /// <summary>
    /// Extension method for IEnumerable of IDataObject to format as a pipe-separated table with a header row,
    /// suitable for inclusion in .md files and AI chat windows that understand markdown formatting.
    /// </summary>
    /// <param name="dataObjects">The collection of IDataObjects to format as a markdown table.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A pipe-separated table string.</returns>
    public static string ToLlmMarkdownTable(this IEnumerable<IDataObject> dataObjects, int? maxRows = null)
    {
        // Forwards to FormatMultipleAsMarkdownTable; an empty sequence gives an empty string.
        return LlmTableFormatter.FormatMultipleAsMarkdownTable(dataObjects, maxRows);
    }

    /// <summary>
    /// Extension method for IDataObject to format as markdown code block containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The IDataObject to format as a markdown code block.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting. Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    public static string ToLlmMarkdownCodeBlock(this IDataObject dataObject, int? maxRows = null, string? language = null)
    {
        // Forwards to FormatAsMarkdownCodeBlock; an empty table gives an empty string rather than
        // an empty fence.
        return LlmTableFormatter.FormatAsMarkdownCodeBlock(dataObject, maxRows, language);
    }

    /// <summary>
    /// Extension method for IEnumerable of IDataObject to format as markdown code block containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObjects">The collection of IDataObjects to format as a markdown code block.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting. Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    public static string ToLlmMarkdownCodeBlock(this IEnumerable<IDataObject> dataObjects, int? maxRows = null, string? language = null)
    {
        // Forwards to FormatMultipleAsMarkdownCodeBlock; language is placed directly after the
        // opening fence.
        return LlmTableFormatter.FormatMultipleAsMarkdownCodeBlock(dataObjects, maxRows, language);
    }


    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childName">The name of the child array to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A formatted table string with aligned columns.</returns>
    public static string ChildToLlmTable(this IDataObject dataObject, string childName, bool includeHeader = true, int? maxRows = null)
    {
        // An unknown childName throws ArgumentException, while a null child gives an empty string.
        return LlmTableFormatter.FormatChildAsTable(dataObject, childName, includeHeader, maxRows);
    }

    /// <summary>
    /// Extension method for IDataObject to format a child as a pipe-separated table with a header row,
    /// suitable for inclusion in .md files and AI chat windows that understand markdown formatting.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childName">The name of the child array to format.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <returns>A pipe-separated table string.</returns>
    public static string ChildToLlmMarkdownTable(this IDataObject dataObject, string childName, int? maxRows = null)
    {
        // Forwards to FormatChildAsTable with the header always on; the result is the same as
        // ChildToLlmTable with the defaults.
        return LlmTableFormatter.FormatChildAsTable(dataObject, childName, includeHeader: true, maxRows);
    }

    /// <summary>
    /// Extension method for IDataObject to format child as markdown code block containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the array.</param>
    /// <param name="childName">The name of the child array to format.</param>
    /// <param name="maxRows">Optional limit on number of data rows to include. Default is null (all rows).</param>
    /// <param name="language">Optional language specification for syntax highlighting. Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks.</returns>
    public static string ChildToLlmMarkdownCodeBlock(this IDataObject dataObject, string childName, int? maxRows = null, string? language = null)
    {
        // Forwards to FormatChildAsMarkdownCodeBlock; a null child gives no fence at all.
        return LlmTableFormatter.FormatChildAsMarkdownCodeBlock(dataObject, childName, maxRows, language);
    }


    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <param name="includeHeader">Whether to include column headers in the table. Default is true.</param>
    /// <returns>A formatted table string with aligned columns, or empty string if reference is null.</returns>
    public static string ReferencedToLlmTable(this IDataObject dataObject, string referencedName, bool includeHeader = true)
    {
        // A referenced object is one record, so no maxRows parameter is offered.
        return LlmTableFormatter.FormatReferencedAsTable(dataObject, referencedName, includeHeader);
    }

    /// <summary>
    /// Extension method for IDataObject to format a referenced object as a pipe-separated table with a header row,
    /// suitable for inclusion in .md files and AI chat windows that understand markdown formatting.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <returns>A pipe-separated table string, or empty string if reference is null.</returns>
    public static string ReferencedToLlmMarkdownTable(this IDataObject dataObject, string referencedName)
    {
        // This gives the same output as ReferencedToLlmTable with the header on.
        return LlmTableFormatter.FormatReferencedAsTable(dataObject, referencedName, includeHeader: true);
    }

    /// <summary>
    /// Extension method for IDataObject to format referenced object as markdown code block containing a formatted table.
    /// This method specifically wraps the table output in markdown syntax with optional language specification.
    /// </summary>
    /// <param name="dataObject">The parent IDataObject containing the referenced object.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <param name="language">Optional language specification for syntax highlighting. Default is null.</param>
    /// <returns>A markdown-formatted table string wrapped in code blocks, or empty string if reference is null.</returns>
    public static string ReferencedToLlmMarkdownCodeBlock(this IDataObject dataObject, string referencedName, string? language = null)
    {
        // An unset reference gives an empty string, and no code fence is written.
        return LlmTableFormatter.FormatReferencedAsMarkdownCodeBlock(dataObject, referencedName, language);
    }
}
