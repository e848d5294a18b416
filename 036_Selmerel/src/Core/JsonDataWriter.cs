/*
 * Serializes an IDataObject tree to JSON with Newtonsoft's JsonTextWriter by following each
 * object's meta description: elements become properties, referenced objects become nested objects
 * and children become arrays. Write chooses where to start and treats "Body" objects specially.
 * WriteSnippet then recurses through WriteElements, WriteReferenced and a children writer chosen
 * by the constructor flags. Elements named with a "__data__" prefix mark a bare value, so such
 * objects are written without braces.
 */
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Selmerel.Core
 {
     public class JsonDataWriter
     {
         /// <summary>
         /// When true, each child collection is written column-wise, with one array per field,
         /// instead of as an array of objects.
         /// </summary>
         private readonly bool _writeChildrenFieldAsArrays;
 
         /// <summary>
         /// When false, WriteSnippet writes only an object's own elements and skips referenced
         /// objects and children.
         /// </summary>
         private readonly bool _writeDescendents;
 
         public JsonDataWriter(bool writeChildrenFieldAsArrays = false, bool writeDescendents = true)
         {
             _writeChildrenFieldAsArrays = writeChildrenFieldAsArrays;
             _writeDescendents = writeDescendents;
         }
 
         public string Write(IDataObject obj)
         {
             var sb = new StringBuilder();
             // The using blocks end before the builder is read, so disposing the JsonTextWriter
             // has flushed all output into sb.
             using (var sw = new StringWriter(sb))
             {
                 using (var writer = new JsonTextWriter(sw))
                 {
                     writer.Formatting = Formatting.Indented;
                     Write(writer, obj);
                 }
             }
 
             return sb.ToString();
         }
 
         public void Write(JsonTextWriter writer, IDataObject obj)
         {
             // A "Body" object is unwrapped. If it has any referenced object, only the first one
             // is written, in its place. If it has children but no elements, its arrays are
             // written with no property names. If it has both, it is written normally. A Body with
             // neither referenced objects nor children writes nothing.
             if ((obj.Meta.Name == "Body" || obj.Meta.Name.EndsWith("Body")))
             {
                 if (obj.Meta.Referenced.Count > 0)
                 {
                     var refered = obj.GetReferenced(0);
                     WriteSnippet(writer, refered);
                     return;
                 }
 
                 if (obj.Meta.Children.Count > 0)
                 {
                     if (obj.Meta.Elements.Count > 0)
                     {
                         WriteSnippet(writer, obj);
                         return;
                     }
 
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
             // An object whose elements all start with "__data__" is written as a bare value with
             // no braces, unless Meta.IsEmpty() reports true. The same test guards the end below,
             // so start and end stay paired.
             var shouldSkipObjectStartEnd = obj.Meta.Elements.Count != 0 && obj.Meta.Elements.Cast<IMetaElement>().All(x => x.Name.StartsWith("__data__"));
             if (!shouldSkipObjectStartEnd || obj.Meta.IsEmpty())
             {
                 writer.WriteStartObject();
             }
 
             WriteElements(writer, obj);
 
             if (_writeDescendents)
             {
                 WriteReferenced(writer, obj);
 
                 if (_writeChildrenFieldAsArrays)
                     WriteChildrenFieldAsArrays(writer, obj);
                 else
                     WriteChildren(writer, obj);
             }
 
             if (!shouldSkipObjectStartEnd || obj.Meta.IsEmpty())
             {
                 writer.WriteEndObject();
             }
         }
 
         protected virtual void WriteElements(JsonTextWriter writer, IDataObject obj)
         {
             for (int i = 0; i < obj.Meta.Elements.Count; i++)
             {
                 var metaElement = obj.Meta.GetElementAt(i);
                 // The first "__data__" element ends the loop: every value of obj is joined with
                 // commas into one string value, and later elements are not written.
                 if (metaElement.Name.StartsWith("__data__"))
                 {
                     writer.WriteValue(string.Join(",", obj.GetValues()));
                     return;
                 }
 
                 writer.WritePropertyName(metaElement.Name);
                 writer.WriteValue(obj.GetValue(i));
             }
         }
 
         private void WriteReferenced(JsonTextWriter writer, IDataObject obj)
         {
             for (int i = 0; i < obj.Meta.Referenced.Count; i++)
             {
                 // Null entries in the meta's referenced list get no property at all.
                 if (obj.Meta.Referenced[i] == null)
                 {
                     continue;
                 }
 
                 var referencedMetaObject = obj.Meta.GetReferencedAt(i);
                 writer.WritePropertyName(referencedMetaObject.Name);
                 WriteSnippet(writer, obj.GetReferenced(i));
             }
         }
 
         private void WriteChildren(JsonTextWriter writer, IDataObject obj, bool IsRootArray = false)
         {
             for (int i = 0; i < obj.Meta.Children.Count; i++)
             {
                 var childMetaObject = obj.Meta.GetChildAt(i);
                 if (!IsRootArray)
                     writer.WritePropertyName(childMetaObject.Name);
 
                 writer.WriteStartArray();
                 foreach (IDataObject child in obj.GetChild(i))
                 {
                     WriteSnippet(writer, child);
                 }
 
                 writer.WriteEndArray();
             }
         }
 
         /// <summary>
         /// Example: children [{a:1,b:2},{a:3,b:4}] in a collection named "items" give "items":
         /// {"a":[1,3],"b":[2,4]}. Field names come from the child meta's elements, and the
         /// children are enumerated once per field.
         /// </summary>
         public void WriteChildrenFieldAsArrays(JsonTextWriter writer, IDataObject obj, bool IsRootArray = false)
         {
             for (int i = 0; i < obj.Meta.Children.Count; i++)
             {
                 var childMetaObject = obj.Meta.GetChildAt(i);
                 writer.WritePropertyName(childMetaObject.Name);
                 writer.WriteStartObject();
 
                 foreach (IMetaElement item in childMetaObject.Elements)
                 {
                     writer.WritePropertyName(item.Name);
                     writer.WriteStartArray();
                     foreach (IDataObject child in obj.GetChild(i))
                     {
                         writer.WriteValue(child.GetValue(item.Name));
                     }
 
                     writer.WriteEndArray();
                 }
 
                 writer.WriteEndObject();
             }
         }
     }
     /// <summary>
     /// Produces the same output as JsonDataWriter with default flags, except that elements with a
     /// null value get no property; the "__data__" bare value is written unchanged.
     /// </summary>
     public class JsonDataWriterExemptingNulls: JsonDataWriter
     {
         protected override void WriteElements(JsonTextWriter writer, IDataObject obj)
         {
             for (var i = 0; i < obj.Meta.Elements.Count; i++)
             {
                 var metaElement = obj.Meta.GetElementAt(i);
                 if (metaElement.Name.StartsWith("__data__"))
                 {
                     writer.WriteValue(string.Join(",", obj.GetValues()));
                     return;
                 }
 
                 var value = obj.GetValue(i);
 
                 if (value == null)
                     continue;
 
                 writer.WritePropertyName(metaElement.Name);
                 writer.WriteValue(value);
             }
         }
     }
 }
