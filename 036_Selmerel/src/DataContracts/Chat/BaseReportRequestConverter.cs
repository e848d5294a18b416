/*
 * Reads and writes BaseReportRequest JSON as one of seven concrete request types, chosen by a
 * RequestType string property. Read parses the value into a JsonDocument, switches on RequestType
 * and deserializes the same raw text as the matching derived class. Write serializes the object as
 * its runtime type. When the object has no RequestType property, Write adds one set to the class
 * name, so its output can be read back by Read.
 */
using Selmerel.Core.AI.MCP.Services;
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts.Chat
{
    public class BaseReportRequestConverter : JsonConverter<BaseReportRequest>
    {
        public override BaseReportRequest Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            using var doc = JsonDocument.ParseValue(ref reader);
            var root = doc.RootElement;

            // The property lookup is case-sensitive, so a property named "requestType" counts as
            // missing and throws.
            if (!root.TryGetProperty("RequestType", out var typeProp))
                throw new JsonException("Missing RequestType discriminator");

            var typeName = typeProp.GetString();

            BaseReportRequest result;

            // For example, {"RequestType":"CreatePieChartRequest",...} is deserialized as
            // CreatePieChartRequest. A null or unlisted name falls to the default branch and
            // throws JsonException.
            switch (typeName)
            {
                case "CreateListReportRequest":
                    // Deserializing as the derived type does not re-enter this converter, because
                    // JsonConverter<T> by default handles only the exact type BaseReportRequest.
                    result = JsonSerializer.Deserialize<CreateListReportRequest>(root.GetRawText(), options)!;
                    break;

                case "CreateSummaryReportRequest":
                    result = JsonSerializer.Deserialize<CreateSummaryReportRequest>(root.GetRawText(), options)!;
                    break;

                case "CreateCrossTabReportRequest":
                    result = JsonSerializer.Deserialize<CreateCrossTabReportRequest>(root.GetRawText(), options)!;
                    break;

                case "CreateTimeseriesReportRequest":
                    result = JsonSerializer.Deserialize<CreateTimeseriesReportRequest>(root.GetRawText(), options)!;
                    break;

                case "CreateLineChartRequest":
                    result = JsonSerializer.Deserialize<CreateLineChartRequest>(root.GetRawText(), options)!;
                    break;

                case "CreateBarChartRequest":
                    result = JsonSerializer.Deserialize<CreateBarChartRequest>(root.GetRawText(), options)!;
                    break;

                case "CreatePieChartRequest":
                    result = JsonSerializer.Deserialize<CreatePieChartRequest>(root.GetRawText(), options)!;
                    break;

                default:
                    throw new JsonException("Unknown RequestType: " + typeName);
            }

            return result!;
        }

        public override void Write(
            Utf8JsonWriter writer,
            BaseReportRequest value,
            JsonSerializerOptions options)
        {
            // Using the runtime type instead of BaseReportRequest keeps the derived members in the
            // output and avoids calling this converter again.
            var runtimeType = value.GetType();

            // Serialize with correct derived type
            var json = JsonSerializer.SerializeToElement(value, runtimeType, options);
            // The element is re-parsed into a document whose properties are then copied one by one
            // into the writer.
            using var doc = JsonDocument.Parse(json.GetRawText());

            writer.WriteStartObject();

            // If there is NO RequestType, add it
            if (!doc.RootElement.TryGetProperty("RequestType", out _))
            {
                // Use the class name itself as RequestType
                writer.WriteString("RequestType", runtimeType.Name);
            }

            // Copy all other fields
            foreach (var prop in doc.RootElement.EnumerateObject())
                prop.WriteTo(writer);

            writer.WriteEndObject();
        }

    }

}
