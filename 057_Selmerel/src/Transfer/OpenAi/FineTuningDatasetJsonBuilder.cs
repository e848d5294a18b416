/*
 * Turns data objects into single-line JSON strings for a JSON Lines training file. Each method
 * writes through a Utf8JsonWriter into a memory stream, flushes it and decodes the bytes as UTF-8.
 * BuildChatJson writes one message per object into a messages array. BuildSystemUserAssistantJson
 * writes a fixed three-message array from one object. BuildJson writes each field of one object as
 * a string property.
 */
using Selmerel.Core;
using System.IO;
using System.Text.Json;

namespace Selmerel.Transfer.OpenAi;

internal static class FineTuningDatasetJsonBuilder
{
    public static string BuildChatJson(IEnumerable<IDataObject> objs)
    {
        using var ms = new MemoryStream();
        // Indenting must stay off, because each result is written as one line of a .jsonl file and
        // a line break inside it would split the record.
        using var jsonWriter = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = false });

        void WriteMessage(IDataObject child)
        {
            jsonWriter.WriteStartObject();
            // The role comes from field index 1, lowercased, and the content from field index 2; a
            // null field becomes an empty string, not a JSON null.
            jsonWriter.WriteString("role", child.GetValue(1)?.ToString()?.ToLower() ?? string.Empty);
            jsonWriter.WriteString("content", child.GetValue(2)?.ToString() ?? string.Empty);
            jsonWriter.WriteEndObject();
        }

        jsonWriter.WriteStartObject();
        jsonWriter.WriteStartArray("messages");

        foreach (var child in objs)
        {
            WriteMessage(child);
        }

        jsonWriter.WriteEndArray();
        jsonWriter.WriteEndObject();
        // The flush is needed before reading the stream, or buffered bytes would be missing from
        // the returned string.
        jsonWriter.Flush();
        var jsonArray = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        return jsonArray;
    }

    public static string BuildSystemUserAssistantJson(string startArrayElement, IDataObject obj)
    {
        using var ms = new MemoryStream();
        using var jsonWriter = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = false });

        void WriteObject(string role, string content)
        {
            jsonWriter.WriteStartObject();
            jsonWriter.WriteString("role", role.ToLower());
            jsonWriter.WriteString("content", content);
            jsonWriter.WriteEndObject();
        }

        jsonWriter.WriteStartObject();
        jsonWriter.WriteStartArray(startArrayElement);

        // The order is fixed as system, user, assistant; each value is looked up by its lowercase
        // field name, and a missing value is written as an empty string.
        WriteObject("System".ToLower(), obj.GetValue($"System".ToLower())?.ToString() ?? string.Empty);
        WriteObject("User".ToLower(), obj.GetValue("User".ToLower())?.ToString() ?? string.Empty);
        WriteObject("Assistant".ToLower(), obj.GetValue("Assistant".ToLower())?.ToString() ?? string.Empty);

        jsonWriter.WriteEndArray();
        jsonWriter.WriteEndObject();
        jsonWriter.Flush();
        var jsonArray = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        return jsonArray;
    }

    public static string BuildJson(IDataObject obj)
    {
        using var ms = new MemoryStream();
        using var jsonWriter = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = false });
        jsonWriter.WriteStartObject();

        // Fields are matched by position: the name comes from metadata element fld and the value
        // from GetValue(fld), so numbers and other types are also written as strings.
        for (var fld = 0; fld < obj.Meta.Elements.Count; fld++)
        {
            var metaField = obj.Meta.Elements[fld];
            jsonWriter.WriteString(metaField.Name, obj.GetValue(fld)?.ToString() ?? string.Empty);
        }

        jsonWriter.WriteEndObject();
        jsonWriter.Flush();
        var json = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        return json;
    }
}
