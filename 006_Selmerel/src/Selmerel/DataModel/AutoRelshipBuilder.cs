/*
 * Infers parent-child relationships in a DbDataModel from matching column names. Each object with
 * key fields is treated as a parent. Every other non-view object that has columns with the same
 * names, data type and length, none already used as a foreign key, becomes its child, and
 * ModelReverseEngineer.CreateRelationShipForFK builds the relationship. A map from child columns
 * to relationships is seeded from the existing relationships and grows as new ones are added, so
 * each child column ends up in at most one relationship. New relationships are keyed by parent
 * alias and added to the model only when it has none under that alias.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;


namespace Selmerel.DataModel
{
	public class AutoRelshipBuilder
	{
		private readonly DbDataModel Model;
		/// <summary>
		/// Child-side columns already used by a relationship, each mapped to the first relationship
		/// that claimed it; ContainsAllElements rejects any candidate whose matching columns are in
		/// here.
		/// </summary>
		private readonly Dictionary<IDbMetaElement, DbRelationship> ForeignKeys = new Dictionary<IDbMetaElement, DbRelationship>();
		/// <summary>
		/// Relationships inferred in the current run, keyed by ParentAlias; when two candidates
		/// produce the same alias, the first one built wins.
		/// </summary>
		private readonly Dictionary<string, DbRelationship> Relships = new Dictionary<string, DbRelationship>();


		public AutoRelshipBuilder(DbDataModel model)
		{
			Model = model;
		}


		public void InferRelationshipsFromNames()
		{
			Relships.Clear();
			// Seeding must come before inference, or columns of existing relationships could be
			// matched again and produce duplicate inferred relationships.
			GetkForeignKeysForExistingRelationships();

			foreach (DbMetaObject meta in Model.MetaObjects)
			{
				InferRelationshipsFromNames(meta);
			}

			foreach (var relship in Relships.Values)
			{
				// Model.Relationships.Contains is checked by parent alias, so an existing
				// relationship under the same alias keeps its place.
				if (!Model.Relationships.Contains(relship.ParentAlias))
					Model.Relationships.Add(relship);
			}
		}


		private void GetkForeignKeysForExistingRelationships()
		{
			ForeignKeys.Clear();
			foreach (var relship in Model.Relationships)
				GetForeignKey(relship);
		}


		private void GetForeignKey(DbRelationship relship)
		{
			var child = Model.MetaObjects[relship.ChildObjectName];

			foreach (DbRelationshipField field in relship.Fields)
			{
				var childElement = child.Elements[field.ChildElementName];
				// When a column already belongs to a relationship, the earlier mapping is kept.
				if (!ForeignKeys.ContainsKey(childElement))
					ForeignKeys.Add(childElement, relship);
			}
		}


		private void InferRelationshipsFromNames(DbMetaObject parent)
		{
			var primaryKeyElements = parent.GetKeyFields();
			// An object without key fields cannot be a parent, so it is skipped.
			if (primaryKeyElements == null || primaryKeyElements.Length == 0)
				return;

			foreach (DbMetaObject obj in Model.MetaObjects)
			{
				// For example, a parent keyed by OrderId of type int makes any other table with an
				// int OrderId column of the same length, not yet a foreign key, its child.
				if (obj != parent && ContainsAllElements(obj, primaryKeyElements) && !obj.IsView)
					AddRelationship(parent, obj, primaryKeyElements);
			}
		}


		private void AddRelationship(DbMetaObject parent, DbMetaObject child, IDbMetaElement[] keyElements)
		{
			var foreignKey = CreateForeignKey(parent, child, keyElements);

			var newRel = ModelReverseEngineer.CreateRelationShipForFK(Model, foreignKey);
			if (Relships.ContainsKey(newRel.ParentAlias))
				return;
			Relships.Add(newRel.ParentAlias, newRel);
			// Registering the new relationship's child columns here stops a later parent in the
			// same run from claiming them, so the order of MetaObjects decides which parent wins a
			// shared column.
			GetForeignKey(newRel);
		}


		/// <summary>
		/// Points the key from the child table to the parent table, names it after the child
		/// object, and pairs each key column with the column of the same name on both sides.
		/// </summary>
		private static ForeignKey CreateForeignKey(DbMetaObject parent, DbMetaObject child, IDbMetaElement[] keyElements)
		{
			var foreignKey = new ForeignKey(new TableInfo(child.TableName, child.TableSchema),
				new TableInfo(parent.TableName, parent.TableSchema)) {
				Name = child.Name
			};

			foreach (var keyElement in keyElements)
			{
				var foreignKeyColumn = new ForeignKeyColumn();
				foreignKeyColumn.PrimaryColumn = foreignKeyColumn.ForeignColumn = keyElement.Name;
				foreignKey.Columns.Add(foreignKeyColumn);
			}

			return foreignKey;
		}


		/// <summary>
		/// Returns false as soon as a parent key column is missing from the child by name, is
		/// already a foreign key column there, or differs in data type or length. An empty key
		/// array would return true, but InferRelationshipsFromNames never passes one.
		/// </summary>
		private bool ContainsAllElements(DbMetaObject child, IDbMetaElement[] parentPrimaryKey)
		{
			foreach (var keyElement in parentPrimaryKey)
			{
				if (!child.Elements.Contains(keyElement.Name))
					return false;

				var childElement = child.Elements[keyElement.Name];
				if (ForeignKeys.ContainsKey(childElement))
					return false;

				if (childElement.DataType != keyElement.DataType || childElement.Length != keyElement.Length)
					return false;
			}

			return true;
		}
	}
}
