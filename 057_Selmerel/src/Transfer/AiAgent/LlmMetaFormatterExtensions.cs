using System.Text.Json;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Extension methods for formatting IMetaObject structures for LLM prompts.
/// </summary>
public static class LlmMetaFormatterExtensions
{
    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a Python code block. Default is true.</param>
    /// <returns>A Python dataclass string.</returns>
    public static string ToLlmPython(this IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards unchanged to LlmMetaFormatter.FormatPython; this extension adds no argument
        // checks of its own, so null handling is whatever the formatter does.
        return LlmMetaFormatter.FormatPython(meta, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a Python code block. Default is true.</param>
    /// <returns>A Python dataclass string.</returns>
    public static string ToLlmPython(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // The collection overload forwards the whole sequence to FormatPythonCollection, which
        // decides how the objects are joined into one output.
        return LlmMetaFormatter.FormatPythonCollection(metaObjects, includeNestedMeta, wrapInCodeBlock);
    }

    /// <summary>
    /// Formats an IMetaObject in the specified format for LLM consumption.
    /// </summary>
    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="format">The desired output format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures (for Children/Referenced). Default is true.</param>
    /// <returns>A formatted string representation optimized for LLM consumption.</returns>
    public static string ToLlm(this IMetaObject meta, LlmMetaFormat format = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        // Auto is the default format, so callers that pass no format let LlmMetaFormatter.Format
        // choose the rendering.
        return LlmMetaFormatter.Format(meta, format, includeNestedMeta);
    }

    /// <summary>
    /// Formats a collection of IMetaObjects in the specified format for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="format">The desired output format. Defaults to Auto.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures (for Children/Referenced). Default is true.</param>
    /// <returns>A formatted string representation optimized for LLM consumption.</returns>
    public static string ToLlm(this IEnumerable<IMetaObject> metaObjects, LlmMetaFormat format = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        // Forwards to FormatCollection with the same format and nesting flags for every object in
        // the sequence.
        return LlmMetaFormatter.FormatCollection(metaObjects, format, includeNestedMeta);
    }

    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="indented">Whether to use indented formatting. Default is true.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```json code block. Default is true.</param>
    /// <returns>A JSON representation of the meta object.</returns>
    public static string ToLlmJson(this IMetaObject meta, bool indented = true, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // The indented flag only changes whitespace in the JSON, not its content, so prompt size
        // is the main trade-off.
        return LlmMetaFormatter.FormatJson(meta, indented, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="indented">Whether to use indented formatting. Default is true.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```json code block. Default is true.</param>
    /// <returns>A JSON representation of the meta objects.</returns>
    public static string ToLlmJson(this IEnumerable<IMetaObject> metaObjects, bool indented = true, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards the sequence to FormatJsonCollection with the same indentation, nesting and
        // code-block settings as the single overload.
        return LlmMetaFormatter.FormatJsonCollection(metaObjects, indented, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```json code block. Default is true.</param>
    /// <returns>A JSON Schema representation including Children and Referenced.</returns>
    public static string ToLlmJsonSchema(this IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // The schema form includes Children and Referenced when includeNestedMeta is true, so
        // turning it off gives only the top-level structure.
        return LlmMetaFormatter.FormatJsonSchema(meta, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```json code block. Default is true.</param>
    /// <returns>A JSON Schema representation of the meta objects.</returns>
    public static string ToLlmJsonSchema(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards to FormatJsonSchemaCollection; each object in the sequence uses the same
        // nesting and wrapping flags.
        return LlmMetaFormatter.FormatJsonSchemaCollection(metaObjects, includeNestedMeta, wrapInCodeBlock);
    }


    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```yaml code block. Default is true.</param>
    /// <returns>A YAML representation of the meta object.</returns>
    public static string ToLlmYaml(this IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards to FormatYaml; wrapInCodeBlock decides whether a ```yaml fence surrounds the
        // result.
        return LlmMetaFormatter.FormatYaml(meta, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```yaml code block. Default is true.</param>
    /// <returns>A YAML representation of the meta objects.</returns>
    public static string ToLlmYaml(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards the sequence to FormatYamlCollection with the same flags for every object.
        return LlmMetaFormatter.FormatYamlCollection(metaObjects, includeNestedMeta, wrapInCodeBlock);
    }


    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A Markdown representation of the meta object.</returns>
    public static string ToLlmSemantic(this IMetaObject meta, bool includeNestedMeta = true)
    {
        // The semantic form has no code-block option, because its Markdown output is meant to be
        // read as prose rather than as fenced code.
        return LlmMetaFormatter.FormatSemantic(meta, includeNestedMeta);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A Markdown representation of the meta objects.</returns>
    public static string ToLlmSemantic(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true)
    {
        // Forwards the sequence to FormatSemanticCollection; like the single overload, it takes no
        // code-block flag.
        return LlmMetaFormatter.FormatSemanticCollection(metaObjects, includeNestedMeta);
    }

    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A Markdown representation of the meta object.</returns>
    public static string ToLlmMarkdown(this IMetaObject meta, bool includeNestedMeta = true)
    {
        // Forwards to FormatMarkdown; Markdown output is never fenced here.
        return LlmMetaFormatter.FormatMarkdown(meta, includeNestedMeta);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A Markdown representation of the meta objects.</returns>
    public static string ToLlmMarkdown(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true)
    {
        // Forwards the sequence to FormatMarkdownCollection with one nesting flag for all objects.
        return LlmMetaFormatter.FormatMarkdownCollection(metaObjects, includeNestedMeta);
    }

    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```csharp code block. Default is true.</param>
    /// <returns>A C# class declaration string.</returns>
    public static string ToLlmCSharpClass(this IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards to FormatCSharpClass; wrapInCodeBlock decides whether a ```csharp fence is
        // added.
        return LlmMetaFormatter.FormatCSharpClass(meta, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```csharp code block. Default is true.</param>
    /// <returns>A C# class declaration string.</returns>
    public static string ToLlmCSharpClass(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards the sequence to FormatCSharpClassCollection with the same flags for every
        // object.
        return LlmMetaFormatter.FormatCSharpClassCollection(metaObjects, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="meta">The IMetaObject to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```typescript code block. Default is true.</param>
    /// <returns>A TypeScript interface declaration string.</returns>
    public static string ToLlmTypeScript(this IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards to FormatTypeScript; wrapInCodeBlock decides whether a ```typescript fence is
        // added.
        return LlmMetaFormatter.FormatTypeScript(meta, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="metaObjects">The collection of IMetaObjects to format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the result in a ```typescript code block. Default is true.</param>
    /// <returns>A TypeScript interface declaration string.</returns>
    public static string ToLlmTypeScript(this IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        // Forwards the sequence to FormatTypeScriptCollection with the same flags for every
        // object.
        return LlmMetaFormatter.FormatTypeScriptCollection(metaObjects, includeNestedMeta, wrapInCodeBlock);
    }

    /// <param name="meta">The parent IMetaObject.</param>
    /// <param name="childName">The name of the child to format.</param>
    /// <param name="format">The desired output format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A formatted string representation of the child meta.</returns>
    /// <exception cref="ArgumentNullException">Thrown when meta or childName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified child is not found.</exception>
    public static string ChildToLlm(this IMetaObject meta, string childName, LlmMetaFormat format = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        // Arguments are checked before any lookup, so a null meta throws here rather than as a
        // NullReferenceException on Children.
        if (meta == null) throw new ArgumentNullException(nameof(meta));
        if (string.IsNullOrEmpty(childName)) throw new ArgumentException("Child name cannot be null or empty", nameof(childName));

        // The lookup is done by index first so that a missing name gives a clear ArgumentException
        // naming the child, instead of whatever the name indexer would do.
        var childIndex = meta.Children.IndexOf(childName);
        if (childIndex < 0) throw new ArgumentException($"Child '{childName}' not found", nameof(childName));

        var child = meta.Children[childName];
        // The child is formatted on its own, so its output carries no trace of the parent
        // structure.
        return LlmMetaFormatter.Format(child, format, includeNestedMeta);
    }

    /// <param name="meta">The parent IMetaObject.</param>
    /// <param name="referencedName">The name of the referenced object to format.</param>
    /// <param name="format">The desired output format.</param>
    /// <param name="includeNestedMeta">Whether to include nested meta structures. Default is true.</param>
    /// <returns>A formatted string representation of the referenced meta.</returns>
    /// <exception cref="ArgumentNullException">Thrown when meta or referencedName is null.</exception>
    /// <exception cref="ArgumentException">Thrown when the specified referenced object is not found.</exception>
    public static string ReferencedToLlm(this IMetaObject meta, string referencedName, LlmMetaFormat format = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        // The same checks as ChildToLlm apply, but here they run against the Referenced
        // collection.
        if (meta == null) throw new ArgumentNullException(nameof(meta));
        if (string.IsNullOrEmpty(referencedName)) throw new ArgumentException("Referenced name cannot be null or empty", nameof(referencedName));

        // A negative index means no referenced object has this name; it is turned into an
        // ArgumentException that names it.
        var referencedIndex = meta.Referenced.IndexOf(referencedName);
        if (referencedIndex < 0) throw new ArgumentException($"Referenced object '{referencedName}' not found", nameof(referencedName));

        var referencedMeta = meta.Referenced[referencedName];
        return LlmMetaFormatter.Format(referencedMeta, format, includeNestedMeta);
    }
}
