using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.Core.Events.JsonConverters;

public class UnSupportedTypeTolerantConverterFactory : JsonConverterFactory
{
    public Type BaseType { get; }

    /// <summary>
    /// Every type assignable to baseType, including baseType itself, is handled by the tolerant
    /// converter.
    /// </summary>
    public UnSupportedTypeTolerantConverterFactory(Type baseType)
    {
        BaseType = baseType;
    }

    public override bool CanConvert(Type typeToConvert)
    {
        return BaseType.IsAssignableFrom(typeToConvert);
    }

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        // One closed generic converter is created for each concrete type that is requested.
        var converterType = typeof(UnsupportedTypeTolerantConverter<>).MakeGenericType(typeToConvert);
        return (JsonConverter)Activator.CreateInstance(converterType);
    }
}

public class UnsupportedTypeTolerantConverter<T> : JsonConverter<T>
{
    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        try
        {
            if (reader.TokenType != JsonTokenType.Null)
            {
                return JsonSerializer.Deserialize<T>(ref reader, options);
            }
        }
        catch (NotSupportedException)
        {
            reader.Skip(); // Skip properties of unknown types
        }
        catch (JsonException)
        {
            reader.Skip(); // Skip unknown properties
        }

        // A JSON null, or a value that could not be read, comes back as default(T).
        return default;
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        PropertyInfo[] properties = value.GetType().GetProperties();

        writer.WriteStartObject();

        foreach (PropertyInfo prop in properties)
        {
            string propertyName = prop.Name;
            object propertyValue = prop.GetValue(value);

            using (MemoryStream ms = new MemoryStream())
            {
                Utf8JsonWriter innerWriter = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = false });

                try
                {
                    JsonSerializer.Serialize(innerWriter, propertyValue, options);
                    innerWriter.Flush();
                    ms.Seek(0, SeekOrigin.Begin);

                    using (StreamReader reader = new StreamReader(ms))
                    {
                        string json = reader.ReadToEnd();

                        writer.WritePropertyName(propertyName);
                        writer.WriteRawValue(json, skipInputValidation: true);
                    }
                }
                catch (Exception ex)
                    when (ex is JsonException || ex is NotSupportedException || ex is ArgumentException)
                {
                    writer.WritePropertyName(propertyName);
                    writer.WriteNullValue();
                }
            }
        }

        writer.WriteEndObject();
    }
}
