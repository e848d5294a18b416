using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Main formatter class for converting metadata into LLM-optimized text formats.
/// </summary>
public static class LlmMetaFormatter
{
    /// <summary>
    /// Formats a metadata object for LLM consumption based on specified format hint.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="formatHint">The desired output format type</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>String representation of metadata optimized for LLM consumption</returns>
    public static string Format(IMetaObject meta, LlmMetaFormat formatHint = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        // Check if the structure is complex (has children or references)
        var isComplexStructure = IsComplexStructure(meta);
        
        // Select format based on complexity if Auto is specified
        var format = formatHint == LlmMetaFormat.Auto 
            ? SelectOptimalFormat(meta) 
            : formatHint;
            
        // For complex structures, avoid tabular format when the format was selected automatically
        if (isComplexStructure && format == LlmMetaFormat.Tabular && formatHint == LlmMetaFormat.Auto)
        {
            // This guard only runs when the format was chosen automatically; an explicit Tabular
            // hint is kept even for nested structures. SelectOptimalFormat returns Tabular only
            // for objects with no children, no references and at most 10 elements.
            format = LlmMetaFormat.JsonSchema;
        }

        // Single objects with an unrecognized format fall back to Tabular, while FormatCollection
        // falls back to JsonSchema, so the two entry points default differently.
        return format switch
        {
            LlmMetaFormat.Tabular => FormatTabular(meta, includeNestedMeta),
            LlmMetaFormat.Json => FormatJson(meta, indented: true, includeNestedMeta: includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.JsonSchema => FormatJsonSchema(meta, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Yaml => FormatYaml(meta, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Semantic => FormatSemantic(meta, includeNestedMeta),
            LlmMetaFormat.Markdown => FormatMarkdown(meta, includeNestedMeta),
            LlmMetaFormat.CSharpClass => FormatCSharpClass(meta, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.TypeScript => FormatTypeScript(meta, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Python => FormatPython(meta, includeNestedMeta, wrapInCodeBlock: true),
            _ => FormatTabular(meta, includeNestedMeta) // Default to tabular if format not recognized
        };
    }

    /// <summary>
    /// Formats a collection of metadata objects for LLM consumption based on specified format hint.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="formatHint">The desired output format type</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>String representation of metadata collection optimized for LLM consumption</returns>
    public static string FormatCollection(IEnumerable<IMetaObject> metaObjects, LlmMetaFormat formatHint = LlmMetaFormat.Auto, bool includeNestedMeta = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        // The enumerable is materialized once so that the empty check and the formatter both see
        // the same items, even for a lazily evaluated source.
        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            // An empty collection returns an empty string here before dispatch, so the per-format
            // "no objects" messages of the *Collection methods are never reached through this
            // entry point.
            return string.Empty;
        }

        // For collections, default to JsonSchema format if Auto is specified
        var format = formatHint == LlmMetaFormat.Auto 
            ? LlmMetaFormat.JsonSchema 
            : formatHint;

        return format switch
        {
            LlmMetaFormat.Tabular => FormatTabularCollection(metaList, includeNestedMeta),
            LlmMetaFormat.Json => FormatJsonCollection(metaList, indented: true, includeNestedMeta: includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.JsonSchema => FormatJsonSchemaCollection(metaList, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Yaml => FormatYamlCollection(metaList, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Semantic => FormatSemanticCollection(metaList, includeNestedMeta),
            LlmMetaFormat.Markdown => FormatMarkdownCollection(metaList, includeNestedMeta),
            LlmMetaFormat.CSharpClass => FormatCSharpClassCollection(metaList, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.TypeScript => FormatTypeScriptCollection(metaList, includeNestedMeta, wrapInCodeBlock: true),
            LlmMetaFormat.Python => FormatPythonCollection(metaList, includeNestedMeta, wrapInCodeBlock: true),
            _ => FormatJsonSchemaCollection(metaList, includeNestedMeta, wrapInCodeBlock: true) // Default to JsonSchema if format not recognized
        };
    }

    /// <summary>
    /// Selects the optimal format based on metadata complexity.
    /// </summary>
    /// <param name="meta">The metadata object to analyze</param>
    /// <returns>The recommended format type</returns>
    private static LlmMetaFormat SelectOptimalFormat(IMetaObject meta)
    {
        // Check for complex structures that should use JSON Schema format
        bool hasComplexStructure = meta.Children.Count > 0 || meta.Referenced.Count > 0;
        
        // Check for large number of elements that might make tabular format too wide
        bool hasManyElements = meta.Elements.Count > 10;
        
        // Nesting is checked before element count, so an object with one child and 50 elements
        // still gets JsonSchema rather than Json.
        if (hasComplexStructure)
        {
            return LlmMetaFormat.JsonSchema;
        }
        
        // The threshold is strictly greater than 10: exactly 10 elements stays Tabular and 11
        // switches to Json.
        if (hasManyElements)
        {
            // JSON is better for many elements
            return LlmMetaFormat.Json;
        }
        
        // Default to tabular for simple structures with few elements
        return LlmMetaFormat.Tabular;
    }
    
    /// <summary>
    /// Determines if a meta object has a complex structure that would be difficult to represent in tabular format.
    /// </summary>
    /// <param name="meta">The metadata object to analyze</param>
    /// <returns>True if the structure is complex, false otherwise</returns>
    private static bool IsComplexStructure(IMetaObject meta)
    {
        // A structure is considered complex if it:
        // 1. Has child collections
        // 2. Has referenced objects
        // 3. Has a large number of elements that would make tabular representation difficult

        return meta.Children.Count > 0 || 
               meta.Referenced.Count > 0 ||
               meta.Elements.Count > 15;
    }
    
    /// <summary>
    /// Formats a metadata object using Markdown table format for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>String representation using Markdown tables</returns>
    public static string FormatTabular(IMetaObject meta, bool includeNestedMeta = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        var elements = meta.Elements.Cast<IMetaElement>().ToList();

        // Add element header section
        sb.AppendLine($"{meta.Name} Elements:");
        
        // Calculate column widths for proper padding
        if (elements.Count > 0)
        {
            // Each starting width equals its header text length, so PadRight never makes a column
            // narrower than its header.
            var columnWidths = new Dictionary<string, int>
            {
                ["Name"] = 4, // "Name" is the minimum width
                ["Type"] = 4, // "Type" is the minimum width
                ["Description"] = 11, // "Description" is the minimum width
                ["DefaultValue"] = 12, // "DefaultValue" is the minimum width
                ["Constraints"] = 11  // "Constraints" is the minimum width
            };

            // Find the maximum width needed for each column
            foreach (var element in elements)
            {
                // Names are never truncated, so one long element name widens the Name column for
                // every row.
                columnWidths["Name"] = Math.Max(columnWidths["Name"], element.Name.Length);
                string typeName = GetFriendlyTypeName(element.DataType);
                columnWidths["Type"] = Math.Max(columnWidths["Type"], typeName.Length);
                
                var description = (element as IDescribeable)?.Description ?? "";
                // Widths are capped at 30, 20 and 20 to match the truncation applied in the row
                // loop. A 45-character description widens the column to 30, not 45, and the row
                // prints 27 characters plus "..." for a total of 30.
                columnWidths["Description"] = Math.Max(columnWidths["Description"], 
                    !string.IsNullOrEmpty(description) && description.Length <= 30 ? description.Length : 30);
                
                var defaultValue = (element as IHasDefaultValue)?.DefaultValue ?? "";
                // An empty or missing value yields 20 here, not 0. Because the width only grows
                // through Math.Max, any element without a default value widens the column to 20
                // even when no row uses it.
                columnWidths["DefaultValue"] = Math.Max(columnWidths["DefaultValue"], 
                    !string.IsNullOrEmpty(defaultValue) && defaultValue.Length <= 20 ? defaultValue.Length : 20);
                
                var constraints = GetConstraints(element);
                // Same cap as DefaultValue: an empty constraint string pushes the width to 20, the
                // truncation length.
                columnWidths["Constraints"] = Math.Max(columnWidths["Constraints"], 
                    !string.IsNullOrEmpty(constraints) && constraints.Length <= 20 ? constraints.Length : 20);
            }

            // Create header row
            sb.Append("| ");
            sb.Append("Name".PadRight(columnWidths["Name"])).Append(" | ");
            sb.Append("Type".PadRight(columnWidths["Type"])).Append(" | ");
            sb.Append("Description".PadRight(columnWidths["Description"])).Append(" | ");
            sb.Append("DefaultValue".PadRight(columnWidths["DefaultValue"])).Append(" | ");
            sb.Append("Constraints".PadRight(columnWidths["Constraints"])).Append(" |");
            sb.AppendLine();

            // Create separator row
            sb.Append("|-");
            // The separator adds a dash on each side of the padded width to line up with the "| "
            // and " |" framing of the header cells.
            sb.Append(new string('-', columnWidths["Name"])).Append("-|-");
            sb.Append(new string('-', columnWidths["Type"])).Append("-|-");
            sb.Append(new string('-', columnWidths["Description"])).Append("-|-");
            sb.Append(new string('-', columnWidths["DefaultValue"])).Append("-|-");
            sb.Append(new string('-', columnWidths["Constraints"])).Append("-|");
            sb.AppendLine();

            // Format each element as a table row with proper padding
            foreach (var element in elements)
            {
                string typeName = GetFriendlyTypeName(element.DataType);
                string description = (element as IDescribeable)?.Description ?? "";
                if (description.Length > 30)
                {
                    // 27 characters plus "..." gives exactly the 30-character column cap computed
                    // above, keeping rows aligned.
                    description = description.Substring(0, 27) + "...";
                }
                
                var defaultValue = (element as IHasDefaultValue)?.DefaultValue ?? "";
                if (defaultValue.Length > 20)
                {
                    // 17 characters plus "..." gives exactly the 20-character cap used for the
                    // DefaultValue width.
                    defaultValue = defaultValue.Substring(0, 17) + "...";
                }
                
                var constraints = GetConstraints(element);
                if (constraints.Length > 20)
                {
                    // Same 17 + 3 = 20 rule as the default value, matching the Constraints column
                    // width.
                    constraints = constraints.Substring(0, 17) + "...";
                }
                
                sb.Append("| ");
                sb.Append(element.Name.PadRight(columnWidths["Name"])).Append(" | ");
                sb.Append(typeName.PadRight(columnWidths["Type"])).Append(" | ");
                sb.Append(description.PadRight(columnWidths["Description"])).Append(" | ");
                sb.Append(defaultValue.PadRight(columnWidths["DefaultValue"])).Append(" | ");
                sb.Append(constraints.PadRight(columnWidths["Constraints"])).Append(" |");
                sb.AppendLine();
            }
        }
        else
        {
            sb.AppendLine("No elements defined.");
        }

        // Add referenced objects section
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine($"{meta.Name} Referenced Objects:");

            var refObjects = meta.Referenced.Cast<IMetaObject>().ToList();
            // Max is only reached when Referenced.Count > 0 has been checked, because Max on an
            // empty sequence would throw.
            var maxRefNameLength = Math.Max(4, refObjects.Max(r => r.Name.Length)); // "Name" is the minimum width

            // Create header row
            sb.Append("| ");
            sb.Append("Name".PadRight(maxRefNameLength)).Append(" | ");
            // The header text "Elements Count" is 14 characters, which is why count cells are
            // padded to 14 below.
            sb.Append("Elements Count |");
            sb.AppendLine();

            // Create separator row
            sb.Append("|-");
            sb.Append(new string('-', maxRefNameLength)).Append("-|-");
            sb.Append("--------------|");
            sb.AppendLine();

            // Format each referenced object as a table row with proper padding
            foreach (var refObject in refObjects)
            {
                sb.Append("| ");
                sb.Append(refObject.Name.PadRight(maxRefNameLength)).Append(" | ");
                // 14 matches the length of the "Elements Count" header so the closing bar lines
                // up.
                sb.Append($"{refObject.Elements.Count}".PadRight(14)).Append(" |");
                sb.AppendLine();
            }
        }

        // Add child collections section
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine($"{meta.Name} Child Collections:");

            var children = meta.Children.Cast<IMetaObject>().ToList();
            // Max is safe here because the enclosing check guarantees at least one child.
            var maxChildNameLength = Math.Max(4, children.Max(c => c.Name.Length)); // "Name" is the minimum width

            // Create header row
            sb.Append("| ");
            sb.Append("Name".PadRight(maxChildNameLength)).Append(" | ");
            sb.Append("Elements Count |");
            sb.AppendLine();

            // Create separator row
            sb.Append("|-");
            sb.Append(new string('-', maxChildNameLength)).Append("-|-");
            sb.Append("--------------|");
            sb.AppendLine();

            // Format each child as a table row with proper padding
            foreach (var child in children)
            {
                sb.Append("| ");
                sb.Append(child.Name.PadRight(maxChildNameLength)).Append(" | ");
                // Padding of 14 matches the "Elements Count" header.
                sb.Append($"{child.Elements.Count}".PadRight(14)).Append(" |");
                sb.AppendLine();
            }
        }
        
        return sb.ToString();
    }

    /// <summary>
    /// Formats a collection of metadata objects using Markdown tables for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include metadata elements for each object</param>
    /// <returns>String representation using Markdown tables</returns>
    public static string FormatTabularCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            // Unlike FormatCollection, direct callers with an empty list get a readable message
            // instead of an empty string.
            return "No metadata objects available.";
        }

        var sb = new StringBuilder();

        // First, create an overview table that shows all objects and their basic properties
        sb.AppendLine("Meta Objects Overview:");

        // Calculate column widths for proper padding
        var maxNameLength = Math.Max(4, metaList.Max(m => m.Name.Length)); // "Name" is the minimum width

        // Create header row
        sb.Append("| ");
        sb.Append("Name".PadRight(maxNameLength)).Append(" | ");
        // The header widths are fixed: "Elements" is 8, "Referenced" is 10 and "Children" is 8
        // characters. With the surrounding spaces they fit the 9, 11 and 10 paddings used in the
        // rows.
        sb.Append("Elements | Referenced | Children |");
        sb.AppendLine();

        // Create separator row
        sb.Append("|-");
        sb.Append(new string('-', maxNameLength)).Append("-|-");
        sb.Append("---------|-----------|----------|");
        sb.AppendLine();

        // Format each meta object as a table row with proper padding
        foreach (var meta in metaList)
        {
            sb.Append("| ");
            sb.Append(meta.Name.PadRight(maxNameLength)).Append(" | ");
            // 9, 11 and 10 are the header lengths plus one, so a count with up to that many digits
            // stays aligned with the separator dashes.
            sb.Append($"{meta.Elements.Count}".PadRight(9)).Append(" | ");
            sb.Append($"{meta.Referenced.Count}".PadRight(11)).Append(" | ");
            sb.Append($"{meta.Children.Count}".PadRight(10)).Append(" |");
            sb.AppendLine();
        }

        // If not including detailed metadata, return just the overview
        if (!includeNestedMeta)
        {
            return sb.ToString();
        }

        // Then, create a detailed table for each meta object (but avoid recursion)
        foreach (var meta in metaList)
        {
            sb.AppendLine();
            sb.AppendLine($"Details for {meta.Name}:");
            sb.AppendLine();

            // Use FormatTabular without nested metadata to avoid recursion
            sb.Append(FormatTabular(meta, false));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Formats a metadata object as JSON for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="indented">Whether to indent the JSON output for better readability</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>JSON representation optimized for LLM consumption</returns>
    public static string FormatJson(IMetaObject meta, bool indented = true, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        // Convert the metadata to a dictionary structure that simplifies type information
        var jsonObject = ConvertMetaToJsonObject(meta, includeNestedMeta);
        
        // System.Text.Json serializes the Dictionary<string, object> values by their runtime
        // types, so nested lists and dictionaries come out as JSON arrays and objects.
        var options = new JsonSerializerOptions { WriteIndented = indented };
        string json = System.Text.Json.JsonSerializer.Serialize(jsonObject, options);
        
        return wrapInCodeBlock ? WrapInCodeBlock(json, "json") : json;
    }

    /// <summary>
    /// Formats a collection of metadata objects as JSON for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="indented">Whether to indent the JSON output for better readability</param>
    /// <param name="includeNestedMeta">Whether to include all metadata details for each object</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>JSON representation of a collection of metadata objects</returns>
    public static string FormatJsonCollection(IEnumerable<IMetaObject> metaObjects, bool indented = true, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        // Map each metadata object to its JSON representation
        var jsonObjects = metaObjects.Select(m => ConvertMetaToJsonObject(m, includeNestedMeta)).ToList();
        
        var options = new JsonSerializerOptions { WriteIndented = indented };
        string json = System.Text.Json.JsonSerializer.Serialize(jsonObjects, options);
        
        return wrapInCodeBlock ? WrapInCodeBlock(json, "json") : json;
    }

    /// <summary>
    /// Converts a metadata object to a JSON-friendly dictionary structure.
    /// </summary>
    private static Dictionary<string, object> ConvertMetaToJsonObject(IMetaObject meta, bool includeNestedMeta)
    {
        var result = new Dictionary<string, object>
        {
            ["name"] = meta.Name
        };

        // Add elements
        if (meta.Elements.Count > 0)
        {
            var elements = new List<Dictionary<string, object>>();
            
            foreach (var element in meta.Elements.Cast<IMetaElement>())
            {
                // "type" can be null when element.Type is null; it is still written, as a JSON
                // null, instead of being omitted.
                var elementObj = new Dictionary<string, object>
                {
                    ["name"] = element.Name,
                    ["dataType"] = element.DataType.ToString(),
                    ["type"] = element.Type?.Name
                };
                
                // Add optional properties if they exist
                if (element is IDescribeable descriptor && !string.IsNullOrEmpty(descriptor.Description))
                {
                    elementObj["description"] = descriptor.Description;
                }
                
                if (element is IHasDefaultValue hasDefault && !string.IsNullOrEmpty(hasDefault.DefaultValue))
                {
                    elementObj["defaultValue"] = hasDefault.DefaultValue;
                }
                
                if (element is IMetaElementWithReadWrite readWriteElement)
                {
                    elementObj["canRead"] = readWriteElement.CanRead;
                    elementObj["canWrite"] = readWriteElement.CanWrite;
                }
                
                if (element is IHasLength hasLength)
                {
                    // length is always written when the element implements IHasLength, even when
                    // it is 0. The hasLength flag is added only when the length is positive, so
                    // readers can test the flag instead of the value.
                    elementObj["length"] = hasLength.Length;
                    if (hasLength.Length > 0)
                    {
                        elementObj["hasLength"] = true;
                    }
                }
                
                if (element is IHasScale hasScale)
                {
                    // scale follows the same rule as length: it is always present, and hasScale
                    // marks a positive value.
                    elementObj["scale"] = hasScale.DecimalLength;
                    if (hasScale.DecimalLength > 0)
                    {
                        elementObj["hasScale"] = true;
                    }
                }
                
                if (element is IMetaElementWithKey keyElement)
                {
                    elementObj["isPrimaryKey"] = keyElement.IsPrimaryKey;
                }
                
                elements.Add(elementObj);
            }
            
            result["elements"] = elements;
        }
        else
        {
            // An empty array is written rather than omitting the key, so "elements" is present on
            // every object.
            result["elements"] = new List<object>();
        }
        
        // Add referenced objects
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            var referenced = new List<Dictionary<string, object>>();
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                // With nesting enabled, recursion continues through the whole reference graph;
                // there is no depth limit or visited set.
                referenced.Add(ConvertMetaToJsonObject(refObj, includeNestedMeta));
            }
            result["referenced"] = referenced;
        }
        else if (meta.Referenced.Count > 0)
        {
            var referenced = meta.Referenced.Cast<IMetaObject>()
                .Select(r => new Dictionary<string, object>
                {
                    ["name"] = r.Name,
                    ["elementsCount"] = r.Elements.Count
                })
                .ToList();
            result["referenced"] = referenced;
        }
        
        // Add child collections
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            var children = new List<Dictionary<string, object>>();
            foreach (var child in meta.Children.Cast<IMetaObject>())
            {
                children.Add(ConvertMetaToJsonObject(child, includeNestedMeta));
            }
            result["children"] = children;
        }
        else if (meta.Children.Count > 0)
        {
            var children = meta.Children.Cast<IMetaObject>()
                .Select(c => new Dictionary<string, object>
                {
                    ["name"] = c.Name,
                    ["elementsCount"] = c.Elements.Count
                })
                .ToList();
            result["children"] = children;
        }
        
        return result;
    }

    /// <summary>
    /// Formats a metadata object as JSON Schema for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format as a schema</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>JSON Schema representation optimized for LLM consumption</returns>
    public static string FormatJsonSchema(IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        // Create JSON Schema object
        var schema = ConvertMetaToJsonSchema(meta, includeNestedMeta);
        
        // Serialize to JSON with indentation for better readability
        var options = new JsonSerializerOptions { WriteIndented = true };
        string jsonSchema = System.Text.Json.JsonSerializer.Serialize(schema, options);
        
        return wrapInCodeBlock ? WrapInCodeBlock(jsonSchema, "json") : jsonSchema;
    }
    
    /// <summary>
    /// Formats a collection of metadata objects as JSON Schema for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format as schemas</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>JSON Schema representation of a collection optimized for LLM consumption</returns>
    public static string FormatJsonSchemaCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            // This message is returned as plain text, not as JSON, and it is not wrapped in a code
            // block even when wrapInCodeBlock is true.
            return "No metadata objects available.";
        }

        // Create a collection schema that holds each object schema as a definition
        var collectionSchema = new Dictionary<string, object>
        {
            ["$schema"] = "http://json-schema.org/draft-07/schema#",
            ["title"] = "Schema Collection",
            ["type"] = "object",
            ["definitions"] = new Dictionary<string, object>()
        };

        // Add each metadata object as a definition
        var definitions = (Dictionary<string, object>)collectionSchema["definitions"];
        foreach (var meta in metaList)
        {
            // Use a simplified schema without the $schema property for nested schemas
            var schema = ConvertMetaToJsonSchema(meta, includeNestedMeta, true);
            // Objects that share a name overwrite each other here, so only the last one with a
            // given name survives in definitions.
            definitions[meta.Name] = schema;
        }

        // Serialize to JSON with indentation
        var options = new JsonSerializerOptions { WriteIndented = true };
        string jsonSchemaCollection = System.Text.Json.JsonSerializer.Serialize(collectionSchema, options);
        
        return wrapInCodeBlock ? WrapInCodeBlock(jsonSchemaCollection, "json") : jsonSchemaCollection;
    }

    /// <summary>
    /// Converts a metadata object to a JSON Schema dictionary structure.
    /// </summary>
    /// <param name="meta">The metadata object to convert</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="skipSchemaVersion">Whether to skip adding the $schema property (used for nested objects)</param>
    private static Dictionary<string, object> ConvertMetaToJsonSchema(IMetaObject meta, bool includeNestedMeta, bool skipSchemaVersion = false)
    {
        var schema = new Dictionary<string, object>();
        
        // Add $schema property only at the top level
        if (!skipSchemaVersion)
        {
            // draft-07 is the single version declared. Nested schemas omit $schema and inherit it
            // from the root.
            schema["$schema"] = "http://json-schema.org/draft-07/schema#";
        }
        
        // Basic schema properties
        schema["type"] = "object";
        schema["title"] = meta.Name;
        
        // Add description if available
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            schema["description"] = metaDescription.Description;
        }
        
        // Add properties
        var properties = new Dictionary<string, object>();
        var required = new List<string>();
        
        // Add elements as properties
        foreach (var element in meta.Elements.Cast<IMetaElement>())
        {
            var property = new Dictionary<string, object>();
            
            // Map data type to JSON Schema type
            property["type"] = MapDataTypeToJsonSchemaType(element.DataType);
            
            // Add description if available
            var elementDescription = element as IDescribeable;
            if (!string.IsNullOrEmpty(elementDescription?.Description))
            {
                property["description"] = elementDescription.Description;
            }
            
            // Add default value if available
            var hasDefault = element as IHasDefaultValue;
            if (!string.IsNullOrEmpty(hasDefault?.DefaultValue))
            {
                // Try to convert the default value to the appropriate type
                property["default"] = ConvertDefaultValueForSchema(hasDefault.DefaultValue, element.DataType);
            }
            
            // Add length constraint if available
            var hasLength = element as IHasLength;
            if (hasLength != null && hasLength.Length > 0)
            {
                // maxLength is only emitted for positive lengths; a length of 0 is treated as
                // unconstrained.
                property["maxLength"] = hasLength.Length;
            }
            
            // Add scale constraint if available
            var hasScale = element as IHasScale;
            if (hasScale != null && hasScale.DecimalLength > 0)
            {
                // JSON Schema represents decimal constraints as multipleOf
                if (element.DataType == DataType.Decimal || element.DataType == DataType.Real)
                {
                    // This re-sets "number" for Decimal or Float elements;
                    // MapDataTypeToJsonSchemaType already maps both to "number".
                    property["type"] = "number";
                    // A scale of n becomes a step of 10^-n. For example, DecimalLength 2 gives
                    // multipleOf 0.01, so 3.14 matches and 3.141 does not.
                    property["multipleOf"] = Math.Pow(10, -hasScale.DecimalLength);
                }
            }
            
            // Add required constraints
            var readWriteElement = element as IMetaElementWithReadWrite;
            // Only writable elements with no default are listed as required. Read-only elements
            // and elements that have a default are always optional in the schema.
            if (readWriteElement != null && readWriteElement.CanWrite && string.IsNullOrEmpty(hasDefault?.DefaultValue))
            {
                // Writable element without default value is required
                if (element.DataType != DataType.Null)
                {
                    required.Add(element.Name);
                }
            }
            
            // Special case for date types
            if (element.DataType == DataType.Date)
            {
                // Date and DateTime map to "string" as their type; format narrows them to the JSON
                // Schema date and date-time string forms.
                property["format"] = "date";
            }
            else if (element.DataType == DataType.Date)
            {
                property["format"] = "date-time";
            }
            
            // Properties are keyed by the raw element name. A referenced object or child with the
            // same name, added later, overwrites the element entry.
            properties[element.Name] = property;
        }
        
        // Include nested objects as properties if requested
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            foreach (var childMeta in meta.Referenced.Cast<IMetaObject>())
            {
                // Referenced objects become inline object properties, while children below become
                // arrays of the same inline schema.
                var childSchema = ConvertMetaToJsonSchema(childMeta, includeNestedMeta, true);
                properties[childMeta.Name] = childSchema;
            }
        }
        
