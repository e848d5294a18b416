/*
 * Wraps a CPObject and gives access to its elements by index or by name, with cancellable events
 * around reads and writes by index. Element and child notifications are first passed up through
 * _DynamicParent, so only the object at the top of that chain raises them; load, delete, clear and
 * save notifications raise this object's own handlers. The Save and DeleteAndSave overloads cast
 * the business object's TopObject to AutoPersistObject and delegate to it, so the top of the tree
 * must have been created as one.
 */
using System;
using System.Data;
using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Persistence
{
	[Serializable]
	public class CPDynamicObject
	{
		[NonSerialized]
		private CPObject _BusinessObject;
		protected CPDynamicCollection _Container;
		/// <summary>
		/// When set, element and child notifications go to this object instead of this object's own
		/// events.
		/// </summary>
		protected CPDynamicObject _DynamicParent;

		private DatabaseInfo DbInfo;

		/// <summary>
		/// Leaves no business object, so Meta and the element accessors throw until BusinessObject
		/// is set.
		/// </summary>
		public CPDynamicObject()
		{
			_BusinessObject = null;
		}

		// Loads an cpObject.
		public CPDynamicObject(CPObject obj)
		{
			_BusinessObject = obj;
		}

		public CPDynamicObject(CPDynamicObject obj)
		{
			// Creates a business object of the same runtime type as obj's by calling its
			// constructor that accepts a CPDynamicObject, passing the wrapper rather than its
			// business object.
			_BusinessObject = Activator.CreateInstance(obj.BusinessObject.GetType(), obj) as CPObject;
		}

		/// <summary>
		/// Creates a new cpObject based on the Meta CPObject of objectName.
		/// </summary>
		public CPDynamicObject(string objectName, DatabaseInfo dbInfo = null)
		{
			// Only objects whose meta object has no parent become AutoPersistObject, the type the
			// Save methods require at the top of the tree; nested objects are plain CPObject.
			var metaObject = CPMetaModel.Instance.MetaObjects[objectName];

			// Check to see if this is a top level object.
			if (metaObject.Parent == null)
				_BusinessObject = new AutoPersistObject(dbInfo, objectName);
			else
				_BusinessObject = new CPObject(objectName);

			DbInfo = dbInfo;
		}

		[XmlIgnore]
		public CPObject BusinessObject
		{
			get { return _BusinessObject; }
			set
			{
				// Rejects null, and once an object is held rejects one with a different Meta;
				// while none is held, any type is accepted.
				if (value == null || (_BusinessObject != null && value.Meta != this.Meta))
					throw new CPException(string.Format(Localizable.Messages.InvalidBusinessObjectTypeP0_CanOnlySetCPObjectOfTheSameType.Text, _BusinessObject?.Meta.Name));

				_BusinessObject = value;
			}
		}

		[XmlIgnore]
		public CPMetaObject Meta
		{
			// Throws NullReferenceException while no business object is held.
			get { return _BusinessObject.Meta; }
		}

		public object GetValue(int elementIndex)
		{
			object val;
			// A ValueGetting handler that sets Cancel hides the stored value, so the read falls
			// through to the default below.
			if (NotifyValueGetting(this, elementIndex, BusinessObject.Elements[elementIndex].Value))
				val = null;
			else
				val = BusinessObject.Elements[elementIndex].Value;

			// A cancelled read or a stored null returns the initial value of the element's data
			// type, taken from Meta rather than from the business object.
			if (val == null)
				val = Meta.Elements[elementIndex].DataType.GetSystemType().GetInitValue(true);

			return val;
		}

		public object GetValue(string elementName)
		{
			// Unlike the index overload, reading by name raises no events and returns a stored
			// null as is.
			return BusinessObject.Elements[elementName].Value;
		}

		public void SetValue(int elementIndex, object val)
		{
			// A cancelling ValueSetting handler leaves the element unchanged and suppresses
			// ValueSet.
			if (NotifyValueSetting(this, elementIndex, val))
				return;

			BusinessObject.Elements[elementIndex].Value = val;
			NotifyValueSet(this, elementIndex, val);
		}

		public void SetValue(string elementName, object val)
		{
			// Writing by name skips the ValueSetting and ValueSet events.
			BusinessObject.Elements[elementName].Value = val;
		}


		// Saves the data held in the business object
		// to the database.
		public virtual void Save()
		{
			((AutoPersistObject)BusinessObject.TopObject).Save();
		}

		/// <summary>
		/// Each Save and DeleteAndSave overload throws InvalidCastException if TopObject is not an
		/// AutoPersistObject, and passes any connection or transaction through unchanged.
		/// </summary>
		public virtual void Save(IDbConnection connection)
		{
			((AutoPersistObject)BusinessObject.TopObject).Save(connection);
		}

		public virtual void Save(IDbTransaction transaction)
		{
			((AutoPersistObject)BusinessObject.TopObject).Save(transaction);
		}

		public virtual void Save(IDbConnection connection, IDbTransaction transaction)
		{
			((AutoPersistObject)BusinessObject.TopObject).Save(connection, transaction);
		}

		public virtual void DeleteAndSave()
		{
			((AutoPersistObject)BusinessObject.TopObject).DeleteAndSave();
		}

		public virtual void DeleteAndSave(IDbTransaction transaction)
		{
			((AutoPersistObject)BusinessObject.TopObject).DeleteAndSave(transaction);
		}

		public virtual void DeleteAndSave(IDbConnection connection, IDbTransaction transaction)
		{
			((AutoPersistObject)BusinessObject.TopObject).DeleteAndSave(connection, transaction);
		}

		#region Event Notify Methods

		//Clear.
		public virtual void Clear()
		{
			// Clears the business object directly without raising Clearing or Cleared.
			_BusinessObject.Clear();
		}

		//ValueSetting.
		protected bool NotifyValueSetting(CPDynamicObject obj, int elementIndex, object val)
		{
			// Forwarding comes before any local handler check, so a child's own ValueSetting
			// handlers are not called once it has a parent.
			if (_DynamicParent != null)
				return _DynamicParent.NotifyValueSetting(obj, elementIndex, val);

			if (ValueSetting != null)
			{
				// The args name the object whose element changed, possibly a descendant, while the
				// sender is the object raising the event.
				var e = new ElementEventArgs(obj, elementIndex, val);
				ValueSetting(this, e);
				// All handlers share one args instance, so the Cancel value left by the last
				// handler decides the result.
				return e.Cancel;
			}

			return false;
		}

		//ValueSet.
		protected void NotifyValueSet(CPDynamicObject obj, int elementIndex, object val)
		{
			if (_DynamicParent != null)
			{
				_DynamicParent.NotifyValueSet(obj, elementIndex, val);
				return;
			}

			if (ValueSet != null)
			{
				var e = new ElementEventArgs(obj, elementIndex, val);
				ValueSet(this, e);
			}
		}

		protected bool NotifyValueGetting(CPDynamicObject obj, int elementIndex, object val)
		{
			if (_DynamicParent != null)
				return _DynamicParent.NotifyValueGetting(obj, elementIndex, val);

			if (ValueGetting != null)
			{
				var e = new ElementEventArgs(obj, elementIndex, val);
				ValueGetting(this, e);
				return e.Cancel;
			}

			return false;
		}

		//ChildInserting.
		protected bool NotifyChildInserting(CPDynamicCollection collection, int row, CPDynamicObject child)
		{
			if (_DynamicParent != null)
				return _DynamicParent.NotifyChildInserting(collection, row, child);

			if (ChildInserting != null)
			{
				var e = new ChildEventArgs(collection, row, child);
				ChildInserting(this, e);
				return e.Cancel;
			}

			return false;
		}

		//ChildInserted
		protected void NotifyChildInserted(CPDynamicCollection collection, int row, CPDynamicObject child)
		{
			if (_DynamicParent != null)
			{
				_DynamicParent.NotifyChildInserted(collection, row, child);
				return;
			}

			if (ChildInserted != null)
			{
				var e = new ChildEventArgs(collection, row, child);
				ChildInserted(this, e);
			}
		}

		//ChildDeleting.
		protected bool NotifyChildDeleting(CPDynamicCollection collection, int row, CPDynamicObject child)
		{
			if (_DynamicParent != null)
				return _DynamicParent.NotifyChildDeleting(collection, row, child);

			if (ChildDeleting != null)
			{
				var e = new ChildEventArgs(collection, row, child);
				ChildDeleting(this, e);
				return e.Cancel;
			}

			return false;
		}

		//ChildDeleted
		protected void NotifyChildDeleted(CPDynamicCollection collection, int row, CPDynamicObject child)
		{
			if (_DynamicParent != null)
			{
				_DynamicParent.NotifyChildDeleted(collection, row, child);
				return;
			}

			if (ChildDeleted != null)
			{
				var e = new ChildEventArgs(collection, row, child);
				ChildDeleted(this, e);
			}
		}

		//Load.
		protected bool NotifyLoading(CPDynamicObject obj)
		{
			// Unlike the element and child notifications, these object notifications do not
			// forward to _DynamicParent.
			if (Loading != null)
			{
				var e = new ObjectEventArgs(obj);
				Loading(this, e);
				return e.Cancel;
			}

			return false;
		}

		protected void NotifyLoaded(CPDynamicObject obj)
		{
			if (Loaded != null)
			{
				var e = new ObjectEventArgs(obj);
				Loaded(this, e);
			}
		}

		protected bool NotifyDeleting(CPDynamicObject obj)
		{
			if (Deleting != null)
			{
				var e = new ObjectEventArgs(this);
				Deleting(this, e);
				return e.Cancel;
			}

			return false;
		}

		//Clear.
		protected bool NotifyClearing(CPDynamicObject obj)
		{
			if (Clearing != null)
			{
				var e = new ObjectEventArgs(obj);
				Clearing(this, e);
				return e.Cancel;
			}

			return false;
		}

		//Clear.
		protected void NotifyCleared(CPDynamicObject obj)
		{
			if (Cleared != null)
			{
				var e = new ObjectEventArgs(obj);
				Cleared(this, e);
			}
		}

		protected bool NotifySaving(CPDynamicObject obj)
		{
			if (Saving != null)
			{
				var e = new ObjectEventArgs(obj);
				Saving(this, e);
				return e.Cancel;
			}

			return false;
		}

		//Save.
		protected void NotifySaved(CPDynamicObject obj)
		{
			if (Saved != null)
			{
				var e = new ObjectEventArgs(obj);
				Saved(this, e);
			}
		}

		#endregion

		#region Events

		// ValueGetting.
		[XmlIgnore]
		public ElementEvent ValueGetting;

		// ValueSet.
		[XmlIgnore]
		public ElementEvent ValueSet;

		//ValueSetting.
		[XmlIgnore]
		public ElementEvent ValueSetting;

		//ChildInserting.
		[XmlIgnore]
		public ChildEvent ChildInserting;

		//ChildInserted.
		[XmlIgnore]
		public ChildEvent ChildInserted;

		//ChildDeleting.
		[XmlIgnore]
		public ChildEvent ChildDeleting;

		//ChildDeleted.
		[XmlIgnore]
		public ChildEvent ChildDeleted;

		// Loading.
		[XmlIgnore]
		public ObjectEvent Loading;

		//Loaded.
		[XmlIgnore]
		public ObjectEvent Loaded;

		//Deleting.
		[XmlIgnore]
		public ObjectEvent Deleting;

		// Clearing.
		[XmlIgnore]
		public ObjectEvent Clearing;

		//Cleared.
		[XmlIgnore]
		public ObjectEvent Cleared;

		// Saving.
		[XmlIgnore]
		public ObjectEvent Saving;

		//Saved.
		[XmlIgnore]
		public ObjectEvent Saved;

		#endregion
	}
}
