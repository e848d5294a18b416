/*
 * Describes one sort key for a query, a path plus a direction, which XmlSerializer writes as
 * attributes under the type name orderby.
 */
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
			// Direction is stored as given, with no check of its value.
			Direction = direction;
		}

		/// <summary>
		/// Lets XmlSerializer create instances; both fields stay null.
		/// </summary>
		public CPOrderBy ()
		{}

		#endregion
	}
}
