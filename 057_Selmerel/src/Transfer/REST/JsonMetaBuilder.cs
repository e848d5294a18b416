/*
 * Infers a type schema from a JSON sample in a single pass over its tokens. Build resets state,
 * adds the top type and recurses through BuildImp. BuildImp turns nested objects into member
 * types, arrays into collection members and scalars into typed columns. The aTypes stack is pushed
 * at each object or array start and popped at its end. childTypes remembers the type made for a
 * parent and name, so repeated objects merge into one type. State lives on the instance, so one
 * builder serves one build at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Rest;

public class JsonMetaBuilder : IMetaBuilderRest
{
    private readonly Stack<AType> aTypes = new Stack<AType>();
    private readonly Dictionary<(AType, string), AType> childTypes = new Dictionary<(AType, string), AType>();
    private AObject Obj;
    /// <summary>
    /// Name of the top type. The string overload sets it, while the stream overload keeps whatever
    /// the last call left, initially JSON_Body.
    /// </summary>
    private string TopMetaName = "JSON_Body";

    public AObject Build(string sample, string topMetaName)
    {
        TopMetaName = topMetaName;
        var reader = new JsonTextReader(new StringReader(sample));
        return Build(reader);
    }

    public AObject Build(Stream sample)
    {
        var reader = new JsonTextReader(new StreamReader(sample));
        return Build(reader);
    }

    private AObject Build(JsonTextReader reader)
    {
        Obj = new AObject();
        // Cleared on each build so that types from an earlier sample are not reused under the new
        // AObject.
        childTypes.Clear();
        var top = new AType(TopMetaName);

        AddType(top);

        BuildImp(reader, top);

        Obj.name = top.name;

        Obj.PerformPostLoad();
        return Obj;
    }

    private void BuildImp(JsonTextReader reader, AType type, bool inArray = false)
    {
        // Last property name seen at this level. It names the next nested type, array or column,
        // and is reset after objects inside arrays and after arrays.
        string PropertyName = null;

        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    aTypes.Push(type);
                    // A type still without a name takes the pending property name, or TopMetaName
                    // when there is none.
                    if (type.name == null)
                    {
                        type.name = PropertyName;
                        if (type.name == null) type.name = TopMetaName;
                        Obj.Types.Add(type);
                    }
                    else if (!(PropertyName == null && inArray))
                    {
                        var newType = new AType(PropertyName);
                        if (newType.name == null) newType.name = "root";
                        // The first object under a name registers its type and member. Later
                        // objects with that name reuse the remembered type, so their fields merge.
                        if (!type.members.Contains(newType.name))
                        {
                            AddType(newType);
                            type.members.Add(new AMember { name = newType.name, typeName = newType.name });
                            childTypes[(type, newType.name)] = newType;
                        }
                        else if (childTypes.TryGetValue((type, newType.name), out var knownType))
                        {
                            newType = knownType;
                        }

                        // The recursion returns at this object's EndObject, since inArray is false
                        // there.
                        BuildImp(reader, newType);
                    }

                    break;
                case JsonToken.StartArray: // Property is an array of subobjects
                    aTypes.Push(type);
                    // An unnamed array, such as a top-level one, becomes a collection member named
                    // item.
                    var newArType = new AType(PropertyName);
                    if (newArType.name == null) newArType.name = "item";
                    if (!type.members.Contains(newArType.name))
                    {
                        AddType(newArType);
                        type.members.Add(new AMember
                        {
                            name = newArType.name, typeName = newArType.name, isCollection = true
                        });
                    }

                    BuildImp(reader, newArType, true);
                    break;
                case JsonToken.PropertyName:

                    PropertyName = ((string)reader.Value).Replace(".", String.Empty).Replace("@", String.Empty);
                    PropertyName = PropertyName.Trim().MakeValidName();
                    break;
                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.Null:
                case JsonToken.String:
                case JsonToken.Boolean:
                case JsonToken.Date:
                case JsonToken.Bytes:
                    // Bare values, as in [1,2], have no property name and go to a column named
                    // __data__.
                    if (PropertyName == null)
                    {
                        PropertyName = "__data__";
                    }

                    var dataType = GetDataType(reader.TokenType);
                    // A column already seen has its type updated. A Default column takes any new
                    // type, and a String value turns any column to String. So 1 then "x" ends as
                    // String, "x" then 1 stays String, and 1 then 2.5 stays Integer.
                    if (type.columns.TryGet(PropertyName, out var col))
                    {
                        var defaultType = DataType.String.ToString();
                        if (col.dataType == DataType.Default.ToString() ||
                            (col.dataType != defaultType && dataType.ToString() == defaultType))
                        {
                            col.dataType = dataType.ToString();
                        }

                        // Skips the add below and moves to the next token.
                        continue;
                    }

                    type.columns.Add(new AColumn
                    { 
                        name = PropertyName, 
                        dataType = dataType.ToString(),
                    });
                    break;
                case JsonToken.EndObject:
                    // Pop type off the stack
                    type = aTypes.Pop();
                    if (!inArray) return;
                    PropertyName = null;
                    break;
                case JsonToken.EndArray:
                    // An empty array such as [] still gets a String __data__ column, so its type
                    // is never empty.
                    if (type.columns.Count == 0 && type.members.Count == 0)
                    {
                        type.columns.Add(new AColumn { name = "__data__", dataType = DataType.String.ToString() });
                    }

                    type = aTypes.Pop();
                    inArray = false;
                    PropertyName = null;
                    return;
            }
        }
    }

    private DataType GetDataType(JsonToken tokenType)
    {
        // Null and unlisted tokens map to Default, which a later value for the same column
        // replaces.
        return tokenType switch
        {
            JsonToken.Boolean => DataType.Boolean,
            JsonToken.Date => DataType.Date,
            JsonToken.String => DataType.String,
            JsonToken.Integer => DataType.Integer,
            JsonToken.Float => DataType.Real,
            JsonToken.Bytes => DataType.Binary,
            _ => DataType.Default
        };
    }

    private void AddType(AType newType)
    {
        Obj.Types.Add(newType);
    }
}
