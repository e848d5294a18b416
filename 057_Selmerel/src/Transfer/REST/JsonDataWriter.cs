/*
 * Serializes data objects to JSON by walking their metadata. Each object becomes a JSON object
 * holding its elements, then its referenced objects as nested properties, then its child
 * collections as arrays. A root named JSON_Body is unwrapped: its first referenced object is
 * written alone, or, failing that, its children are written as bare arrays.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Rest
{
    public class JsonDataWriter
    {
        public void Write(JsonTextWriter writer, IDataObject obj)
        {
            if (obj.Meta.Name == "JSON_Body")
            {
                if (obj.Meta.Referenced.Count > 0)
                {
                    WriteSnippet(writer, obj.GetReferenced(0));
                    return;
                }

                if (obj.Meta.Children.Count > 0)
                {
                    WriteChildren(writer, obj, true); 
                }
            }
            else
            {
                WriteSnippet(writer, obj);
            }
        }

        public void WriteSnippet(JsonTextWriter writer, IDataObject obj)
        {
            // A data node is one whose elements all start with "__data__"; it is written as a bare
            // value with no surrounding braces, unless its meta reports empty.
            var isDataNode = obj.Meta.Elements.Count != 0 && obj.Meta.Elements.Cast<IMetaElement>().All(x => x.Name.StartsWith("__data__"));

            if (!isDataNode || obj.Meta.IsEmpty())
                writer.WriteStartObject();

            var meta = obj.Meta;
            WriteElements(writer, obj);
            WriteReferenced(writer, obj);
            WriteChildren(writer, obj);

            if (!isDataNode || obj.Meta.IsEmpty())
                writer.WriteEndObject();
        }

        private void WriteElements(JsonTextWriter writer, IDataObject obj)
        {
            for (var i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var element = obj.Meta.GetElementAt(i); 

                if (element.Name.StartsWith("__data__"))
                {
                    // All of the object's values are joined with commas into one string value, so
                    // 1, 2 and 3 give "1,2,3", and the remaining elements are skipped.
                    writer.WriteValue(string.Join(",", obj.GetValues()));
                    return;
                }

                writer.WritePropertyName(element.Name);
                writer.WriteValue(obj.GetValue(i));
            }
        }

        private void WriteReferenced(JsonTextWriter writer, IDataObject obj)
        {
            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                // Null referenced meta entries are skipped, so no property name is written for
                // them.
                if (obj.Meta.Referenced[i] == null)
                    continue;

                var referencedObject = obj.Meta.GetReferencedAt(i);
                writer.WritePropertyName(referencedObject.Name);
                WriteSnippet(writer, obj.GetReferenced(i));
            }
        }

        private void WriteChildren(JsonTextWriter writer, IDataObject obj, bool IsRootArray = false)
        {
            for (int i = 0; i < obj.Meta.Children.Count; i++)
            {
                var childObj = obj.Meta.GetChildAt(i);

                // Collections named item, and every collection of a root array, are written as
                // arrays with no property name before them.
                if (childObj?.Name != "item" && !IsRootArray)
                    writer.WritePropertyName(childObj.Name);

                writer.WriteStartArray();

                foreach (IDataObject item in obj.GetChild(i))
                {
                    WriteSnippet(writer, item);
                }

                writer.WriteEndArray();
            }
        }
    }
}
