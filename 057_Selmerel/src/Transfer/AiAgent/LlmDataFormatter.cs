using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Turns data objects into text an LLM reads well: a tabular (CSV-like) list, JSON, YAML,
/// described ("semantic") lines or a Markdown table. maxItems limits the records of a collection
/// and of each child collection.
/// </summary>
public static class LlmDataFormatter
{
    /// <summary>
    /// Auto picks Tabular for a flat record with few elements and JSON otherwise.
    /// </summary>
    public static string Format(IDataObject dataObject, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        if (dataObject == null)
            throw new ArgumentNullException(nameof(dataObject));

        var selected = format == LlmDataFormat.Auto ? SelectFormat(dataObject.Meta) : format;

        return selected switch
        {
            LlmDataFormat.Json => FormatJson(dataObject, true, maxItems),
            LlmDataFormat.Yaml => FormatYaml(dataObject, maxItems),
            LlmDataFormat.Semantic => FormatSemantic(dataObject, maxItems),
            LlmDataFormat.Markdown => FormatMarkdown(dataObject, maxItems),
            _ => FormatTabularCollection(new[] { dataObject }, maxItems)
        };
    }

    /// <summary>
    /// An empty collection gives an empty string. Auto picks from the first record's layout.
    /// </summary>
    public static string FormatCollection(IEnumerable<IDataObject> dataObjects, LlmDataFormat format = LlmDataFormat.Auto, int? maxItems = null)
    {
        if (dataObjects == null)
            throw new ArgumentNullException(nameof(dataObjects));

        var list = Limit(dataObjects, maxItems).ToList();
        if (list.Count == 0)
            return string.Empty;

        var selected = format == LlmDataFormat.Auto ? SelectFormat(list[0].Meta) : format;

        return selected switch
        {
            LlmDataFormat.Json => FormatJsonCollection(list, true, maxItems),
            LlmDataFormat.Yaml => FormatYamlCollection(list, maxItems),
            LlmDataFormat.Semantic => FormatSemanticCollection(list, maxItems),
            LlmDataFormat.Markdown => FormatMarkdownCollection(list, maxItems),
            _ => FormatTabularCollection(list, maxItems)
        };
    }

    private static LlmDataFormat SelectFormat(IMetaObject meta)
    {
        if (meta == null || meta.Children.Count > 0 || meta.Referenced.Count > 0 || meta.Elements.Count > 10)
            return LlmDataFormat.Json;

        return LlmDataFormat.Tabular;
    }

    public static string FormatJson(IDataObject dataObject, bool indented = true, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        var json = JsonSerializer.Serialize(ToTree(dataObject, maxItems), new JsonSerializerOptions { WriteIndented = indented });
        return Wrap(json, "json", wrapInCodeBlock);
    }

    public static string FormatJsonCollection(IEnumerable<IDataObject> dataObjects, bool indented = true, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        var items = Limit(dataObjects, maxItems).Select(item => ToTree(item, maxItems)).ToList();
        var json = JsonSerializer.Serialize(items, new JsonSerializerOptions { WriteIndented = indented });
        return Wrap(json, "json", wrapInCodeBlock);
    }

    public static string FormatYaml(IDataObject dataObject, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        var sb = new StringBuilder();
        WriteYamlMap(sb, ToTree(dataObject, maxItems), 0);
        return Wrap(sb.ToString().TrimEnd(), "yaml", wrapInCodeBlock);
    }

    public static string FormatYamlCollection(IEnumerable<IDataObject> dataObjects, int? maxItems = null, bool wrapInCodeBlock = true)
    {
        var sb = new StringBuilder();
        WriteYamlList(sb, Limit(dataObjects, maxItems).Select(item => (object)ToTree(item, maxItems)).ToList(), 0);
        return Wrap(sb.ToString().TrimEnd(), "yaml", wrapInCodeBlock);
    }

    /// <summary>
    /// One line per element, with the element's description where it has one.
    /// </summary>
    public static string FormatSemantic(IDataObject dataObject, int? maxItems = null)
    {
        var sb = new StringBuilder();
        WriteSemantic(sb, dataObject, maxItems, 0);
        return sb.ToString().TrimEnd();
    }

