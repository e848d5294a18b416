/*
 * Parses a JSON stream into a tree of CDataObject records shaped by meta objects, in one recursive
 * pass over a Newtonsoft JsonTextReader. Read keeps a cursor, a member kind plus an index, that
 * each property name resets by looking the name up in the meta. Scalar tokens are then stored in
 * that member, nested objects recurse into referenced or child records, and arrays of scalars
 * become one child record per item. Read returns at the first EndObject it meets, so each
 * recursive call consumes one nested object. ParseJson wraps the root record in a RecordObject
 * whose second argument is null.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.Readers
{
    public class JsonRecordParserLegacy : JsonRecordParser
    {
        public JsonRecordParserLegacy(
            IMetaObject topMetaObject, 
            bool doNotOverrideDefaults = false)
            : base(topMetaObject, doNotOverrideDefaults)
        {
        }

        public override RecordObject ParseJson(JsonTextReader reader)
        {
            var dataObject = ParseJson(reader, TopMetaObject);
            return new RecordObject(dataObject, null);
        }

        public IDataObject ParseJson(JsonTextReader reader, IMetaObject meta)
        {
            return Read(reader, meta);
        }

        private IDataObject Read(JsonTextReader reader, IMetaObject meta)
        {
            var obj = new CDataObject(meta);
            Read(reader, obj);
            return obj;
        }

        private void Read(JsonTextReader reader, CDataObject obj)
        {
            var meta = obj.Meta;
            // Before any property name is seen, the cursor points at the first element, else the
            // first referenced member, else property slot 0.
            var mti = meta.Elements.Count > 0 ?
                (MemberType.Element, 0) :
                meta.Referenced.Count > 0 ?
                    (MemberType.Referenced, 0) :
                    (MemberType.Property, 0);
            var inArray = false;

            void SetProperty(object value)
            {
                // By default a JSON null is dropped and leaves the record's default intact; only
                // with DoNotOverrideDefaults set is null written.
                if (value == null && !DoNotOverrideDefaults)
                    return;

                obj.SetConvertedValue(mti.Item2, value);
            }

            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:

                        // A nested object under a referenced member is read into a fresh
                        // referenced record; under a property whose meta has children it becomes
                        // one more child record.
                        if (mti.Item1 == MemberType.Referenced)
                        {
                            ReadReferenced(reader, obj, mti.Item2);
                        }
                        else if (mti.Item1 == MemberType.Property &&
                            meta.Children.Count > 0)
                        {
                            ReadChild(reader, obj, mti.Item2);
                        }
                        else if (mti.Item1 != MemberType.Object &&
                            reader.Depth != 0) //This was causing it to skip the first property at root
                        {
                            reader.Skip();
                        }
                        break;

                    case JsonToken.StartArray:

                        // Only property members follow arrays; the flag lets the scalar case below
                        // consume the remaining items in one go.
                        inArray = mti.Item1 == MemberType.Property;
                        if (mti.Item1 != MemberType.Property)
                        {
                            reader.Skip();
                        }
                        break;

                    case JsonToken.PropertyName:

                        // Dots and at-signs are removed before the name is normalised and looked
                        // up, so "@odata.id" is looked up starting from "odataid".
                        var name = ((string)reader.Value)
                            .Replace(".", string.Empty)
                            .Replace("@", string.Empty);

                        name = Common.MakeValidName(name.Trim());

                        // A nested property that repeats the record's own name sets the cursor to
                        // Object, which the StartObject case does not skip.
                        if (name.Equals(obj.Meta.Name) && reader.Depth > 1)
                        {
                            mti = (MemberType.Object, 0);
                        }
                        else
                        {
                            mti = meta.GetMemberTypeAndIndex(name);
                        }
                        break;

                    case JsonToken.String:
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.Boolean:
                    case JsonToken.Date:
                    case JsonToken.Bytes:

                        if (mti.Item1 == MemberType.Element)
                        {
                            SetProperty(reader.Value);
                        }
                        if (mti.Item1 == MemberType.Property)
                        {
                            // Without child metas, the scalar goes straight into the property
                            // slot.
                            if (obj.Meta.Children.Count <= 0)
                            {
                                SetProperty(reader.Value);
                            }
                            else
                            {
                                // Inside an array, loops until EndArray or end of input; each
                                // scalar becomes its own child record holding the value in
                                // slot 0.
                                do
                                {
                                    var moChild = obj.Meta.GetChildAt(mti.Item2);
                                    var doChild = new CDataObject(moChild);
                                    doChild.SetConvertedValue(0, reader.Value);
                                    obj.Children[mti.Item2].Add(doChild);
                                } while (inArray && reader.Read() && !reader.TokenType.Equals(JsonToken.EndArray));
                                inArray = false;
                            }
                        }
                        break;

                    case JsonToken.Null:

                        if (mti.Item1 == MemberType.Element)
                        {
                            SetProperty(null);
                        }
                        break;

                    case JsonToken.EndObject:

                        return;

                    case JsonToken.EndArray:

                        // Clearing the cursor and the array flag stops later tokens from landing
                        // in the array's member before the next property name.
                        mti = default;
                        inArray = false;
                        break;
                }
            }
        }

        private void ReadReferenced(JsonTextReader reader, CDataObject obj,
            int refIndex)
        {
            // The referenced record is read fully before SetReferenced attaches it at refIndex.
            var objMeta = obj.Meta.GetReferencedAt(refIndex);

            var objData = new CDataObject(objMeta);
            Read(reader, objData);

            obj.SetReferenced(objData, refIndex);
        }

        private void ReadChild(JsonTextReader reader, CDataObject obj,
            int childIndex)
        {
            // Each nested object under the property becomes a new record added to that child list,
            // so repeated objects accumulate rather than replace.
            var childMeta = obj.Meta.GetChildAt(childIndex);
            var childData = new CDataObject(childMeta);
            Read(reader, childData);
            obj.Children[childIndex].Add(childData);
        }
    }
}
