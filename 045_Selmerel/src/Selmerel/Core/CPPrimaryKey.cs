using System;
using System.Collections;
using System.Diagnostics;

namespace Selmerel.Core
{
	/// <summary>
	/// This class represents a top-oject's PrimaryKey. It is accessed through the
	/// <see cref="CPTopObject.PrimaryKey" /> property.<br />
	/// A primary key can be specified through this way for any <see cref="CPTopObject" />,
	/// id its not specified, it'll get auto-created before saving the object to the Db.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("CPPrimaryKey {ToString()}")]
	public class CPPrimaryKey
	{
		[NonSerialized]
		public CPMetaObject Meta;

		/// <summary>
		/// Element index to value after conversion to the element's system type; GetValue reads
		/// from here, not from PKList.
		/// </summary>
		private readonly Hashtable _PKHash = new Hashtable();

		private PKElementCollection _PKList = new PKElementCollection();

		/// <summary>
		/// Copies Meta and the index/value pairs into new PKElement objects, but the Added handler
		/// is not hooked here, so later PKList.Add calls do not update _PKHash.
		/// </summary>
		public CPPrimaryKey(CPPrimaryKey pk)
		{
			Meta = pk.Meta;

			foreach (PKElement elem in pk.PKList)
			{
				PKList.Add(new PKElement(elem.Index, elem.Value));
				_PKHash[elem.Index] = elem.Value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CPPrimaryKey()
		{
			// Only this constructor hooks Added, so elements added straight to PKList also go into
			// the hash.
			PKList.Added += PKList_Added;
		}

		/// <summary>
		/// Constructor that initializes the primary key for a given meta object
		/// </summary>
		/// <param name="metaObjectName">The name of the meta object to get the primary
		/// key for</param>
		public CPPrimaryKey(string metaObjectName)
		{
			// The meta-object constructors do not hook Added either; only SetValueEx keeps the
			// hash in step with the list.
			Meta = CPMetaModel.Instance.MetaObjects[metaObjectName];
		}

		/// <summary>
		/// Constructor that initializes the primary key for a given meta
		/// object.
		/// </summary>
		/// <param name="meta">A reference to the <see cref="CPMetaObject" /> to
		/// get the primary key for</param>
		public CPPrimaryKey(CPMetaObject meta)
		{
			Meta = meta;
		}

		/// <summary>
		/// Gets/sets the meta object name that this primary key is for
		/// </summary>
		public string MetaObjectName
		{
			get => Meta is not null ? Meta.Name : ""; set => Meta = CPMetaModel.Instance.MetaObjects[value];
		}

		/// <summary>
		/// Gets/sets a list of <see cref="PKElement" />'s that represents the
		/// values of the primary keys for the meta object.
		/// </summary>
		public PKElementCollection PKList
		{
			get => _PKList; set => _PKList = value;
		}

		/// <summary>
		/// Returns the combined hash code for all the primary key elements
		/// </summary>
		/// <returns>An int representing the hash code for all the primary key
		/// elements</returns>
		public override int GetHashCode()
		{
			// XOR of the hashes of the non-null values; a key with no values or only null values
			// hashes to 0, e.g. values 5 and 5 also give 0.
			var result = 0;
			
			foreach (PKElement el in _PKList)
			{
				if (el.Value is not null)
					result = result == 0 ? el.Value.GetHashCode() : result ^ el.Value.GetHashCode();
			}

			return result;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the primary key
		/// </summary>
		/// <param name="obj">The object to compare</param>
		/// <returns>True if equal, False otherwise</returns>
		public override bool Equals(object obj)
		{
			if (obj is null || obj.GetType() != GetType())
				return false;

			var pk = obj as CPPrimaryKey;
			return Equals(pk);
		}

		/// <summary>
		/// Determines whether the specified primary key object is equal to
		/// the primary key
		/// </summary>
		/// <param name="key">The object to compare</param>
		/// <returns>True if equal, False otherwise</returns>
		public bool Equals(CPPrimaryKey key)
		{
			// Keys are equal only for the same meta object instance, compared by reference.
			if (ReferenceEquals(key.Meta, Meta) is false)
				return false;

			// Walks only this key's elements; the other key must have at least as many or indexing
			// throws.
			for (var i = 0; i < PKList.Count; i++)
			{
				var val1 = PKList[index: i].Value;
				var val2 = key.PKList[index: i].Value;

				// Two nulls at the same position count as equal.
				if (val1 is not null || val2 is not null)
				{
					if (val1 is null || val2 is null)
						return false;

					if (!val1.Equals(val2))
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns a string representation of the CPPrimaryKey
		/// </summary>
		/// <returns>A string representing the CPPrimaryKey</returns>
		public override string ToString()
		{
			// Throws if Meta is null.
			return @"Object = {" + Meta.Name + @"} " + "[" + GetPrimaryKeyString() + "]";
		}

		/// <summary>
		/// Returns the string representation of the CPPrimaryKey, e.g.
		/// LocationName = 'Germany', LocationCode = '20'
		/// </summary>
		/// <returns>The element name, value pairs of the CPPrimaryKey</returns>
		public string GetPrimaryKeyString()
		{
			var result = string.Empty;

			foreach (PKElement pk in PKList)
			{
				// Looks up the element by PKElement.Index, which is a meta element index, not a
				// position in the list.
				var el = Meta.Elements[pk.Index];

				if (result.Length > 0)
					result += @", ";

				result += el.Name + @" = ";

				// GetValue checks that the element is a primary key and throws if it is not.
				if (GetValue(el.Index) is null)
					result += @"null";
				else
					result += GetValue(el.Index);
			}

			return result;
		}

		/// <summary>
		/// Sets a primary key element value by the given element name
		/// </summary>
		/// <param name="elementName">The name of the primary key element to
		/// set the value for</param>
		/// <param name="val">The primary key element value to set</param>
		public void SetValue(string elementName, object val)
		{
			SetValueEx(Meta.Elements.IndexOf(elementName), val);
		}

		/// <summary>
		/// Sets a primary key element value by the given element index
		/// </summary>
		/// <param name="elementIndex">The index of the primary key element to
		/// set the value for</param>
		/// <param name="val">The primary key element value to set</param>
		public void SetValueEx(int elementIndex, object val)
		{
			// Only a FormatException from the conversion is wrapped; an InvalidCastException or
			// OverflowException from ChangeType propagates as is.
			try
			{
				// A null value is rejected by a throw before the conversion.
				if (val is null)
					throw new CPInvalidValueException(Meta.Elements[elementIndex].Name,
						Selmerel.Localization.Localizable.Messages.NullValueNotAllowedInPrimaryKey.Text, null);

				_PKHash[elementIndex] = Convert.ChangeType(val, Meta.Elements[elementIndex].Type);
				// Each call appends a new PKElement, so setting the same element twice leaves two
				// entries in PKList while the hash keeps the last value.
				_PKList.Add(new PKElement(elementIndex, _PKHash[elementIndex]));
			}
			catch (FormatException e)
			{
				throw new CPInvalidValueException(Meta.Elements[elementIndex].Name, val, e);
			}
		}


		/// <summary>
		/// Sets a primary key element value by the given element index after
		/// checking that the element is a primary key element
		/// </summary>
		/// <param name="elementIndex">The index of the primary key element to
		/// set the value for</param>
		/// <param name="val">The primary key element value to set</param>
		public void SetValue(int elementIndex, object val)
		{
			// This overload checks the element first; SetValueEx and SetValue(string) skip that
			// check.
			CheckElement(elementIndex);
			SetValueEx(elementIndex, val);
		}


		/// <summary>
		/// Returns the value of the primary key element by the given element name
		/// </summary>
		/// <param name="elementName">The name of the primary key element to
		/// get the value for</param>
		/// <returns>An object representing the value of the primary key element 
		/// being gotten</returns>
		/// <exception cref="CPException">If name of the primary key element
		/// is not a valid primary key element</exception>
		public object GetValue(string elementName)
		{
			CheckElement(elementName);
			// Returns null when the element has not been set.
			return _PKHash[Meta.Elements.IndexOf(elementName)];
		}

		/// <summary>
		/// Returns the value of the primary key element by the given element index
		/// </summary>
		/// <param name="elementIndex">The index of the primary key element to
		/// get the value for</param>
		/// <returns>An object representing the primary key element value being 
		/// gotten</returns>
		public object GetValue(int elementIndex)
		{
			CheckElement(elementIndex);
			return _PKHash[elementIndex];
		}

		/// <summary>
		/// Validates the element name supplied to make sure it is valid
		/// It also checks to see if it's a valid primary key element
		/// </summary>
		/// <param name="elementName">The name of the primary key element to be
		/// validated</param>
		private void CheckElement(string elementName)
		{
			if (!Meta.Elements[elementName].IsPrimaryKey)
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0IsNotAPrimaryKeyInObjectP1.Text, elementName, Meta.Name));
		}


		/// <summary>
		/// Validates the element index supplied to make sure it is valid
		/// It also checks to see if it is a valid PK element
		/// </summary>
		/// <param name="elementIndex">The index of the primary key element to 
		/// be validated</param>
		private void CheckElement(int elementIndex)
		{
			// Index equal to Count passes this test and then fails inside the meta element list
			// indexer.
			if (elementIndex < 0 || elementIndex > Meta.Elements.Count)
				throw new ArgumentOutOfRangeException();

			if (Meta.Elements[elementIndex].IsPrimaryKey is false)
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0IsNotAPrimaryKeyInObjectP11.Text, Meta.Elements[elementIndex].Name, Meta.Name));
		}

		private void PKList_Added(PKElement sender, EventArgs element)
		{
			// Converts again on add, so a value added straight to PKList must convert to the
			// element's type.
			_PKHash[sender.Index] = Convert.ChangeType(value: sender.Value, Meta.Elements[sender.Index].Type);
		}
	}
}