        // Include collections as arrays if requested
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            foreach (var childMeta in meta.Children.Cast<IMetaObject>())
            {
                var arraySchema = new Dictionary<string, object>
                {
                    ["type"] = "array",
                    ["items"] = ConvertMetaToJsonSchema(childMeta, includeNestedMeta, true)
                };
                
                properties[childMeta.Name] = arraySchema;
            }
        }
        
        schema["properties"] = properties;
        
        // Add required array if there are required properties
        if (required.Count > 0)
        {
            // "required" is omitted entirely rather than written as an empty array.
            schema["required"] = required;
        }
        
        return schema;
    }

    /// <summary>
    /// Maps Selmerel DataType to JSON Schema type.
    /// </summary>
    private static string MapDataTypeToJsonSchemaType(DataType dataType)
    {
        return dataType switch
        {
            DataType.String => "string",
            DataType.Boolean => "boolean",
            DataType.Integer => "integer",
            DataType.Real => "number",
            DataType.Decimal => "number",
            DataType.Date => "string",
            DataType.Null => "null",
            DataType.ByteArray => "string",
            _ => "string"
        };
    }

    /// <summary>
    /// Converts default value string to appropriate type for JSON Schema.
    /// </summary>
    private static object ConvertDefaultValueForSchema(string defaultValue, DataType dataType)
    {
        if (string.IsNullOrEmpty(defaultValue))
        {
            // Returning null here writes "default": null into the schema.
            return null;
        }
        
        return dataType switch
        {
            DataType.Boolean => bool.TryParse(defaultValue, out bool boolVal) ? boolVal : null,
            DataType.Integer => int.TryParse(defaultValue, out int intVal) ? intVal : null,
            DataType.Real => double.TryParse(defaultValue, out double floatVal) ? floatVal : null,
            DataType.Decimal => decimal.TryParse(defaultValue, out decimal decVal) ? decVal : null,
            _ => defaultValue // For string and date types, keep as string
        };
    }

    /// <summary>
    /// Formats a metadata object as YAML for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>YAML representation optimized for LLM consumption</returns>
    public static string FormatYaml(IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        // Indent level 0 starts the document at the left margin; nested objects are indented by
        // two levels, which is four spaces.
        string yaml = BuildYamlFromMeta(meta, 0, includeNestedMeta);
        
        return wrapInCodeBlock ? WrapInCodeBlock(yaml, "yaml") : yaml;
    }

    /// <summary>
    /// Formats a collection of metadata objects as YAML for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include all metadata details for each object</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>YAML representation of a collection of metadata objects</returns>
    public static string FormatYamlCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            // This comment line is returned bare; it is not wrapped in a code block.
            return "# No metadata objects available";
        }
        
        var sb = new StringBuilder();
        
        // YAML documents are separated by --- for multiple documents
        for (int i = 0; i < metaList.Count; i++)
        {
            if (i > 0)
            {
                // "---" is the YAML document separator, so each object is read as its own document
                // instead of as duplicate keys in one mapping.
                sb.AppendLine("---");
            }
            
            sb.AppendLine($"# {metaList[i].Name} Schema");
            sb.Append(BuildYamlFromMeta(metaList[i], 0, includeNestedMeta));
        }
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "yaml") : sb.ToString();
    }

    /// <summary>
    /// Builds a YAML representation of a metadata object.
    /// </summary>
    private static string BuildYamlFromMeta(IMetaObject meta, int indentLevel, bool includeNestedMeta)
    {
        var sb = new StringBuilder();
        // Each level adds two spaces. Nested objects are passed indentLevel + 2, four spaces
        // deeper, so their keys sit under the "- " list marker.
        var indent = new string(' ', indentLevel * 2);
        
        // Add the object metadata
        sb.AppendLine($"{indent}name: {meta.Name}");
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            sb.AppendLine($"{indent}description: {FormatYamlString(metaDescription.Description)}");
        }
        
        // Add elements
        if (meta.Elements.Count > 0)
        {
            sb.AppendLine($"{indent}elements:");
            
            foreach (var element in meta.Elements.Cast<IMetaElement>())
            {
                sb.AppendLine($"{indent}  - name: {element.Name}");
                sb.AppendLine($"{indent}    dataType: {element.DataType}");
                // The literal text null is written when there is no Type, and YAML reads that as a
                // null value.
                sb.AppendLine($"{indent}    type: {element.Type?.Name ?? "null"}");
                
                // Optional properties
                var elementWithDescription = element as IDescribeable;
                if (!string.IsNullOrEmpty(elementWithDescription?.Description))
                {
                    sb.AppendLine($"{indent}    description: {FormatYamlString(elementWithDescription.Description)}");
                }
                
                var elementWithDefaultValue = element as IHasDefaultValue;
                if (!string.IsNullOrEmpty(elementWithDefaultValue?.DefaultValue))
                {
                    sb.AppendLine($"{indent}    defaultValue: {FormatYamlString(elementWithDefaultValue.DefaultValue)}");
                }
                
                var readWriteElement = element as IMetaElementWithReadWrite;
                if (readWriteElement != null)
                {
                    // bool.ToString() gives "True" and "False". They are lower-cased to the true
                    // and false literals that YAML expects.
                    sb.AppendLine($"{indent}    canRead: {readWriteElement.CanRead.ToString().ToLower()}");
                    sb.AppendLine($"{indent}    canWrite: {readWriteElement.CanWrite.ToString().ToLower()}");
                }
                
                var lengthElement = element as IHasLength;
                if (lengthElement != null && lengthElement.Length > 0)
                {
                    sb.AppendLine($"{indent}    length: {lengthElement.Length}");
                }
                
                var scaleElement = element as IHasScale;
                if (scaleElement != null && scaleElement.DecimalLength > 0)
                {
                    sb.AppendLine($"{indent}    scale: {scaleElement.DecimalLength}");
                }
                
                var keyElement = element as IMetaElementWithKey;
                if (keyElement != null && keyElement.IsPrimaryKey)
                {
                    sb.AppendLine($"{indent}    isPrimaryKey: true");
                }
            }
        }
        else
        {
            sb.AppendLine($"{indent}elements: []");
        }
        
        // Add referenced objects
        if (meta.Referenced.Count > 0)
        {
            sb.AppendLine($"{indent}referenced:");
            
            if (includeNestedMeta)
            {
                foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
                {
                    // The object name goes in a comment after the list dash, and the nested block
                    // below supplies the real name key.
                    sb.AppendLine($"{indent}  - # {refObj.Name}");
                    sb.Append(BuildYamlFromMeta(refObj, indentLevel + 2, includeNestedMeta));
                }
            }
            else
            {
                // Without nesting, references are still listed as a name and element count so that
                // the structure stays visible.
                foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
                {
                    sb.AppendLine($"{indent}  - name: {refObj.Name}");
                    sb.AppendLine($"{indent}    elementsCount: {refObj.Elements.Count}");
                }
            }
        }
        
        // Add child collections
        if (meta.Children.Count > 0)
        {
            sb.AppendLine($"{indent}children:");
            
            if (includeNestedMeta)
            {
                foreach (var childObj in meta.Children.Cast<IMetaObject>())
                {
                    sb.AppendLine($"{indent}  - # {childObj.Name}");
                    sb.Append(BuildYamlFromMeta(childObj, indentLevel + 2, includeNestedMeta));
                }
            }
            else
            {
                foreach (var childObj in meta.Children.Cast<IMetaObject>())
                {
                    sb.AppendLine($"{indent}  - name: {childObj.Name}");
                    sb.AppendLine($"{indent}    elementsCount: {childObj.Elements.Count}");
                }
            }
        }
        
        return sb.ToString();
    }

    /// <summary>
    /// Formats a string value for proper YAML output.
    /// </summary>
    private static string FormatYamlString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            // An empty value is written as an explicit empty quoted string so that the key does
            // not read as null.
            return "\"\"";
        }
        
        // Check if the string needs to be quoted (contains special characters)
        bool needsQuoting = value.Contains('\n') || 
                           value.Contains(':') || 
                           value.StartsWith(' ') || 
                           value.EndsWith(' ') ||
                           value == "true" || value == "false" ||  // These would be interpreted as booleans 
                           value == "null" || 
                           value == "yes" || value == "no" || 
                           value == "on" || value == "off" ||
                           double.TryParse(value, out _);          // Numbers need quotes to be treated as strings
        
        if (needsQuoting)
        {
            // Escape quotes within the string
            string escaped = value.Replace("\"", "\\\"");
            return $"\"{escaped}\"";
        }
        
        return value;
    }

    /// <summary>
    /// Formats a metadata object using Semantic Description format for LLM consumption.
    /// This format provides natural language descriptions of the metadata structure.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>String representation in Semantic Description format</returns>
    public static string FormatSemantic(IMetaObject meta, bool includeNestedMeta = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        
        // Start with overall schema description
        sb.AppendLine($"Schema Definition: {meta.Name}");
        
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            sb.AppendLine($"Description: {metaDescription.Description}");
        }
        
        sb.AppendLine();
        sb.AppendLine($"This schema has {meta.Elements.Count} fields, {meta.Referenced.Count} referenced objects, and {meta.Children.Count} child collections.");
        sb.AppendLine();
        
        // Describe elements in natural language with groupings
        if (meta.Elements.Count > 0)
        {
            sb.AppendLine("FIELDS:");
            
            // Group fields by type or purpose
            var keyFields = new List<IMetaElement>();
            var nameFields = new List<IMetaElement>();
            var statusFields = new List<IMetaElement>();
            var dateFields = new List<IMetaElement>();
            var numericFields = new List<IMetaElement>();
            var otherFields = new List<IMetaElement>();
            
            foreach (var element in meta.Elements.Cast<IMetaElement>())
            {
                // The groups are tested in order and each element lands in the first match only.
                // "StatusId" goes to identifiers, not status, and "TypeName" goes to names.
                if ((element as IMetaElementWithKey)?.IsPrimaryKey == true || 
                    element.Name.Contains("Id") || element.Name.Contains("ID") || element.Name.Contains("Key") || element.Name.Contains("Code"))
                {
                    keyFields.Add(element);
                }
                else if (element.Name.Contains("Name") || element.Name.Contains("Title") || element.Name.Contains("Label") || 
                         element.Name.Contains("Description"))
                {
                    nameFields.Add(element);
                }
                else if (element.Name.Contains("Status") || element.Name.Contains("State") || element.Name.Contains("Type") || 
                         element.Name.Contains("Flag") || element.DataType == DataType.Boolean)
                {
                    statusFields.Add(element);
                }
                else if (element.Name.Contains("Date") || element.Name.Contains("Time") || 
                         element.DataType == DataType.Date)
                {
                    dateFields.Add(element);
                }
                else if (element.DataType == DataType.Integer || element.DataType == DataType.Real || element.DataType == DataType.Decimal)
                {
                    numericFields.Add(element);
                }
                else
                {
                    otherFields.Add(element);
                }
            }
            
            // Describe key fields
            if (keyFields.Any())
            {
                sb.AppendLine("  Identifier Fields:");
                foreach (var field in keyFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
            
            // Describe name fields
            if (nameFields.Any())
            {
                sb.AppendLine("  Name/Description Fields:");
                foreach (var field in nameFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
            
            // Describe status fields
            if (statusFields.Any())
            {
                sb.AppendLine("  Status/Type Fields:");
                foreach (var field in statusFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
            
            // Describe date fields
            if (dateFields.Any())
            {
                sb.AppendLine("  Date/Time Fields:");
                foreach (var field in dateFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
            
            // Describe numeric fields
            if (numericFields.Any())
            {
                sb.AppendLine("  Numeric Fields:");
                foreach (var field in numericFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
            
            // Describe other fields
            if (otherFields.Any())
            {
                sb.AppendLine("  Other Fields:");
                foreach (var field in otherFields)
                {
                    FormatFieldSemantics(sb, field);
                }
                sb.AppendLine();
            }
        }
        else
        {
            sb.AppendLine("This schema has no fields defined.");
            sb.AppendLine();
        }
        
        // Describe referenced objects
        if (meta.Referenced.Count > 0)
        {
            sb.AppendLine("REFERENCED OBJECTS:");
            
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                // The reference is described even when nesting is off; only the field preview
                // depends on includeNestedMeta.
                sb.AppendLine($"  • {refObj.Name}: This represents a single {refObj.Name} with {refObj.Elements.Count} fields");
                
                var refObjDescription = refObj as IDescribeable;
                if (!string.IsNullOrEmpty(refObjDescription?.Description))
                {
                    sb.AppendLine($"    Description: {refObjDescription.Description}");
                }
                
                // Identify key fields in the referenced object
                var refKeyFields = refObj.Elements.Cast<IMetaElement>().Where(e => 
                    (e as IMetaElementWithKey)?.IsPrimaryKey == true || 
                    e.Name.Contains("Id") || e.Name.Contains("ID")).ToList();
                
                if (refKeyFields.Any())
                {
                    sb.Append("    Identified by: ");
                    sb.AppendLine(string.Join(", ", refKeyFields.Select(f => f.Name)));
                }
                
                if (includeNestedMeta)
                {
                    // At most five names are listed. With 8 elements the line reads "a, b, c, d, e
                    // and 3 more".
                    sb.AppendLine($"    Fields include: {string.Join(", ", refObj.Elements.Cast<IMetaElement>().Take(5).Select(e => e.Name))}{(refObj.Elements.Count > 5 ? $" and {refObj.Elements.Count - 5} more" : "")}");
                }
                
                sb.AppendLine();
            }
        }
        
        // Describe child collections
        if (meta.Children.Count > 0)
        {
            sb.AppendLine("CHILD COLLECTIONS:");
            
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                sb.AppendLine($"  • {childObj.Name}: This represents a collection of {childObj.Name} items, each with {childObj.Elements.Count} fields");
                
                var childDescription = childObj as IDescribeable;
                if (!string.IsNullOrEmpty(childDescription?.Description))
                {
                    sb.AppendLine($"    Description: {childDescription.Description}");
                }
                
                // Identify key fields in the child object
                var childKeyFields = childObj.Elements.Cast<IMetaElement>().Where(e => 
                    (e as IMetaElementWithKey)?.IsPrimaryKey == true || 
                    e.Name.Contains("Id") || e.Name.Contains("ID")).ToList();
                
                if (childKeyFields.Any())
                {
                    sb.Append("    Items identified by: ");
                    sb.AppendLine(string.Join(", ", childKeyFields.Select(f => f.Name)));
                }
                
                if (includeNestedMeta)
                {
                    sb.AppendLine($"    Fields include: {string.Join(", ", childObj.Elements.Cast<IMetaElement>().Take(5).Select(e => e.Name))}{(childObj.Elements.Count > 5 ? $" and {childObj.Elements.Count - 5} more" : "")}");
                }
                
                sb.AppendLine();
            }
        }
        
        return sb.ToString();
    }
    
    /// <summary>
    /// Formats a collection of metadata objects using Semantic Description format for LLM consumption.
    /// This format provides natural language descriptions of the metadata structure.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>String representation in Semantic Description format</returns>
    public static string FormatSemanticCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            return "No schema definitions are available.";
        }
        
        var sb = new StringBuilder();
        
        // Overview of the collection
        sb.AppendLine($"Schema Collection Overview ({metaList.Count} schemas)");
        sb.AppendLine();
        
        sb.AppendLine("AVAILABLE SCHEMAS:");
        foreach (var meta in metaList)
        {
            sb.Append($"• {meta.Name}");
            
            var metaDescription = meta as IDescribeable;
            if (!string.IsNullOrEmpty(metaDescription?.Description))
            {
                var description = metaDescription.Description;
                // 47 characters plus "..." keeps each overview description at 50 characters at
                // most.
                if (description.Length > 50)
                {
                    description = description.Substring(0, 47) + "...";
                }
                sb.Append($": {description}");
            }
            
            sb.AppendLine();
        }
        
        sb.AppendLine();
        
        if (!includeNestedMeta)
        {
            return sb.ToString();
        }
        
        // Detailed information about each schema
        foreach (var meta in metaList)
        {
            sb.AppendLine($"SCHEMA: {meta.Name}");
            // The underline is 8 characters longer than the name, matching the "SCHEMA: " prefix.
            // For "Order" the heading is 13 characters, so it takes 13 dashes.
            sb.AppendLine(new string('-', meta.Name.Length + 8));
            
            var metaDescription = meta as IDescribeable;
            if (!string.IsNullOrEmpty(metaDescription?.Description))
            {
                sb.AppendLine($"Description: {metaDescription.Description}");
            }
            
            sb.AppendLine($"Contains {meta.Elements.Count} fields, {meta.Referenced.Count} referenced objects, and {meta.Children.Count} child collections.");
            
            // Key identifiers
            var keyFields = meta.Elements.Cast<IMetaElement>().Where(e => 
                (e as IMetaElementWithKey)?.IsPrimaryKey == true || 
                e.Name.Contains("Id") || e.Name.Contains("ID")).ToList();
            
            if (keyFields.Any())
            {
                sb.Append("Identified by: ");
                sb.AppendLine(string.Join(", ", keyFields.Select(f => f.Name)));
            }
            
            // Notable fields
            if (meta.Elements.Count > 0)
            {
                var nameFields = meta.Elements.Cast<IMetaElement>().Where(e => 
                    e.Name.Contains("Name") || e.Name.Contains("Title") || e.Name.Contains("Label") || 
                    e.Name.Contains("Description")).ToList();
                
                if (nameFields.Any())
                {
                    sb.Append("Descriptive fields: ");
                    sb.AppendLine(string.Join(", ", nameFields.Select(f => f.Name)));
                }
                
                var dateFields = meta.Elements.Cast<IMetaElement>().Where(e => 
                    e.Name.Contains("Date") || e.Name.Contains("Time") || 
                    e.DataType == DataType.Date).ToList();
                
                if (dateFields.Any())
                {
                    sb.Append("Time-related fields: ");
                    sb.AppendLine(string.Join(", ", dateFields.Select(f => f.Name)));
                }
                
                var statusFields = meta.Elements.Cast<IMetaElement>().Where(e => 
                    e.Name.Contains("Status") || e.Name.Contains("State") || e.Name.Contains("Type") || 
                    e.Name.Contains("Flag") || e.DataType == DataType.Boolean).ToList();
                
                if (statusFields.Any())
                {
                    sb.Append("Status/flag fields: ");
                    sb.AppendLine(string.Join(", ", statusFields.Select(f => f.Name)));
                }
            }
            
            // Relationship information
            if (meta.Referenced.Count > 0)
            {
                sb.Append("Related to: ");
                sb.AppendLine(string.Join(", ", meta.Referenced.Cast<IMetaObject>().Select(r => r.Name)));
            }
            
            if (meta.Children.Count > 0)
            {
                sb.Append("Has collections of: ");
                sb.AppendLine(string.Join(", ", meta.Children.Cast<IMetaObject>().Select(c => c.Name)));
            }
            
            sb.AppendLine();
        }
        
        return sb.ToString();
    }
    
    /// <summary>
    /// Formats a metadata element with all its semantics.
    /// </summary>
    private static void FormatFieldSemantics(StringBuilder sb, IMetaElement field)
    {
        sb.Append($"    • {field.Name} ({GetFriendlyTypeName(field.DataType)})");
        
        // Add element attributes
        var attributes = new List<string>();
        
        if ((field as IMetaElementWithKey)?.IsPrimaryKey == true)
        {
            attributes.Add("primary key");
        }
        
        if (field is IMetaElementWithReadWrite readWriteElement)
        {
            // Read-only wins when an element can neither read nor write, so both flags are never
            // shown together.
            if (!readWriteElement.CanWrite)
            {
                attributes.Add("read-only");
            }
            else if (!readWriteElement.CanRead)
            {
                attributes.Add("write-only");
            }
        }
        
        if (field is IHasLength lengthElement && lengthElement.Length > 0)
        {
            attributes.Add($"max length: {lengthElement.Length}");
        }
        
        if (field is IHasScale scaleElement && scaleElement.DecimalLength > 0)
        {
            attributes.Add($"decimal places: {scaleElement.DecimalLength}");
        }
        
        // The property pattern skips nulls and the extra check skips empty strings, so only real
        // defaults are shown.
        if ((field as IHasDefaultValue)?.DefaultValue is { } defaultValue && !string.IsNullOrEmpty(defaultValue))
        {
            attributes.Add($"default: '{defaultValue}'");
        }
        
        if (attributes.Any())
        {
            sb.Append($" - {string.Join(", ", attributes)}");
        }
        
        sb.AppendLine();
        
        // Add description if available
        if ((field as IDescribeable)?.Description is { } description && !string.IsNullOrEmpty(description))
        {
            sb.AppendLine($"      {description}");
        }
    }
    
    /// <summary>
    /// Formats a metadata object as Markdown for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <returns>Markdown representation optimized for LLM consumption</returns>
    public static string FormatMarkdown(IMetaObject meta, bool includeNestedMeta = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        
        // Header with object name
        sb.AppendLine($"# {meta.Name} Schema");
        sb.AppendLine();
        
        // Description if available
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            sb.AppendLine(metaDescription.Description);
            sb.AppendLine();
        }
        
        // Overview section
        sb.AppendLine("## Overview");
        sb.AppendLine();
        sb.AppendLine($"This schema defines the structure for **{meta.Name}** objects.");
        sb.AppendLine();
        sb.AppendLine($"- **Fields:** {meta.Elements.Count}");
        sb.AppendLine($"- **Referenced Objects:** {meta.Referenced.Count}");
        sb.AppendLine($"- **Child Collections:** {meta.Children.Count}");
        sb.AppendLine();
        
        // Fields section
        if (meta.Elements.Count > 0)
        {
            sb.AppendLine("## Fields");
            sb.AppendLine();
            
            // Table header
            sb.AppendLine("| Name | Type | Description | Constraints |");
            // Cell text is inserted without escaping, so a "|" in a description or constraint adds
            // a column.
            sb.AppendLine("|------|------|-------------|-------------|");
            
            foreach (var element in meta.Elements.Cast<IMetaElement>())
            {
                string typeName = GetFriendlyTypeName(element.DataType);
                string description = (element as IDescribeable)?.Description ?? "";
                
                // Limit description length for table formatting
                if (description.Length > 50)
                {
                    // 47 characters plus "..." caps each description cell at 50 characters.
                    description = description.Substring(0, 47) + "...";
                }
                
                string constraints = GetConstraints(element);
                
                sb.AppendLine($"| **{element.Name}** | {typeName} | {description} | {constraints} |");
            }
            
            sb.AppendLine();
        }
        
        // Referenced objects section
        if (meta.Referenced.Count > 0)
        {
            sb.AppendLine("## Referenced Objects");
            sb.AppendLine();
            
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                sb.AppendLine($"### {refObj.Name}");
                sb.AppendLine();
                
                var refObjDescription = refObj as IDescribeable;
                if (!string.IsNullOrEmpty(refObjDescription?.Description))
                {
                    sb.AppendLine(refObjDescription.Description);
                    sb.AppendLine();
                }
                
                // References are only one level deep here: the nested table lists the fields of
                // the referenced object but not its own references or children.
                if (includeNestedMeta)
                {
                    if (refObj.Elements.Count > 0)
                    {
                        sb.AppendLine("| Field | Type |");
                        sb.AppendLine("|-------|------|");
                        
                        foreach (var element in refObj.Elements.Cast<IMetaElement>())
                        {
                            string typeName = GetFriendlyTypeName(element.DataType);
                            sb.AppendLine($"| {element.Name} | {typeName} |");
                        }
                        
                        sb.AppendLine();
                    }
                }
                else
                {
                    sb.AppendLine($"Contains {refObj.Elements.Count} fields.");
                    sb.AppendLine();
                }
            }
        }
        
        // Child collections section
        if (meta.Children.Count > 0)
        {
            sb.AppendLine("## Child Collections");
            sb.AppendLine();
            
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                sb.AppendLine($"### {childObj.Name} Collection");
                sb.AppendLine();
                
                var childDescription = childObj as IDescribeable;
                if (!string.IsNullOrEmpty(childDescription?.Description))
                {
                    sb.AppendLine(childDescription.Description);
                    sb.AppendLine();
                }
                
                if (includeNestedMeta)
                {
                    if (childObj.Elements.Count > 0)
                    {
                        sb.AppendLine("| Field | Type |");
                        sb.AppendLine("|-------|------|");
                        
                        foreach (var element in childObj.Elements.Cast<IMetaElement>())
                        {
                            string typeName = GetFriendlyTypeName(element.DataType);
                            sb.AppendLine($"| {element.Name} | {typeName} |");
                        }
                        
                        sb.AppendLine();
                    }
                }
                else
                {
                    sb.AppendLine($"Contains items with {childObj.Elements.Count} fields each.");
                    sb.AppendLine();
                }
            }
        }
        
        return sb.ToString();
    }
    
    /// <summary>
    /// Formats a collection of metadata objects as Markdown for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include all metadata details for each object</param>
    /// <returns>Markdown representation optimized for LLM consumption</returns>
    public static string FormatMarkdownCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            return "# No schema definitions available";
        }
        
        var sb = new StringBuilder();
        
        // Collection header
        sb.AppendLine("# Schema Definitions");
        sb.AppendLine();
        
        // Table of contents
        sb.AppendLine("## Table of Contents");
        sb.AppendLine();
        
        foreach (var meta in metaList)
        {
            // The anchor is the lower-cased name with spaces turned into hyphens, so "Sales Order"
            // links to #sales-order, the heading that "## Sales Order" gets in common Markdown
            // renderers.
            sb.AppendLine($"- [{meta.Name}](#{meta.Name.ToLower().Replace(' ', '-')})");
        }
        
        sb.AppendLine();
        
        // Each metadata object
        foreach (var meta in metaList)
        {
            sb.AppendLine($"## {meta.Name}");
            sb.AppendLine();
            
            // Description if available
            var metaDescription = meta as IDescribeable;
            if (!string.IsNullOrEmpty(metaDescription?.Description))
            {
                sb.AppendLine(metaDescription.Description);
                sb.AppendLine();
            }
            
            // Overview section
            sb.AppendLine("### Overview");
            sb.AppendLine();
            sb.AppendLine($"- **Fields:** {meta.Elements.Count}");
            sb.AppendLine($"- **Referenced Objects:** {meta.Referenced.Count}");
            sb.AppendLine($"- **Child Collections:** {meta.Children.Count}");
            sb.AppendLine();
            
            if (meta.Elements.Count > 0)
            {
                sb.AppendLine("### Fields");
                sb.AppendLine();
                
                // Table header
                sb.AppendLine("| Name | Type | Description |");
                sb.AppendLine("|------|------|-------------|");
                
                foreach (var element in meta.Elements.Cast<IMetaElement>())
                {
                    string typeName = GetFriendlyTypeName(element.DataType);
                    string description = (element as IDescribeable)?.Description ?? "";
                    
                    // Limit description length for table formatting
                    if (description.Length > 50)
                    {
                        description = description.Substring(0, 47) + "...";
                    }
                    
                    sb.AppendLine($"| **{element.Name}** | {typeName} | {description} |");
                }
                
                sb.AppendLine();
            }
            
            // Without nested metadata, list referenced objects and children in summary
            if (!includeNestedMeta)
            {
                if (meta.Referenced.Count > 0)
                {
                    sb.AppendLine("### Referenced Objects");
                    sb.AppendLine();
                    string refList = string.Join(", ", meta.Referenced.Cast<IMetaObject>().Select(r => $"**{r.Name}** ({r.Elements.Count} fields)"));
                    sb.AppendLine(refList);
                    sb.AppendLine();
                }
                
                if (meta.Children.Count > 0)
                {
                    sb.AppendLine("### Child Collections");
                    sb.AppendLine();
                    string childList = string.Join(", ", meta.Children.Cast<IMetaObject>().Select(c => $"**{c.Name}** ({c.Elements.Count} fields)"));
                    sb.AppendLine(childList);
                    sb.AppendLine();
                }
            }
            
            // Add separator between objects
            sb.AppendLine("---");
            sb.AppendLine();
        }
        
        return sb.ToString();
    }

    /// <summary>
    /// Formats a metadata object as C# class for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>C# class representation optimized for LLM consumption</returns>
    public static string FormatCSharpClass(IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        
        // Add namespace and using directives
        sb.AppendLine("using System;");
        sb.AppendLine("using System.Collections.Generic;");
        sb.AppendLine("using System.Text.Json.Serialization;");
        sb.AppendLine();
        // Every object is wrapped in one fixed namespace so that the emitted file compiles as a
        // unit.
        sb.AppendLine("namespace SchemaModels");
        sb.AppendLine("{");
        
        BuildCSharpClass(sb, meta, 1, includeNestedMeta);
        
        sb.AppendLine("}");
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "csharp") : sb.ToString();
    }
    
    /// <summary>
    /// Formats a collection of metadata objects as C# classes for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>C# class representation of a collection optimized for LLM consumption</returns>
    public static string FormatCSharpClassCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            return "// No schema definitions available";
        }
        
        var sb = new StringBuilder();
        
        // Add namespace and using directives
        sb.AppendLine("using System;");
        sb.AppendLine("using System.Collections.Generic;");
        sb.AppendLine("using System.Text.Json.Serialization;");
        sb.AppendLine();
        sb.AppendLine("namespace SchemaModels");
        sb.AppendLine("{");
        
        for (int i = 0; i < metaList.Count; i++)
        {
            if (i > 0)
            {
                sb.AppendLine();
            }
            
            BuildCSharpClass(sb, metaList[i], 1, includeNestedMeta);
        }
        
        sb.AppendLine("}");
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "csharp") : sb.ToString();
    }
    
    /// <summary>
    /// Builds a C# class for a metadata object and its nested objects.
    /// </summary>
    private static void BuildCSharpClass(StringBuilder sb, IMetaObject meta, int indentLevel, bool includeNestedMeta)
    {
        var indent = new string(' ', indentLevel * 4);
        // Members are indented one level deeper than the class; nested class members add four more
        // spaces through the literal prefixes below.
        var bodyIndent = new string(' ', (indentLevel + 1) * 4);
        
        // Add class comment if description exists
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            sb.AppendLine($"{indent}/// <summary>");
            sb.AppendLine($"{indent}/// {metaDescription.Description}");
            sb.AppendLine($"{indent}/// </summary>");
        }
        
        // Add class declaration
        sb.AppendLine($"{indent}public class {GetValidCSharpName(meta.Name)}");
        sb.AppendLine($"{indent}{{");
        
        // Add properties
        foreach (var element in meta.Elements.Cast<IMetaElement>())
        {
            string propName = GetValidCSharpName(element.Name);
            var typeName = GetCSharpType(element.DataType);
            // Every type except string and byte[] gets a "?" suffix, so value types become
            // nullable. "object" for unknown types becomes "object?".
            string nullable = typeName != "string" && typeName != "byte[]" ? "?" : "";
            
            // Add property comment if description exists
            var elementDescription = element as IDescribeable;
            if (!string.IsNullOrEmpty(elementDescription?.Description))
            {
                sb.AppendLine($"{bodyIndent}/// <summary>");
                sb.AppendLine($"{bodyIndent}/// {elementDescription.Description}");
                sb.AppendLine($"{bodyIndent}/// </summary>");
            }
            
            // Add JSON attribute for serialization
            sb.AppendLine($"{bodyIndent}[JsonPropertyName(\"{element.Name}\")]");
            
            // Add default value if available
            var hasDefault = element as IHasDefaultValue;
            if (!string.IsNullOrEmpty(hasDefault?.DefaultValue))
            {
                string defaultValue = FormatCSharpDefaultValue(hasDefault.DefaultValue, element.DataType);
                sb.AppendLine($"{bodyIndent}public {typeName}{nullable} {propName} {{ get; set; }} = {defaultValue};");
            }
            else
            {
                sb.AppendLine($"{bodyIndent}public {typeName}{nullable} {propName} {{ get; set; }}");
            }
            
            sb.AppendLine();
        }
        
        // Add referenced objects as nested classes
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                // The "Type" suffix gives the nested class a different name from the property.
                string propName = GetValidCSharpName(refObj.Name);
                string className = propName + "Type";
                
                sb.AppendLine($"{bodyIndent}[JsonPropertyName(\"{refObj.Name}\")]");
                sb.AppendLine($"{bodyIndent}public {className}? {propName} {{ get; set; }}");
                sb.AppendLine();
                
                // Add nested class
                sb.AppendLine($"{bodyIndent}public class {className}");
                sb.AppendLine($"{bodyIndent}{{");
                
                // Add properties for the nested class
                foreach (var refElement in refObj.Elements.Cast<IMetaElement>())
                {
                    string refPropName = GetValidCSharpName(refElement.Name);
                    string refTypeName = GetCSharpType(refElement.DataType);
                    string refNullable = refTypeName != "string" && refTypeName != "byte[]" ? "?" : "";
                    
                    // Add property comment if description exists
                    var refElementDescription = refElement as IDescribeable;
                    if (!string.IsNullOrEmpty(refElementDescription?.Description))
                    {
                        sb.AppendLine($"{bodyIndent}    /// <summary>");
                        sb.AppendLine($"{bodyIndent}    /// {refElementDescription.Description}");
                        sb.AppendLine($"{bodyIndent}    /// </summary>");
                    }
                    
                    // Add JSON attribute for serialization
                    sb.AppendLine($"{bodyIndent}    [JsonPropertyName(\"{refElement.Name}\")]");
                    
                    // Add default value if available
                    var refHasDefault = refElement as IHasDefaultValue;
                    if (!string.IsNullOrEmpty(refHasDefault?.DefaultValue))
                    {
                        string defaultValue = FormatCSharpDefaultValue(refHasDefault.DefaultValue, refElement.DataType);
                        sb.AppendLine($"{bodyIndent}    public {refTypeName}{refNullable} {refPropName} {{ get; set; }} = {defaultValue};");
                    }
                    else
                    {
                        sb.AppendLine($"{bodyIndent}    public {refTypeName}{refNullable} {refPropName} {{ get; set; }}");
                    }
                    
                    sb.AppendLine();
                }
                
                sb.AppendLine($"{bodyIndent}}}");
                sb.AppendLine();
            }
        }
        
        // Add child collections as nested classes
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                string propName = GetValidCSharpName(childObj.Name);
                // The "Item" suffix gives the element class a different name from the list
                // property; "Lines" becomes List<LinesItem> Lines.
                string itemClassName = GetValidCSharpName(childObj.Name) + "Item";
                
                sb.AppendLine($"{bodyIndent}[JsonPropertyName(\"{childObj.Name}\")]");
                // Collections are initialized to an empty list, so a deserialized object with no
                // array in its JSON still has a non-null list.
                sb.AppendLine($"{bodyIndent}public List<{itemClassName}> {propName} {{ get; set; }} = new List<{itemClassName}>();");
                sb.AppendLine();
                
                // Add nested class for the child item
                sb.AppendLine($"{bodyIndent}public class {itemClassName}");
                sb.AppendLine($"{bodyIndent}{{");
                
                // Add properties for the child class
                foreach (var childElement in childObj.Elements.Cast<IMetaElement>())
                {
                    string childPropName = GetValidCSharpName(childElement.Name);
                    string childTypeName = GetCSharpType(childElement.DataType);
                    string childNullable = childTypeName != "string" && childTypeName != "byte[]" ? "?" : "";
                    
                    // Add property comment if description exists
                    var childElementDescription = childElement as IDescribeable;
                    if (!string.IsNullOrEmpty(childElementDescription?.Description))
                    {
                        sb.AppendLine($"{bodyIndent}    /// <summary>");
                        sb.AppendLine($"{bodyIndent}    /// {childElementDescription.Description}");
                        sb.AppendLine($"{bodyIndent}    /// </summary>");
                    }
                    
                    // Add JSON attribute for serialization
                    sb.AppendLine($"{bodyIndent}    [JsonPropertyName(\"{childElement.Name}\")]");
                    
                    // Add default value if available
                    var childHasDefault = childElement as IHasDefaultValue;
                    if (!string.IsNullOrEmpty(childHasDefault?.DefaultValue))
                    {
                        string defaultValue = FormatCSharpDefaultValue(childHasDefault.DefaultValue, childElement.DataType);
                        sb.AppendLine($"{bodyIndent}    public {childTypeName}{childNullable} {childPropName} {{ get; set; }} = {defaultValue};");
                    }
                    else
                    {
                        sb.AppendLine($"{bodyIndent}    public {childTypeName}{childNullable} {childPropName} {{ get; set; }}");
                    }
                    
                    sb.AppendLine();
                }
                
                sb.AppendLine($"{bodyIndent}}}");
                sb.AppendLine();
            }
        }
        
        sb.AppendLine($"{indent}}}");
    }
    
    /// <summary>
    /// Maps Selmerel DataType to C# type.
    /// </summary>
    private static string GetCSharpType(DataType dataType)
    {
        return dataType switch
        {
            DataType.String => "string",
            DataType.Boolean => "bool",
            DataType.Integer => "int",
            DataType.Real => "double",
            DataType.Decimal => "decimal",
            DataType.Date => "DateTime",
            DataType.ByteArray => "byte[]",
            _ => "object"
        };
    }
    
    /// <summary>
    /// Formats a default value for C# syntax.
    /// </summary>
    private static string FormatCSharpDefaultValue(string defaultValue, DataType dataType)
    {
        if (string.IsNullOrEmpty(defaultValue))
        {
            return "null";
        }
        
        return dataType switch
        {
            DataType.String => $"\"{defaultValue.Replace("\"", "\\\"")}\"",
            DataType.Boolean => defaultValue.ToLower() == "true" ? "true" : "false",
            DataType.Integer => defaultValue,
            DataType.Real => defaultValue.Contains(".") ? defaultValue : defaultValue + ".0",
            DataType.Decimal => defaultValue + "m",
            DataType.Date => $"DateTime.Parse(\"{defaultValue}\")",
            _ => $"\"{defaultValue}\""
        };
    }
    
    /// <summary>
    /// Gets a valid C# identifier name.
    /// </summary>
    private static string GetValidCSharpName(string name)
    {
        // Prefix with underscore if the name does not start with a letter or underscore
        if (!char.IsLetter(name[0]) && name[0] != '_')
        {
            name = "_" + name;
        }
        
        // Replace any invalid characters with underscore
        name = new string(name.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
        
        // Capitalize first letter for PascalCase
        if (name.Length > 1)
        {
            name = char.ToUpper(name[0]) + name.Substring(1);
        }
        
        return name;
    }

    /// <summary>
    /// Formats a metadata object as TypeScript interface for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>TypeScript interface representation optimized for LLM consumption</returns>
    public static string FormatTypeScript(IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        
        BuildTypeScriptInterface(sb, meta, 0, includeNestedMeta);
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "typescript") : sb.ToString();
    }
    
    /// <summary>
    /// Formats a collection of metadata objects as TypeScript interfaces for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>TypeScript interface representation of a collection optimized for LLM consumption</returns>
    public static string FormatTypeScriptCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            return "// No schema definitions available";
        }
        
        var sb = new StringBuilder();
        
        for (int i = 0; i < metaList.Count; i++)
        {
            if (i > 0)
            {
                sb.AppendLine();
            }
            
            BuildTypeScriptInterface(sb, metaList[i], 0, includeNestedMeta);
        }
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "typescript") : sb.ToString();
    }
    
    /// <summary>
    /// Builds a TypeScript interface for a metadata object and its nested objects.
    /// </summary>
    private static void BuildTypeScriptInterface(StringBuilder sb, IMetaObject meta, int indentLevel, bool includeNestedMeta)
    {
        var indent = new string(' ', indentLevel * 2);
        var bodyIndent = new string(' ', (indentLevel + 1) * 2);
        
        // Add interface comment if description exists
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            sb.AppendLine($"{indent}/**");
            sb.AppendLine($"{indent} * {metaDescription.Description}");
            sb.AppendLine($"{indent} */");
        }
        
        // Add interface declaration
        sb.AppendLine($"{indent}export interface {GetValidTypescriptName(meta.Name)} {{");
        
        // Add properties
        foreach (var element in meta.Elements.Cast<IMetaElement>())
        {
            string propName = GetValidTypescriptName(element.Name);
            var typeName = GetTypeScriptType(element.DataType);
            // Only a null default makes the property optional; any non-null value, even an empty
            // string, makes it required.
            string optional = (element as IHasDefaultValue)?.DefaultValue == null ? "?" : "";
            
            // Add property comment if description exists
            var elementDescription = element as IDescribeable;
            if (!string.IsNullOrEmpty(elementDescription?.Description))
            {
                sb.AppendLine($"{bodyIndent}/**");
                sb.AppendLine($"{bodyIndent} * {elementDescription.Description}");
                sb.AppendLine($"{bodyIndent} */");
            }
            
            sb.AppendLine($"{bodyIndent}{propName}{optional}: {typeName};");
        }
        
        // Add referenced objects as properties
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                string propName = GetValidTypescriptName(refObj.Name);
                string refTypeName = GetValidTypescriptName(refObj.Name);
                
                // Add property comment if description exists
                var refObjDescription = refObj as IDescribeable;
                if (!string.IsNullOrEmpty(refObjDescription?.Description))
                {
                    sb.AppendLine($"{bodyIndent}/**");
                    sb.AppendLine($"{bodyIndent} * {refObjDescription.Description}");
                    sb.AppendLine($"{bodyIndent} */");
                }
                
                // References are always optional properties, while child arrays below are
                // required.
                sb.AppendLine($"{bodyIndent}{propName}?: {refTypeName};");
            }
        }
        
        // Add child collections as arrays
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                string propName = GetValidTypescriptName(childObj.Name);
                string itemTypeName = GetValidTypescriptName(childObj.Name) + "Item";
                
                // Add property comment if description exists
                var childDescription = childObj as IDescribeable;
                if (!string.IsNullOrEmpty(childDescription?.Description))
                {
                    sb.AppendLine($"{bodyIndent}/**");
                    sb.AppendLine($"{bodyIndent} * {childDescription.Description}");
                    sb.AppendLine($"{bodyIndent} */");
                }
                
                sb.AppendLine($"{bodyIndent}{propName}: {itemTypeName}[];");
            }
        }
        
        // The parent interface is closed before nested ones are written, because TypeScript
        // interfaces cannot be declared inside other interfaces.
        sb.AppendLine($"{indent}}}");
        
        // Now build nested interfaces outside the parent interface
        if (includeNestedMeta)
        {
            // Build referenced object interfaces
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                sb.AppendLine();
                // Passing false stops recursion after one level, so a referenced object's own
                // references and children get no interfaces of their own.
                BuildTypeScriptInterface(sb, refObj, indentLevel, false);
            }
            
            // Build child collection item interfaces
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                sb.AppendLine();
                
                // Derive the item interface name from the collection name
                string itemName = childObj.Name;
                string itemTypeName = GetValidTypescriptName(itemName) + "Item";
                
                // Add comment if description exists
                var childDescription = childObj as IDescribeable;
                if (!string.IsNullOrEmpty(childDescription?.Description))
                {
                    sb.AppendLine($"{indent}/**");
                    sb.AppendLine($"{indent} * {childDescription.Description}");
                    sb.AppendLine($"{indent} */");
                }
                
                // The item interface is written inline instead of by recursion so that it can
                // carry the "Item" suffix used by the array property above.
                sb.AppendLine($"{indent}export interface {itemTypeName} {{");
                
                // Build properties directly
                foreach (var element in childObj.Elements.Cast<IMetaElement>())
                {
                    string propName = GetValidTypescriptName(element.Name);
                    var typeName = GetTypeScriptType(element.DataType);
                    string optional = (element as IHasDefaultValue)?.DefaultValue == null ? "?" : "";
                    
                    // Add property comment if description exists
                    var elementDescription = element as IDescribeable;
                    if (!string.IsNullOrEmpty(elementDescription?.Description))
                    {
                        sb.AppendLine($"{bodyIndent}/**");
                        sb.AppendLine($"{bodyIndent} * {elementDescription.Description}");
                        sb.AppendLine($"{bodyIndent} */");
                    }
                    
                    // Item properties use the same optional rule as the top-level ones: only a
                    // null default adds "?".
                    sb.AppendLine($"{bodyIndent}{propName}{optional}: {typeName};");
                }
                
                sb.AppendLine($"{indent}}}");
            }
        }
    }
    
    /// <summary>
    /// Maps Selmerel DataType to TypeScript type.
    /// </summary>
    private static string GetTypeScriptType(DataType dataType)
    {
        return dataType switch
        {
            DataType.String => "string",
            DataType.Boolean => "boolean",
            DataType.Integer => "number",
            DataType.Real => "number",
            DataType.Decimal => "number",
            DataType.Date => "string",
            DataType.ByteArray => "string",
            _ => "any"
        };
    }
    
    /// <summary>
    /// Gets a valid TypeScript identifier name.
    /// </summary>
    private static string GetValidTypescriptName(string name)
    {
        // Prefix with underscore if the name does not start with a letter or underscore
        if (!char.IsLetter(name[0]) && name[0] != '_')
        {
            name = "_" + name;
        }
        
        // Replace any invalid characters with underscore
        name = new string(name.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
        
        // Capitalize first letter for PascalCase
        if (name.Length > 1)
        {
            name = char.ToUpper(name[0]) + name.Substring(1);
        }
        
        return name;
    }

    /// <summary>
    /// Float and Decimal share the label "Decimal Number", so this label cannot tell them apart.
    /// </summary>
    private static string GetFriendlyTypeName(DataType dataType)
    {
        return dataType switch
        {
            DataType.String => "Text",
            DataType.Boolean => "True/False",
            DataType.Integer => "Whole Number",
            DataType.Real => "Decimal Number",
            DataType.Decimal => "Decimal Number",
            DataType.Date => "Date",
            DataType.ByteArray => "Binary Data",
            _ => "Unknown"
        };
    }

    /// <summary>
    /// Gets a concise representation of element constraints.
    /// </summary>
    private static string GetConstraints(IMetaElement element)
    {
        var constraints = new List<string>();

        if ((element as IMetaElementWithKey)?.IsPrimaryKey == true)
        {
            // The codes are kept short (PK, RO, WO) because this text goes into fixed-width table
            // cells capped at 20 characters.
            constraints.Add("PK");
        }

        if (element is IMetaElementWithReadWrite readWriteElement)
        {
            // As in FormatFieldSemantics, RO takes precedence and WO appears only for writable
            // elements that cannot be read.
            if (!readWriteElement.CanWrite)
            {
                constraints.Add("RO");
            }
            else if (!readWriteElement.CanRead)
            {
                constraints.Add("WO");
            }
        }

        if (element is IHasLength lengthElement && lengthElement.Length > 0)
        {
            constraints.Add($"Max:{lengthElement.Length}");
        }

        if (element is IHasScale scaleElement && scaleElement.DecimalLength > 0)
        {
            constraints.Add($"Scale:{scaleElement.DecimalLength}");
        }

        if ((element as IHasDefaultValue)?.DefaultValue is { } defaultValue && !string.IsNullOrEmpty(defaultValue))
        {
            constraints.Add($"Default:{defaultValue}");
        }

        // The result is an empty string when no constraint applies.
        return string.Join(", ", constraints);
    }
    
    /// <summary>
    /// Wraps content in a markdown code block with optional language specification.
    /// </summary>
    private static string WrapInCodeBlock(string content, string language = null)
    {
        if (string.IsNullOrEmpty(content))
        {
            // Empty content returns nothing at all, not an empty fenced block.
            return string.Empty;
        }
        
        var sb = new StringBuilder();
        sb.Append("```");
        
        // Specify language if provided (e.g., ```python)
        if (!string.IsNullOrEmpty(language))
        {
            sb.Append(language);
        }
        
        sb.AppendLine();
        sb.Append(content);
        
        // Ensure newline at the end
        if (!content.EndsWith('\n'))
        {
            sb.AppendLine();
        }
        
        sb.AppendLine("```");
        
        return sb.ToString();
    }

    /// <summary>
    /// Formats a metadata object as Python dataclass for LLM consumption.
    /// </summary>
    /// <param name="meta">The metadata object to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>Python dataclass representation optimized for LLM consumption</returns>
    public static string FormatPython(IMetaObject meta, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (meta == null)
        {
            throw new System.ArgumentNullException(nameof(meta));
        }

        var sb = new StringBuilder();
        
        // Import statements
        sb.AppendLine("from dataclasses import dataclass, field");
        sb.AppendLine("from typing import List, Optional, Dict, Any");
        sb.AppendLine("from datetime import datetime");
        sb.AppendLine();
        
        BuildPythonClass(sb, meta, 0, includeNestedMeta);
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "python") : sb.ToString();
    }
    
    /// <summary>
    /// Formats a collection of metadata objects as Python dataclasses for LLM consumption.
    /// </summary>
    /// <param name="metaObjects">The metadata objects to format</param>
    /// <param name="includeNestedMeta">Whether to include nested metadata objects</param>
    /// <param name="wrapInCodeBlock">Whether to wrap the output in a markdown code block</param>
    /// <returns>Python dataclass representation of a collection optimized for LLM consumption</returns>
    public static string FormatPythonCollection(IEnumerable<IMetaObject> metaObjects, bool includeNestedMeta = true, bool wrapInCodeBlock = true)
    {
        if (metaObjects == null)
        {
            throw new System.ArgumentNullException(nameof(metaObjects));
        }

        var metaList = metaObjects.ToList();
        if (metaList.Count == 0)
        {
            return "# No schema definitions available";
        }
        
        var sb = new StringBuilder();
        
        // Import statements
        sb.AppendLine("from dataclasses import dataclass, field");
        sb.AppendLine("from typing import List, Optional, Dict, Any");
        sb.AppendLine("from datetime import datetime");
        sb.AppendLine();
        
        for (int i = 0; i < metaList.Count; i++)
        {
            if (i > 0)
            {
                sb.AppendLine();
            }
            
            BuildPythonClass(sb, metaList[i], 0, includeNestedMeta);
        }
        
        return wrapInCodeBlock ? WrapInCodeBlock(sb.ToString(), "python") : sb.ToString();
    }
    
    /// <summary>
    /// Builds a Python dataclass for a metadata object and its nested objects.
    /// </summary>
    private static void BuildPythonClass(StringBuilder sb, IMetaObject meta, int indentLevel, bool includeNestedMeta)
    {
        var indent = new string(' ', indentLevel * 4);
        var bodyIndent = new string(' ', (indentLevel + 1) * 4);
        
        // Add dataclass decorator
        sb.AppendLine($"{indent}@dataclass");
        sb.AppendLine($"{indent}class {GetValidPythonName(meta.Name)}:");
        
        // Add docstring if description exists
        var metaDescription = meta as IDescribeable;
        if (!string.IsNullOrEmpty(metaDescription?.Description))
        {
            // The description is placed inside triple quotes as it is, so a description that
            // contains three quote marks ends the docstring early.
            sb.AppendLine($"{bodyIndent}\"\"\"{metaDescription.Description}\"\"\"");
        }
        
        // Add fields
        var hasFields = false;
        foreach (var element in meta.Elements.Cast<IMetaElement>())
        {
            hasFields = true;
            // Fields are fully lower-cased despite the parameter name, so "OrderId" becomes
            // "orderid".
            string fieldName = GetValidPythonName(element.Name, camelCase: true);
            var typeName = GetPythonType(element.DataType);
            
            // Add field comment if description exists
            var elementDescription = element as IDescribeable;
            if (!string.IsNullOrEmpty(elementDescription?.Description))
            {
                sb.AppendLine($"{bodyIndent}# {elementDescription.Description}");
            }
            
            // Add constraint comments
            string constraints = GetConstraints(element);
            if (!string.IsNullOrEmpty(constraints))
            {
                sb.AppendLine($"{bodyIndent}# Constraints: {constraints}");
            }
            
            // Handle default values
            var hasDefault = element as IHasDefaultValue;
            if (!string.IsNullOrEmpty(hasDefault?.DefaultValue))
            {
                string defaultValue = FormatPythonDefaultValue(hasDefault.DefaultValue, element.DataType);
                // Fields with defaults and fields without are mixed in element order. Dataclasses
                // reject a field without a default after one with a default, so every field here
                // gets a default: a parsed value or None.
                sb.AppendLine($"{bodyIndent}{fieldName}: {typeName} = {defaultValue}");
            }
            else
            {
                // Optional fields if no default value
                if (typeName != "str" && typeName != "bytes")
                {
                    // Fields with no default get the None default, so every field is optional in
                    // the constructor.
                    sb.AppendLine($"{bodyIndent}{fieldName}: Optional[{typeName}] = None");
                }
                else
                {
                    // String and bytes fields without defaults get None as default
                    sb.AppendLine($"{bodyIndent}{fieldName}: {typeName} = None");
                }
            }
        }
        
        if (!hasFields)
        {
            // A class body cannot be empty in Python, so "pass" is emitted when there are no
            // elements.
            sb.AppendLine($"{bodyIndent}pass");
        }
        
        // Add referenced objects as nested classes
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            sb.AppendLine();
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                string fieldName = GetValidPythonName(refObj.Name, camelCase: true);
                string className = GetValidPythonName(refObj.Name);
                
                // The class name is quoted as a forward reference, because the class is defined
                // after the field that uses it.
                sb.AppendLine($"{bodyIndent}{fieldName}: Optional['{className}'] = None");
            }
            
        }
        
        // Add child collections as Lists
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            sb.AppendLine();
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                string fieldName = GetValidPythonName(childObj.Name, camelCase: true);
                string itemClassName = GetValidPythonName(childObj.Name) + "Item";
                
                // default_factory gives each instance its own list; a plain [] default is rejected
                // by dataclasses as a shared mutable default.
                sb.AppendLine($"{bodyIndent}{fieldName}: List['{itemClassName}'] = field(default_factory=list)");
            }
        }
        
        if (includeNestedMeta && meta.Referenced.Count > 0)
        {
            sb.AppendLine();
            // Add nested classes for referenced objects
            foreach (var refObj in meta.Referenced.Cast<IMetaObject>())
            {
                sb.AppendLine();
                // The nested class is written at the same indent level as the parent, after it, so
                // it becomes a module-level class and not an inner one.
                BuildPythonClass(sb, refObj, indentLevel, includeNestedMeta);
            }
        }
        
        if (includeNestedMeta && meta.Children.Count > 0)
        {
            sb.AppendLine();
            // Add nested classes for child collections
            foreach (var childObj in meta.Children.Cast<IMetaObject>())
            {
                sb.AppendLine();
                
                // For child collections, create a new metadata object named after the item class
                string itemName = childObj.Name + "Item";
                
                // Create a copy of the metadata with the new name to reuse the class builder
                var childItemMeta = MetaObjectBuilder.Build(childObj, itemName, true);
                BuildPythonClass(sb, childItemMeta, indentLevel, includeNestedMeta);
            }
        }
    }
    
    /// <summary>
    /// Maps Selmerel DataType to Python type.
    /// </summary>
    private static string GetPythonType(DataType dataType)
    {
        return dataType switch
        {
            DataType.String => "str",
            DataType.Boolean => "bool",
            DataType.Integer => "int",
            DataType.Real => "float",
            DataType.Decimal => "float",
            DataType.Date => "datetime",
            DataType.ByteArray => "bytes",
            _ => "Any"
        };
    }
    
    /// <summary>
    /// Formats a default value for Python syntax.
    /// </summary>
    private static string FormatPythonDefaultValue(string defaultValue, DataType dataType)
    {
        if (string.IsNullOrEmpty(defaultValue))
        {
            return "None";
        }
        
        return dataType switch
        {
            DataType.String => $"\"{defaultValue.Replace("\"", "\\\"")}\"",
            DataType.Boolean => defaultValue.ToLower() == "true" ? "True" : "False",
            DataType.Integer => defaultValue,
            DataType.Real => defaultValue.Contains(".") ? defaultValue : defaultValue + ".0",
            DataType.Decimal => defaultValue.Contains(".") ? defaultValue : defaultValue + ".0",
            DataType.Date => $"datetime.fromisoformat(\"{defaultValue}\")",
            _ => $"\"{defaultValue}\""
        };
    }
    
    /// <summary>
    /// Gets a valid Python identifier name.
    /// </summary>
    private static string GetValidPythonName(string name, bool camelCase = false)
    {
        // Replace spaces with underscore
        name = name.Replace(' ', '_');
        
        // Replace any invalid characters with underscore
        name = new string(name.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
        
        // Python identifiers cannot start with a digit
        if (char.IsDigit(name[0]))
        {
            name = "_" + name;
        }
        
        // If camelCase is requested, make the name lowercase
        // Otherwise make first letter uppercase for PascalCase (class names)
        if (!camelCase && name.Length > 1)
        {
            name = char.ToUpper(name[0]) + name.Substring(1);
        }
        else if (camelCase)
        {
            // Lower-casing applies to the whole name, not just the first letter.
            name = name.ToLower();
        }
        
        // Avoid Python reserved words
        string[] reservedWords = { "class", "while", "break", "yield", "raise", "false", "def", "for", "try", "del", "not", "and", "return", "except", "import", "lambda", "global", "assert", "if", "as", "is", "in", "or", "else", "elif", "from", "pass", "with", "true", "none", "finally", "continue", "nonlocal" };
        // The check is done on the lower-cased name, so "True", "None" and "Class" all get a
        // trailing underscore, as do the real keywords.
        if (reservedWords.Contains(name.ToLower()))
        {
            name = name + "_";
        }
        
        return name;
    }
}
