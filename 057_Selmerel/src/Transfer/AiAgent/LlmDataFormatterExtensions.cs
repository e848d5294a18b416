using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Extension methods for IDataObject to make LLM formatting easy.
/// Provides convenient <c>.ToLlm()</c> syntax for data formatting.
/// </summary>
public static class LlmDataFormatterExtensions
{
    /// <summary>
    /// Format a DataObject for LLM inclusion.
    /// Automatically selects best format based on data complexity.
    /// </summary>
    public static string ToLlm(this IDataObject dataObject, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        // Thin wrapper: formatting, format selection and the maxItems limit all live in
        // LlmDataFormatter, so these overloads stay consistent with direct calls to it.
        return LlmDataFormatter.Format(dataObject, format, maxItems);
    }

    /// <summary>
    /// Format a collection of DataObjects for LLM inclusion.
    /// </summary>
    public static string ToLlm(this IEnumerable<IDataObject> dataObjects, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        return LlmDataFormatter.FormatCollection(dataObjects, format, maxItems);
    }

    /// <summary>
    /// Format as JSON string.
    /// </summary>
    public static string ToLlmJson(this IDataObject dataObject, bool indented = true, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        return LlmDataFormatter.FormatJson(dataObject, indented, maxItems, wrapInCodeBlock);
    }

    /// <summary>
    /// Format collection as JSON string.
    /// </summary>
    public static string ToLlmJson(this IEnumerable<IDataObject> dataObjects, bool indented = true, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        return LlmDataFormatter.FormatJsonCollection(dataObjects, indented, maxItems, wrapInCodeBlock);
    }

    /// <summary>
    /// Format as YAML string.
    /// </summary>
    public static string ToLlmYaml(this IDataObject dataObject, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        return LlmDataFormatter.FormatYaml(dataObject, maxItems, wrapInCodeBlock);
    }    /// <summary>
         /// Format collection as YAML string.
         /// </summary>
    public static string ToLlmYaml(this IEnumerable<IDataObject> dataObjects, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        return LlmDataFormatter.FormatYamlCollection(dataObjects, maxItems, wrapInCodeBlock);
    }

    /// <summary>
    /// Format with semantic labels for better LLM understanding.
    /// </summary>
    public static string ToLlmSemantic(this IDataObject dataObject, int? maxItems = null)
    {
        return LlmDataFormatter.FormatSemantic(dataObject, maxItems);
    }

    /// <summary>
    /// Format collection with semantic labels.
    /// </summary>
    public static string ToLlmSemantic(this IEnumerable<IDataObject> dataObjects, int? maxItems = null)
    {
        return LlmDataFormatter.FormatSemanticCollection(dataObjects, maxItems);
    }

    /// <summary>
    /// Format as Markdown table.
    /// </summary>
    public static string ToLlmMarkdown(this IDataObject dataObject, int? maxItems = null)
    {
        return LlmDataFormatter.FormatMarkdown(dataObject, maxItems);
    }

    /// <summary>
    /// Format collection as Markdown table.
    /// </summary>
    public static string ToLlmMarkdown(this IEnumerable<IDataObject> dataObjects, int? maxItems = null)
    {
        return LlmDataFormatter.FormatMarkdownCollection(dataObjects, maxItems);
    }

    /// <summary>
    /// Format a specific child collection for LLM.
    /// </summary>
    public static string ChildToLlm(this IDataObject dataObject, string childName, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        // Arguments are checked here because the child lookup dereferences dataObject.Meta before
        // any formatter code runs.
        if (dataObject == null)
            throw new ArgumentNullException(nameof(dataObject));
        if (string.IsNullOrEmpty(childName))
            throw new ArgumentException("Child name cannot be null or empty", nameof(childName));

        // A negative index means the metadata has no child with this name; that is reported as an
        // argument error rather than as empty output.
        var childIndex = dataObject.Meta.GetChildIndex(childName);
        if (childIndex < 0)
            throw new ArgumentException($"Child '{childName}' not found", nameof(childName));

        // The children are materialized once so the emptiness check and the formatter read the
        // same list without enumerating the child collection twice.
        var children = dataObject.GetChild(childIndex).Cast<IDataObject>().ToList();
        
        // An existing but empty child collection gives this fixed sentence, not formatter output,
        // so the prompt still states that there is no data.
        if (!children.Any())
            return "No data available for this child collection.";
            
        return LlmDataFormatter.FormatCollection(children, format, maxItems);
    }

    /// <summary>
    /// Format a specific referenced object for LLM.
    /// </summary>
    public static string ReferencedToLlm(this IDataObject dataObject, string referencedName, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        if (dataObject == null)
            throw new ArgumentNullException(nameof(dataObject));
        if (string.IsNullOrEmpty(referencedName))
            throw new ArgumentException("Referenced name cannot be null or empty", nameof(referencedName));

        // A negative index means the metadata has no referenced object with this name; that is an
        // error, unlike a reference that exists but is unset.
        var referencedIndex = dataObject.Meta.GetReferencedIndex(referencedName);
        if (referencedIndex < 0)
            throw new ArgumentException($"Referenced object '{referencedName}' not found", nameof(referencedName));

        // An unset reference returns a readable sentence instead of passing a null object to the
        // formatter.
        if (dataObject.IsReferencedNull(referencedIndex))
            return "Referenced object is null.";

        var referenced = dataObject.GetReferenced(referencedIndex);
        return LlmDataFormatter.Format(referenced, format, maxItems);
    }
}
