using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Represents a top object in the system. Top objects are <see cref="CPObject" />
	/// derived. Top objects are high-level meta objects.
	/// </summary>
	[Serializable]
	public class CPTopObject : CPObject
	{
		/// <summary>
		/// Auto-loads relations or not. This boolean flag specifies whether child
		/// records should be auto-loaded from the database or not when the 
		/// <see cref="CPChildObjectList">child object list</see> when it gets 
		/// referenced
		/// </summary>
		private bool _AutoLoad;

		[NonSerialized]
		private IDbProvider _DbProvider;

		/// <summary>
		/// Event that is fired when a child object array is being accessed 
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildAccessing;

		/// <summary>
		/// Event that is fired when a child object is deleted
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildDeleted;

		/// <summary>
		/// Event that is fired when a child object is being deleted
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildDeleting;

		/// <summary>
		/// Event that is fired when a child object has been inserted
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildInserted;

		/// <summary>
		/// Event that is fired when a child object is being inserted
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildInserting;

		/// <summary>
		/// Event that is fired when a child object has been replaced
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildSet;

		/// <summary>
		/// Event that is fired when a child object is being replaced
		/// </summary>
		[field: NonSerialized]
		public CPChildEvent ChildSetting;

		/// <summary>
		/// Event that is fired when the object's element values 
		/// have been cleared/set to default values
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Cleared;

		/// <summary>
		/// Event that is fired when the object's element values 
		/// are being cleared
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Clearing;

		/// <summary>
		/// Event that is fired when an element value from the database has been set
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent DBValueSet;

		/// <summary>
		/// Event that is fired when an element value from the database is being set
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent DBValueSetting;

		/// <summary>
		/// Event that is fired when the object is being deleted
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Deleting;

		/// <summary>
		/// Event that is fired when an element flag has been changed
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent FlagsChanged;

		/// <summary>
		/// Event that is fired when the object is loaded (from the db)
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Loaded;

		/// <summary>
		/// Event that is fired when the object is being loaded
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Loading;

		/// <summary>
		/// Event that is fired when the referenced collection is being accessed
		/// </summary>
		[field: NonSerialized]
		public CPReferencedEvent ReferencedAccessing;

		/// <summary>
		/// Event that is fired when the object has been saved
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Saved;

		/// <summary>
		/// Event that is fired when the object is being saved
		/// </summary>
		[field: NonSerialized]
		public CPObjectEvent Saving;

		/// <summary>
		/// Event that is fired when an element value being set caused a 
		/// validation error
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent ValidationError;

		/// <summary>
		/// Event that is fired when an element value is being retrieved
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent ValueGetting;

		/// <summary>
		///  Event that is fired when an element value has been replaced
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent ValueSet;

		/// <summary>
		/// Event that is fired when an element value is being replaced
		/// </summary>
		[field: NonSerialized]
		public CPElementEvent ValueSetting;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="objectName">
		/// The name of the meta object to construct the 
		/// <see cref="CPTopObject" /> with
		/// </param>
		public CPTopObject(string objectName) : base(objectName)
		{
			// The primary key is built before the handler hookup so that ValueSet can copy primary
			// key element values into it.
			PrimaryKey = new CPPrimaryKey(Meta);
			// The copy constructor hooks the same handler, so a copied object's key also
			// follows later value changes.
			ValueSet += SetPrimaryKeyValue;
		}

		/// <summary>
		/// A copy constructor to create a new copy
		/// </summary>
		/// <param name="obj">
		/// The object to create the new <see cref="CPTopObject" /> from
		/// </param>
		public CPTopObject(CPTopObject obj) : base(obj)
		{
			_AutoLoad = obj.AutoLoad;

			if (obj.PrimaryKey != null)
			{
				PrimaryKey = new CPPrimaryKey(obj.PrimaryKey);
				ValueSet += SetPrimaryKeyValue;
			}
		}

		public IDbProvider DbProvider
		{
			get => _DbProvider; set => _DbProvider = value;
		}

		public CPPrimaryKey PrimaryKey { get; }

		public bool AutoLoad
		{
			get => _AutoLoad; set => _AutoLoad = value;
		}

		private void SetPrimaryKeyValue(CPTopObject obj, CPElementEventArgs args)
		{
			// Null values are skipped; only this object's own primary key elements update the key,
			// not those of child objects.
			if (args.Value is not null && ReferenceEquals(args.Instance, this) &&
			                  Meta.Elements[args.ElementIndex].IsPrimaryKey)
				PrimaryKey.SetValue(args.ElementIndex, args.Value);
		}

		/// <summary>
		/// Resets the top-level object by allocating new element collection
		/// for the new elements and child and referenced collections
		/// </summary>
		public void Reset()
		{
			Initialize(Meta.Name);
		}

		/// <summary>
		/// Objects with a parent pass the call up to TopObject; only the root raises the event.
		/// Returns true when a handler cancels.
		/// </summary>
		internal bool NotifyValueSetting(CPObject obj, int elementIndex, object val)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyValueSetting(obj, elementIndex, val);

			if (ValueSetting is not null)
			{
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex, val);
				ValueSetting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyValueSet(CPObject obj, int elementIndex, object previousValue)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyValueSet(obj, elementIndex, previousValue);
				return;
			}

			if (ValueSet is not null)
			{
				// The new value is read from the element after it was set, so this must run after
				// the assignment.
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex, obj.Elements[elementIndex].Value)
				{
					PreviousValue = previousValue
				};

				ValueSet(this, args);
			}
		}

		internal bool NotifyDBValueSetting(CPObject obj, int elementIndex, object val)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyDBValueSetting(obj, elementIndex, val);

			if (DBValueSetting is not null)
			{
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex, val);
				DBValueSetting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyDBValueSet(CPObject obj, int elementIndex, object previousValue)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyDBValueSet(obj, elementIndex, previousValue);
				return;
			}

			if (DBValueSet is not null)
			{
				// Value stays null; handlers read the new value from the instance.
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex)
				{
					PreviousValue = previousValue
				};

				DBValueSet(this, args);
			}
		}

		internal void NotifyFlagsChanged(CPObject obj, int elementIndex)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyFlagsChanged(obj, elementIndex);
				return;
			}

			if (FlagsChanged is not null)
			{
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex);
				FlagsChanged(this, args);
			}
		}

		internal bool NotifyValueGetting(CPObject obj, int elementIndex)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyValueGetting(obj, elementIndex);

			if (ValueGetting is not null)
			{
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex);
				ValueGetting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyValidationError(CPObject obj, int elementIndex, string errorMessage)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyValidationError(obj, elementIndex, errorMessage);
				return;
			}

			if (ValidationError is not null)
			{
				CPElementEventArgs args = new CPElementEventArgs(obj, elementIndex, errorMessage);
				ValidationError(this, args);
			}
		}

		internal bool NotifyChildInserting(CPChildObjectList collection, int row, CPObject child)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyChildInserting(collection, row, child);

			if (ChildInserting is not null)
			{
				CPChildEventArgs args = new CPChildEventArgs(collection, row, child);
				ChildInserting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyChildInserted(CPChildObjectList collection, int row)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyChildInserted(collection, row);
				return;
			}

			if (ChildInserted is not null)
			{
				// Called after insertion, so collection[row] is the new child.
				CPChildEventArgs args = new CPChildEventArgs(collection, row, collection[row]);
				ChildInserted(this, args);
			}
		}

		internal bool NotifyChildDeleting(CPChildObjectList collection, int row)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyChildDeleting(collection, row);

			if (ChildDeleting is not null)
			{
				// Called before removal so the child is still at row.
				CPChildEventArgs args = new CPChildEventArgs(collection, row, collection[row]);
				ChildDeleting(this, args);

				return args.Cancel;
			}

			return false;
		}

		/// <summary>
		/// The child is passed in because it is already gone from the collection.
		/// </summary>
		internal void NotifyChildDeleted(CPChildObjectList collection, int row, CPObject child)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyChildDeleted(collection, row, child);
				return;
			}

			if (ChildDeleted is not null)
			{
				CPChildEventArgs args = new CPChildEventArgs(collection, row, child);
				ChildDeleted(this, args);
			}
		}

		internal bool NotifyChildSetting(CPChildObjectList collection)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyChildSetting(collection);

			if (ChildSetting is not null)
			{
				// Row -1 marks an event on the whole collection.
				CPChildEventArgs args = new CPChildEventArgs(collection, -1);
				ChildSetting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyChildSet(CPChildObjectList collection)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyChildSet(collection);
				return;
			}

			if (ChildSet is not null)
			{
				CPChildEventArgs args = new CPChildEventArgs(collection, -1);
				ChildSet(this, args);
			}
		}

		internal bool NotifyClearing(CPObject obj)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyClearing(obj);

			if (Clearing is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Clearing(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyCleared(CPObject obj)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyCleared(obj);
				return;
			}

			if (Cleared is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Cleared(this, args);
			}
		}

		internal bool NotifyLoading(CPObject obj)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyLoading(obj);

			if (Loading is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Loading(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifyLoaded(CPObject obj)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifyLoaded(obj);
				return;
			}

			if (Loaded is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Loaded(this, args);
			}
		}

		internal bool NotifyDeleting(CPObject obj)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyDeleting(obj);

			if (Deleting is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Deleting(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal bool NotifySaving(CPObject obj)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifySaving(obj);

			if (Saving is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Saving(this, args);

				return args.Cancel;
			}

			return false;
		}

		internal void NotifySaved(CPObject obj)
		{
			if (TopObject is null)
				return;

			if (Parent is not null)
			{
				TopObject.NotifySaved(obj);
				return;
			}

			if (Saved is not null)
			{
				CPObjectEventArgs args = new CPObjectEventArgs(obj);
				Saved(this, args);
			}
		}

		internal bool NotifyChildAccessing(CPChildObjectList collection)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyChildAccessing(collection);

			if (ChildAccessing is not null)
			{
				CPChildEventArgs args = new CPChildEventArgs(collection, -1);
				ChildAccessing(this, args);

				return args.Cancel;
			}

			return false;
		}

		/// <summary>
		/// Returning true makes the referenced indexer return null.
		/// </summary>
		internal bool NotifyReferencedAccessing(CPReferencedObjectList referencedList, int referencedIndex)
		{
			if (TopObject is null)
				return false;

			if (Parent is not null)
				return TopObject.NotifyReferencedAccessing(referencedList, referencedIndex);

			if (ReferencedAccessing is not null)
			{
				CPReferencedEventArgs args = new CPReferencedEventArgs(referencedList, referencedIndex);
				ReferencedAccessing(this, args);
				return args.Cancel;
			}

			return false;
		}
	}
}
