/*
 * Represents one record shaped by a CPMetaObject: one CPElement per meta element, one child list
 * per child meta object, a referenced-object list and a 32-bit flag set. Objects link upward
 * through Parent, and TopObject walks those links to the nearest CPTopObject. That object receives
 * the change and access notifications sent by elements and child lists. Equality and hashing use
 * only primary key values, so two instances of the same record compare equal. The IDataObject
 * members give index-based access to values, children and referenced objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Selmerel.Core
{
	[Serializable]
	[DebuggerDisplay("{GetPrimaryKeyString()}")]
    public class CPObject : ICloneable, IEditableObject, IDataObject
    {
        private CPChildren _Children;
        private CPElementList _Elements;
        private BitArray _Flags;
        private CPMetaObject _Meta;
        private CPObject _Parent;
        public CPReferencedObjectList _Referenced;

        public CPObject(string objectName)
        {
            Initialize(objectName);
        }

        /// <summary>
        /// Takes only the meta object, so element values, children and flags start fresh, unlike
        /// Clone.
        /// </summary>
        public CPObject(CPObject obj)
        {
            Meta = obj.Meta;
            Initialize(Meta.Name);
        }

        public CPMetaObject Meta
        {
            get { return _Meta; }
            set { _Meta = value; }
        }

        /// <summary>
        /// Returns this for a CPTopObject and otherwise asks the parent chain. Returns null when no
        /// ancestor is a top object.
        /// </summary>
        public CPTopObject TopObject
        {
            get
            {
                if (this as CPTopObject != null)
                {
                    return (CPTopObject)this;
                }

                return Parent?.TopObject;
            }
        }

        public CPObject Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public bool HasParent
        {
            get { return Parent != null; }
        }

        public CPElementList Elements
        {
            get { return _Elements; }
            set
            {
                _Elements = value;
                _Elements.Object = this;
            }
        }

        public CPReferencedObjectList Referenced
        {
            get { return _Referenced; }
            set
            {
                _Referenced = value;
                _Referenced.Container = this;
            }
        }

        public CPChildren Children
        {
            get
            {
                if (_Children == null)
                {
                    _Children = new CPChildren(this);

                    foreach (CPMetaObject mObj in Meta.Children)
                    {
                        _Children.Add(new CPChildObjectList(this, mObj.Name));
                    }
                }

                return _Children;
            }
            set
            {
                _Children = value;
                _Children.Parent = this;
            }
        }

        public BitArray Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        /// <summary>
        /// IsNew and IsLoaded share the Loaded bit, each the inverse of the other.
        /// </summary>
        public bool IsNew
        {
            get { return !Flags[(int)ObjectFlags.Loaded]; }
            set { Flags[(int)ObjectFlags.Loaded] = !value; }
        }

        public bool IsLoaded
        {
            get { return Flags[(int)ObjectFlags.Loaded]; }
            set { Flags[(int)ObjectFlags.Loaded] = value; }
        }

        public bool IsDeleted
        {
            get { return Flags[(int)ObjectFlags.Deleted]; }
            set { Flags[(int)ObjectFlags.Deleted] = value; }
        }

        public bool IsNull { get; set; } = false;

        /// <summary>
        /// True when the object's own flag or any element is dirty. Setting stores the flag and
        /// always clears every element's flag.
        /// </summary>
        public bool IsDirty
        {
            get { return Flags[(int)ObjectFlags.Dirty] || Elements.IsDirty; }
            set
            {
                Flags[(int)ObjectFlags.Dirty] = value;
                Elements.IsDirty = false;
            }
        }

        public bool IsEnabled
        {
            get { return !Flags[(int)ObjectFlags.Disabled]; }
            set { Flags[(int)ObjectFlags.Disabled] = !value; }
        }

        public bool IsVisible
        {
            get { return !Flags[(int)ObjectFlags.Hidden]; }
            set { Flags[(int)ObjectFlags.Hidden] = !value; }
        }

        public bool CanView
        {
            get { return !Flags[(int)ObjectFlags.DisallowedView]; }
            set { Flags[(int)ObjectFlags.DisallowedView] = !value; }
        }

        public bool CanEdit
        {
            get { return !Flags[(int)ObjectFlags.DisallowedEdit]; }
            set { Flags[(int)ObjectFlags.DisallowedEdit] = !value; }
        }

        public bool IsChild
        {
            get { return Flags[(int)ObjectFlags.Child]; }
            set { Flags[(int)ObjectFlags.Child] = value; }
        }

        public bool IsReferenced
        {
            get { return Flags[(int)ObjectFlags.Referenced]; }
            set { Flags[(int)ObjectFlags.Referenced] = value; }
        }

        /// <summary>
        /// The copy gets fresh flags, so it reports IsNew even when the source was loaded.
        /// </summary>
        public object Clone()
        {
            CPObject obj = new CPObject(Meta.Name);

            int i = -1;
            foreach (CPElement element in Elements)
            {
                i++;
                // DBValue goes first because its setter clears the element's flags. The Value
                // write after it marks the copy dirty again only where the Value setter sees a
                // difference from DBValue.
                obj.Elements[i].DBValue = element.DBValue;
                obj.Elements[i].Value = element.Value;
                obj.Elements[i].Container = obj;
            }

            i = -1;
            // Child lists are deep-copied through CPChildObjectList.Clone and attached through the
            // Children indexer, which can raise the top object's setting notifications.
            foreach (CPChildObjectList childList in Children)
            {
                i++;
                obj.Children[i] = (CPChildObjectList)childList.Clone();
                obj.Children[i].Parent = obj;
            }

            return obj;
        }

        #region Methods

        protected void Initialize(string objectName)
        {
            _Meta = CPMetaModel.Instance.MetaObjects[objectName];
            Initialize(_Meta);
        }

        /// <summary>
        /// Builds elements in meta order, so element i matches meta element i; CPElementList's name
        /// indexer relies on this. Initial values go through the Value setter, so they are
        /// validated and leave the element dirty.
        /// </summary>
        private void Initialize(CPMetaObject meta)
        {
            _Meta = meta;

            // Create Elements
            int mCount = Meta.Elements.Count;
            _Elements = new CPElementList(this);

            for (int i = 0; i < mCount; i++)
            {
                CPElement element = new CPElement(this, i);
                CPMetaElement mElement = Meta.Elements[i];
                if (mElement.InitialValue != null)
                {
                    element.Value = mElement.InitialValue;
                }
                _Elements.Add(element);
            }

            // Create Children
            _Children = new CPChildren(this);

            _Referenced = new CPReferencedObjectList(this);

            _Flags = new BitArray(32);
        }

        /// <summary>
        /// Looks the element up by name, then defers to the index overload.
        /// </summary>
        public object GetRelatedParentElementValue(string childElementName)
        {
            CPMetaElement element = Meta.Elements[childElementName];
            return GetRelatedParentElementValue(element.Index);
        }

        /// <summary>
        /// Works only for elements flagged as foreign keys from the parent. It finds the
        /// relationship field naming this element and reads the parent's value for that field's
        /// ParentElementName. Parent must be set, and metadata errors throw
        /// CPMetadataInconsistencyException.
        /// </summary>
        public object GetRelatedParentElementValue(int childElementIndex)
        {
            CPMetaElement element = Meta.Elements[childElementIndex];

            if (!element.IsForeignKeyFromParent)
            {
                throw new CPMetadataInconsistencyException(
                    string.Format(Selmerel.Localization.Localizable.Messages.ElementP0IsNotAForeignKeyFromParent_RelatedParentElementValueCannotBeObtainedForForeignKeyFromParent.Text, element.Name));
            }

            foreach (CPRelationshipField field in element.Relationship.Fields)
            {
                if (field.ChildElementName == element.Name)
                {
                    return Parent.GetValue(field.ParentElementName);
                }
            }

            throw new CPMetadataInconsistencyException(string.Format(Selmerel.Localization.Localizable.Messages.ForeignKeyElementP0NotFoundInRelationship.Text, element.Name));
        }

        /// <summary>
        /// Makes each element's current value its database value, which also clears the elements'
        /// Dirty and ValueSet flags.
        /// </summary>
        public void SetDBValueToCurrentValue()
        {
            foreach (CPElement obj in Elements)
            {
                obj.DBValue = obj.Value;
            }
        }

        /// <summary>
        /// XORs the hashes of non-null primary key values. With int keys 3 and 5 the result is 3 ^
        /// 5 = 6, and an object whose keys are all null hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 0;
            foreach (CPMetaElement element in Meta.PrimaryKeyElements)
            {
                object val = Elements[element.Index].Value;

                if (val != null)
                {
                    i = (i == 0) ? val.GetHashCode() : i ^ val.GetHashCode();
                }
            }

            return i;
        }

        /// <summary>
        /// Two objects are equal when they share the same meta object and each primary key pair is
        /// either both null or Equals. A meta object with no key elements makes any two of its
        /// instances equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            CPObject o = obj as CPObject;

            if (o != null && o.Meta == Meta)
            {
                foreach (CPMetaElement element in Meta.PrimaryKeyElements)
                {
                    object val1 = Elements[element.Index].Value;
                    object val2 = o.Elements[element.Index].Value;

                    if (val1 != null || val2 != null)
                    {
                        if (val1 == null || val2 == null)
                        {
                            return false;
                        }

                        if (!val1.Equals(val2))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Produces text such as "Id = 7, Code = null" for the debugger display.
        /// </summary>
        public string GetPrimaryKeyString()
        {
            string str = string.Empty;

            foreach (CPMetaElement element in this.Meta.PrimaryKeyElements)
            {
                if (str.Length > 0)
                {
                    str += ", ";
                }

                str += element.Name + " = ";
                if (Elements[element.Index].Value == null)
                    str += "null";
                else
                    str += Elements[element.Index].Value.ToString();
            }

            return str;
        }
        /// <summary>
        /// Rebuilds elements, children, the referenced list and flags from the meta object,
        /// dropping all values. Parent is kept.
        /// </summary>
        public void Clear()
        {
            Initialize(_Meta.Name);
        }
        #endregion

        #region IDataObject Implementation

        public object GetValue(int elementIndex)
        {
            return Elements[elementIndex].Value;
        }

        /// <summary>
        /// The name indexer returns null when the top object vetoes access.
        /// </summary>
        public IList GetChild(string childName)
        {
            return Children[childName];
        }

        public void SetValue(int elementIndex, object val)
        {
            Elements[elementIndex].Value = val;
        }

        IMetaObject IDataObject.Meta
        {
            get { return this.Meta; }
            set { this.Meta = (CPMetaObject)value; }
        }

        object IDataObject.GetValue(int elementIndex)
        {
            return Elements[elementIndex].Value;
        }

        public object this[int elementIndex]
        {
            get { return GetValue(elementIndex); }
            set { SetValue(elementIndex, value); }
        }

        /// <summary>
        /// Casts each row of the child list at that position to IDataObject lazily, through LINQ.
        /// </summary>
        IEnumerable IDataObject.GetChild(int childIndex)
        {
            return this.Children[childIndex].Cast<IDataObject>();
        }

        public bool IsReferencedNull(int referencedIndex)
        {
            return Referenced[referencedIndex] == null;
        }

        public IDataObject GetReferenced(int referencedIndex)
        {
            return Referenced[referencedIndex];
        }

        /// <summary>
        /// A non-null obj that is not a CPObject makes the cast throw.
        /// </summary>
        public void SetReferenced(IDataObject obj, int referencedIndex)
        {
            Referenced[referencedIndex] = (CPObject)obj;
        }

        IDataObject IEditableObject.Parent
        {
            get { return Parent; }
            set { Parent = (CPObject)value; }
        }

        IDataObject IDataObject.Parent
        {
            get { return this.Parent; }
        }

        #endregion
    }
}
