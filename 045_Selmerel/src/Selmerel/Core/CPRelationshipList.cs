/*
 * Keeps relationships in a CollectionBase list alongside _NameHash, a table from parent alias to
 * list position that lets alias lookups skip a scan. Add and RemoveAt keep that table in step with
 * the list. The other queries scan the list and compare object names with case-sensitive ==.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Core
{
	/// <summary> A list of Relationships. </summary>
	[Serializable]
	public class CPRelationshipList : CollectionBase, IRelationshipList
	{
		private CPMetaModel _MetaModel;

		public CPRelationship this[int index]
		{
			get { return (CPRelationship) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// An unknown alias throws CPInvalidRelationshipAliasException with a localized message
		/// instead of returning null.
		/// </summary>
		public CPRelationship this[string parentAlias]
		{
			get
			{
				int index = IndexOf(parentAlias);
				if (index < 0)
				{
					throw new CPInvalidRelationshipAliasException(string.Format(Localizable.Messages.InvalidRelationshipAliasP01.Text, parentAlias));
				}
				return this[index];
			}
		}

		[XmlIgnore]
		public CPMetaModel MetaModel
		{
			get { return _MetaModel; }
			set { _MetaModel = value; }
		}


    /// <summary>
    /// Adds a new relationship to the list.
    /// </summary>
    /// <param name="relationship"> The relationship to add. </param>
    public void Add(CPRelationship relationship)
		{
			List.Add(relationship);

			// The recorded position is the slot just appended. Because List.Add runs first, a
			// repeated or null alias makes Hashtable.Add throw after the relationship is already
			// in the list.
			_NameHash.Add(relationship.ParentAlias, List.Count - 1);
		}

		public int IndexOf(CPRelationship relationship)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Equals(relationship))
				{
					return i;
				}
			}
			return -1;
		}

		private void AdjustIndexes()
		{
			foreach (CPRelationship relationship in List)
			{
				// List.IndexOf finds the position through the overridden Equals, so a relationship
				// equal to an earlier one records that earlier position.
				int index = List.IndexOf(relationship);
				_NameHash[relationship.ParentAlias] = index;
			}
		}

		public string[] GetChildren(string name)
		{
			ArrayList results = new ArrayList();
			
			// Only Parent-type relationships whose parent name matches exactly contribute their
			// child object names, in list order.
			var childrenRelations = this.Cast<CPRelationship>().Where(relationship => relationship.ParentObjectName == name && relationship.RelationshipType == RelationshipType.Parent);

			foreach(IRelationship relation in childrenRelations)
			{
				results.Add(relation.ChildObjectName);
			}
			return (string[]) results.ToArray(typeof(string));
		}

		/// <summary>
		/// A one-to-one entry joins the child and parent names with a dot, for example
		/// "Invoice.Order" for parent Order and child Invoice. Reading Cardinality runs the primary
		/// key check for every relationship that reaches that branch.
		/// </summary>
		public string[] GetReferencedAliases(string name)
		{
			ArrayList results = new ArrayList();
			foreach (CPRelationship relationship in this)
			{
				// check Relationships keyed where the object is a child, these are parents
				if (relationship.ChildObjectName == name && relationship.RelationshipType == RelationshipType.Referenced)
				{
					results.Add(relationship.ParentAlias);
				}
				// check one-to-one Relationships
				else if (relationship.ParentObjectName == name && relationship.Cardinality == RelationshipCardinality.OneToOne)
				{
					// Child object has been referenced, resolve against/retrieve referenced parentobject alias
					results.Add(relationship.ChildObjectName + "." + relationship.ParentObjectName);
				}
			}
			return (string[]) results.ToArray(typeof(string));
		}
		
		public CPRelationship GetParentChildRelationship(string child)
		{
			return Enumerable.Cast<CPRelationship>(this).FirstOrDefault(relationship => relationship.RelationshipType == RelationshipType.Parent && relationship.ChildObjectName == child);
		}

		/// <summary>
		/// A missing alias gives null from the Hashtable, which becomes -1.
		/// </summary>
		public int IndexOf(string parentAlias)
		{
			object index = _NameHash[parentAlias];
			if (index == null)
				return -1;
			else
				return (int) index;
		}

		public IEnumerable<IRelationship> GetAllForParentAction(string actionName)
		{
            return Enumerable.Where<CPRelationship>(Enumerable.Cast<CPRelationship>(this), relationship =>
				relationship.ParentObjectName == actionName);
		}
		public IEnumerable<IRelationship> GetAllForChildAction(string actionName)
		{
			return Enumerable.Where<CPRelationship>(Enumerable.Cast<CPRelationship>(this), relationship =>
				relationship.ChildObjectName == actionName);
		}

		public void RemoveAt(int index)
		{
			// The relationship is read before removal because its index no longer points at it
			// afterwards. Later entries shift down, so AdjustIndexes rewrites every position: with
			// aliases A, B, C at 0, 1, 2, RemoveAt(1) drops B and remaps C to 1.
			CPRelationship relationship = (CPRelationship)List[index];
			base.RemoveAt(index);
			if (_NameHash.ContainsKey(relationship.ParentAlias))
				_NameHash.Remove(relationship.ParentAlias);
			AdjustIndexes();
		}
		
		public IRelationship Find(string parent, string child)
		{
			return Enumerable.FirstOrDefault<CPRelationship>(Enumerable.Cast<CPRelationship>(this), relationship =>
				relationship.ParentObjectName == parent &&
				relationship.ChildObjectName == child);
		}

		public Hashtable _NameHash = new Hashtable();
	}
}
