/*
 * Generic metadata node that keeps named elements, child metas and referenced metas in lazily
 * created lists. When ObjectType is set, the lists, the element setter and the null object all
 * forward to that type meta, so instances sharing a type share its structure; otherwise each node
 * owns its own lists. Child and referenced lists are created with this node as container, so
 * MetaObjectList.OnInsert sets the Parent of inserted metas. Read and write flags can be pushed
 * down the tree through Referenced and Children.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    [DataContract]
    [Serializable]
    public class MetaBase<TElement> : IMetaObject where TElement : class, IMetaElement, INamed
    {
        /// <summary>
        /// Every instance points at MessagesMetaObject.Instance, which is exposed through Messages
        /// and kept out of XML and JSON output.
        /// </summary>
        private readonly MessagesMetaObject _Messages = MessagesMetaObject.Instance;
        private MetaObjectList<MetaBase<TElement>, TElement> _Children;
        private MetaElementList<TElement> _Elements;
        private bool? _HasElementsWithDefaultValue;
        private IDataObject _NullObject;

        private MetaObjectList<MetaBase<TElement>, TElement> _Referenced;

        /// <summary>
        /// This is read only when a list is first created, so changing it afterwards leaves
        /// existing Children, Elements and Referenced lists with their original case sensitivity.
        /// </summary>
        public bool IsCaseSensitive { get; set; } = true;

        public MetaBase()
        {
        }

        public MetaBase(MetaBase<TElement> type)
        {
            this.ObjectType = type;
        }

        [DataMember]
        [XmlIgnore]
        public MetaBase<TElement> ObjectType { get; set; }

        [DataMember]
        public virtual bool IsReferencedCardinalityDifferent => false;

        public virtual MetaObjectList<MetaBase<TElement>, TElement> Children
        {
            get
            {
                if (ObjectType != null)
                    return ObjectType.Children;
                return _Children ?? (_Children = new MetaObjectList<MetaBase<TElement>, TElement>(this, IsCaseSensitive));
            }
        }

        [DataMember]
        public bool IsValid => true;


        [DataMember]
        public virtual MetaElementList<TElement> Elements
        {
            get
            {
                if (ObjectType != null)
                    return ObjectType.Elements;
                return _Elements ?? (_Elements = new MetaElementList<TElement>(IsCaseSensitive));
            }
            set
            {
                // Assigning while ObjectType is set replaces the type meta's list, which affects
                // every meta that forwards to it.
                if (ObjectType != null)
                    ObjectType.Elements = value;
                else
                    _Elements = value;
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public IMetaObject Messages => _Messages;


        public virtual MetaObjectList<MetaBase<TElement>, TElement> Referenced
        {
            get
            {
                if (ObjectType != null)
                    return ObjectType.Referenced;
                return _Referenced ??
                       (_Referenced = new MetaObjectList<MetaBase<TElement>, TElement>(this, IsCaseSensitive));
            }
        }

        [XmlIgnore]
        [DataMember]
        public object Tag { get; set; }

        [XmlIgnore]
        [DataMember]
        public virtual bool HasElementsWithDefaultValues
        {
            get
            {
                // The answer is cached after the first call, so elements added or defaults changed
                // later are not reflected.
                if (_HasElementsWithDefaultValue != null)
                    return _HasElementsWithDefaultValue.Value;

                _HasElementsWithDefaultValue = false;
                foreach (var item in Elements)
                {
                    // Only IHasDefaultValue elements count, and whitespace-only defaults are
                    // ignored; for example, defaults null, "  " and "0" give true, and the loop
                    // stops at the third.
                    if (item is IHasDefaultValue element)
                        if (!string.IsNullOrWhiteSpace(element.DefaultValue))
                        {
                            _HasElementsWithDefaultValue = true;
                            break;
                        }
                }

                return _HasElementsWithDefaultValue.Value;
            }
        }

        public void SetElementReadFlag(bool flag, bool recursive = false)
        {
            // Each element must be a MetaElement, or the cast throws InvalidCastException.
            foreach (IMetaElement element in Elements)
            {
                ((MetaElement)element).CanRead = flag;
            }

            // With recursive set, the flag goes to every referenced meta first and then to every
            // child, each of which descends further.
            if (!recursive)
                return;
            foreach (MetaBase<TElement> @ref in Referenced)
            {
                @ref.SetElementReadFlag(flag, true);
            }

            foreach (MetaBase<TElement> child in Children)
            {
                child.SetElementReadFlag(flag, true);
            }
        }

        public void SetElementWriteFlag(bool flag, bool recursive = false)
        {
            // Mirrors SetElementReadFlag for CanWrite, with the same cast requirement and the same
            // recursion order.
            foreach (IMetaElement element in Elements)
            {
                ((MetaElement)element).CanWrite = flag;
            }

            if (!recursive)
                return;
            foreach (MetaBase<TElement> @ref in Referenced)
            {
                @ref.SetElementWriteFlag(flag, true);
            }

            foreach (MetaBase<TElement> child in Children)
            {
                child.SetElementWriteFlag(flag, true);
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        [DataMember]
        public virtual string Name { get; set; }

        /// <summary>
        /// An NullDataObject is a DataObjct where all the values are NullValue
        /// Note that this will be a logical DataObject i.e. The DataObject is not physically expanded.
        /// </summary>
        [JsonIgnore]
        public virtual IDataObject NullObject => ObjectType != null ? ObjectType.NullObject : (_NullObject ?? (_NullObject = CreateNew()));

        IMetaElementList IMetaObject.Elements => Elements;
        IMetaObjectList IMetaObject.Referenced => Referenced;
        IMetaObjectList IMetaObject.Children => Children;

        [XmlIgnore]
        [DataMember]
        public virtual IMetaObject Parent { get; set; }

        /// <summary>
        /// Looks up the name in Elements, which resolves to the type meta's list when ObjectType is
        /// set.
        /// </summary>
        public int GetElementIndex(string elementName)
        {
            return Elements.IndexOf(elementName);
        }

        public int GetChildIndex(string childName)
        {
            return Children.IndexOf(childName);
        }

        public int GetReferencedIndex(string memberName)
        {
            return Referenced.IndexOf(memberName);
        }

        /// <summary>
        /// Builds the value cached by NullObject, a CDataObject over this meta; NullObject calls it
        /// only when ObjectType is null.
        /// </summary>
        private IDataObject CreateNew()
        {
            return ObjectType?.CreateNew() ?? new CDataObject(this);
        }
    }
}
