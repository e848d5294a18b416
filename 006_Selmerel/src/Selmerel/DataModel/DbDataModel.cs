/*
 * Holds a database model made of meta objects and the relationships between them, and uses list
 * events to keep the two consistent. Removing objects drops relationships whose ends no longer
 * resolve and rebuilds each object's Referenced and Children trees; changed relationships also
 * rebuild those trees, and every change marks the model dirty, which clears the cached hash.
 * Static helpers build a model by reverse engineering a database, load one from a file, and order
 * tables by dependency. Renames rewrite relationship ends by name before the trees are rebuilt.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
	[Serializable]
	public class DbDataModel : PersistableBase, IDbDataModel, IDataModel, IQueryMetaProvider
	{
		[XmlAttribute] public string ModelType;
		public string VisualInfo;

		public DbDataModel()
		{
			ModelType = Localizable.Strings.DatabaseModel;
			Relationships = new DbRelationshipList(this);
			MetaObjects.ObjectsRemoved += HandleObjectsRemoved;
			Relationships.RelationshipsModified += HandleRelationshipsModified;
			MetaObjects.ObjectsAdded += HandleObjectsAdded;
		}


		public DbMetaObjectList MetaObjects { get; } = new DbMetaObjectList();

		public override bool IsDirty
		{
			get => base.IsDirty;
			set
			{
				base.IsDirty = value;
				if (value)
				{
					// metadata has been modified, recalculate the hash
					DirtyHashCode = null;
				}
			}
		}

		public DbRelationshipList Relationships { get; }
		public DatabaseInfo DbInfo { get; set; }

		/// <summary>
		/// Tree roots keyed by base object name using MetadataComparer; this class never removes
		/// entries, so a tree built earlier is returned unchanged after later edits to the model.
		/// </summary>
		private readonly ConcurrentDictionary<string, DbMetaObject> ObjectTreeCache =
			new ConcurrentDictionary<string, DbMetaObject>(JaldaLinContext.Comparers.MetadataComparer);

		/// <summary>
		/// A cache miss throws CPException when the name is not in MetaObjects; otherwise it wraps
		/// the node in a new root DbMetaObject with no parent and caches it.
		/// </summary>
		public IMetaObject GetMetaObjectTree(string baseObject)
		{
			if (ObjectTreeCache.TryGetValue(baseObject, out var tree))
			{
				return tree;
			}

			if (MetaObjects.IndexOf(baseObject) < 0)
			{
				throw new CPException(String.Format(Localizable.Messages.EntityP0DoesNotExistInTheModel.Text, baseObject));
			}

			var node = MetaObjects[baseObject];
			tree = new DbMetaObject(node, null, this) {Name = node.Name};
			ObjectTreeCache[baseObject] = tree;

			return tree;
		}

		[XmlIgnore]
		IMetaObjectList IDataModel.MetaObjects => MetaObjects;
		[XmlIgnore]
		IRelationshipList IDataModel.Relationships => Relationships;

		IDbMetaObjectList IDbDataModel.MetaObjects => MetaObjects;

		/// <summary>
		/// Relationships finish loading before references are built, and relationships whose ends
		/// do not resolve are then dropped.
		/// </summary>
		public void PerformPostLoad()
		{
			Relationships.PerformPostLoad();
			SetReferences();
			RemoveInvalidRelationships();
		}


		public static DbDataModel Build(DatabaseInfo dbInfo)
		{
			return new ModelReverseEngineer(dbInfo).ReverseEngineer();
		}


		public static DbDataModel Build(DatabaseInfo dbInfo, Table[] tables)
		{
			var re = new ModelReverseEngineer(dbInfo);
			return re.Build(dbInfo, tables);
		}


		/// <summary>
		/// Reverse-engineers only the given tables into a temporary model, orders its object names,
		/// and maps each name back to a TableInfo of table name and schema.
		/// </summary>
		public static TableInfo[] OrderByDependency(DatabaseInfo dbInfo, TableInfo[] tableInfo)
		{
			var tables = new TableInfoList();

			tables.AddRange(tableInfo);

			var reverseEngineer = new ModelReverseEngineer(dbInfo);

			DbDataModel model = new DbDataModel();
			reverseEngineer.ReverseEngineer(model, tables);

			var listBuilder = new DataModelDependencyListBuilder(model);

			return listBuilder.OrderByDependency()
				.Select(objectName => model.MetaObjects[objectName])
				.Select(meta => new TableInfo(meta.TableName, meta.TableSchema))
				.ToArray();
		}


		/// this property returns an enumeration of TableInfos based on the collection of DbMetaObjects in the data model.
		/// <returns> returns Enumeration of the list of tables in the MetaObjects collection. The return type is IEnumerable&lt;TableInfo&gt; </returns>
		public IEnumerable<TableInfo> TableInfos
		{
			get
			{
				return MetaObjects.Cast<DbMetaObject>().Select(item => new TableInfo(item.TableName, item.TableSchema));
			}
		}

		public Table GetTable(string entityName)
		{
			var mo = MetaObjects[entityName];
			return mo.GetTable();
		}

		/// <summary>
		/// Returns the objects of the given entity type joined to metaObject by a relationship: its
		/// children when searchChild is true, else its parents. Names missing from the model are skipped.
		/// </summary>
		public IEnumerable<DbMetaObject> GetConnectedObjects(DbMetaObject metaObject, DataModelEntityType ofType, bool searchChild)
		{
			var relationships = searchChild ? Relationships.GetChildren(metaObject.Name) : Relationships.GetReferencedOrParents(metaObject.Name);
			return relationships
				.Select(relationship => searchChild ? relationship.ChildObjectName : relationship.ParentObjectName)
				.Where(name => MetaObjects.IndexOf(name) >= 0)
				.Select(name => MetaObjects[name])
				.Where(item => ofType == DataModelEntityType.All || item.EntityType == ofType)
				.Distinct()
				.ToList();
		}

		public static DbDataModel Load(string filePath)
		{
			return new ModelPersister().LoadXmlFromFile(filePath);
		}


		public void RenameObject(string currentName, string newName)
		{
			if (!MetaObjects.Contains(currentName))
				throw new DbModelException(String.Format(Localizable.Messages.ObjectP0NotFound.Text, currentName));

			if (!Common.IsValidName(newName, false))
				throw new DbModelException(String.Format(Localizable.Messages.InvalidNameSpecifiedInObjectRenameP0.Text, newName));

			IsDirty = true;
			var metaObject = MetaObjects[currentName];
			// The object is removed and added again so the list finds it under the new name. The
			// removed handler is held off meanwhile: it would drop the object's relationships as
			// invalid before their ends are renamed. Relationship ends are renamed before
			// references are rebuilt.
			MetaObjects.ObjectsRemoved -= HandleObjectsRemoved;
			MetaObjects.Remove(currentName);
			MetaObjects.ObjectsRemoved += HandleObjectsRemoved;
			metaObject.Name = newName;

			foreach (var relationship in Relationships)
			{
				if (relationship.ParentObjectName == currentName)
					relationship.ParentObjectName = newName;

				if (relationship.ChildObjectName == currentName)
					relationship.ChildObjectName = newName;
			}

			// Adding the object back raises ObjectsAdded, which marks the model dirty again.
			MetaObjects.Add(metaObject);

			SetReferences();
		}


		public void RenameElement(string objectName, string currentElementName, string newElementName)
		{
			if (!MetaObjects.Contains(objectName))
				throw new DbModelException(String.Format(Localizable.Messages.ObjectP0NotFound.Text, objectName));

			if (!Common.IsValidName(newElementName, false))
				throw new DbModelException(String.Format(Localizable.Messages.InvalidNameP0SpecifiedInObjectRename.Text, newElementName));

			IsDirty = true;

			var meta = MetaObjects[objectName];
			if (!meta.Elements.Contains(currentElementName))
				throw new DbModelException(String.Format(Localizable.Messages.ElementP0DoesNotExistInObjectP1.Text, currentElementName, objectName));


			var element = meta.Elements[currentElementName];
			// The element is removed and added again so the element list finds it under its new
			// name.
			meta.Elements.Remove(currentElementName);
			element.Name = newElementName;
			meta.Elements.Add(element);

			foreach (var relationship in Relationships)
			{
				if (relationship.ParentObjectName == objectName)
				{
					// The parent side is renamed only when the relationship's parent is this
					// object, and the child side likewise; a self-relationship has both sides
					// renamed.
					foreach (var field in relationship.Fields.Where(field => field.ParentElementName == currentElementName))
						field.ParentElementName = newElementName;
				}

				if (relationship.ChildObjectName == objectName)
				{
					foreach (var field in relationship.Fields.Where(field => field.ChildElementName == currentElementName))
						field.ChildElementName = newElementName;
				}
			}

			SetReferences();
		}


		private void HandleRelationshipsModified(EventArgs args)
		{
			IsDirty = true;
			SetReferences();
		}


		private void HandleObjectsRemoved(EventArgs args)
		{
			IsDirty = true;
			RemoveInvalidRelationships();
			SetReferences();
		}


		private void HandleObjectsAdded(EventArgs args)
		{
			IsDirty = true;
		}


		/// <summary>
		/// Indexes are collected first and then removed from the highest down, so the earlier
		/// indexes stay valid; for example, with invalid entries at 1 and 3, index 3 goes first and
		/// then index 1.
		/// </summary>
		public void RemoveInvalidRelationships()
		{
			var indexesToBeRemoved = new List<int>();

			for (int i = 0; i < Relationships.Count; i++)
			{
				var r = Relationships[i];

				if (!IsValidRelationship(r))
					indexesToBeRemoved.Add(i);
			}

			for (var i = Relationships.Count - 1; i >= 0; i--)
			{
				if (indexesToBeRemoved.Contains(i))
					Relationships.RemoveAt(i);
			}
		}


		public bool IsValidRelationship(DbRelationship relationship)
		{
			// A relationship is valid only when both objects exist and every field names an
			// element on each side; with no fields, the two objects are enough.
			if (!MetaObjects.Contains(relationship.ParentObjectName) || !MetaObjects.Contains(relationship.ChildObjectName))
				return false;

			DbMetaObject parent = MetaObjects[relationship.ParentObjectName];
			DbMetaObject child = MetaObjects[relationship.ChildObjectName];

			foreach (DbRelationshipField field in relationship.Fields)
			{
				if (!parent.Elements.Contains(field.ParentElementName) || !child.Elements.Contains(field.ChildElementName))
					return false;
			}

			return true;
		}


		/// <summary>
		/// Runs for every object; SetChildren skips aliases that are already present, so calling
		/// this again does not duplicate children.
		/// </summary>
		public void SetReferences()
		{
			foreach (DbMetaObject metaObject in MetaObjects)
			{
				SetReferences(metaObject);
				SetChildren(metaObject);
			}
		}


		public void SetReferences(DbMetaObject meta)
		{
			foreach (DbRelationship r in Relationships)
			{
				if (r.ChildObjectName == meta.Name)
				{
					// The reference is built for every relationship where this object is the
					// child, but it is attached only when the parent alias is not blank; the
					// parent object must exist in MetaObjects.
					var reference = new DbMetaObject(MetaObjects[r.ParentObjectName], meta, this) {Name = r.ParentAlias};
					if (!String.IsNullOrWhiteSpace(r.ParentAlias))
					{
						reference.Parent = meta;
						meta.Referenced.AddReferenced(reference, r.ParentAlias);
					}
				}
			}
		}


		public void SetChildren(DbMetaObject metaObject)
		{
			var children = Relationships.GetChildren(metaObject.Name).Where(item => !string.IsNullOrWhiteSpace(item.ChildAlias));
			foreach (DbRelationship r in children)
			{
				// Children are keyed by ChildAlias, and a child already under that alias is kept.
				if (!metaObject.Children.Contains(r.ChildAlias))
				{
					var child = new DbMetaObject(MetaObjects[r.ChildObjectName], metaObject, this) {Name = r.ChildAlias, Parent = metaObject};
					metaObject.Children.Add(child);
				}
			}
		}


		public string[] OrderByDependency(string[] objectNames)
		{
			// Orders by the model's current relationships.
			var listBuilder = new DataModelDependencyListBuilder(this);
			return listBuilder.OrderByDependency(objectNames);
		}


		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// Base checks run first, and then the messages from ModelVerifier are added to the
			// caller's context.
			base.Verify(context, contextIndex, contextType);
			var validationContext = new ModelVerificationContext()
			{
				Model = this,
				DbInfo = DbInfo
			};

			ModelVerifier verifier = new ModelVerifier();
			verifier.Verify(validationContext);
			foreach (VerificationMessage message in validationContext.Messages)
			{
				context.Messages.Add(message);
			}
		}
	}
}
