/*
 * Holds a name paired with a string value and, when built from an object, also keeps the original
 * object and its runtime type. Two static helpers convert arrays of these pairs to and from a flat
 * JSON object of string properties.
 */
using System;
using System.Collections.Generic;

using System.Text.Json;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class NameValue : INamed
    {
        public NameValue()
        {
            Name = string.Empty;
        }

        /// <summary>
        /// Value is the object's ToString() result; a null value leaves Value, ValueObject and Type
        /// all null.
        /// </summary>
        public NameValue(string name, object value)
        {
            Name = name;
            Value = value != null ? value.ToString() : null;
            ValueObject = value;
            Type = value?.GetType();
        }

        /// <summary>
        /// ValueObject and Type stay null with this overload.
        /// </summary>
        public NameValue(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Value { get; set; }

        public DataType DataType { get; set; }

        public string Name { get; set; }
        [XmlIgnore]
        public object ValueObject { get; set; }
        [XmlIgnore]
        public Type Type { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name} {Name}={Value}";
        }


        /// <summary>
        /// ToDictionary throws if two entries share a Name or any Name is null, so names must be
        /// unique and non-null.
        /// </summary>
        public static string ConvertNameValuePairsToJson(NameValue[] nameValues)
        {
            var dictionary = nameValues.ToDictionary(nv => nv.Name, nv => nv.Value);
            return JsonSerializer.Serialize(dictionary);
        }

        public static NameValue[] ParseJsonToNameValuePairs(string json)
        {
            var dictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            // A JSON literal null deserializes to a null dictionary, and the coalesce turns that
            // into an empty array.
            return dictionary?.Select(kvp => new NameValue(kvp.Key, kvp.Value)).ToArray() ?? [];
        }
    }

}
