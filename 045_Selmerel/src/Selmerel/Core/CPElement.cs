/*
 * Stores one field value of a CPObject next to the value last read from the database, with
 * per-element flags for dirty, set, enabled, visible, viewable and editable state. A write to
 * Value is first checked with the top object. The value is then converted to the element's system
 * type, validated against null rules, length and static lookups, and reported back. Writing
 * DBValue marks the element as matching the database. CPElementList holds the elements of one
 * object in meta order.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Selmerel.Localization;

namespace Selmerel.Core
{
	[Serializable]
	[DebuggerDisplay("Name {Index} Value {Value}")]
	public class CPElement : ICloneable
	{
		private object					_Value;
		private object					_DBValue;
		private CPObject					_Container;
		private int						_Index;
		public BitArray					Flags			= new BitArray(32);
		
		/// <summary>
		/// DataType is the System type mapped from the meta element's data type, and it drives the
		/// conversion in the Value setter.
		/// </summary>
		public CPElement(CPObject obj, int index)
		{
			_Container	= obj;
			_Index		= index;

			DataType	dataType	= _Container.Meta.Elements[_Index].DataType;
			DataType	=	dataType.GetSystemType();

			ValueSet	= false;
		}

		[Newtonsoft.Json.JsonIgnore]
		public Type DataType { get; }

		public CPObject Container
		{
			get { return _Container; }
			set { _Container = value; }
		}

		public object Value
		{
			get 
			{ 
				if (Container.TopObject != null && Container.TopObject.NotifyValueGetting(Container, Index) == true)
				{
					return null;
				}

				return _Value; 
			}
			set 
			{ 
				// This reads through the getter, so it can itself raise NotifyValueGetting and
				// come back null on a veto.
				object	oldValue	= Value;

				if (Container.TopObject != null && Container.TopObject.NotifyValueSetting(Container, Index, value) == true)
				{
					return;
				}

				// Null and DBNull both clear the value without calling Validate, so AllowsNull is
				// not checked on this path.
				if (value == null || value == System.DBNull.Value)
				{
					_Value = null;
				}
				else if (value.GetType() == DataType)
				{
                    // A value of the same type is validated and stored only when it differs from
                    // the current value. Validation errors pass through unwrapped.
                    if (!value.Equals(_Value))
                    {
                        // Validate In process information
                        Validate(value);

                        _Value = value;
                    }
				}
				else
				{
					try
					{
						// For example, the string "42" on an int element becomes 42. A failed
						// conversion or validation is wrapped in CPInvalidValueException with the
						// element name.
						object	v = System.Convert.ChangeType(value, DataType);
						Validate(v);
						_Value = v;
					}
					catch (Exception ex)
					{
						throw new CPInvalidValueException(Container.Meta.Elements[Index].Name, value, ex);
					}
				}

				// Both fields are typed object, so this compares references. When they differ, the
				// element is flagged dirty and set; the flags are never cleared here.
				if (_Value != _DBValue)
				{
					IsDirty		= true;
					ValueSet	= true;
				}

				Container.TopObject?.NotifyValueSet(Container, Index, oldValue);
            }
		}

		public object DBValue
		{
			get
			{
				return _DBValue;
			}
			set
			{
				if (Container.TopObject != null && Container.TopObject.NotifyDBValueSetting(Container, Index, value) == true)
				{
					return;
				}

				object	oldDBValue	= this._DBValue;
				_DBValue			= value;
				// Storing the database value clears Dirty and ValueSet, because the element now
				// matches what was loaded or saved.
				IsDirty				= false;
				ValueSet			= false;

				Container.TopObject?.NotifyDBValueSet(Container, Index, oldDBValue);
            }
		}

		public bool IsDirty
		{
			get { return Flags[(int)ElementFlags.Dirty]; }
			set 
			{ 
				Flags[(int)ElementFlags.Dirty] = value; 
			}
		}

		public bool IsEnabled
		{
			get { return !Flags[(int)ElementFlags.Disabled]; }
			set { Flags[(int)ElementFlags.Disabled] = !value; }
		}
	
		public bool IsVisible
		{
			get { return !Flags[(int)ElementFlags.Hidden]; }
			set { Flags[(int)ElementFlags.Hidden] = !value; }
		}
	
		public bool CanView
		{
			get { return !Flags[(int)ElementFlags.DisallowedView]; }
			set { Flags[(int)ElementFlags.DisallowedView] = !value; }
		}
    
		public bool CanEdit
		{
			get { return !Flags[(int)ElementFlags.DisallowedEdit]; }
			set { Flags[(int)ElementFlags.DisallowedEdit] = !value; }
		}

		public int Index
		{
			get { return _Index; }
		}

		public bool ValueSet
		{
			get { return Flags[(int)ElementFlags.ValueSet]; }
			set { Flags[(int)ElementFlags.ValueSet] = value; }
		}
    
		public object Clone()
		{
			CPElement	element		= new CPElement(_Container, Index);
			// Value is copied before DBValue because the DBValue setter clears the flags. The last
			// two lines put the source's flags back.
			element.Value	= Value;
			element.DBValue	= DBValue;
			element.IsDirty	= IsDirty;
			element.ValueSet	= ValueSet;
			return element;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Compares the stored Value with the argument itself, not with another element's Value, so
		/// an element holding 5 equals a boxed 5. Both being null also counts as equal.
		/// </summary>
		public override bool Equals(object other)
		{
			if (Value == null && other == null)
			{
				return true;
			}
			else if (Value == null)
			{
				return false;
			}
			else
			{
				return Value.Equals(other);
			}
		}
    
		/// <summary>
		/// The Value setter calls this only with non-null values, so the AllowsNull check fires
		/// only on direct calls.
		/// </summary>
		public void Validate(object val)
		{
			CPMetaElement		element		= _Container.Meta.Elements[_Index];	

			if (val == null && element.AllowsNull == false)
			{
				throw new CPInvalidValueException(element.Name, val, null);
			}
			if (val != null)
			{
				ValidateLength(element, val);
				ValidateUDT(element, val);
				ValidateForeignKey(element, val);
			}
		}

		private void ValidateForeignKey(CPMetaElement metaElement, object val)
		{
		}

		private void CheckWhetherUpdateAllowed(CPMetaElement metaElement, object va)
		{
			if (metaElement.IsUpdateAllowed == false && _Container.IsLoaded == true)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1CannotBeModifiedOnceSavedToDatabase.Text, _Container.Meta, metaElement.Name));
			}
			else if (metaElement.IsCalculated == true && metaElement.IsOverrideAllowed == false)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1IsMarkedAsCalculatedAndCannotBeModified.Text, _Container.Meta, metaElement.Name));
			}
			else if (metaElement.IsCreateDate == true)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1IsRepresentsRecordCreationDateAndCannotBeModified.Text, _Container.Meta, metaElement.Name));
			}
			else if (metaElement.IsLastUpdateDate == true)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1IsRepresentsLastUpdateDateOfTheRecordAndCannotBeModified.Text, _Container.Meta, metaElement.Name));
			}
			else if (metaElement.IsLockNum == true)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1IsRepresentsVersionIdOfTheRecordAndCannotBeModified.Text, _Container.Meta, metaElement.Name));
			}
			else if (metaElement.IsLogical == true)
			{
				throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1IsRepresentsIsCalculatedAndCannotBeModified.Text, _Container.Meta, metaElement.Name));
			}
		}

		private void ValidateLength(CPMetaElement metaElement, object val)
		{
			// A zero bound is off. Values other than byte arrays are measured by their string
			// form: with MinLength 3 and Length 5, "ab" fails the minimum and the int 123456 fails
			// the maximum.
			if (metaElement.MinLength > 0 || metaElement.Length > 0)
			{
				if (metaElement.DataType != Selmerel.Core.DataType.ByteArray)
				{
					string str = val.ToString();
					if (metaElement.MinLength > 0 && str.Length < metaElement.MinLength)
					{
						throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1MustHaveAMinimumLengthOfP2.Text, _Container.Meta, metaElement.Name, metaElement.MinLength));
					} 
					else if (metaElement.Length > 0 && str.Length > metaElement.Length)
					{
						throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1LengthCannotExceedP2.Text, _Container.Meta, metaElement.Name, metaElement.Length));
					}
				}
			}
		}

		private void ValidateUDT(CPMetaElement metaElement, object val)
		{
			CPUDT		udt		= metaElement.UDT;

			if (udt != null && udt.StaticLookup != null)
			{
				ValidateStaticLookup(metaElement, udt.StaticLookup, val);
			}
		}

		/// <summary>
		/// Compares the value with the first column of each lookup row, after converting that cell
		/// to the element's system type. An empty lookup accepts any value.
		/// </summary>
		private void ValidateStaticLookup(CPMetaElement metaElement, CPStaticLookup lookup, object val)
		{
			bool			found	= false;

			for (int i = 0; i < lookup.RowCount; i ++)
			{
				object		obj		= lookup[i, 0];
				obj					= System.Convert.ChangeType(obj, metaElement.DataType.GetSystemType());

				if (obj != null && obj.Equals(val))
				{
					found	= true;
					break;
				}
			}

			if (found == false && lookup.RowCount > 0)
			{
				string		message	= string.Format(Selmerel.Localization.Localizable.Messages.ElementP0_P1InvalidValueP2NotFoundInStaticLookupP3.Text, _Container.Meta.Name, metaElement.Name, val, lookup.UDTName);
				throw new CPException(message);
			}
		}
	}

	[Serializable]
	public class CPElementList : CollectionBase
	{
		private CPObject		_Object;

		public	CPElementList(CPObject obj)
		{
			_Object	= obj;
		}

		public	CPObject		Object
		{
			get { return _Object; }
			set { _Object = value; }
		}

		public	bool			IsDirty
		{
			get
			{
				foreach (CPElement element in this)
				{
					if (element.IsDirty == true)
						return true;
				}
	
				return false;
			}
			// Any assignment clears every element's flag, and the assigned value is not used.
			set
			{
				foreach (CPElement element in this)
				{
					element.IsDirty = false;
				}
			}
		}

		public	CPElement		this[int index]
		{
			get { return (CPElement)List[index]; }
		}

		/// <summary>
		/// Maps the name to its position among the meta elements. This matches list order because
		/// objects add their elements in meta order.
		/// </summary>
		public	CPElement		this[string elementName]
		{
			get
			{
				int		index	= _Object.Meta.Elements.IndexOf(elementName);

				if (index < 0)
				{
					throw new CPInvalidElementException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0NotFoundInObjectP1.Text, elementName, _Object.Meta.Name));
				}

				return this[index];
			}
		}

		public void Add(CPElement element)
		{
			List.Add(element);
		}
	}
}
