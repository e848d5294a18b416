using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType().Name} {Meta?.Name}")] 
    [DebuggerTypeProxy(typeof(IDataObjectDebuggerProxy))]
    public class CDataObject : IEditableObject, IDataObject, IDataObjectWithMessages
    {
        /// <summary>
        /// This member list contains名前付きの値のリスト.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public object[] Values { get; protected internal set; } = NullArrayOfObjects;

        protected MessageItemList? _Messages; //Allocation is not always required for the Message property
        /// <summary>
        /// This member list contains ObjectLists, one for each Meta.Children.
        /// </summary>
        public ObjectList[] Children { get; protected internal set; } = ObjectList.NullArrayOfList;

        /// <summary>
        /// This member list contains references for Meta.References.
        /// </summary>
        public IDataObject?[] Referenced { get; protected internal set; } = NullArray;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected IMetaObject? cfe;

        /// <summary>
        /// Creates an uninitialized object
        /// </summary>
        public CDataObject()
        {
        }

        /// <summary>
        /// Object tree construction constructor
        /// </summary>
        /// <param name="meta">Meta Object</param>
        /// <param name="parent">Parent object</param>
        /// <param name="pathCache">Path cache</param>
        public CDataObject(IMetaObject meta, IDataObject? parent = null, PathCache? pathCache = null)
        {
			_Parent = parent;
			Init(meta);
			PathCache = pathCache;
		}

        /// <summary>
        /// Lightweight パスのみを対象のオブジェクトを構築します。 This constructor can not be used when object members have references, 子構造か、値を取得する.
        /// </summary>
        /// <param name="path">パスはオブジェクトに評価する必要があります</param>
        /// <param name="pathCache"></param>
        public CDataObject(ObjectPath path, PathCache? pathCache = null)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            if (path.IsElement)
                throw new ArgumentException(string.Format(Selmerel.Localization.Localizable.Messages.PathP0DoesNotEvaluateToAnObject.Text, path));
            
            Init(path.Meta);
            Path = path;
			PathCache = pathCache;
		}

        [NonSerialized]
        private PathCache? _PathCache;
        #region Public Properties
        [System.Xml.Serialization.XmlIgnore]
        public PathCache? PathCache
        {
            get => _PathCache;
            set
            {
                _PathCache = value;
                foreach (var referenced in Referenced.OfType<CDataObject>())
                {
                    referenced.PathCache = value;
                }

                // The cache is propagated to the whole subtree, so every object in one tree shares
                // one cache.
                foreach (var itm in Children.SelectMany(childCollection => childCollection.OfType<CDataObject>()))
                {
                    itm.PathCache = value;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IMetaObject Meta
        {
            get => cfe;
            set
            {
                if (cfe != null)
                {
                    // A type change keeps only the values whose element names still exist in the
                    // new meta, in the current element order. Values of dropped elements are
                    // discarded before the shape check below.
                    Values = NameValues.Where(key => value.GetElementIndex(key.Key.ToString()) != -1).Select(itm => itm.Value).ToArray();
                }

                // The new meta must match this object's current shape exactly: same number of
                // child lists, referenced slots and values. A mismatch throws and leaves cfe
                // unchanged, although Values may already have been filtered above.
                if (value.Children.Count != Children.Length || value.Referenced.Count != Referenced.Length || value.Elements.Count != Values.Length)
                {
                    throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.MetaObjectP0IsNotCompatibleWithThisObject.Text, value.Name));
                }

                // Setting Meta cascades to every child and referenced object, and then resets the
                // path of the whole subtree.
                SetMetaAndPath(value);
            }
        }

        /// <summary>
        /// オブジェクトを設定しますか Meta property directly, no check is made with that operation. 注意して使ってください！
        /// </summary>
        /// <param name="meta"></param>
        public void SetMetaUnsafe(IMetaObject meta)
        {
            cfe = meta;
        }

        [System.Xml.Serialization.XmlIgnore]
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public KV[] NameValues => Meta.Elements.Cast<IMetaElement>().Select((e, i) => new KV(e.Name ?? "", Values[i])).ToArray();


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDataObject? _Parent;
        
        [System.Xml.Serialization.XmlIgnore]
        public IDataObject TopObject => this.GetTopObject();

        [System.Xml.Serialization.XmlIgnore]
        public ObjectPath Path
        {
            get
            {
                if (_Path != null)
                    return _Path;

                if (PathCache != null)
                {
                    // A path taken from the cache is stored in _Path and reused until Path is set
                    // again.
                    _Path = PathCache.Get(this);
                    return _Path;
                }

                // With no CDataObject parent, or no meta yet, the object is treated as a path
                // root.
                if (Parent is not CDataObject parent || cfe == null)
                    return (_Path = new ObjectPath(this));
                
                // The path is built from the parent's path, so computing it walks up the tree once
                // and caches the result at each level.
                return _Path = new ObjectPath(parent.Path, Meta);
            }
            set
            {
                _Path = value;
                ResetPath();
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObjectPath? _Path;

        /// <summary>
        /// Copies the object into this object at the referenced index,
        /// setting the path to the same referenced index the original was located
        /// </summary>
        public virtual void SetReferenced(IDataObject obj, int referencedIndex)
        {
            // An object cannot be its own referenced member, because that would make it its own
            // parent.
            if (obj == this) 
                throw new CPException(Selmerel.Localization.Localizable.Messages.ObjectSetAsItsOwnParent.Text);   
            
            // Assigning the parent may reset the object's path and re-apply its meta, through the
            // Parent setter.
            if (obj is IEditableObject editable)
                editable.Parent = this;
            
            Referenced[referencedIndex] = obj;
        }

        /// <summary>
        /// Copies the object into this object's member named after the object's own meta.
        /// </summary>
        public void SetReferenced(IDataObject obj) => SetReferenced(obj, obj.Meta.Name);

        /// <summary>
        /// Copies the object into this object's memeber identified by the member name,
        /// setting the path to the same index the original was located
        /// </summary>
        public void SetReferenced(IDataObject obj, string referencedName)
        {
            // An unknown member name throws instead of returning, so no slot is written.
            int index = Meta.Referenced.IndexOf(referencedName);
            if (index == -1)
                throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.MemberP0DoesNotExistInP1.Text, Meta.Name, referencedName));

            SetReferenced(obj, index);
        }


        /// <summary>
        /// Setting the meta for this DataObject also sets all of the children and referenced, based on the given Meta
        /// </summary>
        private void SetMetaAndPath(IMetaObject value)
        {
            cfe = value;

            //list
            for (int i = 0; i < Children.Length; ++i)
                for (int j = 0; j < Children[i].Count; ++j)
                    if (Meta != null) ((CDataObject)Children[i][j]).Meta = Meta.Children[i];

            for (int i = 0; i < Referenced.Length; ++i)
                if (!IsReferencedNull(i))  ((CDataObject)Referenced[i]).Meta = cfe.Referenced[i];

            // This clears the cached path and, through the Path setter, the cached paths of all
            // descendants.
            Path = null;
        }

        /// <summary>
        /// should only be called explicitly after操作と関連の可能性がある部分.
        /// </summary>
        private void ResetPath()
        {
            foreach (var child in Children.SelectMany((ObjectList childCollection) => childCollection.Cast<CDataObject>()))
            {
                child.Path = null;
            }

            foreach (var referenced in Referenced.Cast<CDataObject>().Where((CDataObject referenced) => referenced != null))
            {
                referenced.Path = null;
            }
        }

        /// <summary>
        /// Initialize the object to conform with the given meta, keeping all fields at their default NullXxx values
        /// If meta is null, then no change to the object occurs (basically its already an uninitialized object)
        /// </summary>
        private void Init(IMetaObject meta)
        {
            if (meta == null)
                return;

            cfe = meta;
            // Element-less metas share the static empty array rather than allocating one.
            Values = meta.Elements.Count == 0 ? NullArrayOfObjects : new object[meta.Elements.Count];
            if (meta.Children.Count > 0)
            {
                Children = new ObjectList[meta.Children.Count];
                // Each child list is created with this object as its container, so items added
                // later get their Parent set on insert.
                for (int i = 0; i < Children.Length; ++i) Children[i] = new ObjectList(this);
            }
            else Children = ObjectList.NullArrayOfList;
            Referenced = meta.Referenced.Count > 0 ? new IDataObject[meta.Referenced.Count] : NullArray;
            // Defaults are applied after the arrays exist, because AssignDefaults reads and writes
            // Values by index.
            AssignDefaults();
        }

        public object? DefaultValue;

        /// <summary>
        /// Assigns the default values of元素 to the object's values
        /// </summary>
        public virtual void AssignDefaults()
        {
            // This early exit means a meta without defaults also skips the recursion into
            // referenced objects and children.
            if (!Meta.HasElementsWithDefaultValues)
                return;

            for (int i = 0; i < Meta.Elements.Count; i++)
            {
                // Only values that are still null receive defaults, so values already set are
                // never overwritten.
                if (GetValue(i) == null && Meta.Elements[i] is IHasDefaultValue hasDefaultValue)
                {
                    IMetaElement el = Meta.Elements[i];
                    if (!string.IsNullOrEmpty(hasDefaultValue.DefaultValue))
                    {
                        // The last converted default is also left in the public DefaultValue
                        // field.
                        DefaultValue = Convert(el, hasDefaultValue.DefaultValue);
                        SetValue(i, DefaultValue);
                    }
                }
            }

            if (Referenced.Length == 0 && Children.Length == 0)
                return;

            foreach (var item in Referenced.OfType<CDataObject>().Where((CDataObject item) => item.Meta.HasElementsWithDefaultValues))
            {
                item.AssignDefaults();
            }

            foreach (var child in Children.SelectMany((ObjectList childList) => childList.OfType<CDataObject>().Where((CDataObject child) => child.Meta.HasElementsWithDefaultValues)))
            {
                child.AssignDefaults();
            }
        }

        /// <summary>
        /// Converts the string to its respective values in accordance to the data type of the given meta element
        /// </summary>
        protected object? Convert(IMetaElement element, string value)
        {
            try
            {
                switch (element.DataType)
                {
                    case DataType.Boolean:
                        return ValueConverter.ConvertBoolean(value);
                    case DataType.Date:
                        // A date with a non-empty Format is parsed exactly with the current
                        // culture. Otherwise a general parse is used.
                        if (element is IMetaElementWithFormat metaElement && !string.IsNullOrEmpty(metaElement.Format))
                        {
                            return DateTime.ParseExact(value, metaElement.Format, System.Globalization.CultureInfo.CurrentCulture);
                        }

                        return DateTime.Parse(value);
                    case DataType.Integer:
                    case DataType.Image:
                    case DataType.ByteArray:
                        return ValueConverter.ConvertIncomingData(value, element.Type);
                    case DataType.DateTimeWithOffset:
                        return DateTimeOffset.Parse(value);

                    case DataType.Real:
                    case DataType.String:
                    case DataType.TimeStamp:
                    case DataType.Null:
                    default:
                        if(!ValueConverter.TryConvertIncomingData(value, element.Type, out var newValue))
                        {
                            throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidDefaultValueP0ForElementP1.Text, value, element.Name));
                        }
                        return newValue;
                }
            }
            catch (Exception)
            {
                throw new CPException(String.Format(Selmerel.Localization.Localizable.Messages.InvalidDefaultValueP0ForElementP1.Text, value, element.Name));
            }
        }

        /// <summary>
        /// Returns the value array associated with this object
        /// </summary>
        public IReadOnlyCollection<object> GetValueArray()
        {
            return Values;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// This method is called when the value of the Parent property
        /// changes.
        /// </summary>
        protected virtual void OnParentChanged()
        {
        }
        #endregion

        public void  RemoveMemberRecordsWithAllValuesNull()
        {
            foreach (var childList in Children)
            {
                // The list is walked backwards so that RemoveAt does not shift the items still to
                // be visited.
                for (int j = childList.Count - 1; j >= 0; j--)
                {
                    var childObj = (CDataObject)(childList[j]);

                    // A child whose values are all null is removed together with its whole
                    // subtree. Otherwise the same pruning is applied inside it.
                    if (childObj.AreAllValuesNull())
                        childList.RemoveAt(j);
                    else
                        childObj.RemoveMemberRecordsWithAllValuesNull();
                }
            }

            for (int i = 0; i < Referenced.Length; i++)
            {
                if (!IsReferencedNull(i))
                {
                    var referenced = (CDataObject)Referenced[i];

                    // Only the slot is cleared; the referenced object keeps its Parent link.
                    if (referenced.AreAllValuesNull())
                        Referenced[i] = null;
                    else
                        referenced.RemoveMemberRecordsWithAllValuesNull();
                }
            }
        }
        #region Additions with merge of CDataObject and DataObject from V2

        public MessageItemList Messages => _Messages ?? (_Messages = new MessageItemList());

        /// <summary>
        /// Clears the object, Children and referenced become null, Values become null
        /// </summary>
        public void Clear()
        {
            _Parent = null;
            // Values, references and children become nulls in place. The array lengths are kept,
            // so the meta shape still matches.
            Values.SetAll(null);
            Referenced.SetAll(null);
            if (_Messages != null)
                _Messages.Clear();
            Children.SetAll(null);
        }

        /// <summary>
        /// Deposits the object and its descendents to the given path cache,
        /// assuming they may change in the future, and their paths will then be invalidated.
        /// </summary>
        public void Deposit()
        {
            PathCache?.DepositObject(this);
        }

        /// <summary>
        /// Deposits the descendents of this object to the given path cache,
        /// assuming they may change in the future, and their paths will then be invalidated.
        /// </summary>
        public void DepositDescendents(PathCache cache)
        {
            for (int i = 0; i < Referenced.Length; i++)
            {
                if (!IsReferencedNull(i))
                {
                    if (Referenced[i] is CDataObject item)
                        cache.DepositObject(item);
                }
            }

            foreach (var item in Children.SelectMany((ObjectList t) => t.OfType<CDataObject>()))
                {
                    cache.DepositObject(item);
                }
        }
        #endregion

        public bool HasMessages => _Messages is { Count: > 0 };
        /// <summary>
        /// Returns an IDataObject, which contains a Messages field containing the Messages of the object.
        /// </summary>
        public IDataObject MessageObject
        {
            get => _MessageObject ?? (_MessageObject = new MessagesDataObject(this));
        }

        [NonSerialized]
        private IDataObject? _MessageObject;

        /// <summary>
        /// A slot counts as null when it is empty or when it holds the meta's shared NullObject.
        /// The shared empty array is always treated as null.
        /// </summary>
        public virtual bool IsReferencedNull(int referencedIndex) => Referenced == NullArray || Referenced[referencedIndex] == null || Referenced[referencedIndex] == Meta.Referenced[referencedIndex].NullObject;
        #region IEditableObject Members

        [System.Xml.Serialization.XmlIgnore]
        public virtual IDataObject? Parent
        {
            get => _Parent;
            set
            {
                if (_Parent == value)
                    return;

                //This is a workaround, for issue. Setting a new parent causes the Path to be reset.
                if (_Parent != null && _Parent.Meta == value?.Meta)
                {
                    _Parent = value;
                    return;
                }

                _Parent = value;
                _Path = null;
                // Re-applying the current meta pushes it down the subtree and clears all cached
                // paths.
                if (cfe != null)
                    SetMetaAndPath(Meta);

                OnParentChanged();
            }
        }

        #endregion

    public virtual object GetValue(int elementIndex)
    {
        if (elementIndex < 0 || elementIndex >= Values.Length)
        {
            var paramName = nameof(elementIndex);
            throw new ArgumentOutOfRangeException(paramName,
                $"Index {elementIndex} is out of range. Data object '{Meta?.Name ?? "Unknown"}' has {Values.Length} element(s).");
        }

        return Values[elementIndex];
    }

    public virtual bool TryGetValue(int elementIndex, out object? value)
    {
        // Check bounds AND null in a single check
        if (elementIndex >= 0 && elementIndex < Values.Length && Values[elementIndex] != null)
        {
            value = Values[elementIndex];
            return true;
        }

        value = null;
        return false;
    }
        public virtual System.Collections.IEnumerable GetChild(int childIndex)
        {
            return Children[childIndex];
        }

        System.Collections.IEnumerable IDataObject.GetChild(int childIndex)
        {
            return GetChild(childIndex);
        }

        public virtual IDataObject GetReferenced(int referencedIndex)
        {
            // An empty slot yields the meta's NullObject instead of null.
            return Referenced[referencedIndex] ?? Meta.Referenced[referencedIndex].NullObject!;
        }

        #region IDataObject Members

        IMetaObject IDataObject.Meta
        {
            get => cfe;
            set => Meta = value;
        }

        IDataObject IDataObject.Parent => Parent;

        /// <summary>
        /// Sets the value to this element (index).
        /// </summary>
        public void SetValue(int elementIndex, object? val)
        {
            // Indexes beyond the value array are ignored silently; a negative index still throws.
            if (Values.Length > elementIndex)
                Values[elementIndex] = val;
        }

        /// <summary>
        /// Converts the incoming value to the type of the element, and sets the resulting value to the given element.
        /// </summary>
        public void SetConvertedValue(int elementIndex, object? val)
        {
            // A null value is stored directly without conversion. A conversion failure adds an
            // error message and leaves the old value in place.
            if (Meta.Elements.Count <= elementIndex) return;
            if (val == null)
            {
                SetValue(elementIndex, val);
                return;
            }
            IMetaElement metaElement = Meta.Elements[elementIndex];
            try
            {
                var value = Convert(metaElement, val.ToString());
                SetValue(elementIndex, value);
            }
            catch (CPException)
            {
                var message = $"Field {metaElement.Name}" + ": " + String.Format(Selmerel.Localization.Localizable.Messages.CannotConvertValueP0ToDataTypeP1.Text, val, metaElement.DataType);
                Messages.Add(message, LogMessageType.Error);
            }
        }

        /// <summary>
        /// Item property accesor, utilizes element indexing
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual object? this[int index]
        {
            get => GetValue(index);
            set => SetValue(index, value);
        }

        #endregion

        #region Other Properties

        public object? this[string fieldName]
        {
            get
            {
                int index = -1;
                // An object without meta reports every field as nonexistent.
                if (cfe != null)
                    index = Meta.Elements.IndexOf(fieldName);

                if (index == -1)
                    throw new CPException(String.Format(Selmerel.Localization.Localizable.Messages.FieldP0DoesNotExist.Text, fieldName));
                return this[index];
            }
            set
            {
                int index = -1;
                if (cfe != null)
                    index = Meta.Elements.IndexOf(fieldName);

                if (index == -1)
                    throw new CPException(String.Format(Selmerel.Localization.Localizable.Messages.FieldP0DoesNotExist.Text, fieldName));
                this[index] = value;
            }
        }

        #endregion

        public static CDataObject Read(BinaryReader reader, IMetaObject? meta = null)
        {
        return CDataObjectSerializer.Read(reader, meta);
		}

		public static CDataObject Read(Byte[] bytes, IMetaObject? meta = null)
        {
			return CDataObjectSerializer.Read(bytes, meta);
		}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IDataObject[] NullArray = Array.Empty<IDataObject>();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly object[] NullArrayOfObjects = Array.Empty<object>();
    }

    /// <summary>
    /// This is a lite version of the CollectionBase. No event notifications.
    /// </summary>
    [Serializable]
    public class ObjectList : System.Collections.CollectionBase
    {
        public static readonly ObjectList[] NullArrayOfList = Array.Empty<ObjectList>();
        private IDataObject? _Container;

        /// <summary>
        /// Creates a list without a parent
        /// </summary>
        public ObjectList()
        {
        }

        /// <summary>
        /// Creates a list with the given parent
        /// </summary>
        public ObjectList(IDataObject container)
        {
            _Container = container;
        }

        /// <summary>
        /// Parent references
        /// </summary>
        public IDataObject? Parent
        {
            get => _Container;
            set => _Container = value;
        }

        /// <summary>
        /// Item accesor for DataObject
        /// </summary>
        public virtual IDataObject this[int index]
        {
            get => (IDataObject)List[index]!;
            set => List[index] = value;
        }

        /// <summary>
        /// Adds the specified DataObject to the collection
        /// </summary>
        public int Add(IDataObject obj)
        {
            return List.Add(obj);
        }

        /// <summary>
        /// Sets the parent of the added DataObject
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            if (value is CDataObject child)
            {
                child.Parent = _Container;
            }
        }
    }

    [DebuggerDisplay("\"{Key}\" {Value}")]
    public class KV(string key, object? value)
    {
        public string Key = key;
        public object? Value = value;
    }

    public static class CDataObjectSerializer
    {
        public static void Write(this IDataObject obj, BinaryWriter writer)
        {
			obj.GetValues().Serialize(writer);
			WriteDescendents(obj, writer);
		}

		public static CDataObject Read(Byte[] bytes, IMetaObject? meta = null)
        {
            using var stream = new MemoryStream(bytes);
            using var reader = new BinaryReader(stream);
			return Read(reader, meta);
		}

        public static byte[] WriteToBytes(this IDataObject obj)
        {
			using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                Write(obj, writer);
            }
			return stream.ToArray();
		}

		public static CDataObject Read(BinaryReader reader, IMetaObject? meta = null)
        {
			var obj = new CDataObject();
            ReadData(obj, reader);
            // Meta is applied after reading, so the stream's shape must match it or the Meta
            // setter throws.
            if (meta != null)
                obj.Meta = meta;
            return obj;
		}

		private static void ReadData(CDataObject obj, BinaryReader reader)
        {
			// The stream layout is values, then child lists, then referenced slots, then messages.
			// It must mirror WriteDescendents exactly.
			obj.Values = ArraySerializer.Deserialize(reader);
            ReadDescendents(obj, reader);
		}

		private static void ReadDescendents(CDataObject obj, BinaryReader reader)
        {
			int children = reader.ReadInt32();
			if (children > 0)
			{
				obj.Children = new ObjectList[children];
				for (int i = 0; i < children; i++)
					ReadChildCollection(obj, reader, i);
			}

			int referenced = reader.ReadInt32();
			if (referenced > 0)
			{
				obj.Referenced = new IDataObject[referenced];
				for (int i = 0; i < referenced; i++)
					if (!reader.ReadBoolean())
						obj.SetReferenced(Read(reader), i);
			}

			int messages = reader.ReadInt32();
			if (messages > 0)
			{
				for (int i = 0; i < messages; i++)
					obj.Messages.Add(new LogMessageInfo(reader.ReadInt32(), reader.ReadString(), reader.ReadString(), null));
			}
		}

        private static void ReadChildCollection(CDataObject container, BinaryReader reader, int childCollectionIndex)
        {
			// Child objects are read without meta; they get it when the top object's Meta is set.
			container.Children[childCollectionIndex] = new ObjectList(container);
            for (int count = reader.ReadInt32(), i = 0; i < count; i++)
            {
                CDataObject child = Read(reader);
                container.Children[childCollectionIndex].Add(child);
            }
        }

        //I know its evil to reference Meta children from CDataObject... but its simpler.
		private static void WriteDescendents(IDataObject obj, BinaryWriter writer)
		{
			// Counts come from the meta, not the arrays, so the object's arrays must be at least
			// as long as the meta lists.
			writer.Write(obj.Meta.Children.Count);

			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				ObjectList coll = (ObjectList)obj.GetChild(i)!;

				writer.Write(coll.Count);
				for (int j = 0; j < coll.Count; j++)
					Write(coll[j], writer);
			}

			writer.Write(obj.Meta.Referenced.Count);
			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				// Null slots, including NullObject placeholders, are written only as a true flag.
				if (obj.IsReferencedNull(i))
					writer.Write(true);
				else
				{
					writer.Write(false);
					Write(obj.GetReferenced(i), writer);
				}
			}

            // Messages are written only for CDataObject, but the reader always expects a message
            // count. Other IDataObject implementations therefore produce a stream that cannot be
            // read back.
            if (obj is CDataObject cobj)
            {
                writer.Write(cobj.Messages.Count);
                for (int i = 0; i < cobj.Messages.Count; i++)
                {
                    writer.Write(cobj.Messages[i].FieldIndex);
                    // A missing field name is written as "RowError", because BinaryWriter cannot
                    // write a null string.
                    writer.Write(cobj.Messages[i].FieldName ?? "RowError");
                    writer.Write(cobj.Messages[i].Message);
                }
            }
		}
	}
}
