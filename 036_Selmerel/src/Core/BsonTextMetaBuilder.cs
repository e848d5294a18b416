/*
 * Infers a MetaObject schema from JSON text by reading it token by token with Newtonsoft's
 * JsonTextReader. Scalar values become elements typed from their token, nested objects become
 * Referenced entries, and arrays become Children; Parse calls itself for each nested object or
 * array. The Types stack gets the current type on every StartObject and StartArray and is popped
 * at the matching end token. Items of one array, and repeated property names, merge into one
 * shared type.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    ///     Extracts meta schema from a json document
    /// </summary>
    public class BsonTextMetaBuilder
    {
        private MetaObject BuildObject;
        private readonly Stack<MetaObject> Types;

        public BsonTextMetaBuilder(string jsonText, string topMetaName)
        {
            TopMetaName = topMetaName;
            InputText = jsonText;
            Types = new Stack<MetaObject>();
            BuildObject = new MetaObject();
        }

        public string InputText { get; }

        public string TopMetaName { get; }

        /// <summary>
        /// Each call starts a new top object named TopMetaName, so the result of an earlier Build
        /// is not reused.
        /// </summary>
        public MetaObject Build()
        {
            var reader = new JsonTextReader(new StringReader(InputText));
            BuildObject = new MetaObject(TopMetaName);
            Parse(reader, BuildObject);
            return BuildObject;
        }

        /// <summary>
        /// Null and any token not listed map to String.
        /// </summary>
        private DataType GetDataType(JsonToken tokenType)
        {
            DataType result;

            switch (tokenType)
            {
                case JsonToken.Integer:
                result = DataType.Integer;
                break;
                case JsonToken.Boolean:
                result = DataType.Boolean;
                break;
                case JsonToken.String: 
                result =DataType.String;
                break;
                case JsonToken.Date:
                result = DataType.Date;
                break;
                case JsonToken.Float:
                result= DataType.Real;
                break;
                case JsonToken.Bytes:
                result = DataType.ByteArray;
                break; 
                 default:
                result = DataType.String;
                break;
            }

            return result;
        }

        /// <summary>
        /// With inArray set, an EndObject ends only the current item and the loop moves on to the
        /// next one. An object with no property name is folded into the collection type itself, so
        /// all items share one set of elements.
        /// </summary>
        public void Parse(JsonTextReader reader, MetaObject type, bool inArray = false)
        {
            string propertyName = null;
            do
            {
                reader.Read();
                var t = reader.TokenType;

                switch (t)
                {
                    case JsonToken.StartObject:
                        Types.Push(type);
                        if (string.IsNullOrWhiteSpace(type.Name))
                            SetRoot(type, propertyName);
                        else if (propertyName != null || !inArray)
                        {
                            var subType = SetObject(type, propertyName);
                            Parse(reader, subType);
                        }

                        break;

                    case JsonToken.StartArray:
                        Types.Push(type);
                        var collType = SetCollection(type, propertyName);
                        Parse(reader, collType, true);
                        break;

                    case JsonToken.PropertyName:
                        // Dots and '@' are removed and the rest is trimmed, so " @a.b" becomes
                        // "ab".
                        propertyName = ((string) reader.Value).Replace(".", "").Replace("@", "");
                        propertyName = propertyName.Trim();
                        break;

                    case JsonToken.String:
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.Boolean:
                    case JsonToken.Null:
                    case JsonToken.Date:
                    case JsonToken.Bytes:
                        // A value with no property name, as in an array of numbers, goes to an
                        // element named "__data__".
                        if (propertyName == null)
                            propertyName = "__data__";

                        DataType dataType = GetDataType(reader.TokenType);

                        // The first token type seen for a name is kept, and only an element still
                        // Unknown is updated. So [1, "x"] gives an Integer "__data__".
                        if (type.Elements.TryGet(propertyName, out MetaElement metaElement))
                        {
                            if (metaElement.DataType == DataType.Unknown) 
                                metaElement.DataType = dataType;
                        }
                        else
                        {
                            var element = new MetaElement(propertyName, dataType);
                            type.Elements.Add(element);
                        }
                        
                        break;

                    case JsonToken.EndObject:
                        type = Types.Pop();
                        // Outside an array, the end of the object ends this call; inside one,
                        // propertyName is cleared so the next item starts fresh.
                        if (!inArray)
                            return;
                        propertyName = null;
                        break;

                    case JsonToken.EndArray:
                        // An empty array, or one whose items added no elements or references,
                        // still gets a String "__data__" element.
                        if (type.Elements.Count == 0 && type.Referenced.Count == 0)
                            type.Elements.Add(new MetaElement("__data__", DataType.String));

                        Types.Pop();
                        return;
                }
            } while (!reader.TokenType.Equals(JsonToken.None));
        }

        /// <summary>
        /// A null property name, as for an array inside an array, gives the name "item". An
        /// existing child with that name is returned, so repeated arrays merge.
        /// </summary>
        private static MetaObject SetCollection(MetaObject type, string propertyName)
        {
            var cType = new MetaObject(propertyName);
            if (cType.Name == null)
                cType.Name = "item";
            if (type.Children.TryGet(cType.Name, out var existing))
                return (MetaObject)existing;
            type.Children.Add(cType);
            return cType;
        }

        /// <summary>
        /// Follows the same naming and reuse rule as SetCollection, but works under Referenced.
        /// </summary>
        private static MetaObject SetObject(MetaObject type, string propertyName)
        {
            var cType = new MetaObject(propertyName);
            if (cType.Name == null)
                cType.Name = "item";
            if (type.Referenced.TryGet(cType.Name, out var existing))
                return (MetaObject)existing;
            type.Referenced.Add(cType);
            return cType;
        }

        /// <summary>
        /// A nameless type takes the property name, or "root" if there is none, and is added to
        /// BuildObject's Referenced.
        /// </summary>
        private void SetRoot(MetaObject type, string propertyName)
        {
            type.Name = propertyName;
            if (type.Name == null)
                type.Name = "root";
            BuildObject.Referenced.Add(type);
        }
    }
}
