/*
 * Describes a persisted link between a parent and a child metaobject. Names, aliases, schemas and
 * table names are XML attributes, and the matched element pairs are serialized as
 * CPRelationshipField elements. Cardinality is computed rather than read back: it checks against
 * the data model whether the paired fields form the whole primary key on both sides. Equality
 * compares both object names regardless of case, then the field pairs in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core.Database;

namespace Selmerel.Core
{
	/// <summary>
	/// A metaobject for persisting Relationships.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{ParentAlias}")]
	public class CPRelationship : IDbRelationship
	{
	  private RelationshipCardinality _Cardinality;

		[XmlAttribute]
		public ChildActionOnParentDelete ChildActionOnParentDelete { get; set; }

		System.Collections.IList IRelationship.Fields => Fields;

		public string ConstraintName { get; set; }

		/// <summary>
		/// With no model given, the shared CPMetaModel.Instance is used. The pairs are split into a
		/// parent name list and a child name list, each keeping the field order.
		/// </summary>
		public bool IsRelationshipOneToOne(IDataModel model = null)
		{
			if (model == null)
				model = CPMetaModel.Instance;

			var parentColumns = new List<string>();
			var childColumns = new List<string>();
			foreach (CPRelationshipField relationshipField in this.Fields)
			{
				parentColumns.Add(relationshipField.ParentElementName);
				childColumns.Add(relationshipField.ChildElementName);
			}

			return DoFieldsFormPrimaryKey(model, this.ParentObjectName, parentColumns) &&
			       DoFieldsFormPrimaryKey(model, this.ChildObjectName, childColumns);
		}

		/// <summary>
		/// Returns true only when the names match the table's primary key exactly: the counts agree
		/// and each named element is a key. For example, names (X, Y) pass against a key (X, Y),
		/// but fail against a key (X, Y, Z) because 2 does not equal 3.
		/// </summary>
		private bool DoFieldsFormPrimaryKey(IDataModel model, string objectName, List<string> elementNames)
		{
			var parentTable = (IDbMetaObject) model.MetaObjects[objectName];
			if (parentTable.PrimaryKeyCount != elementNames.Count)
				return false;

			foreach (string elementName in elementNames)
			{
				var element = (IMetaElementWithKey) parentTable.Elements[elementName];
				if (!element.IsPrimaryKey)
					return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			CPRelationship p2 = obj as CPRelationship;
			if (p2 == null) return false;
			
			if (this.ParentObjectName.ToUpper() != p2.ParentObjectName.ToUpper()
				|| this.ChildObjectName.ToUpper() != p2.ChildObjectName.ToUpper()) return false;


			// Field pairs are compared by position, so the same pairs listed in another order
			// count as different.
			return Fields.Equals(p2.Fields);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		[XmlAttribute]
		public int ID { get; set; }

		[XmlAttribute]
		public string ParentAlias { get; set; }

		[XmlAttribute]
		public string RelationshipAlias { get; set; }

		[XmlAttribute]
		public string ChildAlias { get; set; }

		[XmlAttribute]
		public string ChildObjectName { get; set; }

		[XmlAttribute]
		public string ParentObjectName { get; set; }  

		[XmlAttribute]
		public RelationshipType RelationshipType { get; set; }

    public bool CheckKeys => true;

    [XmlElement("CPRelationshipField", typeof (CPRelationshipField))]
    public CPRelationshipFieldList Fields { get; } = new CPRelationshipFieldList();

		[XmlAttribute]
		public string ChildSchema { get; set; }

		[XmlAttribute]
		public string ChildTableName { get; set; }

		[XmlAttribute]
		public string ParentSchema { get; set; }

		[XmlAttribute]
		public string ParentTableName { get; set; }

    /// <summary>
    /// The getter ignores the stored value and runs the key check against CPMetaModel.Instance on
    /// every read.
    /// </summary>
    [XmlAttribute]
    public RelationshipCardinality Cardinality
		{
			get
			{
				if (IsRelationshipOneToOne())
				{
					return RelationshipCardinality.OneToOne;
				}
				return RelationshipCardinality.OneToMany;
			}
			set { _Cardinality = value; }
		}

	}
}
