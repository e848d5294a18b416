/*
 * Newtonsoft converter that only reads T and its subtypes. It loads the JSON object, creates the
 * concrete type named in its "typeName" or "TypeName" field through reflection, then has the
 * serializer fill that instance from the same JSON. CanWrite is false, so the serializer writes
 * these values itself.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core;

public class SelmerelJsonSerializer<T> : JsonConverter 
{
    public override bool CanWrite => false;

    public T Create(Type type, JObject jsonObject)
    {
        var typeName = jsonObject.Value<string>("typeName");

        if (string.IsNullOrEmpty(typeName))
        {
            typeName = jsonObject.Value<string>("TypeName");
        }

        // The name must resolve through Type.GetType to a type with a parameterless constructor,
        // or this throws.
        return (T)Activator.CreateInstance(Type.GetType(typeName)!)!;
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        JObject jsonObject = null;

        // A null token, or a token that JObject.Load rejects, leaves the result at default(T),
        // which is null for reference types.
        try
        {
            if (reader.TokenType != JsonToken.Null || reader.Value != null)
            {
                jsonObject = JObject.Load(reader);
            }
        }
        catch (JsonReaderException)
        {
            jsonObject = null;
        }

        var target = default(T);
        if (jsonObject != null)
        {
            target = Create(objectType, jsonObject);
            serializer.Populate(jsonObject.CreateReader(), target!);
        }
            

        return target;
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(T).IsAssignableFrom(objectType);
    }
}
