/*
 * Reads JSON into data records. The public Read overloads wrap a stream or string in a
 * JsonTextReader and hand it to a parser from JsonRecordParserFactory. A separate token walker
 * fills a CDataObject: the mti tuple tracks which member kind and index the next value belongs to.
 * ReadChild and ReadReferenced call back into it for nested objects, and each nested call returns
 * at its own EndObject.
 */
using System;
using System.IO;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Rest;

public class JsonDataReader : IDataReaderRest
{
    /// <summary>
    /// When true, JSON nulls overwrite element values; when false, the parameterless constructor's
    /// default, nulls leave values alone. The flag is also passed on to the record parser.
    /// </summary>
    private readonly bool DoNotOverrideDefaults;

    public JsonDataReader()
    {
    }

    public JsonDataReader(bool doNotOverrideDefaults)
    {
        DoNotOverrideDefaults = doNotOverrideDefaults;
    }

    public IDataObject Read(Stream stream, IMetaObject obj)
    {
        return Read(new JsonTextReader(new StreamReader(stream)), obj);
    }

    public IDataObject Read(string sample, IMetaObject obj)
    {
        return Read(new JsonTextReader(new StringReader(sample)), obj);
    }

    private IDataObject Read(JsonTextReader reader, IMetaObject meta)
    {
        var parser = JsonRecordParserFactory.CreateInstance(null, meta, DoNotOverrideDefaults);
        RecordObject newObj = parser.ParseJson(reader);
        // A null parser result becomes an empty record of the same meta, so these methods never
        // return null.
        return newObj ?? new RecordObject(meta);
    }

    /// <summary>
    /// Virtual so a subclass can change how a cleaned property name maps to a member kind and
    /// index; the default asks the meta.
    /// </summary>
    protected virtual (MemberType Type, int Index) GetMemberTypeAndIndex(CDataObject obj, string name)
    {
        return obj.Meta.GetMemberTypeAndIndex(name);
    }

    void Read(JsonTextReader reader,CDataObject obj)
    {
        IMetaObject Meta = obj.Meta;
        (MemberType Type,int Index) mti = Meta.Elements.Count > 0 ? (MemberType.Element, 0) :Meta.Referenced.Count > 0 ? (MemberType.AReferenced,0) : (MemberType.Property, 0);
        void SetProperty(object value)
        {
            // don't override with nulls in default mode
            if (value == null && !DoNotOverrideDefaults) return;
            obj.SetConvertedValue(mti.Index, value);
        }
        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    // A nested object under a property of a meta with children becomes a child
                    // record, and under a referenced member it fills the referenced record.
                    // Otherwise it is skipped, except at the root or in text mode.
                    if (mti.Type == MemberType.Property && obj.Meta.Children.Count > 0)
                        ReadChild(reader, obj, mti.Index);
                    else if (mti.Type == MemberType.AReferenced)
                        ReadReferenced(reader, obj, mti.Index);
                    else if (mti.Type != MemberType.AText && reader.Depth != 0)
                        reader.Skip();
                    break;
                case JsonToken.StartArray:
                    // Arrays are entered only for properties, so their items reach the value
                    // handling below; any other array is skipped whole.
                    if(mti.Type != MemberType.Property)
                        reader.Skip();                    
                    break;

                case JsonToken.PropertyName:
                    // Dots and @ are removed and the name is trimmed and made valid, the same
                    // cleanup JsonMetaBuilder applies, so names match the built meta.
                    string propname = ((string)reader.Value)?.Replace(".", "").Replace("@","");
                    propname = propname?.Trim().MakeValidName();
                    // skip root 'Items' if it got carried away.
                    if (propname != null && propname.Equals(obj.Meta.Name)
                        && reader.Depth > 1 && obj.Meta.Children.Count <= 0)
                        mti = (MemberType.AText, 0);
                    else
                        mti = GetMemberTypeAndIndex(obj,propname);
                    break;

                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                case JsonToken.Boolean:
                case JsonToken.Date:
                case JsonToken.Bytes:                    
                    // Scalars are stored for elements, and for properties when the record has no
                    // children. When the record has children, each scalar becomes a child record
                    // holding the value in slot 0.
                    if(mti.Type==MemberType.Element)                    
                        SetProperty(reader.Value);                                            
                    if (mti.Type==MemberType.Property && obj.Meta.Children.Count <= 0)
                        SetProperty(reader.Value);
                    if (mti.Type == MemberType.Property && obj.Meta.Children.Count > 0)
                    {
                        // Reads on until EndArray, making one child per value, so [1,2,3] adds
                        // three children at mti.Index.
                        while (true)
                        {
                            var meta = obj.Meta.GetChildAt(mti.Index);
                            var cobj = new CDataObject(meta, null);
                            cobj.SetConvertedValue(0, reader.Value);
                            obj.Children[mti.Index].Add(cobj);                                                       
                            reader.Read();
                            if (reader.TokenType.Equals(JsonToken.EndArray))
                                break;
                        }
                    }
                    break;
                case JsonToken.Null:
                    // Null only affects elements, and SetProperty drops it unless
                    // DoNotOverrideDefaults is set.
                    if (mti.Type == MemberType.Element)
                        SetProperty(null);
                    break;
                case JsonToken.EndObject: 
                    return;
                case JsonToken.EndArray:
                    // Clears the current member so that values after an array do not land in the
                    // array's member.
                    mti = new();
                    break;                
            }
        }            
    }

    /// <summary>
    /// The referenced record is read in full first and only then attached at refIndex.
    /// </summary>
    void ReadReferenced(JsonTextReader reader, CDataObject obj, int refIndex)
    {
        var r = obj.Meta.GetReferencedAt(refIndex);
        var robj = new CDataObject(r , null);
        Read(reader, robj);
        obj.SetReferenced(robj, refIndex);
    }


    /// <summary>
    /// Each nested object appends one record, so repeated objects under the same member build a
    /// list.
    /// </summary>
    void ReadChild(JsonTextReader reader, CDataObject obj, int childIndex)
    {
        var c= obj.Meta.GetChildAt(childIndex);
        var cobj = new CDataObject(c, null);
        Read(reader, cobj);
        obj.Children[childIndex].Add(cobj);
    }
}
