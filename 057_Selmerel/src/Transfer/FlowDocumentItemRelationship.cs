/*
 * Represents a link from a parent action to a child action as an ordered list of parent/child
 * element pairs. It converts that link in several directions: it can be built from a
 * DbRelationship, copied, turned into a ForeignKey or rebuilt from one. It can also be checked
 * against the database's rows or against the model's layouts. Equality and hashing use only
 * UniqueId, so two relationships with the same actions and elements are still unequal unless they
 * share that id. Verify reports problems as verifier messages instead of throwing, and stops early
 * only for missing actions or an empty element list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataModel;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	[System.Diagnostics.DebuggerDisplay("{GetType().Name} {ToString()}")]
	public sealed class FlowDocumentItemRelationship : FlowDocumentItemConnector, IRelationship
	{
		/// <summary>
		/// The list reference is readonly but its contents are not. Element order sets the order of
		/// foreign key columns and of the AND terms in the integrity query.
		/// </summary>
		public readonly FlowdocumentRelationshipElementList Elements = new FlowdocumentRelationshipElementList();

		/// <summary>
		/// Table aliases used in the generated integrity SQL. BuildKeyWhere qualifies its columns
		/// with these same constants, so they must match the aliases given to the tables in
		/// IsReferentialIntegrityOK.
		/// </summary>
		private const string STR_Child = "CHILD";
		private const string STR_Parent = "PARENT";

		public IdRef ParentId { get; set; } = new IdRef();
		public IdRef ChildId { get; set; } = new IdRef();
		public RelationshipErrorType ErrorType;

		public FlowDocumentItemRelationship()
		{
		}

		/// <summary>
		/// Each DbRelationship field becomes one element holding only the parent and child names,
		/// so both element ids stay at their fresh IdRef defaults. IsMandatory, IsFactToAggregate,
		/// the verb phrases and Description keep their defaults.
		/// </summary>
		public FlowDocumentItemRelationship(DbRelationship dbRelationship)
		{
			ChildActionName = dbRelationship.ChildObjectName;
			ParentActionName = dbRelationship.ParentObjectName;
			Cardinality = dbRelationship.Cardinality;
			RelationshipType = dbRelationship.RelationshipType;
			ParentAlias = dbRelationship.ParentAlias;
			ChildAlias = dbRelationship.ChildAlias;
			Elements.AddRange(dbRelationship.Fields.Select(CreateElement));
		}

		/// <summary>
		/// Assigning a new UniqueId makes the copy unequal to its source under Equals. Elements are
		/// rebuilt as new objects, so renaming an element in the copy leaves the source unchanged.
		/// ParentAlias, ChildAlias and ConstraintName are not copied and keep their defaults.
		/// </summary>
		public FlowDocumentItemRelationship(FlowDocumentItemRelationship relationship)
		{
			UniqueId = Guid.NewGuid();
			ChildActionName = relationship.ChildActionName;
			ParentActionName = relationship.ParentActionName;
			Cardinality = relationship.Cardinality;
			RelationshipType = relationship.RelationshipType;
			IsFactToAggregate = relationship.IsFactToAggregate;
			IsMandatory = relationship.IsMandatory;
			ParentToChildVerbPhrase = relationship.ParentToChildVerbPhrase;
			ChildToParentVerbPhrase = relationship.ChildToParentVerbPhrase;
			Description = relationship.Description;
			Elements.AddRange(relationship.Elements.Select(CreateElement));
		}

		public string ParentActionName { get; set; }

		public string ChildActionName { get; set; }

		public string VerbName { get; set; }

		public string ChildVerbName { get; set; }

		/// <summary>
		/// Compares names only, so it is also true when both names are null.
		/// </summary>
		public bool IsSelfRelationship => ParentActionName == ChildActionName;

		public bool IsFactToAggregate { get; set; }

		/// <summary>
		/// Excluded from XML because it is derived from RelationshipType. Setting it to false turns
		/// any type, Ghost included, into Normal.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsIdentifying
		{
			get => RelationshipType == RelationshipType.Parent;
			set => RelationshipType = value ? RelationshipType.Parent : RelationshipType.Normal;
		}

		public string ParentToChildVerbPhrase { get; set; }

		public string ChildToParentVerbPhrase { get; set; }

		public bool IsMandatory { get; set; }

		public string Description { get; set; }

		public string DisplayName => ParentActionName + "->" + ChildActionName;

		/// <summary>
		/// Hands out the Elements list itself, so items added through the interface land in
		/// Elements.
		/// </summary>
		IList IRelationship.Fields => Elements;
		string IRelationship.ParentObjectName => ParentActionName;

		string IRelationship.ChildObjectName => ChildActionName;

		public string ConstraintName { get; set; }

		public RelationshipType RelationshipType { get; set; }

		public RelationshipCardinality Cardinality { get; set; }

		public string ParentAlias { get; set; }

		public string ChildAlias { get; set; }

		private static FlowDocumentRelationshipElement CreateElement(DbRelationshipField field)
		{
			return new FlowDocumentRelationshipElement() { ParentElement = field.ParentElementName, ChildElement = field.ChildElementName };
		}

		private static FlowDocumentRelationshipElement CreateElement(FlowDocumentRelationshipElement field)
		{
			return new FlowDocumentRelationshipElement()
			{
				ParentElement = field.ParentElement,
				ChildElement = field.ChildElement,
				ParentElementId = field.ParentElementId,
				ChildElementId = field.ChildElementId
			};
		}

		/// <summary>
		/// Kept consistent with Equals by hashing the same UniqueId.
		/// </summary>
		public override int GetHashCode()
		{
			return UniqueId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is FlowDocumentItemRelationship item))
				return false;

			return UniqueId == item.UniqueId;
		}

		/// <summary>
		/// Builds SELECT x FROM child CHILD WHERE NOT EXISTS (SELECT x FROM parent PARENT WHERE
		/// CHILD.k = PARENT.k AND ...), which returns an orphan child row if one exists. A null
		/// scalar means no orphan was found, so the result is true. Under SQL comparison, a child
		/// row with a null key column matches no parent and therefore makes the check fail.
		/// Provider errors are rethrown as DbModelException, with the original exception kept as
		/// the inner exception.
		/// </summary>
		public bool IsReferentialIntegrityOK(DataModelDocument model, DatabaseInfo dbInfo)
		{
			try
			{
				IDbProvider adoTemplate = dbInfo.GetProvider();
				SqlQuery query = new SqlQuery();
				query.Select.AddConstantColumn("x");
				query.From.Table = new SqlTable(model.GetTableInfo(ChildActionName)) { Alias = STR_Child };

				SqlQuery exists = new SqlQuery() { From = { Table = new SqlTable(model.GetTableInfo(ParentActionName)) { Alias = STR_Parent } } };

				exists.Select.AddConstantColumn("x");
				exists.Where.AddExpression(BuildKeyWhere(model), SqlBinaryOperatorType.And);
				SqlExists existEx = new SqlExists() { IsNot = true, ExistsQuery = exists };
				query.Where.AddExpression(existEx, SqlBinaryOperatorType.And);

				string sql = dbInfo.GenerateSql(query);
				object res = adoTemplate.ExecuteScalar(sql, dbInfo);
				return res == null;
			}
			catch (DbProviderException ex)
			{
				throw new DbModelException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Folds one equality per element from left to right. For elements (A,a) and (B,b) it
		/// yields ((CHILD.a = PARENT.A) AND (CHILD.b = PARENT.B)). It compares the layout fields'
		/// column names, not the element names, and returns null when there are no elements.
		/// </summary>
		private SqlExpression BuildKeyWhere(DataModelDocument model)
		{
			SqlBinaryOperator expr = null;
			foreach (FlowDocumentRelationshipElement field in Elements)
			{
				DbLayoutField parent = (DbLayoutField)model.GetElement(ParentActionName, field.ParentElement);
				DbLayoutField child = (DbLayoutField)model.GetElement(ChildActionName, field.ChildElement);
				SqlBinaryOperator op = new SqlBinaryOperator(new SqlColumn(child.ColumnName, STR_Child),
					new SqlColumn(parent.ColumnName, STR_Parent), SqlBinaryOperatorType.Equal);
				expr = expr == null ? op : new SqlBinaryOperator(expr, op, SqlBinaryOperatorType.And);
			}
			return expr;
		}

		/// <summary>
		/// The child table holds the foreign key and the parent table is the referenced one. The
		/// key is named after ParentAlias, or after ParentActionName when there is no alias. Field
		/// lookups use each element's name together with its id, and columns are added in element
		/// order.
		/// </summary>
		public ForeignKey BuildForeignKey(DataModelDocumentBase model)
		{
			ForeignKey fk = new ForeignKey(model.GetTableInfo(ChildActionName), model.GetTableInfo(ParentActionName))
			{
				Name = ParentAlias ?? ParentActionName,
				ConstraintName = ConstraintName,
				ParentAlias = ParentAlias,
				ChildAlias = ChildAlias
			};
			fk.Columns.AddRange(Elements.Select(field => new ForeignKeyColumn
			{
				PrimaryColumn = model.GetField(ParentActionName, field.ParentElement, (Guid)field.ParentElementId).ColumnName,
				ForeignColumn = model.GetField(ChildActionName, field.ChildElement, (Guid)field.ChildElementId).ColumnName
			}));
			return fk;
		}

		/// <summary>
		/// Works as the reverse of BuildForeignKey. It maps both tables, placed in the model's
		/// database, back to actions and returns null if either table has no action. Each key
		/// column is matched to a field by column name. A parent column that matches no field makes
		/// the whole result null, while an unmatched child column leaves a null ChildElement in
		/// place. Aliases, constraint name and relationship type are not set.
		/// </summary>
		public static FlowDocumentItemRelationship CreateRelationship(ForeignKey fk, DataModelDocumentBase model)
		{
			var pktable = new TableInfo(fk.ReferencedTable) { Database = model.DbInfo.Database };
			FlowDocumentItemAction parAct = model.GetActionForTable(pktable);

			var fktable = new TableInfo(fk.Table) { Database = model.DbInfo.Database };
			FlowDocumentItemAction relChildAct = model.GetActionForTable(fktable);

			if (parAct == null || relChildAct == null)
			{
				return null;
			}

			var relChildItemData = GetItemData(relChildAct);
			var parentItemData = GetItemData(parAct);

			FlowDocumentItemRelationship relationship = new FlowDocumentItemRelationship
			{ ParentActionName = parAct.Name, ChildActionName = relChildItemData.Name };

			fk.Columns.ForEach((fkc) =>
			{
				// The parent field is searched in the entity's DbFields, but the child field is
				// searched in its DbLayout.DbFields.
				var r = new FlowDocumentRelationshipElement
				{
					ParentElement = parentItemData.DbFields.FirstOrDefault((item) => item.ColumnName == fkc.PrimaryColumn)?.Name,
					ChildElement = relChildItemData.DbLayout.DbFields.FirstOrDefault((item) => item.ColumnName == fkc.ForeignColumn)?.Name
				};
				relationship.Elements.Add(r);
			});

			if (relationship.Elements.Any((FlowDocumentRelationshipElement item) => string.IsNullOrWhiteSpace(item.ParentElement)))
			{
				return null;
			}

			// A plain cast, so an action whose ItemData is another type throws
			// InvalidCastException.
			DataModelItemDataEntityTable GetItemData(FlowDocumentItemAction action)
			{
				return (DataModelItemDataEntityTable)action.ItemData;
			}

			return relationship;
		}

		/// <summary>
		/// Parent and child names, followed by the child element names joined with
		/// ToDelimitedString.
		/// </summary>
		public override string ToString()
		{
			return $"{ParentActionName}->{ChildActionName}({Elements.Select((FlowDocumentRelationshipElement item) => item.ChildElement).ToDelimitedString()})";
		}

		/// <summary>
		/// A missing parent or child action, or an empty element list, adds a single warning and
		/// ends the check. Otherwise every duplicate and per-element problem is reported.
		/// </summary>
		public void Verify(DataModel2DocumentVerifier verifier)
		{
			DataModelDocument model = verifier.DataModel;
			string item = ToString();
			if (!model.Actions.Contains(ParentActionName))
			{
				verifier.AddMessage(ToString(), string.Format(Messages.ActionP0DoesNotExistInDataModel.Text, ParentActionName), MessageType.Warning);
				return;
			}
			if (!model.Actions.Contains(ChildActionName))
			{
				verifier.AddMessage(item, string.Format(Messages.ActionP0DoesNotExistInDataModel.Text, ChildActionName), MessageType.Warning);
				return;
			}
			DbLayout parentLayout = verifier.DataModel.GetDbLayout(ParentActionName);
			DbLayout childLayout = verifier.DataModel.GetDbLayout(ChildActionName);
			if (Elements.Count == 0)
			{
				verifier.AddMessage(item, Messages.NoElementsSpecified_ARelatinshipMustHaveAtLeastOneKeyElement.Text, MessageType.Warning);
				return;
			}
			// Counts distinct names against the element count. For example, (A,x) and (A,y) give 1
			// distinct parent name against 2 elements, which triggers the warning. Repeated null
			// names count as duplicates too.
			if (Elements.Select(item => item.ParentElement).Distinct().Count() != Elements.Count)
			{
				verifier.AddMessage(item, Messages.RelationshipParentElementsContainsAnElementMoreThanOnce.Text, MessageType.Warning);
			}
			if (Elements.Select(item => item.ChildElement).Distinct().Count() != Elements.Count)
			{
				verifier.AddMessage(item, Messages.RelationshipChildElementsContainAnElementMoreThanOnce.Text, MessageType.Warning);
			}
			foreach (FlowDocumentRelationshipElement element in Elements)
			{
				// Each chain reports only the first failing test for that side of the element:
				// empty, then missing from the layout, then not a key.
				if (string.IsNullOrWhiteSpace(element.ParentElement))
				{
					verifier.AddMessage(item, Messages.RelationshipParentElementCannotBeEmpty.Text, MessageType.Warning);
				}
				else if (!parentLayout.Fields.Contains(element.ParentElement))
				{
					verifier.AddMessage(item, string.Format(Messages.PrimaryKeyElementP0_P1DoesNotExist.Text, ParentActionName, element.ParentElement), MessageType.Warning);
				}
				else if (!verifier.DataModel.IsPrimaryKey(ParentActionName, element.ParentElement))
				{
					verifier.AddMessage(item, string.Format(Messages.RelationShipPrimaryKeyElementP0_P1IsNotMarkedAsPrimaryKeyInTheEntity.Text, ParentActionName, element.ParentElement), MessageType.Warning);
				}
				if (string.IsNullOrWhiteSpace(element.ChildElement))
				{
					verifier.AddMessage(item, Messages.RelationshipChildElementCannotBeEmpty.Text, MessageType.Warning);
				}
				else if (!childLayout.Fields.Contains(element.ChildElement))
				{
					verifier.AddMessage(item, string.Format(Messages.ForeignKeyElementP0_P1DoesNotExist.Text, ChildActionName, element.ChildElement), MessageType.Warning);
				}
				else if (!verifier.DataModel.IsForeignKey(ChildActionName, element.ChildElement))
				{
					verifier.AddMessage(item, string.Format(Messages.RelationShipChildKeyElementP0_P1IsNotMarkedAsForeignKeyInTheEntity.Text, ChildActionName, element.ChildElement), MessageType.Information);
				}
				else if (RelationshipType == RelationshipType.Parent && !verifier.DataModel.IsPrimaryKey(ChildActionName, element.ChildElement))
				{
					verifier.AddMessage(item, string.Format(Messages.RelationshipTypeIsParentButForeignKeyFieldP0IsNotMarkedAsPrimaryKey.Text, element.ChildElement), MessageType.Warning);
				}
			}
		}
	}

	/// <summary>
	/// Pairs a relationship with a mutable Visited flag, which starts as false.
	/// </summary>
	public class FlowDocumentItemRelationshipWithVisitedCheck
	{
		public bool Visited { get; set; }

		public FlowDocumentItemRelationship Relationship { get; set; }

		public FlowDocumentItemRelationshipWithVisitedCheck()
		{
		}
	}
}
