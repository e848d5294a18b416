using System;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// This class represents primary key element's value pair
	/// </summary>
	[Serializable]
	public class PKElement
	{
		/// <summary>
		/// The index of the element.
		/// </summary>
		private int _Index;

		/// <summary>
		/// This property represents the value of the element.
		/// </summary>
		private object _Value;

		/// <summary>
		/// Parameterless constructor kept for XML serialization.
		/// </summary>
		public PKElement()
		{
		}

		/// <summary>
		/// Parameterized constructor to set index value and value.
		/// </summary>
		/// <param name="index">The index value</param>
		/// <param name="val">The object of value to be assigned</param>
		public PKElement(int index, object val)
		{
			// Index is the position in the meta object's element list, not in the key.
			_Index = index;
			_Value = val;
		}

		/// <summary>
		/// Gets/sets the element index.
		/// </summary>
		public int Index
		{
			get => _Index; set => _Index = value;
		}

		/// <summary>
		/// Gets/sets the element value.
		/// </summary>
		public object Value
		{
			get => _Value; set => _Value = value;
		}
	}
}
