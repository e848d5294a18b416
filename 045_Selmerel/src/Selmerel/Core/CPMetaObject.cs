/*
 * Describes one business object of the meta model: its elements, child and referenced object
 * lists, parent, table name and relationship, mostly filled in through the XmlSerializer
 * attributes on its members. Derived facts are computed on first read by scanning Elements and
 * then kept in fields: the primary key elements and their count, and the positions of the
 * lock-number and last-update-date elements. Nothing in the class recomputes those values, so
 * Elements should be complete before any of them is first read. The class also builds a Table
 * schema from its elements and creates empty data objects, choosing the type by whether Parent is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Transactions;
using System.Xml;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;
using Selmerel.Core.Database;

namespace Selmerel.Core
{
    /// <summary>
    /// Accesses the Meta Model for the AST Business Framework
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class CPMetaObject : IDbMetaObject, IQueryMetaObject, IDescribeable
    {
        /// <summary>
        /// Created on the first read of Elements, so the deserializer and every caller share one
        /// list bound to this object.
        /// </summary>
        private CPMetaElementList _Elements;

        /// <summary>
        /// Filled by the first read of NullObject and then reused.
        /// </summary>
        private IDataObject _NullObject;
        /// <summary>
        /// Null until the first read of PrimaryKeyElements builds it.
        /// </summary>
        private CPMetaElement[] _PrimaryKeyElements;

        /// <summary>
        /// Written as an XML attribute, matching the CPMetaObject!1!FormName column of the loader
        /// query, as ID below matches CPMetaObject!1!ID.
        /// </summary>
        [XmlAttribute] 
        public string FormName;
        [XmlAttribute] public int ID;

        [XmlIgnore] public DataModel Model;

        /// <summary>
        /// -2 means not yet computed and -1 means computed with no match, so these two sentinel
        /// values must stay different.
        /// </summary>
        private int _LastUpdateDateIndex = -2;
        /// <summary>
        /// As a public field this can be written from outside, and LockNumIndex returns any value
        /// other than -2 as it stands.
        /// </summary>
        public int _LockNumIndex = -2;

        /// <summary>
        /// -1 means not yet counted, because 0 is a valid count.
        /// </summary>
        private int _PrimaryKeyCount = -1;

        /// <summary>
        /// Children and Referenced are get-only, so the lists made here, each holding this object,
        /// last for the object's lifetime.
        /// </summary>
        public CPMetaObject()
        {
            Children = new CPChildMetaObjectList(this);
            Referenced = new CPReferencedMetaObjectList(this);
        }

        /// <summary>
        /// Get-only and initialised to true, so it reads true on every instance.
        /// </summary>
        [XmlIgnore] public bool IsValid { get; } = true;

        [XmlIgnore]
        public CPMetaElement[] PrimaryKeyElements
        {
            get
            {
                if (_PrimaryKeyElements != null)
                    return _PrimaryKeyElements;

                // The check is repeated inside the lock because another thread may have built the
                // array while this one waited.
                lock (this)
                {
                    if (_PrimaryKeyElements != null)
                        return _PrimaryKeyElements;

                    // The array is sized by PrimaryKeyCount and filled in element order; for
                    // elements A (key), B, C (key) the count is 2 and the result is [A, C].
                    var elements = new CPMetaElement[PrimaryKeyCount];
                    int count = 0;
                    foreach (CPMetaElement element in Elements)
                    {
                        if (element.IsPrimaryKey)
                        {
                            elements[count] = element;
                            count++;
                        }
                    }
                    // The field is set only after the array is filled, so an unlocked reader never
                    // sees a partly filled array.
                    _PrimaryKeyElements = elements;
                }
                return _PrimaryKeyElements;
            }
        }

        #region IDbMetaObject Members

        /// <summary>
        /// A null Parent marks a top-level object, which makes CreateNew return a CPTopObject.
        /// </summary>
        [XmlIgnore] public CPMetaObject Parent { get; set; }

        /// <summary>
        /// Each repeated CPMetaElement XML element is added to the list this getter returns, so the
        /// property needs no setter.
        /// </summary>
        [XmlElement("CPMetaElement", typeof(CPMetaElement))]
        public CPMetaElementList Elements
        {
            get
            {
                if (_Elements == null)
                {
                    _Elements = new CPMetaElementList(this);
                }

                return _Elements;
            }
        }

        #endregion

        [XmlIgnore] public CPChildMetaObjectList Children { get; }

        [XmlIgnore] public CPReferencedMetaObjectList Referenced { get; }

        /// <summary>
        ///   <para>Determines index of the element in the element list that is marked as lock against concurrency.</para>
        /// </summary>
        /// <value>
        ///   <para>Index of the lock element or <c> -1 </c> if there is no element marked as lock.</para>
        /// </value>
        public int LockNumIndex
        {
            get
            {
                // The first read scans for the first element flagged IsLockNum; with flags at
                // positions 3 and 5 it stores 3, and with none it stores -1.
                if (_LockNumIndex == -2)
                    lock (this)
                    {
                        // Start from -1 so a missing lock element yields -1, not -2.
                        int index = -1;
                        for (var i = 0; i < Elements.Count; i++)
                            if (Elements[i].IsLockNum)
                            {
                                index = i;
                                break;
                            }
                        _LockNumIndex = index;
                    }
                return _LockNumIndex;
            }
        }

        /// <summary>
        ///   <para>Determines index of the element in the element list that is marked as last update date for concurrency control</para>
        /// </summary>
        /// <value>
        ///   <para>Index of the last update date element or <c> -1 </c> if there is no element marked as last update date.</para>
        /// </value>
        public int LastUpdateDateIndex
        {
            get
            {
                // Same scan as LockNumIndex, for the first IsLastUpdateDate element.
                if (_LastUpdateDateIndex == -2)
                    lock (this)
                    {
                        int index = -1;
                        for (var i = 0; i < Elements.Count; i++)
                            if (Elements[i].IsLastUpdateDate)
                            {
                                index = i;
                                break;
                            }
                        _LastUpdateDateIndex = index;
                    }
                return _LastUpdateDateIndex;
            }
        }

        /// <summary>
        ///   <para>Checks whether the current object has a Concurrency Control element</para>
        /// </summary>
        /// <value>
        ///   <c> true </c> if the object has a concurrency control element, otherwise<c> false </c>.
        /// </value>
        public bool HasConcurrencyControlElement => LastUpdateDateIndex >= 0 || LockNumIndex >= 0;

        /// <summary>
        /// Reads false on every instance; it does not look at Elements.
        /// </summary>
        public bool HasElementsWithDefaultValues => false;

        public DataModelEntityType EntityType { get; set; }

        public DimensionType DimensionType { get; set; }

        #region IDbMetaObject Members

        [XmlIgnore]
        IDbMetaElementList IDbMetaObject.PrimaryKeyElements
        {
            get
            {
                // A new list is built from the cached array on each call, so changing the returned
                // list leaves the cache unchanged.
                IDbMetaElementList list = new CPMetaElementList();
                foreach (IDbMetaElement element in PrimaryKeyElements)
                    list.Add(element);
                return list;
            }
        }

        [XmlAttribute]
        public string Description { get; set; }

        #endregion

        #region IQueryMetaObject Members

        /// <summary>
        /// A name that is not found gives null rather than an exception.
        /// </summary>
        IDbMetaElement IQueryMetaObject.GetElement(string name)
        {
            int elementIndex = Elements.IndexOf(name);
            if (elementIndex >= 0)
                return Elements[elementIndex];
            return null;
        }

        #endregion

        /// <summary>
        /// The table name and schema come from tableInfo, not from TableName and TableSchema.
        /// Columns follow element order, and the provider is switched only after all columns are
        /// added.
        /// </summary>
        public Table GetTableSchema(DatabaseInfo dbInfo, TableInfo tableInfo)
        {
            Table table = new Table();
            table.Name = tableInfo.Name;
            table.Schema = tableInfo.Schema;

            foreach (CPMetaElement element in Elements)
                table.Columns.Add(element.CreateColumn());

            table.ChangeProvider(dbInfo.GetProvider());
            return table;
        }

        public override string ToString()
        {
            return Name;
        }

        #region IMetaObject Members

        #region IMetaObject Members

        [XmlIgnore]
        public IDbRelationship Relationship { get; set; }

        [XmlAttribute] 
        public string Name { get; set; }

        [XmlAttribute] 
        public string TableName { get; set; }

        [XmlAttribute] 
        public string TableSchema { get; set; }

        /// <summary>
        /// 	<para>Retrieves the count of the number of primary key keys to this metaobject.</para>
        /// </summary>
        /// <value><para>Int value indicating the number of primary key elements.</para></value>
        [XmlIgnore]
        public int PrimaryKeyCount
        {
            get
            {
                // Counted once; a later change to Elements does not change the stored count.
                if (_PrimaryKeyCount == -1)
                {
                    _PrimaryKeyCount = 0;
                    foreach (CPMetaElement element in Elements)
                        if (element.IsPrimaryKey)
                        {
                            _PrimaryKeyCount++;
                        }
                }
                return _PrimaryKeyCount;
            }
        }

        public IDataObject NullObject
        {
            get
            {
                // Built on the first read, so every caller gets the same instance.
                if (_NullObject == null)
                    _NullObject = CreateNew();

                return _NullObject;
            }
        }

        public virtual IDataObject CreateNew()
        {
            if (Parent == null)
                return new CPTopObject(Name);
            else
                return new CPObject(Name);
        }

        IMetaObjectList IMetaObject.Children => Children;

        IDbMetaObjectList IDbMetaObject.Children => Children;

        IDbMetaElementList IDbMetaObject.Elements => Elements;

        IMetaObject IMetaObject.Parent => Parent;

        IMetaObjectList IMetaObject.Referenced => Referenced;

        IDbMetaObjectList IDbMetaObject.Referenced => Referenced;

        public int GetElementIndex(string memberName)
        {
            return Elements.IndexOf(memberName);
        }

        public int GetChildIndex(string memberName)
        {
            return Children.IndexOf(memberName);
        }

        /// <summary>
        /// Referenced entries added through AddReferenced are stored under their alias, so this
        /// lookup takes the alias rather than the object name.
        /// </summary>
        public int GetReferencedIndex(string memberName)
        {
            return Referenced.IndexOf(memberName);
        }

        IMetaElementList IMetaObject.Elements => Elements;

        #endregion IMetaObject Members
        #endregion
    }
}
