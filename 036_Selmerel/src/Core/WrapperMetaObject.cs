/*
 * Builds an editable meta object whose elements, children and referenced objects live in lists it
 * owns. The copying constructor adds every element, child and referenced object of another meta
 * object to those lists. The Add methods append to the same lists, and the Get index methods look
 * names up in them. The null data object and the has-default-values flag are computed on first
 * read and then kept. Adding elements later does not reset the flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Selmerel.Core
{
    /// <summary>
    /// This class will wrap an IMetaObject in order to enable object reuse.
    /// Use this instead of MetaObject when creating editable meta objects.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class WrapperMetaObject : IMetaObject
    {
        #region FIELDS

        /// <summary>
        /// Readonly and created once, so Children, Elements and Referenced return the same list
        /// instances for the object's whole life.
        /// </summary>
        private readonly WrapperMetaObjectList _Children = new WrapperMetaObjectList();
        private readonly WRapperMetaElementList _Elements = new WRapperMetaElementList();
        private readonly WrapperMetaObjectList _Referenced = new WrapperMetaObjectList();
        /// <summary>
        /// Null until HasElementsWithDefaultValues first runs, then holds its answer.
        /// </summary>
        private bool? _HasElementsWithDefaultValue = null;


        /// <summary>
        /// Filled on the first read of NullObject and reused after that.
        /// </summary>
        private CDataObject _NullObject;
        #endregion FIELDS

        #region CONSTRUCTORS

        public WrapperMetaObject() { }

        public WrapperMetaObject(string name)
        {
            Name = name;
        }

        public WrapperMetaObject(string name, IMetaObject meta)
        {
            Name = name;
            // Items are added in the source's order, so index lookups match positions in the
            // source meta object.
            foreach (IMetaElement info in meta.Elements)
                _Elements.Add(info);
            foreach (IMetaObject info in meta.Children)
                _Children.Add(info);
            foreach (IMetaObject info in meta.Referenced)
                _Referenced.Add(info);
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES

        #region IMetaObject Members

        public IMetaObjectList Children
        {
            get
            {
                return _Children;
            }
        }

        public IMetaElementList Elements
        {
            get
            {
                return _Elements;
            }
        }

        /// <summary>
        /// Neither the constructors nor AddChild set Parent; it stays null until assigned.
        /// </summary>
        public IMetaObject Parent { get; set; }

        public IMetaObjectList Referenced
        {
            get
            {
                return _Referenced;
            }
        }

        public IDataObject NullObject
        {
            get
            {
                if (_NullObject == null)
                {
                    // Built once with this meta object and two null arguments; later reads return
                    // the same instance, whereas CreateNew makes a new one on each call.
                    _NullObject = new CDataObject(this, null, null);
                }

                return _NullObject;
            }
        }

        public bool HasElementsWithDefaultValues
        {
            get
            {
                if (!_HasElementsWithDefaultValue.HasValue)
                {
                    // Starting at false means an empty element list, or one with no
                    // IHasDefaultValue members, gives false.
                    _HasElementsWithDefaultValue = false;

                    foreach (var element in this.Elements)
                    {
                        // Use the HasDefaultValueCheck not to bring in all the rule member types
                        IHasDefaultValue member = element as IHasDefaultValue;

                        if (member != null)
                        {
                            // A default of "0" counts, but a whitespace-only or null default does
                            // not.
                            if (!String.IsNullOrWhiteSpace(member.DefaultValue))
                            {
                                _HasElementsWithDefaultValue = true;
                            }
                        }
                    }
                }
                return _HasElementsWithDefaultValue.Value;
            }
        }

        public int GetElementIndex(string elementName)
        {
            return Elements.IndexOf(elementName);
        }
        public int GetChildIndex(String childName)
        {
            return Children.IndexOf(childName);
        }
        public int GetReferencedIndex(String memberName)
        {
            return Referenced.IndexOf(memberName);
        }
        #endregion IMetaObject Members

        #region INamed Members

        public string Name { get; set; }

        #endregion

        #endregion PROPERTIES

        #region METHODS

        #region IMetaObject Members

        /// <summary>
        /// Returns a new data object on each call, each with the same two null arguments as
        /// NullObject.
        /// </summary>
        public IDataObject CreateNew()
        {
            return new CDataObject(this, null, null);
        }

        public void AddElement(string name, DataType dataType = DataType.String)
        {
            // Element type defaults to String when none is given.
            Elements.Add(new MetaElement(name, dataType));
        }

        public void AddElements(System.Collections.IEnumerable elements)
        {
            // The foreach casts each item to IMetaElement, so any other item type throws
            // InvalidCastException partway through, with earlier items already added.
            foreach (IMetaElement element in elements)
            {
                _Elements.Add(element);
            }
        }

        public void AddReferenced(IMetaObject meta)
        {
            Referenced.Add(meta);
        }

        public void AddChild(IMetaObject meta)
        {
            Children.Add(meta);
        }
        #endregion IMetaObject Members

        #endregion METHODS

    }
}
