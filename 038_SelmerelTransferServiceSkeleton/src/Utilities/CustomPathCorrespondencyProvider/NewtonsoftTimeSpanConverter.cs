/*
 * Converts TimeSpan and nullable TimeSpan values to and from JSON with Newtonsoft.Json. Writing
 * emits an object with the tick count plus component and total fields. Reading accepts either a
 * string, which TimeSpan.Parse handles, or such an object, from which only the ticks property is
 * read. The other written fields are informational and ignored on input, so a value survives a
 * round trip through ticks alone.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.TransferServiceSkeleton.Utilities.CustomPathCorrespondencyProvider;

public class NewtonsoftTimeSpanConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.String)
        {
            // A string such as "01:30:00" parses to 1 hour 30 minutes, and malformed text makes
            // TimeSpan.Parse throw a FormatException.
            return TimeSpan.Parse((string)reader.Value);
        }

        if (reader.TokenType == JsonToken.Null && objectType == typeof(TimeSpan?))
        {
            return null;
        }

        // Any other token, including a JSON null for a non-nullable TimeSpan, is rejected here.
        if (reader.TokenType != JsonToken.StartObject)
        {
            throw new JsonSerializationException();
        }

        // JObject.Load reads the whole object, so the reader is left past its closing brace.
        JObject timeSpanJson = JObject.Load(reader);
        // A missing ticks property falls back to zero, so an empty object {} reads as
        // TimeSpan.Zero.
        long ticks = timeSpanJson["ticks"]?.Value<long>() ?? 0;

        return TimeSpan.FromTicks(ticks);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        TimeSpan timeSpan = (TimeSpan)value;
        // For example, 90 minutes writes ticks 54000000000, hours 1, minutes 30 and totalMinutes
        // 90.
        writer.WriteStartObject();
        writer.WritePropertyName("ticks");
        writer.WriteValue(timeSpan.Ticks);
        writer.WritePropertyName("days");
        writer.WriteValue(timeSpan.Days);
        writer.WritePropertyName("hours");
        writer.WriteValue(timeSpan.Hours);
        writer.WritePropertyName("milliseconds");
        writer.WriteValue(timeSpan.Milliseconds);
        writer.WritePropertyName("microseconds");
        writer.WriteValue(timeSpan.Microseconds);
        writer.WritePropertyName("nanoseconds");
        writer.WriteValue(timeSpan.Nanoseconds);
        writer.WritePropertyName("minutes");
        writer.WriteValue(timeSpan.Minutes);
        writer.WritePropertyName("seconds");
        writer.WriteValue(timeSpan.Seconds);
        writer.WritePropertyName("totalDays");
        writer.WriteValue(timeSpan.TotalDays);
        writer.WritePropertyName("totalHours");
        writer.WriteValue(timeSpan.TotalHours);
        writer.WritePropertyName("totalMilliseconds");
        writer.WriteValue(timeSpan.TotalMilliseconds);
        writer.WritePropertyName("totalMicroseconds");
        writer.WriteValue(timeSpan.TotalMicroseconds);
        writer.WritePropertyName("totalNanoseconds");
        writer.WriteValue(timeSpan.TotalNanoseconds);
        writer.WritePropertyName("totalMinutes");
        writer.WriteValue(timeSpan.TotalMinutes);
        writer.WritePropertyName("totalSeconds");
        writer.WriteValue(timeSpan.TotalSeconds);
        writer.WriteEndObject();
    }
}
