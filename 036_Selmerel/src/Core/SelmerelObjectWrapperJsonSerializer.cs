/*
 * Reads ObjectWrapper values from JSON. It picks a starting wrapper from the type name held in the
 * object, then has the serializer populate it from the same JSON. CanWrite is false, so writing is
 * left to the serializer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core;
public class SelmerelObjectWrapperJsonSerializer : JsonConverter
{
    public override bool CanWrite => false;

    /// <summary>
    /// Activator.CreateInstance cannot build a string or an array without arguments, so those two
    /// start from an empty string or an empty byte array. Those names are matched ignoring case,
    /// but "null" must match exactly. A type name must be present.
    /// </summary>
    public ObjectWrapper Create(Type type, JObject jsonObject)
    {
        string typeName = jsonObject.Value<string>("typeName");
        if (string.IsNullOrEmpty(typeName))
        {
            typeName = jsonObject.Value<string>("TypeName");
        }

        ObjectWrapper result;
        if (typeName.ToLower() == "system.string")
        {
            result = new ObjectWrapper(string.Empty);
        }
        else if (typeName.ToLower() == "system.byte[]")
        {
            result = new ObjectWrapper(new List<byte>().ToArray());
        }
        else if (typeName == "null")
        {
            result = new ObjectWrapper()
            {
                TypeName = string.Empty,
                WrappedObject = null
            };
        }
        else
        {
            result = new ObjectWrapper(Activator.CreateInstance(Type.GetType(typeName)!)!);
        }

        return result;
    }

    /// <summary>
    /// No null token is handled here: JObject.Load must find an object at the reader's position.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
        JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var target = Create(objectType, jsonObject);
        serializer.Populate(jsonObject.CreateReader(), target);
        return target;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(ObjectWrapper).IsAssignableFrom(objectType);
    }
}
