/*
 * Holds the columns of one XML row element, serialized as repeated column elements. It forwards
 * indexing, counting, enumeration, add, clear and remove to a column collection that is created on
 * first access.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
	
namespace Selmerel.Database
{
	[Serializable()]
	[XmlType(TypeName="row")]
	public class row
	{
		[XmlElement(Type=typeof(column),ElementName="column", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public columnCollection __columnCollection;
		
		[XmlIgnore]
		public column this[int index] { get { return this.columnCollection[index]; } }
		[XmlIgnore]
		public int Count { get { return this.columnCollection.Count; } }
		/// <summary>
		/// The collection is created on first read, so callers never get null, even for a row that
		/// was deserialized without columns.
		/// </summary>
		[XmlIgnore]
		public columnCollection columnCollection { get { if ( __columnCollection == null ) { __columnCollection = new columnCollection(); } return __columnCollection; } set { __columnCollection = value; } }
		
		/// <summary>
		/// DispId -4 marks this as the enumerator for COM clients.
		/// </summary>
		[DispId(-4)]
		public IEnumerator GetEnumerator()
		{
			return this.columnCollection.GetEnumerator();
		}
		
		public column Add(column obj)
		{
			return this.columnCollection.Add(obj);
		}
		
		public void Clear()
		{
			this.columnCollection.Clear();
		}
		
		/// <summary>
		/// An out-of-range index throws from the indexer before anything is removed.
		/// </summary>
		public column Remove(int index)
		{
			column removedItem = this.columnCollection[index];
			this.columnCollection.Remove(removedItem);
			return removedItem;
		}
		
		public void Remove(object obj)
		{
			this.columnCollection.Remove(obj);
		}
	}
}
