/*
 * Writes data objects as JSON through a Newtonsoft JsonWriter, recursing from each object into its
 * elements, referenced objects and child collections. The public Write call emits one array and
 * can stop after MaxObjectsToWrite objects. Nested child collections throw once they exceed
 * MaxInnerCollectionSize. ElementsWritten and ObjectsWritten accumulate across calls on the same
 * instance and count nested objects as well.
 */
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.Core;

/// <summary>
/// Writes JSON from IDataObjects
/// </summary>
public class ObjectJsonWriter(JsonWriter writer, int maxObjectsToWrite = 0)
{
    private readonly JsonWriter Writer = writer;
    /// <summary>
    /// With the default of 500, the 501st object in a child collection triggers the exception.
    /// </summary>
    public int MaxInnerCollectionSize { get; set; } = 500;

    /// <summary>
    /// Zero means no limit on the top-level array.
    /// </summary>
    private int MaxObjectsToWrite { get; } = maxObjectsToWrite;

    public int ElementsWritten { get; private set; }
    public int ObjectsWritten { get; private set; }

    private void Write(IDataObject obj, bool writeObjectName = true)
    {
        if (writeObjectName)
            Writer.WritePropertyName(obj.Meta.Name);

        Writer.WriteStartObject();

        WriteMembers(obj);

        Writer.WriteEndObject();

        ObjectsWritten++;
    }

    public void WriteMembers(IDataObject obj)
    {
        for (var i = 0; i < obj.Meta.Elements.Count; i++)
        {
            var element = obj.Meta.GetElementAt(i);
            Writer.WritePropertyName(element.Name);
            var value = obj.GetValue(i);

            // Elements whose meta does not carry a CoreDbType get their value written as it is.
            if (element is IMetaElementWithCoreDbType coreDbType)
            {

                // DateTime values are written as date-only text, so the time of day is dropped. A
                // null value falls through to a plain null write.
                if (coreDbType.CoreDbType == CoreDbType.DateTime && obj.GetValue(i) != null)
                {
                    var date = (DateTime)obj.GetValue(i);
                    Writer.WriteValue(date.ToString("yyyy-MM-dd"));
                }
                else
                {
                    Writer.WriteValue(value);
                }
            }
            else
            {
                Writer.WriteValue(value);
            }

            ElementsWritten++;
        }

        for (int i = 0; i < obj.Meta.Referenced.Count; i++)
        {
            // Null referenced members are left out entirely rather than written as null.
            if (!obj.IsReferencedNull(i))
            {
                Write(obj.GetReferenced(i));
            }
        }

        for (int i = 0; i < obj.Meta.Children.Count; i++)
        {
            // Each child collection becomes an array property named after the child meta, empty or
            // not, with the inner size limit applied.
            WriteWriteCollection(obj.GetChild(i).Cast<IDataObject>(), obj.Meta.GetChildAt(i).Name, true);
        }
    }

    public int Write(IEnumerable<IDataObject> objs, string arrayPropertyName)
    {
        return WriteWriteCollection(objs, arrayPropertyName, false);
    }

    private int WriteWriteCollection(IEnumerable<IDataObject> objs, string arrayPropertyName, bool innerObject)
    {
        var count = 0;

        if (!string.IsNullOrEmpty(arrayPropertyName))
            Writer.WritePropertyName(arrayPropertyName);

        Writer.WriteStartArray();

        foreach (var obj in objs)
        {
            // Items of a named array are written as bare objects, without their own property
            // names.
            Write(obj, string.IsNullOrEmpty(arrayPropertyName));
            count++;

            if (innerObject)
            {
                // The check runs after the object is written, so the object that crosses the limit
                // is already in the output when the exception is thrown.
                if (count > MaxInnerCollectionSize)
                {
                    throw new CPException(string.Format(Localizable.Messages.CollectionExceedsMaximumAllowableSizeOfP0.Text, MaxInnerCollectionSize));
                }
            }
            else if (MaxObjectsToWrite > 0 && count >= MaxObjectsToWrite)
            {
                // With MaxObjectsToWrite of 10, exactly 10 objects are written and 10 is returned;
                // the array is still closed below.
                break;
            }
        }

        Writer.WriteEndArray();

        return count;
    }
}
