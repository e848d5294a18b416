/*
 * Holds group-by paths for a query: each CPGroupBy carries one path, serialized as an XML
 * attribute, and CPGroupByList keeps them in insertion order with typed access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Query
{
	/// <summary>
	/// Summary description for CPGroupBy.
	/// </summary>
	[Serializable]
	public class CPGroupBy
	{
		#region Attributes

		[XmlAttribute]
		public string Path;

		#endregion

		#region Constructors

		public CPGroupBy (string path) {
			Path = path;
		}

		/// <summary>
		/// Parameterless constructor lets XmlSerializer create instances; Path stays null until
		/// set.
		/// </summary>
		public CPGroupBy ()
		{}

		#endregion
	}

	/// <summary>
	/// Summary description for CPGroupByList.
	/// </summary>
	[Serializable]
	public class CPGroupByList : CollectionBase
	{
		#region Indexers

		public CPGroupBy this[int index] {
			// Casts the stored item back to CPGroupBy; an out-of-range index throws.
			get {return (CPGroupBy) List[index];}
		}

		#endregion

		#region Methods

		public void Add (CPGroupBy groupBy) {
			List.Add (groupBy);
		}

		#endregion
	}
}
