/*
 * Describes what a toolbox entry creates, either a Type with a default size or a data object. Data
 * objects are kept in a static, process-wide store under a fresh GUID string. Only sizes, TypeName
 * and ObjectID are serialized, so after deserialization the object is fetched lazily from the
 * store and the Type is resolved by name. The store lookup succeeds only in a process where the
 * object was registered.
 */
using System.Runtime.Serialization;
using System;

namespace Selmerel.TransferControls;

[Serializable]
public class ToolboxType : ISerializable
{
    private object _DataObject;
    private Type _Type;

    public ToolboxType(Type type, int defaultWidth, int defaultHeight)
    {
        Type = type;
        DefaultWidth = defaultWidth;
        DefaultHeight = defaultHeight;
    }

    public ToolboxType(object dataObject)
    {
        DataObject = dataObject;
        if (dataObject != null)
            Type = dataObject.GetType();
    }

    public int DefaultWidth { get; }

    public object DataObject
    {
        get
        {
            // The object is fetched from the store when only ObjectID is known, as after
            // deserialization.
            if (_DataObject == null && ObjectID != null)
                _DataObject = ToolboxObjectStore.GetDataObject(ObjectID);
            return _DataObject;
        }
        set
        {
            _DataObject = value;
            if (_DataObject != null)
            {
                // Each non-null assignment registers the object under a new ID, and earlier
                // entries stay in the store.
                ObjectID = Guid.NewGuid().ToString();
                ToolboxObjectStore.AddDataObject(ObjectID, value);
            }
        }
    }

    public int DefaultHeight { get; }

    public Type Type
    {
        get
        {
            // A data object's runtime type takes precedence. Otherwise TypeName is resolved with
            // Type.GetType, which returns null for names it cannot find.
            if (_Type == null && _DataObject != null)
                _Type = _DataObject.GetType();
            else if (_Type == null && !string.IsNullOrEmpty(TypeName))
                _Type = Type.GetType(TypeName);

            return _Type;
        }
        set
        {
            // Null clears TypeName but leaves any cached _Type in place.
            if (value == null)
            {
                TypeName = string.Empty;
                return;
            }
            _Type = value;
            TypeName = value.FullName;
        }
    }

    public string TypeName { get; set; }

    public string ObjectID { get; set; }

    protected ToolboxType(SerializationInfo info, StreamingContext context)
    {
        DefaultHeight = (int)info.GetValue("DefaultHeight", typeof(int));
        DefaultWidth = (int)info.GetValue("DefaultWidth", typeof(int));
        TypeName = info.GetString("TypeName");
        ObjectID = info.GetString("ObjectID");
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
            throw new ArgumentNullException("info");
        info.AddValue("DefaultHeight", DefaultHeight);
        info.AddValue("DefaultWidth", DefaultWidth);
        info.AddValue("TypeName", TypeName);
        info.AddValue("ObjectID", ObjectID);
    }

    internal static class ToolboxObjectStore
    {
        private static Dictionary<string, object> _dataObjects = new Dictionary<string, object>();

        public static object GetDataObject(string id)
        {
            // An unknown ID throws KeyNotFoundException.
            return _dataObjects[id];
        }

        public static void AddDataObject(string id, object dataObject)
        {
            _dataObjects[id] = dataObject;
        }
    }
}
