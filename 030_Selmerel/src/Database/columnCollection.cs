using System;
using System.Collections;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Selmerel.Database
{
	/// <summary>
	/// Represents a strongly typed collection of <see cref="column"/> objects.
	/// </summary>
	[Serializable()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class columnCollection : ArrayList
	{
		
		/// <summary>
		/// Gets or sets the <see cref="column"/> at the specified index.
		/// </summary>
		public new column this[int index]
		{
			// Reads cast to column. An item added through the untyped ArrayList API that is not a
			// column throws InvalidCastException here.
			get { return ((column)(base[index])); }
			set { base[index] = value; }
		}
		
		/// <summary>
		/// Adds a <see cref="column"/> with the specified value to the 
		/// <see cref="columnCollection"/> .
		/// </summary>
		/// <param name="obj">
		/// The <see cref="column"/> to add.
		/// </param>
		/// <returns>
		/// The added <see cref="column"/>.
		/// </returns>
		public column Add(column obj)
		{
			// The same instance is returned, so callers can fill it in after adding.
			base.Add(obj);
			return obj;
		}
		
		/// <summary>
		/// Adds a <see cref="column"/> value to this <see cref="columnCollection"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="column"/> containing the value.
		/// </returns>
	 	public column Add()
		{
			// Appends an empty column and returns it for the caller to populate.
			column temp = new column();
			return Add(temp);
		}
		
		/// <summary>
		/// Inserts a <see cref="column"/> value into this <see cref="columnCollection"/> at the 
		/// specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index where <paramref name="obj"/> should be inserted.
		/// </param>
		/// <param name="obj">
		/// The <see cref="column"/> to insert.
		/// </param>
		public void Insert(int index, column obj)
		{
			base.Insert(index, obj);
		}
				
		/// <summary>
		/// Removes a specific <see cref="column"/> value from this <see cref="columnCollection"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="column"/> value to remove from this <see cref="columnCollection"/>.
		/// </param>
		public void Remove(column obj)
		{
			// Removes the first reference-equal match. Nothing happens if the column is absent.
			base.Remove(obj);
		}
	}
}
