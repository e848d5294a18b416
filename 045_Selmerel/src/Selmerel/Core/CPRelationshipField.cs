/*
 * Pairs a parent element with a child element of a relationship, along with the matching column
 * names. It gives value equality both to single pairs and to ordered lists of pairs.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core.Database;

namespace Selmerel.Core
{
	/// <summary>
	/// Relationship field pair.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("Parent: {ParentElementName}. Child: {ChildElementName}")]
	public class CPRelationshipField: IDbRelationshipField
	{
		/// <summary>
		/// Two pairs are equal when both element names match under case-sensitive string.Compare.
		/// The column names are not compared, and two null names count as matching.
		/// </summary>
		public override bool Equals(object obj)
		{
			CPRelationshipField p = obj as CPRelationshipField;
			if (p == null) return false;

			if (string.Compare(p.ParentElementName, ParentElementName)!= 0 ||
				string.Compare(p.ChildElementName, ChildElementName)!= 0) return false;

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		[XmlAttribute]
		public string ParentElementName { get; set; }

		[XmlAttribute]
		public string ChildElementName { get; set; }

		[XmlAttribute]
		public string ChildColumnName { get; set; }

		[XmlAttribute]
		public string ParentColumnName { get; set; }
	}

	/// <summary> A list of CPRelationshipField. </summary>
	[Serializable]
	public class CPRelationshipFieldList : CollectionBase
	{

		public CPRelationshipField this[int index]
		{
			get { return (CPRelationshipField) List[index]; }
			set { List[index] = value; }
		} 

		public void Add(CPRelationshipField field)
		{
			List.Add(field);
		} 

		/// <summary>
		/// Two lists are equal only when they have the same count and equal entries at every index.
		/// A null or non-list argument makes other?.Count null, which never equals Count, so the
		/// result is false.
		/// </summary>
		public override bool Equals(object obj)
		{
			CPRelationshipFieldList other = obj as CPRelationshipFieldList;
			if (Count != other?.Count) return false;

			for (int i = 0; i < Count; i++)
			{
				if (!this[i].Equals(other[i])) return false;
			}
			return true;
			
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
