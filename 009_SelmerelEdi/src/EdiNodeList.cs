/*
 * Keeps the child nodes of an EDI node in position order and sorts each node into one of three
 * side lists as it is inserted. Repeating nodes, and the per-instance metas of repeating element
 * refs, go to Children. Other element refs go to Elements. All remaining nodes go to Referenced.
 * Insertion appends to the side lists. Removal rebuilds all three from the main list. The owning
 * Parent is pushed down to each node meta, both when the parent is set and when an item is added
 * later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	/// <summary>
	/// Meta object list containing EdiNodes
	/// </summary>
	[Serializable()]
	public class EdiNodeMetaList : NamedObjectList<EdiNodeMeta>, IMetaObjectList
	{
        /// <summary>
        /// The alias is the Name of the node at that position.
        /// </summary>
        public string GetAlias(int index)
        {
            return this[index].Name;
        }

		/// <summary>
		/// A single shared empty list that any caller can use in place of a list of its own.
		/// </summary>
		public static EdiNodeMetaList Null = new EdiNodeMetaList();

		IMetaObject IMetaObjectList.this[string objectName]
		{
			get { return this[objectName]; }
		}

		bool IList.Contains(object value)
		{
			// Membership is decided by the inner list, so it depends on how the stored objects
			// define equality.
			return InnerList.Contains(value);
		}
	}


	[Serializable()]
	public class EdiNodeList : NamedObjectList<EdiBase>
	{
		/// <summary>
		/// List of children nodes
		/// </summary>
        [NonSerialized, XmlIgnore()]
		internal EdiNodeMetaList Children;

		/// <summary>
		/// List of element children nodes
		/// </summary>
        [NonSerialized, XmlIgnore()]
		internal EdiElementRefList Elements;

		/// <summary>
		/// List of referenced nodes
		/// </summary>
        [NonSerialized, XmlIgnore()]
		internal EdiNodeMetaList Referenced;

        [NonSerialized()]
        private IMetaObject _Parent;

      
		public EdiNodeList()
		{
			Children = new EdiNodeMetaList();
			Referenced = new EdiNodeMetaList();
			Elements = new EdiElementRefList();
		}

        [XmlIgnore()]
        public IMetaObject Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;

                foreach (EdiBase meta in this)
                {
                    // Element refs are skipped here; only node metas carry the parent.
                    if (meta is EdiNodeMeta) ((EdiNodeMeta)meta).Parent = value;
                }
            }
        }

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			// Update The Indexes For The Newly Added Object.
			if (value is EdiBase)
				((EdiBase) value).Index = index;

			// Update The Indexes For The Replaced Object.
			for (int i = index; i < Count; i++)
				this[i].Index = i;


		    UpdateSubcollections(index, value);
		}

	    private void UpdateSubcollections(int index, object value)
	    {
            if (value is EdiElementRef)
            {
                // Element refs and other nodes go to different side lists, and each uses its own
                // counter for IndexInOwnCollection.
                AddElement(index, value);
            }
            else
            {
                AddObject(index, value);
            }
        }

	    private void AddObject(int index, object value)
	    {
	        // Any value that is not an EdiElementRef must be an EdiNodeMeta, or this cast throws.
	        var meta = (EdiNodeMeta) value;
	        meta.Index = index;
	        meta.Parent = Parent;

	        if (meta.IsCollection)
	        {
	            // The position in the side list is the list's count before the append. For
	            // example, a third repeating node gets IndexInOwnCollection 2.
	            meta.IndexInOwnCollection = Children.Count;
	            Children.Add(meta);
	        }
	        else
	        {
	            meta.IndexInOwnCollection = Referenced.Count;
	            Referenced.Add(meta);
	        }
	    }

	    private void AddElement(int index, object value)
	    {
	        var meta = (EdiElementRef) value;

	        if (meta.IsCollection)
	        {
	            // A repeating element ref is represented in Children by its multi-instance meta.
	            // The ref and that meta share the same IndexInOwnCollection.
	            var elementMeta = (EdiNodeMeta) meta.MultiInstanceMeta;
	            meta.IndexInOwnCollection = elementMeta.IndexInOwnCollection = Children.Count;
	            Children.Add(elementMeta);
	        }
	        else
	        {
	            meta.Index = index;
	            meta.IndexInOwnCollection = Elements.Count;
	            Elements.Add(meta);
	        }
        }

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			// Update The Child And Element Indexes
			Children.Clear();
			Referenced.Clear();
			Elements.Clear();

			for (int i = 0; i < Count; i++)
			{
				this[i].Index = i;
			    UpdateSubcollections(i, this[i]);
			}
		}
	}
}
