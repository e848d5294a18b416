/*
 * Merges JSON text held in "Result" elements of record objects, reformats that text, and finds a
 * schema to guide the merge. A schema is read from a "schema" element and is tried three ways: as
 * written, after textual fixes, and after a repair pass. Failing that, one can be inferred from
 * result JSON by replacing every value with a type name and merging the shapes. UnionOutput pairs
 * target and source result objects, either per referenced child by index or as the two objects
 * themselves, and merges the source JSON into the target JSON. The merge follows the context's
 * schema when one is set and otherwise follows the token types. In both modes arrays are
 * concatenated and a scalar keeps the target value unless that value counts as empty. Merged
 * tokens are built by changing the parsed target tree in place.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer;

internal static class LlmGenerationJsonUnion
{
    /// <summary>
    /// Text that makes a JSON string count as empty, compared after trimming and ignoring case, so
    /// that a source value may replace it in UnionScalar.
    /// </summary>
    private static readonly string[] EmptyMarkers = new[]
    {
        string.Empty,
        "N/A",
        "null"
    };

    /// <summary>
    /// Gives null instead of throwing for blank or unparsable text, so that callers can try the
    /// next fallback.
    /// </summary>
    public static JToken? TryParseSchema(string schemaJson)
    {
        if (string.IsNullOrWhiteSpace(schemaJson))
        {
            return null;
        }

        try
        {
            return JToken.Parse(schemaJson);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Takes the "FilePath" element of the first referenced object when that element exists and is
    /// not blank. Any exception, a missing element or a blank value gives the shared key
    /// "ALL_ITEMS", so inputs without a path all get the same key.
    /// </summary>
    public static string GetUnionKey(CDataObject inputObject)
    {
        try
        {
            if (inputObject.Referenced.Length > 0
                && inputObject.GetReferenced(0) is CDataObject referenced)
            {
                var filePath = TryGetElementValue(referenced, "FilePath");
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    return filePath;
                }
            }
        }
        catch
        {
            // Ignore and fall back to the default key.
        }

        return "ALL_ITEMS";
    }

    /// <summary>
    /// Reads "schema" from the first referenced object when there is one, and otherwise from the
    /// input itself. It then tries three parses in order: the raw text, the text after
    /// ApplySchemaFixes, and a repair pass over the fixed text. A null result tells the caller to
    /// fall back to inference.
    /// </summary>
    public static JToken? TryGetSchemaFromInput(CDataObject inputObject, UnionContext? context)
    {
        var schemaJson = inputObject.Referenced.Length > 0
                         && inputObject.GetReferenced(0) is CDataObject referencedSchema
            ? TryGetElementValue(referencedSchema, "schema")
            : TryGetElementValue(inputObject, "schema");
        if (string.IsNullOrWhiteSpace(schemaJson))
        {
            return null;
        }

        var direct = TryParseSchema(schemaJson);
        if (direct is not null)
        {
            return direct;
        }

        var normalized = ApplySchemaFixes(schemaJson);
        // When the fixes changed nothing, the second parse is skipped because it would fail in the
        // same way as the first.
        if (!string.Equals(normalized, schemaJson, StringComparison.Ordinal))
        {
            var normalizedSchema = TryParseSchema(normalized);
            if (normalizedSchema is not null)
            {
                context?.Trace("Union schema was corrected for JSON parsing.");
                return normalizedSchema;
            }
        }

        try
        {
            var repair = new CleanupAndFixJson();
            // The repair runs on the fixed text, so the fixes made above carry into it.
            var repaired = repair.AttemptJsonRepair(normalized);
            var repairedSchema = TryParseSchema(repaired);
            if (repairedSchema is not null)
            {
                context?.Trace("Union schema was repaired for JSON parsing.");
                return repairedSchema;
            }
        }
        catch
        {
            // Ignore and fall back to inference.
        }

        context?.Trace("Union schema is not valid JSON. Will attempt schema inference.");
        return null;
    }

    /// <summary>
    /// Rewrites common model mistakes as JSON. For example, {{"name": string}} loses one outer
    /// brace on each side in the loop, giving {"name": string}, and the last regex quotes the type,
    /// giving {"name":"string"}.
    /// </summary>
    private static string ApplySchemaFixes(string schemaJson)
    {
        var normalized = schemaJson.Trim();
        // Each pass removes one brace from each end and trims. The loop stops once the text no
        // longer both starts with "{{" and ends with "}}", and the length check keeps "{{}}" as
        // the smallest text that can be unwrapped.
        while (normalized.Length >= 4
            && normalized.StartsWith("{{", StringComparison.Ordinal)
            && normalized.EndsWith("}}", StringComparison.Ordinal))
        {
            normalized = normalized.Substring(1, normalized.Length - 2).Trim();
        }

        // Collapses "[[" followed by optional whitespace and "{" into "[{", and the next line does
        // the same for the closing side.
        normalized = Regex.Replace(normalized, @"\[\[\s*\{", "[{");
        normalized = Regex.Replace(normalized, @"\}\s*\]\]", "}]");

        // Any doubled braces or brackets that are still present are then collapsed one level,
        // wherever they appear in the text.
        normalized = normalized
            .Replace("{{", "{", StringComparison.Ordinal)
            .Replace("}}", "}", StringComparison.Ordinal)
            .Replace("[[", "[", StringComparison.Ordinal)
            .Replace("]]", "]", StringComparison.Ordinal);

        // Quotes a bare type keyword that follows a colon and comes before a comma, a closing
        // brace or a closing bracket. The match ignores case, and $1 keeps the original spelling,
        // so ": Number," becomes ":"Number",".
        normalized = Regex.Replace(
            normalized,
            @":\s*(string|number|date|integer|float|double|boolean)\s*([,}\]])",
            ":\"$1\"$2",
            RegexOptions.IgnoreCase);

        return normalized;
    }

    /// <summary>
    /// Parses every result JSON, infers a type shape from it and merges that shape into the
    /// accumulated schema. Unparsable results are traced and skipped, and null comes back when no
    /// result parsed.
    /// </summary>
    public static JToken? InferSchemaFromOutput(CDataObject outputObject, UnionContext? context)
    {
        JToken? schema = null;
        foreach (var json in EnumerateResultJson(outputObject))
        {
            if (!TryParseJson(json, out var token))
            {
                context?.Trace("Could not parse result JSON for schema inference.");
                continue;
            }

            var inferred = InferSchemaToken(token);
            schema = MergeSchema(schema, inferred);
        }

        return schema;
    }

    /// <summary>
    /// Public entry to MergeSchema. The target object is changed in place when both arguments are
    /// objects.
    /// </summary>
    public static JToken MergeSchemaTokens(JToken? target, JToken? incoming)
    {
        return MergeSchema(target, incoming);
    }

    /// <summary>
    /// When the output has referenced children, this yields the "Result" string of each child that
    /// is a CDataObject and never reads the output's own "Result". Without children it yields the
    /// output's own "Result" only. Values that are not strings are not yielded.
    /// </summary>
    private static IEnumerable<string?> EnumerateResultJson(CDataObject outputObject)
    {
        if (outputObject.Meta.Referenced.Count > 0)
        {
            for (var i = 0; i < outputObject.Meta.Referenced.Count; i++)
            {
                if (outputObject.GetReferenced(i) is not CDataObject referenced)
                {
                    continue;
                }

                var index = GetElementIndexByName(referenced.Meta, "Result");
                if (index < 0)
                {
                    continue;
                }

                if (referenced.GetValue(index) is string json)
                {
                    yield return json;
                }
            }

            yield break;
        }

        var directIndex = GetElementIndexByName(outputObject.Meta, "Result");
        if (directIndex >= 0
            && outputObject.GetValue(directIndex) is string directJson)
        {
            yield return directJson;
        }
    }

    /// <summary>
    /// Replaces values with type names while keeping structure. For example,
    /// {"a":1,"b":[true,false],"c":"x"} becomes {"a":"number","b":["boolean"],"c":"string"}.
    /// Integers and floats both map to "number", and every other scalar type, dates included, maps
    /// to "string".
    /// </summary>
    private static JToken InferSchemaToken(JToken token)
    {
        return token.Type switch
        {
            JTokenType.Object => InferObjectSchema((JObject)token),
            JTokenType.Array => InferArraySchema((JArray)token),
            JTokenType.Integer => new JValue("number"),
            JTokenType.Float => new JValue("number"),
            JTokenType.Boolean => new JValue("boolean"),
            JTokenType.Null => new JValue("null"),
            _ => new JValue("string")
        };
    }

    private static JObject InferObjectSchema(JObject obj)
    {
        var schema = new JObject();
        foreach (var property in obj.Properties())
        {
            schema[property.Name] = InferSchemaToken(property.Value);
        }

        return schema;
    }

    /// <summary>
    /// An array schema holds a single element: the merge of all its item schemas. An empty array
    /// stays empty so that a later merge can fill it.
    /// </summary>
    private static JArray InferArraySchema(JArray array)
    {
        var schema = new JArray();
        if (array.Count == 0)
        {
            return schema;
        }

        JToken? merged = null;
        foreach (var item in array)
        {
            merged = MergeSchema(merged, InferSchemaToken(item));
        }

        if (merged is not null)
        {
            schema.Add(merged);
        }

        return schema;
    }

    /// <summary>
    /// Combines two type shapes. Object properties are merged into the target in place, arrays
    /// merge their first elements into a new one-element array, a "null" placeholder gives way to
    /// the incoming shape, structure beats a scalar, and otherwise the first scalar seen is kept.
    /// For example, {"a":"null"} merged with {"a":"number","b":"string"} gives
    /// {"a":"number","b":"string"}, while "string" merged with "number" stays "string".
    /// </summary>
    private static JToken MergeSchema(JToken? target, JToken? incoming)
    {
        if (incoming is null)
        {
            return target!;
        }

        if (target is null)
        {
            // The incoming token is cloned so that later in-place merges into the result cannot
            // change the incoming tree.
            return incoming.DeepClone();
        }

        if (target.Type == JTokenType.Object && incoming.Type == JTokenType.Object)
        {
            var targetObj = (JObject)target;
            foreach (var property in ((JObject)incoming).Properties())
            {
                if (targetObj.TryGetValue(property.Name, out var existing))
                {
                    targetObj[property.Name] = MergeSchema(existing, property.Value);
                }
                else
                {
                    targetObj[property.Name] = property.Value.DeepClone();
                }
            }

            return targetObj;
        }

        if (target.Type == JTokenType.Array && incoming.Type == JTokenType.Array)
        {
            var targetArray = (JArray)target;
            var incomingArray = (JArray)incoming;
            // Only the first element of each side is read, which matches the one-element form
            // built by InferArraySchema.
            var existing = targetArray.Count > 0 ? targetArray[0] : null;
            var incomingItem = incomingArray.Count > 0 ? incomingArray[0] : null;
            var merged = MergeSchema(existing, incomingItem);
            var result = new JArray();
            if (merged is not null)
            {
                result.Add(merged);
            }

            return result;
        }

        // A "null" type name comes from a value that was null, so it carries no real type and any
        // incoming shape replaces it.
        if (target.Type == JTokenType.String
            && string.Equals(target.ToString(), "null", StringComparison.OrdinalIgnoreCase))
        {
            return incoming.DeepClone();
        }

        if (target.Type is JTokenType.Object or JTokenType.Array)
        {
            return target;
        }

        if (incoming.Type is JTokenType.Object or JTokenType.Array)
        {
            return incoming.DeepClone();
        }

        return target;
    }

    /// <summary>
    /// Merges the source "Result" JSON into the target "Result" for each pair of objects. The index
    /// is found on the target and read from the source as well, so both objects must share the same
    /// element layout. A blank merge result leaves the target value untouched.
    /// </summary>
    public static void UnionOutput(CDataObject target, CDataObject source, UnionContext? context, string? sourceLabel = null)
    {
        foreach (var pair in EnumerateResultObjects(target, source))
        {
            var (targetObject, sourceObject) = pair;
            var resultIndex = targetObject.Meta.Elements.IndexOf("Result");
            if (resultIndex < 0)
            {
                continue;
            }

            var targetJson = targetObject.GetValue(resultIndex) as string;
            var sourceJson = sourceObject.GetValue(resultIndex) as string;
            var merged = UnionJsonStrings(targetJson, sourceJson, context, sourceLabel);
            if (!string.IsNullOrWhiteSpace(merged))
            {
                targetObject.SetValue(resultIndex, merged);
            }
        }
    }

    /// <summary>
    /// Rewrites each "Result" as indented JSON. The target is paired with itself only to reuse the
    /// enumeration. Values that are not strings or do not parse are left as they are.
    /// </summary>
    public static void TryFormatOutput(CDataObject target, UnionContext? context)
    {
        foreach (var pair in EnumerateResultObjects(target, target))
        {
            var (targetObject, _) = pair;
            var resultIndex = targetObject.Meta.Elements.IndexOf("Result");
            if (resultIndex < 0)
            {
                continue;
            }

            if (targetObject.GetValue(resultIndex) is not string json)
            {
                continue;
            }

            if (!TryParseJson(json, out var token))
            {
                context?.Trace("Could not parse result JSON for formatting.");
                continue;
            }

            try
            {
                targetObject.SetValue(resultIndex, token.ToString(Formatting.Indented));
            }
            catch (Exception ex)
            {
                context?.Trace($"Failed to format merged JSON output. {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Pairs children by referenced index, with the target's count deciding how many indexes are
    /// visited. An index is skipped when either side has no CDataObject there. When the target has
    /// no referenced children, the two top-level objects are paired instead.
    /// </summary>
    private static IEnumerable<(CDataObject Target, CDataObject Source)> EnumerateResultObjects(
        CDataObject target,
        CDataObject source)
    {
        if (target.Meta.Referenced.Count > 0)
        {
            for (var i = 0; i < target.Meta.Referenced.Count; i++)
            {
                if (target.GetReferenced(i) is not CDataObject targetReferenced)
                {
                    continue;
                }

                if (source.GetReferenced(i) is not CDataObject sourceReferenced)
                {
                    continue;
                }

                yield return (targetReferenced, sourceReferenced);
            }

            yield break;
        }

        yield return (target, source);
    }

    /// <summary>
    /// When one side is blank, the other side is returned unchanged. When both sides parse, they
    /// are merged by schema if the context has one and by type otherwise.
    /// </summary>
    private static string? UnionJsonStrings(string? targetJson, string? sourceJson, UnionContext? context, string? sourceLabel = null)
    {
        if (string.IsNullOrWhiteSpace(sourceJson))
        {
            return targetJson;
        }

        if (string.IsNullOrWhiteSpace(targetJson))
        {
            return sourceJson;
        }

        // An unparsable target gives way to a parsable source. Otherwise, if either side fails to
        // parse, the source is dropped with a warning, because truncated model output is the usual
        // cause here.
        var targetParsed = TryParseJson(targetJson, out var targetToken);
        var sourceParsed = TryParseJson(sourceJson, out var sourceToken);
        if (!targetParsed && sourceParsed)
        {
            return sourceJson;
        }

        if (!targetParsed || !sourceParsed)
        {
            var label = sourceLabel ?? "a source input";
            context?.TraceWarning($"Union skipped {label}: invalid/truncated JSON. Try increasing Max Tokens.");
            return targetJson;
        }

        // In schema mode only properties named in the schema are taken from the source, so source
        // fields outside the schema are dropped. Type mode keeps every source field.
        var schema = context?.Schema;

        var merged = schema is not null
            ? UnionBySchema(schema, targetToken, sourceToken)
            : UnionByType(targetToken, sourceToken);

        try
        {
            // Written compactly here. TryFormatOutput can indent the text later.
            return merged.ToString(Formatting.None);
        }
        catch (Exception ex)
        {
            context?.Trace($"Failed to serialize merged JSON. {ex.Message}");
            return targetJson;
        }
    }

    /// <summary>
    /// On failure the out token is an empty JObject rather than null, so callers must check the
    /// return value before using it.
    /// </summary>
    private static bool TryParseJson(string json, out JToken token)
    {
        try
        {
            token = JToken.Parse(json);
            return true;
        }
        catch
        {
            token = new JObject();
            return false;
        }
    }

    /// <summary>
    /// Dispatches on the schema's shape. When the data does not have that shape, the cast to
    /// JObject or JArray gives null and the callee handles the missing side.
    /// </summary>
    private static JToken UnionBySchema(JToken schema, JToken target, JToken source)
    {
        return schema.Type switch
        {
            JTokenType.Object => UnionObjectBySchema((JObject)schema, target as JObject, source as JObject),
            JTokenType.Array => UnionArrayBySchema((JArray)schema, target as JArray, source as JArray),
            _ => UnionScalar(target, source)
        };
    }

    /// <summary>
    /// Only properties named in the schema are visited. A property missing from the target is
    /// passed as a JSON null, so UnionScalar treats it as empty. For example, schema
    /// {"title":"string","tags":["string"]}, target {"title":"","tags":["a"]} and source
    /// {"title":"X","tags":["b"],"extra":1} give {"title":"X","tags":["a","b"]}.
    /// </summary>
    private static JObject UnionObjectBySchema(JObject schema, JObject? target, JObject? source)
    {
        // A target that is not an object is replaced by a new empty object before the source
        // values are merged in.
        target ??= new JObject();
        if (source is null)
        {
            return target;
        }

        foreach (var property in schema.Properties())
        {
            if (!source.TryGetValue(property.Name, out var sourceValue))
            {
                continue;
            }

            var targetValue = target[property.Name];
            target[property.Name] = UnionBySchema(
                property.Value,
                targetValue ?? new JValue((string?)null),
                sourceValue);
        }

        return target;
    }

    /// <summary>
    /// Appends a copy of every source item without removing duplicates. The item schema inside the
    /// schema array is not consulted.
    /// </summary>
    private static JArray UnionArrayBySchema(JArray schema, JArray? target, JArray? source)
    {
        target ??= new JArray();
        if (source is null)
        {
            return target;
        }

        foreach (var item in source)
        {
            target.Add(item.DeepClone());
        }

        return target;
    }

    /// <summary>
    /// Two objects merge recursively and two arrays concatenate. Any other pair, including
    /// mismatched shapes, goes to the scalar rule, which keeps a non-empty target.
    /// </summary>
    private static JToken UnionByType(JToken target, JToken source)
    {
        if (target.Type == JTokenType.Object && source.Type == JTokenType.Object)
        {
            return UnionObjectByType((JObject)target, (JObject)source);
        }

        if (target.Type == JTokenType.Array && source.Type == JTokenType.Array)
        {
            return UnionArrayByType((JArray)target, (JArray)source);
        }

        return UnionScalar(target, source);
    }

    /// <summary>
    /// Source properties missing from the target are copied in, and properties both sides have are
    /// merged recursively. The target object is changed in place.
    /// </summary>
    private static JObject UnionObjectByType(JObject target, JObject source)
    {
        foreach (var property in source.Properties())
        {
            if (!target.TryGetValue(property.Name, out var targetValue))
            {
                target[property.Name] = property.Value.DeepClone();
                continue;
            }

            target[property.Name] = UnionByType(targetValue, property.Value);
        }

        return target;
    }

    private static JArray UnionArrayByType(JArray target, JArray source)
    {
        foreach (var item in source)
        {
            target.Add(item.DeepClone());
        }

        return target;
    }

    /// <summary>
    /// The source wins only when the target is empty and the source is not. For example, target
    /// "N/A" with source "Paris" gives "Paris", while target "Rome" with source "Paris" stays
    /// "Rome".
    /// </summary>
    private static JToken UnionScalar(JToken target, JToken source)
    {
        if (IsEmpty(target) && !IsEmpty(source))
        {
            return source.DeepClone();
        }

        return target;
    }

    /// <summary>
    /// JSON null, marker strings, and arrays or objects with no children count as empty. Numbers
    /// and booleans, including 0 and false, never do.
    /// </summary>
    private static bool IsEmpty(JToken token)
    {
        return token.Type switch
        {
            JTokenType.Null => true,
            JTokenType.String => IsEmptyString(token.ToString().Trim()),
            JTokenType.Array => !token.HasValues,
            JTokenType.Object => !token.HasValues,
            _ => false
        };
    }

    private static bool IsEmptyString(string value)
    {
        foreach (var marker in EmptyMarkers)
        {
            if (string.Equals(value, marker, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gives null when the element is missing or its value is not a string.
    /// </summary>
    private static string? TryGetElementValue(CDataObject obj, string elementName)
    {
        var index = GetElementIndexByName(obj.Meta, elementName);
        if (index < 0)
        {
            return null;
        }

        return obj.GetValue(index) as string;
    }

    /// <summary>
    /// Matches element names ignoring case and returns the first match, or -1 when no element
    /// matches.
    /// </summary>
    private static int GetElementIndexByName(IMetaObject meta, string elementName)
    {
        for (var i = 0; i < meta.Elements.Count; i++)
        {
            var element = meta.GetElementAt(i);
            if (string.Equals(element.Name, elementName, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }

        return -1;
    }
}
