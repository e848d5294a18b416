/*
 * Infers a MetaObject schema from JSON text by reading tokens with a JsonTextReader and recursing
 * into Parse for nested objects and arrays. Scalar properties become typed elements, nested
 * objects become referenced meta objects and arrays become child collections. Existing ones with
 * the same name are reused, so repeated shapes merge into one schema. Every start token pushes
 * onto the inherited Types stack and the matching end token pops it; entries left over mean
 * unclosed input. Build creates BuildObject, which SetRootChild adds to.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    public class JsonTextMetaBuilder : TextMetaBuilder
    {
        private bool _isCollection;

        /// <summary>
        /// When true, Parse fills the MetaObject named after topMetaName directly. When false, it
        /// parses into an unnamed MetaObject, which SetRoot or SetRootChild takes over on the first
        /// start token.
        /// </summary>
        private bool OmitExtraNodes;

        public JsonTextMetaBuilder(string jsonText, string topMetaName, bool useTopMetaObjectAsRoot = false, bool omitExtraNodes=false)
            : base(jsonText, topMetaName, useTopMetaObjectAsRoot)
        {
            OmitExtraNodes = omitExtraNodes;
        }

        public JsonTextMetaBuilder(StreamReader streamReader, string topMetaName,
            bool useTopMetaObjectAsRoot = false, bool omitExtraNodes = false)
            : base(streamReader, topMetaName, useTopMetaObjectAsRoot)
        {
            OmitExtraNodes = omitExtraNodes;
        }

        /// <summary>
        /// True only when a top-level array is parsed straight into the named top object, which
        /// requires omitExtraNodes.
        /// </summary>
        public bool IsCollection => _isCollection;

        public override MetaObject Build()
        {
            var reader = new JsonTextReader(TextReader);

            BuildObject = new MetaObject(TopMetaName);
            if (OmitExtraNodes)
                Parse(reader, BuildObject);
            else
                Parse(reader, new MetaObject());


            return BuildObject;
        }

        /// <summary>
        /// JSON null, and any token not listed, maps to String.
        /// </summary>
        private DataType GetDataType(JsonToken tokenType)
        {
            switch (tokenType)
            {
                case JsonToken.Integer:
                    return DataType.Integer;
                case JsonToken.Boolean:
                    return DataType.Boolean;
                case JsonToken.String:
                    return DataType.String;
                case JsonToken.Date:
                    return DataType.Date;
                case JsonToken.Float:
                    return DataType.Real;
                case JsonToken.Bytes:
                    return DataType.ByteArray;
                default:
                    return DataType.String;
            }
        }

        public void Parse(JsonTextReader reader, MetaObject type, bool inArray = false)
        {
            // Holds the last property name read at this level; null means the next value or object
            // is an array element.
            string propertyName = null;

            try
            {
                var readOrNot = false;
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.None)
                        break;

                    readOrNot = true;

                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            Types.Push(type);

                            // An unnamed type is handed to SetRoot, and its members are read in
                            // this same loop without recursing.
                            if (string.IsNullOrWhiteSpace(type.Name))
                            {
                                SetRoot(type, propertyName);
                            }
                            else if (!(propertyName == null && inArray))
                            {
                                var obj = type;
                                // At depth 0, the top-level object fills the named top type itself
                                // rather than a referenced child.
                                if (reader.Depth != 0)
                                    obj = SetObject(type, propertyName);

                                Parse(reader, obj);
                            }

                            break;

                        case JsonToken.StartArray:
                            Types.Push(type);
                            var obj2 = type;
                            if (string.IsNullOrWhiteSpace(type.Name))
                            {
                                SetRootChild(type);
                            }
                            else if (reader.Depth == 0)
                            {
                                _isCollection = true;
                            }
                            else
                            {
                                // A nested array becomes a child collection named after its
                                // property, or "item" when it sits directly inside another array.
                                obj2 = SetCollection(type, propertyName);
                            }

                            Parse(reader, obj2, true);

                            break;

                        case JsonToken.PropertyName:
                            // Dots and at-signs are removed before Common.MakeValidName, and the
                            // result is trimmed.
                            propertyName = SanitizePropertyName((string)reader.Value);
                            propertyName = propertyName.Trim();
                            break;

                        case JsonToken.Bytes:
                        case JsonToken.Integer:
                        case JsonToken.Boolean:
                        case JsonToken.String:
                        case JsonToken.Null:
                        case JsonToken.Date:
                        case JsonToken.Float:
                            // A scalar with no property name is an array element and is recorded
                            // under "__data__".
                            if (propertyName == null)
                                propertyName = "__data__";

                            var dataType = GetDataType(reader.TokenType);
                            MetaElement elment;

                            if (type.Elements.TryGet(propertyName, out elment))
                            {
                                // An element that already exists keeps its data type, which is
                                // only filled in while it is still Unknown.
                                if (elment.DataType == DataType.Unknown)
                                    elment.DataType = dataType;
                            }
                            else
                            {
                                // The first value read is stored as the element's default only
                                // when PopulateDefaultValues is set.
                                var value = PopulateDefaultValues ? reader.Value?.ToString() : null;
                                var metaElement = new MetaElement(propertyName, value, dataType);
                                type.Elements.Add(metaElement);
                            }

                            break;

                        case JsonToken.EndObject:
                            type = Types.Pop();
                            // Outside an array, an object end closes the call opened for that
                            // object.
                            if (!inArray) return;
                            propertyName = null;
                            break;
                        case JsonToken.EndArray:
                            // An array that produced no elements and no referenced objects still
                            // gets a "__data__" string element, for example an empty array or an
                            // array holding only arrays.
                            if (type.Elements.Count == 0 && type.Referenced.Count == 0)
                                type.Elements.Add(new MetaElement("__data__", DataType.String));
                            type = Types.Pop();
                            propertyName = null;
                            return;

                        default:
                            throw new JsonReaderException($"Unexpected token: {reader.TokenType}");
                    }
                }
                
                // This point is reached only when the reader runs out of tokens.
                if (!readOrNot)
                    throw new JsonReaderException("Invalid or incomplete JSON format detected.");
                
                if (Types.Count > 0)
                    throw new JsonReaderException("Unclosed JSON object or array detected.");
            }
            catch (JsonReaderException ex)
            {
                // Exceptions thrown inside the try land here too. Callers therefore see the
                // generic message, with the specific one as InnerException, and each recursion
                // level adds another wrapper. JsonReaderException is caught before its base
                // JsonException.
                throw new JsonReaderException("Invalid JSON format detected.", ex);
            }
            catch (JsonException ex)
            {
                throw new JsonException("Invalid JSON format detected.", ex);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while parsing the JSON.", ex);
            }
        }

        private static MetaObject SetCollection(MetaObject type, string propertyName)
        {
            MetaBase<MetaElement> collection;
            // Reusing a child with the same name means an array repeated in every element of an
            // outer array yields one child meta.
            if (type.Children.TryGet(propertyName ?? "item", out collection))
            {
                var arrayMetaObject = collection as MetaObject;
                if (arrayMetaObject != null)
                    return arrayMetaObject;
            }

            var item = new MetaObject(propertyName);
            if (item.Name == null)
                item.Name = "item";

            type.Children.Add(item);

            return item;
        }
        private static MetaObject SetObject(MetaObject type, string propertyName)
        {
            MetaBase<MetaElement> type2;
            // An existing referenced meta with the same name is reused in the same way.
            if (type.Referenced.TryGet(propertyName, out type2))
            {
                var metaObject = type2 as MetaObject;
                if (metaObject != null)
                    return metaObject;
            }

            var item = new MetaObject(propertyName);
            if (item.Name == null)
                item.Name = "item";

            type.Referenced.Add(item);

            return item;
        }

        private void SetRootChild(MetaObject type)
        {
            // An unnamed root that starts with an array is named "root" and added as a child of
            // BuildObject.
            type.Name = "root";
            BuildObject.Children.Add(type);
        }
        
        private string SanitizePropertyName(string input)
        {
            var newName = input.Replace(".", string.Empty).Replace("@", string.Empty);
            return Common.MakeValidName(newName);
        }
    }
}
