/*
 * Streams JSON into CDataObject instances shaped by a meta object, walking a Newtonsoft JsonReader
 * one token at a time. ReadObjects and ReadObject skip ahead to the first object start, then
 * ReadObject(meta) hands each property to ReadMember, which routes it to an element value, a
 * referenced object or a child collection, recursing for nested objects. Every method shares the
 * reader position and the IsMore flag, which Read refreshes on each advance. Each reading method
 * expects the reader on the first token it consumes and leaves it on the token after what it
 * consumed.
 */
using Newtonsoft.Json;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Enumerates JSON into CDataObjects with the given meta
/// </summary>
public class ObjectJsonReader
{
    private readonly JsonReader Reader;
    private readonly IMetaObject TopMeta;
    /// <summary>
    /// False until the first Read, and false again once the reader runs out of tokens, which ends
    /// every loop here.
    /// </summary>
    private bool IsMore = false;

    public ObjectJsonReader(IMetaObject meta, JsonReader reader)
    {
        Reader = reader;
        TopMeta = meta;
    }

    public ObjectJsonReader(IMetaObject meta, string json)
        : this(meta, new JsonTextReader(new StringReader(json)))
    { }

    public ObjectJsonReader(IMetaObject meta, TextReader reader)
    {
        Reader = new JsonTextReader(reader);
        TopMeta = meta;
    }

    public IEnumerable<IDataObject> ReadObjects()
    {
        // Skips tokens until an object start or the end of input; for a top-level array this
        // passes the StartArray.
        while (Reader.TokenType != JsonToken.StartObject && Read())
        {
        }

        // This Read moves past the StartObject onto the first property. ReadObject's closing Read
        // leaves the reader on the next StartObject or on EndArray, so for "[{..},{..}]" the loop
        // runs twice and then stops at EndArray.
        while (Read())
        {
            var obj = ReadObject(TopMeta);

            if (obj != null)
                yield return obj;

            if (!IsMore || Reader.TokenType == JsonToken.EndArray)
                yield break;
        }
    }

    public IDataObject ReadObject()
    {
        while (Reader.TokenType != JsonToken.StartObject && Read())
        {
        }

        // Returns null when the input ends before any object start is found.
        if (!IsMore)
            return null;

        // Moves past the StartObject so ReadObject(meta) starts on the first property.
        Read();

        return ReadObject(TopMeta);
    }

    public IDataObject ReadObject(IMetaObject meta)
    {
        var obj = new CDataObject(meta, null, null);

        // The loop handles the current token before testing IsMore. Member handlers advance the
        // reader themselves, so the loop itself only reads at EndObject.
        do
        {
            switch (Reader.TokenType)
            {
                case JsonToken.PropertyName:
                    ReadMember(obj);
                    break;
                case JsonToken.Comment:
                    Reader.Skip();
                    break;
                case JsonToken.Raw:
                    Reader.Skip();
                    break;
                case JsonToken.EndObject:
                    // Reads past EndObject so the caller sees the token after the object.
                    Read();
                    return obj;
                case JsonToken.StartConstructor:
                    Reader.Skip();
                    break;
                case JsonToken.None:
                    break;
                default:
                    // Any other token, such as a bare value with no property name, aborts the
                    // read.
                    throw new Exception(Localizable.Messages.UnexpectedToken.Text);
            }
        } while (IsMore);

        return obj;
    }

    private bool Read()
    {
        // The assignment records whether a token was read, so every advance keeps IsMore current.
        return IsMore = Reader.Read();
    }

    private void ReadMember(CDataObject obj)
    {
        var name = Reader.Value?.ToString();

        if (string.IsNullOrWhiteSpace(name))
            return;

        // Gives the member kind and its index within that kind's list on the meta.
        var (memberType, index) = obj.Meta.GetMemberTypeAndIndex(name);

        // Moves from the property name onto its value.
        Read();

        switch (memberType)
        {
            case MemberType.Element:
                ReadValue(obj, index);
                break;
            case MemberType.Child:
                ReadChild(obj, index);
                break;
            case MemberType.Referenced:
                ReadReferenced(obj, index);
                break;
            default:
                // For an unknown member, Skip passes over a nested object or array to its end
                // token and Read moves past it. A scalar value is not moved by Skip, so Read alone
                // steps past it.
                Reader.Skip();
                Read();
                break;
        }
    }

    private void ReadValue(CDataObject obj, int elementIndex)
    {
        var element = obj.Meta.GetElementAt(elementIndex);

        var val = Reader.Value;

        // Non-empty strings for byte[] elements are decoded from base64. An empty string goes to
        // the converter instead.
        if (element.Type == typeof(byte[]) && val is string str && !string.IsNullOrEmpty(str))
        {
            obj.SetValue(elementIndex, Convert.FromBase64String((string)val));
        }
        else
        {
            // If the converter rejects the value, the element stays unset, but the value is still
            // consumed by the Read below.
            if (ValueConverter.TryConvertIncomingData(val, element.Type, out var newVal))
            {
                obj.SetValue(elementIndex, newVal);
            }
        }

        Read();
    }

    private void ReadReferenced(CDataObject container, int referencedIndex)
    {
        // A JSON null leaves the referenced member unset.
        if (Reader.TokenType == JsonToken.Null)
        {
            Read();
            return;
        }

        // Moves past the StartObject so ReadObject starts inside the referenced object.
        Read();

        var obj= ReadObject(container.Meta.GetReferencedAt(referencedIndex));

       container.SetReferenced(obj, referencedIndex);
    }

    private void ReadChild(CDataObject container, int childIndex)
    {
        var childMeta = container.Meta.GetChildAt(childIndex);

        // Collections of primitive values are read as scalars, not as objects.
        if (childMeta is IEmbeddedMember { IsPrimitiveValueCollection: true })
        {
            ReadPrimitiveValueCollection(container, childIndex);
            return;
        }

        // Moves past the StartArray onto the first item.
        Read();

        while (IsMore && Reader.TokenType != JsonToken.EndArray)
        {
            // Every item of a non-primitive child array must be an object.
            if (Reader.TokenType != JsonToken.StartObject)
            {
                throw new CPException(Localizable.Messages.UnexpectedToken.Text);
            }
            Read();

            var obj = ReadObject(childMeta);
            if (obj != null)
            {
                container.Children[childIndex].Add(obj);
            }
        }

        // Moves past the EndArray.
        Read();
    }



    private void ReadPrimitiveValueCollection(CDataObject container, int childIndex)
    {
        var childMeta = container.Meta.GetChildAt(childIndex);

        Read();

        while (IsMore && Reader.TokenType != JsonToken.EndArray)
        {
            // Each scalar becomes its own child object with the value stored at element 0, so
            // [1,2] yields two child objects. ReadValue advances to the next item.
            var obj = new CDataObject(childMeta, null, null);
            ReadValue(obj,0);
            container.Children[childIndex].Add(obj);
        }

        Read();
    }
}
