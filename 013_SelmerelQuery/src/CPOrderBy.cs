using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Query
{
	/// <summary>
	/// Summary description for CPOrderBy.
	/// </summary>
	[XmlType(TypeName = "orderby"), Serializable]
	public class CPOrderBy
	{
		#region Attributes

		[XmlAttribute]
		public string Path;
		[XmlAttribute]
		public string Direction;

		#endregion

		#region Constructors

		public CPOrderBy (string path, string direction) {
			Path = path;
			Direction = direction;
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor when reading records back.
		/// </summary>
		public CPOrderBy ()
		{}

		#endregion
	}

	/// <summary>
	/// Summary description for CPOrderByList.
	/// </summary>
	[Serializable]
	public class CPOrderByList : CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Read-only; an index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public CPOrderBy this[int index] {
			get {return (CPOrderBy) List[index];}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Entries keep the order they were added in, and CollectionBase rejects null.
		/// </summary>
		public void Add (CPOrderBy orderBy) {
			List.Add (orderBy);
		}

		#endregion
	}
}