    public static string FormatSemanticCollection(IEnumerable<IDataObject> dataObjects, int? maxItems = null)
    {
        var sb = new StringBuilder();
        var number = 0;

        foreach (var dataObject in Limit(dataObjects, maxItems))
        {
            number++;
            sb.AppendLine($"Record {number}:");
            WriteSemantic(sb, dataObject, maxItems, 1);
        }

        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// A single record is shown as a two-column Element | Value table.
    /// </summary>
    public static string FormatMarkdown(IDataObject dataObject, int? maxItems = null)
    {
        var sb = new StringBuilder();
        sb.AppendLine("| Element | Value |");
        sb.AppendLine("|---|---|");

        var elements = Elements(dataObject.Meta);
        for (var i = 0; i < elements.Count; i++)
        {
            sb.AppendLine($"| {EscapeMarkdown(elements[i].Name)} | {EscapeMarkdown(ValueText(dataObject.GetValue(i)))} |");
        }

        return sb.ToString().TrimEnd();
    }

    public static string FormatMarkdownCollection(IEnumerable<IDataObject> dataObjects, int? maxItems = null)
    {
        var list = Limit(dataObjects, maxItems).ToList();
        if (list.Count == 0)
            return string.Empty;

        var elements = Elements(list[0].Meta);
        var sb = new StringBuilder();
        sb.AppendLine("| " + string.Join(" | ", elements.Select(element => EscapeMarkdown(element.Name))) + " |");
        sb.AppendLine("|" + string.Concat(elements.Select(_ => "---|")));

        foreach (var dataObject in list)
        {
            sb.AppendLine("| " + string.Join(" | ", elements.Select((_, i) => EscapeMarkdown(ValueText(dataObject.GetValue(i))))) + " |");
        }

        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// A header line with the element names, then one comma-separated line per record.
    /// </summary>
    public static string FormatTabularCollection(IEnumerable<IDataObject> dataObjects, int? maxItems = null)
    {
        var list = Limit(dataObjects, maxItems).ToList();
        if (list.Count == 0)
            return string.Empty;

        var elements = Elements(list[0].Meta);
        var sb = new StringBuilder();
        sb.AppendLine(string.Join(",", elements.Select(element => QuoteCsv(element.Name))));

        foreach (var dataObject in list)
        {
            sb.AppendLine(string.Join(",", elements.Select((_, i) => QuoteCsv(ValueText(dataObject.GetValue(i))))));
        }

        return sb.ToString().TrimEnd();
    }

    private static IEnumerable<IDataObject> Limit(IEnumerable<IDataObject> dataObjects, int? maxItems)
        => maxItems.HasValue ? dataObjects.Take(maxItems.Value) : dataObjects;

    private static List<IMetaElement> Elements(IMetaObject meta)
        => meta == null ? new List<IMetaElement>() : meta.Elements.Cast<IMetaElement>().ToList();

    /// <summary>
    /// Elements by name, then referenced records, then child collections as lists.
    /// </summary>
    private static Dictionary<string, object> ToTree(IDataObject dataObject, int? maxItems)
    {
        var tree = new Dictionary<string, object>();
        var meta = dataObject.Meta;
        var elements = Elements(meta);

        for (var i = 0; i < elements.Count; i++)
        {
            tree[elements[i].Name] = PlainValue(dataObject.GetValue(i));
        }

        var referenced = meta.Referenced.Cast<IMetaObject>().ToList();
        for (var i = 0; i < referenced.Count; i++)
        {
            tree[referenced[i].Name] = dataObject.IsReferencedNull(i) ? null : ToTree(dataObject.GetReferenced(i), maxItems);
        }

        var children = meta.Children.Cast<IMetaObject>().ToList();
        for (var i = 0; i < children.Count; i++)
        {
            var items = dataObject.GetChild(i)?.Cast<IDataObject>() ?? Enumerable.Empty<IDataObject>();
            tree[children[i].Name] = Limit(items, maxItems).Select(item => (object)ToTree(item, maxItems)).ToList();
        }

        return tree;
    }

    private static object PlainValue(object value)
    {
        return value switch
        {
            null or DBNull => null,
            string or bool or int or long or short or byte or double or float or decimal => value,
            DateTime dateTime => dateTime.ToString("o", CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };
    }

    private static string ValueText(object value)
    {
        return PlainValue(value) switch
        {
            null => string.Empty,
            bool flag => flag ? "true" : "false",
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            var other => other.ToString()
        };
    }

    private static void WriteSemantic(StringBuilder sb, IDataObject dataObject, int? maxItems, int depth)
    {
        var indent = new string(' ', depth * 2);
        var meta = dataObject.Meta;
        var elements = Elements(meta);

        for (var i = 0; i < elements.Count; i++)
        {
            var description = (elements[i] as IDescribeable)?.Description;
            var label = string.IsNullOrWhiteSpace(description) ? elements[i].Name : $"{elements[i].Name} ({description})";
            sb.AppendLine($"{indent}- {label}: {ValueText(dataObject.GetValue(i))}");
        }

        var referenced = meta.Referenced.Cast<IMetaObject>().ToList();
        for (var i = 0; i < referenced.Count; i++)
        {
            if (dataObject.IsReferencedNull(i))
                continue;

            sb.AppendLine($"{indent}- {referenced[i].Name}:");
            WriteSemantic(sb, dataObject.GetReferenced(i), maxItems, depth + 1);
        }

        var children = meta.Children.Cast<IMetaObject>().ToList();
        for (var i = 0; i < children.Count; i++)
        {
            var items = Limit(dataObject.GetChild(i)?.Cast<IDataObject>() ?? Enumerable.Empty<IDataObject>(), maxItems).ToList();
            sb.AppendLine($"{indent}- {children[i].Name} ({items.Count} items):");

            foreach (var item in items)
            {
                WriteSemantic(sb, item, maxItems, depth + 1);
            }
        }
    }

    private static void WriteYamlMap(StringBuilder sb, Dictionary<string, object> map, int depth)
    {
        var indent = new string(' ', depth * 2);

        foreach (var (key, value) in map)
        {
            switch (value)
            {
                case Dictionary<string, object> nested:
                    sb.AppendLine($"{indent}{key}:");
                    WriteYamlMap(sb, nested, depth + 1);
                    break;
                case List<object> list:
                    sb.AppendLine($"{indent}{key}:");
                    WriteYamlList(sb, list, depth + 1);
                    break;
                default:
                    sb.AppendLine($"{indent}{key}: {YamlScalar(value)}");
                    break;
            }
        }
    }

    private static void WriteYamlList(StringBuilder sb, List<object> list, int depth)
    {
        var indent = new string(' ', depth * 2);

        foreach (var item in list)
        {
            if (item is Dictionary<string, object> map && map.Count > 0)
            {
                // The first key goes on the dash line, the others under it.
                var inner = new StringBuilder();
                WriteYamlMap(inner, map, depth + 1);
                var lines = inner.ToString().TrimEnd().Split(Environment.NewLine);
                sb.AppendLine($"{indent}- {lines[0].TrimStart()}");

                foreach (var line in lines.Skip(1))
                {
                    sb.AppendLine(line);
                }
            }
            else
            {
                sb.AppendLine($"{indent}- {YamlScalar(item)}");
            }
        }
    }

    private static string YamlScalar(object value)
    {
        var text = ValueText(value);

        if (value == null)
            return "null";

        return value is string && (text.Length == 0 || text.IndexOfAny(new[] { ':', '#', '\'', '"', '\n', '-', '[', ']', '{', '}', ',' }) >= 0)
            ? "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\""
            : text;
    }

    private static string QuoteCsv(string text)
        => text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;

    private static string EscapeMarkdown(string text) => text.Replace("|", "\\|").Replace("\r", " ").Replace("\n", " ");

    private static string Wrap(string text, string language, bool wrapInCodeBlock)
        => wrapInCodeBlock ? $"```{language}\n{text}\n```" : text;
}
