/*
 * Holds one record shaped by an IMetaObject schema: a value array sized to the schema's elements,
 * one ObjectList per child collection and one slot per referenced object, all allocated by Init
 * from the schema's counts. Changing Meta or Parent pushes the matching sub-schema down to each
 * child and each non-null referenced object and clears cached paths across the tree. Path is then
 * rebuilt lazily on the next read from the PathCache, the parent's path or the object alone.
 * Values arrive either raw, through SetValue and the indexers, or through SetConvertedValue, which
 * parses text by data type and records failures as messages. Clean-up helpers prune all-null
 * sub-records, release references and dispose descendants.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// Object to store one record of data for a given schema
    /// </summary>
    public class DataPrepCDataObject : CDataObject, IEditableObject, IDataObject, IDataObjectWithMessages, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IMetaObject _Meta;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDataObject _Parent;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObjectPath _Path;

        /// <summary>
        /// Can supply this object's path; it is set only through the PathCache init accessor, which
        /// also hands it to the descendants present at that time.
        /// </summary>
        [NonSerialized]
        private readonly PathCache _PathCache;

        /// <summary>
        /// Holds the most recently converted default from AssignDefaults.
        /// </summary>
        private object DefaultValue;

        /// <summary>
        /// Shared empty array used as Referenced when the schema declares no references;
        /// IsReferencedNull tests for it by identity.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly IDataObject[] NullArray = Array.Empty<IDataObject>();

        /// <summary>
        /// Shared empty values array for schemas without elements, so such records allocate
        /// nothing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly object[] NullArrayOfObjects = Array.Empty<object>();

        [XmlIgnore]
        private PathCache PathCache
        {
            get => _PathCache;
            // Propagates the cache to each referenced and child CDataObject already attached;
            // OfType skips empty slots. The constructor sets it right after Init, when the arrays
            // are sized but normally still empty.
            init
            {
                _PathCache = value;
                foreach (CDataObject child in Referenced.OfType<CDataObject>())
                    child.PathCache = value;
                foreach (var childCollection in Children)
                    foreach (CDataObject child in childCollection.OfType<CDataObject>())
                        child.PathCache = value;
            }
        }

        [XmlIgnore]
        private IMetaObject Meta
        {
            get => _Meta;
            // When a schema is already set, values are first re-keyed: each old element name that
            // the new schema also knows keeps its value, in the old order. Example: old elements
            // A, B, C holding 1, 2, 3 and a new schema of A and C leave Values as [1, 3]. The new
            // schema must then match the child, referenced and element counts exactly; otherwise a
            // CPException is thrown and the old schema stays in place.
            set
            {
                if (Meta != null)
                    Values = NameValues
                        .Where(key => value?.GetElementIndex(key?.Key ?? string.Empty) != -1)
                        .Select(itm => itm.Value)
                        .ToArray();

                if (value != null)
                {
                    if (value.Children.Count != Children?.Length
                       || value.Referenced.Count != Referenced?.Length
                       || value.Elements.Count != Values?.Length)
                        throw new CPException(string.Format(Localizable.Messages.MetaObjectP0IsNotCompatibleWithThisObject.Text, value.Name));
                }

                SetMetaAndPath(value);
            }
        }

        [XmlIgnore]
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private IEnumerable<DataPrepCDataObjectKvDto> NameValues
        {
            // Needs a schema; pairs each element name with the value at the same index, using an
            // empty string for a null name and null values when Values is null.
            get
            {
                var arr = new DataPrepCDataObjectKvDto[Meta.Elements.Count];
                for (int i = 0; i < arr.Length; i++)
                    arr[i] = new DataPrepCDataObjectKvDto(Meta.GetElementAt(i).Name ?? "", Values?[i]);
                return arr;
            }
        }

        /// <summary>
        /// Indexed like Meta.Elements; null only when the object was built without a schema.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object[] Values { get; set; }

        /// <summary>
        /// Full path to this object in an object hierarchy
        /// </summary>
        /// <remarks>
        /// Not all objects have complete paths; objects that exist all by themselves may exist outside any
        /// object hierarchy and therefore not have any tree-based path
        /// </remarks>
        [XmlIgnore]
        public ObjectPath Path
        {
            // Resolves in a fixed order and caches the result in _Path: the PathCache if one is
            // set, else the parent's path extended by this schema, else a path rooted at this
            // object alone.
            get
            {
                if (_Path != null)
                    return _Path;

                if (PathCache != null)
                    return _Path = PathCache.Get(this);

                if (Parent is CDataObject parentObject && Meta != null)
                    return _Path = new ObjectPath(parentObject.Path, Meta);

                return _Path = new ObjectPath(this);
            }
            // Storing any path, including null, clears the paths of all child and referenced
            // objects, and their setters do the same further down, so the whole subtree recomputes
            // from this one.
            set
            {
                _Path = value;
                ResetPath();
            }
        }

        [field: NonSerialized]
        public IDataObject MessageObject { get; }

        public bool HasMessages => Messages is { Count: > 0 };

        /// <summary>
        /// Setting through the interface runs the Meta setter with its re-keying and count check;
        /// reading returns the field directly.
        /// </summary>
        IMetaObject IDataObject.Meta { set => Meta = value; get => _Meta; }
        IDataObject IDataObject.Parent => Parent;

        /// <summary>
        /// Indexes at or past the end, or a missing Values array, are silently ignored; no
        /// conversion is done here.
        /// </summary>
        public void SetValue(int elementIndex, object val)
        {
            if (Values?.Length > elementIndex)
                Values[elementIndex] = val;
        }

        /// <summary>
        /// Parent of this object
        /// </summary>
        [XmlIgnore]
        public override IDataObject Parent
        {
            get => _Parent;
            // Re-assigning the same parent does nothing. Moving between two parents that share one
            // schema instance only swaps the reference and keeps the cached path. Any other change
            // clears the path and re-applies Meta so descendants reset too, then raises
            // OnParentChanged.
            set
            {
                if (ReferenceEquals(_Parent, value))
                    return;

                if (_Parent != null && value != null && ReferenceEquals(_Parent.Meta, value.Meta))
                {
                    _Parent = value;
                    return;
                }
                _Parent = value;
                _Path = null;
                if (Meta != null)
                    SetMetaAndPath(Meta);

                OnParentChanged();
            }
        }

        /// <summary>
        /// Child records
        /// </summary>
        public ObjectList[] Children { get; private set; } = ObjectList.NullArrayOfList;

        /// <summary>
        /// One slot per schema reference; a slot may hold null or the schema's NullObject sentinel,
        /// and IsReferencedNull treats both as empty.
        /// </summary>
        private IDataObject[] Referenced { get; set; } = NullArray;
        /// <summary>
        /// Collects conversion errors from SetConvertedValue.
        /// </summary>
        private MessageItemList Messages { get; } = new();

        /// <summary>
        /// Created a new data object
        /// </summary>
        /// <param name="meta">Schema for this data object</param>
        /// <param name="parent">Parent of this data object</param>
        /// <param name="pathCache"></param>
        public DataPrepCDataObject(IMetaObject meta, IDataObject parent = null, PathCache pathCache = null)
        {
            // The parent is stored in the field, so neither the path reset nor OnParentChanged
            // runs. Init must come before the cache is set, so that the init accessor sees the
            // sized arrays; a null schema leaves the object without one.
            _Parent = parent;
            Init(meta);
            PathCache = pathCache;
        }

        public virtual void SetReferenced(IDataObject obj, int referencedIndex)
        {
            // Rejects self-reference, makes this object the parent of an editable reference, then
            // stores it; an index outside the schema's reference count throws from the array.
            if (ReferenceEquals(obj, this))
                throw new CPException(Localizable.Messages.ObjectSetAsItsOwnParent.Text);
            if (obj is IEditableObject editableObject)
                editableObject.Parent = this;
            if (Referenced != null)
                Referenced[referencedIndex] = obj;
        }

        private void SetMetaAndPath(IMetaObject value)
        {
            // The field is set directly, so no re-keying or count check happens here. The i-th
            // child collection's objects then receive Meta.Children[i], and each non-null
            // referenced object receives Meta.Referenced[i], through their own Meta setters, so
            // the change cascades down the tree. Child entries must be CDataObject or the cast
            // throws. Finally Path = null clears this path and, through ResetPath, every
            // descendant's.
            _Meta = value;

            if (Children != null)
            {
                for (int i = 0; i < Children.Length; i++)
                    for (int j = 0; j < Children[i].Count; j++)
                        if (Meta != null)
                        {
                             ((CDataObject) Children[i][j]).Meta = Meta.Children[i];
                        }
            }

            for (int i = 0; i < Referenced?.Length; i++)
                if (!IsReferencedNull(i) && Meta != null && Referenced[i] is CDataObject referenced)
                    referenced.Meta = Meta.Referenced[i];
            Path = null;
        }

        private void ResetPath()
        {
            // Clears the path of each child and referenced object; each of those Path setters
            // calls ResetPath in turn, so the whole subtree resets. Non-null referenced entries
            // must be CDataObject for the cast.
            var childObjects = Children?.SelectMany(CastChildren) ?? [];

            // Referenced collections can contain null values
            var referencedObjects
                = Referenced?.Cast<CDataObject>().Where(static referenced => referenced != null)
                  ?? [];

            foreach (var child in childObjects)
                child.Path = null;

            foreach (var child in referencedObjects)
                child.Path = null;

            static IEnumerable<CDataObject> CastChildren(ObjectList childCollection) =>
                childCollection.Cast<CDataObject>();
        }

        private void Init(IMetaObject meta)
        {
            // A null schema leaves Values null and the default empty arrays in place. Otherwise
            // each array is sized from the schema, reusing the shared empty arrays when a count is
            // zero. Each child collection gets a new ObjectList owned by this object, and defaults
            // are filled last.
            if (meta == null)
                return;

            _Meta = meta;
            Values = meta.Elements.Count == 0 ? NullArrayOfObjects : new object[meta.Elements.Count];
            if (meta.Children.Count > 0)
            {
                Children = new ObjectList[meta.Children.Count];
                for (int i = 0; i < Children.Length; i++)
                {
                    Children[i] = new ObjectList(this);
                }
            }
            else
            {
                Children = ObjectList.NullArrayOfList;
            }

            Referenced = meta.Referenced.Count > 0 ? new IDataObject[meta.Referenced.Count] : NullArray;

            AssignDefaults();
        }

        // Purpose: Assigns default values based on Meta object in this object and all its child objects
        public override void AssignDefaults()
        {
            // Requires a schema. Only elements that are still null get a default, so values set
            // earlier are kept. An element supplies one by implementing IHasDefaultValue with a
            // non-empty DefaultValue string, which Convert parses and may reject with a
            // CPException.
            if(!Meta.HasElementsWithDefaultValues)
                return;

            for (var i = 0; i < Meta.Elements.Count; i++)
            {
                if (GetValue(i) == null)
                {
                    if (Meta.Elements[i] is IHasDefaultValue element)
                    {
                        var metaElement = Meta.Elements[i];
                        if (!string.IsNullOrEmpty(element.DefaultValue))
                        {
                            DefaultValue = Convert(metaElement, element.DefaultValue);
                            SetValue(i, DefaultValue);
                        }
                    }
                }
            }

            // A record with no references and no child collections has no descendants to visit.
            if (Referenced?.Length == 0 && Children?.Length == 0)
                return;

            // A descendant is visited only if its own schema declares defaults, and it then
            // repeats this process for its subtree.
            var referenceChildren = Referenced?.OfType<CDataObject>().Where(item => item.Meta.HasElementsWithDefaultValues) ?? [];
            var normalChildren = Children?.SelectMany(childList => childList.OfType<CDataObject>()
                .Where(child => child.Meta.HasElementsWithDefaultValues)) ?? [];

            var allChildren = normalChildren;

            foreach (var child in referenceChildren)
                child.AssignDefaults();
            foreach (var child in allChildren) 
                child.AssignDefaults();
        }

        private object Convert(IMetaElement element, string value)
        {
            // Any parse failure is rethrown as a CPException that names the value and the element.
            // Dates use ParseExact with the element's Format under the current culture when a
            // format is set, and free parsing otherwise. Data types without their own case go
            // through ChangeType to element.Type.
            try
            {
                switch (element.DataType)
                {
                    case DataType.Boolean:
                        return ValueConverter.ConvertBoolean(value);
                    case DataType.Integer:
                    case DataType.Image:
                    case DataType.ByteArray:
                    case DataType.Decimal:
                        return ValueConverter.ConvertIncomingData(value, element.Type);
                    case DataType.Date when element is IMetaElementWithFormat element1 && !string.IsNullOrEmpty(element1.Format):
                        return DateTime.ParseExact(value, element1.Format, CultureInfo.CurrentCulture);
                    case DataType.Date:
                        return DateTime.Parse(value);
                    case DataType.DateTimeWithOffset:
                        return DateTimeOffset.Parse(value);
                    default:
                        return System.Convert.ChangeType(value, element.Type);
                }
            }
            catch (Exception)
            {
                throw new CPException(string.Format(Localizable.Messages.InvalidDefaultValueP0ForElementP1.Text, value, element.Name));
            }
        }

        public IReadOnlyCollection<object> GetValueArray()
        {
            // Returns the backing array itself, so later SetValue calls show through; it is null
            // for an object without a schema.
            return Values;
        }

        protected override void OnParentChanged() { }

        /// <summary>
        /// Removes child records of this object with all null values.
        /// </summary>
        /// <remarks>
        /// Performs a recursive call for not removed objects to iterate over their descendents.
        /// </remarks>
        public void RemoveMemberRecordsWithAllValuesNull()
        {
            // Walks each collection from the end so that RemoveAt never shifts an entry not yet
            // visited. With three children where indexes 2 and 1 are all null, both are removed
            // and index 0 is still checked. Records that are kept are pruned recursively.
            foreach (ObjectList childCollection in Children)
            {
                for (int i = childCollection.Count - 1; i >= 0; i--)
                {
                    var dataObject = (CDataObject) childCollection[i];

                    if (dataObject.AreAllValuesNull())
                    {
                        childCollection.RemoveAt(i);
                        continue;
                    }

                    dataObject.RemoveMemberRecordsWithAllValuesNull();
                }
            }

            // Empty references are set to null instead of being removed, so each slot stays
            // aligned with its schema index.
            for (int i = 0; i < Referenced?.Length; i++)
            {
                if (!IsReferencedNull(i))
                {
                    var referenced = Referenced[i] as CDataObject;
                    if (referenced.AreAllValuesNull())
                    {
                        Referenced[i] = null;
                        continue;
                    }

                    referenced?.RemoveMemberRecordsWithAllValuesNull();
                }
            }
        }

        /// <summary>
        /// Removes references held by this instance.
        /// </summary>
        /// <remarks>
        /// Is used in a cell processing flow to release the memory for the record stream
        /// that flew through.
        /// </remarks>
        public void Clear()
        {
            // Drops the parent link and the messages and resets the value, reference and child
            // collection arrays through SetAll; the schema itself is kept.
            _Parent = null;
            Values?.SetAll(null);
            Referenced?.SetAll(null);
            Messages.Clear();
            Children.SetAll(null);
        }

        /// <summary>
        /// Deposits this object into its <see cref="PathCache"/>, if one is set.
        /// </summary>
        public void Deposit()
        {
            // Does nothing when no cache was given at construction.
            PathCache?.DepositObject(this);
        }

        /// <summary>
        /// Caches all referenced and child <see cref="CDataObject"/> objects of this object.
        /// </summary>
        /// <param name="cache">Object cache to use</param>
        public void DepositDescendents(PathCache cache)
        {
            // Handle Referenced objects
            for (int i = 0; i < Referenced?.Length; i++)
                if (!IsReferencedNull(i) && Referenced[i] is CDataObject referenced)
                    cache.DepositObject(referenced);
            // Handle child objects
            foreach (ObjectList childCollection in Children)
                foreach (CDataObject child in childCollection.OfType<CDataObject>())
                    cache.DepositObject(child);
        }

        /// <summary>
        /// Checks whether a referenced value is null
        /// </summary>
        /// <param name="referencedIndex">Index of referenced in record</param>
        /// <returns>True if object is null, else false</returns>
        public virtual bool IsReferencedNull(int referencedIndex)
        {
            // A slot counts as empty when it is null, when it is the schema's NullObject sentinel,
            // or when the object uses the shared empty reference array; a schema is required.
            var val1 = ReferenceEquals(Referenced[referencedIndex], Meta.Referenced[referencedIndex].NullObject);
            var val2 = Referenced[referencedIndex] == null;
            return ReferenceEquals(Referenced, NullArray) | val2 | val1;
        }

        /// <summary>
        /// Retrieves a value
        /// </summary>
        /// <param name="elementIndex">Index of the element</param>
        /// <returns>Object at the requested position</returns>
        public virtual object GetValue(int elementIndex) => Values[elementIndex];

        /// <summary>
        /// Retrieves a value
        /// </summary>
        /// <param name="elementIndex">Index of the element</param>
        /// <param name="value">Requested value</param>
        /// <returns>True if value is not null</returns>
        public virtual bool TryGetValue(int elementIndex, out object value)
        {
            // A stored null and a missing Values array both give false, so callers cannot tell
            // them apart; an index out of range still throws.
            if (Values == null)
            {
                value = null;
                return false;
            }

            if (Values[elementIndex] != null)
            {
                value = Values[elementIndex];
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Retrieves an IEnumerable at position childIndex
        /// </summary>
        /// <param name="childIndex">Index of the IEnumerable</param>
        /// <returns>Object at position childIndex cast as IEnumerable</returns>
        public override IEnumerable GetChild(int childIndex) => Children[childIndex];

        IEnumerable IDataObject.GetChild(int childIndex) =>
            GetChild(childIndex);

        /// <summary>
        /// Returns the raw slot, which may be the NullObject sentinel; IsReferencedNull is the
        /// check that treats it as empty.
        /// </summary>
        public override IDataObject GetReferenced(int referencedIndex) =>
            Referenced?[referencedIndex];

        public void SetConvertedValue(int elementIndex, object val)
        {
            // Ignored without a schema or for an index beyond its elements, and null is stored as
            // it is. Any other value is turned into text and parsed by Convert. If parsing fails,
            // an error message is recorded, nothing is thrown and the previous value stays.
            if (Meta == null)
                return;

            if (Meta.Elements.Count <= elementIndex)
                return;

            if (val == null)
            {
                SetValue(elementIndex, val);
                return;
            }

            var metaElement = Meta.Elements[elementIndex];
            try
            {
                var value = Convert(metaElement, val.ToString() ?? string.Empty);
                SetValue(elementIndex, value);
            }
            catch (CPException)
            {
                Messages.Add(string.Format(Localizable.Messages.CannotConvertValueP0ToDataTypeP1.Text, val, metaElement?.DataType), LogMessageType.Error);
            }
        }

        [XmlIgnore]
        public override object this[int index]
        {
            get => GetValue(index);
            set => SetValue(index, value);
        }

        public object this[string fieldName]
        {
            // Resolves the name through the schema. An unknown name, or a missing schema, throws a
            // CPException, so unlike the integer setter a bad key never fails silently.
            get
            {
                var index = -1;
                if (Meta != null)
                    index = Meta.Elements.IndexOf(fieldName);

                if (index == -1)
                    throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, fieldName));

                return this[index];
            }
            set
            {
                var index = -1;
                if (Meta != null)
                    index = Meta.Elements.IndexOf(fieldName);

                if (index == -1)
                    throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, fieldName));
                this[index] = value;
            }
        }

        public static CDataObject Read(BinaryReader reader, IMetaObject meta = null)
        {
            // Both overloads pass the reader or bytes and the optional schema on to
            // CDataObjectSerializer.
            return CDataObjectSerializer.Read(reader, meta);
        }

        public static CDataObject Read(byte[] bytes, IMetaObject meta = null)
        {
            return CDataObjectSerializer.Read(bytes, meta);
        }

        private bool Disposed { get; set; }

        //Clean up any external resources here
        private void Dispose(bool disposing)
        {
            // Repeat calls return early. Referenced and child objects that implement IDisposable
            // are disposed only on the explicit path, not from the finalizer.
            if (Disposed)
                return;

            if (disposing)
            {
                var referenceChildren = Referenced?.OfType<IDisposable>() ?? [];
                var childrenObjects = Children ?? [];

                foreach (var childObject in referenceChildren)
                {
                    childObject.Dispose();
                }

                foreach (var childCollection in childrenObjects)
                {
                    foreach (var childObject in childCollection.OfType<IDisposable>())
                    {
                        childObject.Dispose();
                    }
                }
            }
            Disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // With finalization suppressed, the finalizer does not run to set the flag again.
            GC.SuppressFinalize(this);
        }

        ~DataPrepCDataObject()
        {
            Dispose(false);
        }
    }
}
