using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.QC.Infrastructure.TestCommon.Base.Core;

/// <summary>
/// Custom converter for handling <see cref="Exception"/> serialization and deserialization.
/// </summary>
public class ExceptionConverter : JsonConverter<Exception>
{
    public override Exception? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return JsonSerializer.Deserialize<Exception>(ref reader, options);
    }

    /// <summary>
    /// Writes the specified <see cref="Exception"/> as a JSON value.
    /// </summary>
    /// <param name="writer">The UTF-8 JSON writer.</param>
    /// <param name="value">The <see cref="Exception"/> to write.</param>
    /// <param name="options">The serializer options.</param>
    public override void Write(Utf8JsonWriter writer, Exception value, JsonSerializerOptions options)
    {
        PropertyInfo[] properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        writer.WriteStartObject();
        foreach (PropertyInfo pInfo in properties.Where(pInfo => pInfo.Name != "TargetSite"))
        {
            var value1 = pInfo.GetValue(value);
            writer.WritePropertyName(pInfo.Name);
            JsonSerializer.Serialize(writer, value1, options);
        }

        writer.WriteEndObject();
    }
}
