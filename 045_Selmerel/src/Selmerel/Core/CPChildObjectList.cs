/*
 * Holds the child rows of one child type beneath a parent CPObject, with the child's meta object
 * looked up by name. Insertions go through Insert, which lets the top object veto the insert,
 * points the row at the parent, fills foreign keys from the parent and reports the new position.
 * Removed rows that were loaded are kept in Deleted. Parent changes cascade to every row.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Selmerel.Localization;

namespace Selmerel.Core
{
	[Serializable]
	[DebuggerDisplay("{Meta.Name}")]
	public sealed class CPChildObjectList : CollectionBase, ICloneable
	{
		CPObject		_Parent;
		public ArrayList	Deleted		{ get; } = new();
		/// <summary>
		/// Bit 0 backs IsLoaded, bit 5 stores the inverse of IsVisible and bit 6 the inverse of
		/// IsEnabled.
		/// </summary>
		public	BitArray	Flags		{ get; } = new(32, false);

		/// <summary>
		/// Each copy is a new CPObject built from the source row's meta object, and the
		/// CPObject(CPObject) constructor copies no element values.
		/// </summary>
		public CPChildObjectList(CPChildObjectList list)
		{
			Meta	= list.Meta;

			foreach (CPObject obj in list)
			{
				Add(new CPObject(obj));
			}
		}

		public CPChildObjectList(string objectName)
		{
			CreateObjects(objectName);
		}

		public CPChildObjectList(CPObject parent, string objectName)
		{
			_Parent		= parent;
			CreateObjects(objectName);
		}

		public	int			ChildIndex						{ get { return Parent.Meta.Children.IndexOf(Meta.Name); } }
		public	BitArray	ReferencedCollectionLoaded		{ get; private set; }
		public	CPMetaObject	Meta							{ get; private set; }
		public	CPObject		TopObject
		{
			get { return Parent?.TopObject; }
		}

		public CPObject	Parent
		{
			get { return _Parent; }
			set
			{
				_Parent = value;

				foreach (CPObject obj in this)
				{
					obj.Parent = value;
				}
			}
		}

		public	bool	IsEnabled
		{
			get { return !Flags[6]; }
			set { Flags[6] = !value; }
		}

		public	bool	IsVisible
		{
			get { return !Flags[5]; }
			set { Flags[5] = !value; }
		}

		public bool IsLoaded
		{
			get { return Flags[0]; }
			set { Flags[0] = value; }
		}

		public CPObject		this[int index]
		{
			get { return (CPObject)List[index]; }
			set { List[index] = value; }
		}

		public object Clone()
		{
			CPChildObjectList	list = new CPChildObjectList(Parent, Meta.Name);

			foreach (CPObject obj in this)
			{
				list.Add((CPObject)obj.Clone());
			}

			return list;
		}

		/// <summary>
		/// CollectionBase calls this before the row leaves the list. Only loaded rows are flagged
		/// deleted and kept in Deleted; rows never saved are simply dropped.
		/// </summary>
		protected override void OnRemove(int index, Object value)
		{
			CPObject	obj = this[index];

			if (obj.IsLoaded)
			{
				obj.IsDeleted = true;
				Deleted.Add(value);
			}
			
			base.OnRemove(index, value);
		}

		/// <summary>
		/// Throws CPException for an unknown child name. Otherwise the list starts with one cleared
		/// bit per referenced entry and IsLoaded set to false.
		/// </summary>
		private void CreateObjects(string objectName)
		{
			Meta			= CPMetaModel.Instance.MetaObjects[objectName];

			if (Meta == null)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.InvalidChildObjectNameP0.Text, objectName));
			}

			this.ReferencedCollectionLoaded = new BitArray(Meta.Referenced.Count);
			ReferencedCollectionLoaded.SetAll(false);
			IsLoaded						= false;
		}
	
		public void Add(CPObject obj)
		{
			Insert(this.Count, obj);
		}

		public void Insert(int index, CPObject obj)
		{
			CPObject	parent = Parent;

			if (parent != null && parent.TopObject != null && Parent.TopObject.NotifyChildInserting(this, index, obj) == true)
			{
				return;
			}

			obj.Parent	= Parent;
			List.Insert(index, obj);
			
			SetForeignKeyElementsFromParent(obj, Parent);

			// Reports the position at which the new row was inserted.
			Parent?.TopObject?.NotifyChildInserted(this, index);
		}
	
		private void SetForeignKeyElementsFromParent(CPObject child, CPObject parent)
		{
			foreach (CPMetaElement element in child.Meta.Elements)
			{
				if (element.IsForeignKeyFromParent)
				{
					object parentValue	= child.GetRelatedParentElementValue(element.Index);
					child.SetValue(element.Index, parentValue);
				}
			}
		}

		/// <summary>
		/// The object is returned even when the top object vetoes the insert, and in that case it
		/// is not in the list.
		/// </summary>
		public CPObject CreateNew()
		{
			CPObject	obj = new CPObject(Meta.Name);
			Insert(Count, obj);

			obj.Parent	= Parent;
			return obj;
		}

		/// <summary>
		/// Matches by reference, not by CPObject.Equals, so two rows with equal primary keys are
		/// told apart. Returns -1 when the object is absent.
		/// </summary>
		public int IndexOf(CPObject obj)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (object.ReferenceEquals(obj, this[i]))
				{
					return i;
				}
			}

			return -1;
		}
	}
}
