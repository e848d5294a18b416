/*
 * Builds a relational model (CPDataModel) for a merge from the layout's objects and a database
 * schema. The model is created lazily on first read of CPDataModel and cached. Building it first
 * reconstructs the object list, then copies each object's table and element metadata with
 * "#"-prefixed table names. Finally it copies the schema relationships whose two ends are both in
 * that list.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
	internal class MergeLayout : QueryLayout
	{
#region Constructors
		public MergeLayout() : base()
		{
		}
#endregion

#region Properties

		public const string Prefix = "mpp";

		protected Selmerel.Core.DataModel _CPDataModel;

		protected DbDataModel _Schema;

		protected DatabaseInfo _WorkspaceDbInfo;

		/// <summary>
		/// Marked XmlIgnore, so it is not written when the layout is XML-serialized.
		/// </summary>
		[XmlIgnore]
		public DatabaseInfo WorkspaceDbInfo
		{
			get { return _WorkspaceDbInfo; }
			set { _WorkspaceDbInfo = value; }
		}

		public DbDataModel Schema
		{
			get { return _Schema; }
			set { _Schema = value; }
		}

		protected DbMetaObjectList _ObjectList = new DbMetaObjectList();

		public DbMetaObjectList ObjectList
		{
			get { return _ObjectList; }
			set { _ObjectList = value; }
		}

		/// <summary>
		/// Read-only and lazy: the first read builds the model and later reads return the cached
		/// one. Schema must be set beforehand, because building it reads _Schema.Relationships.
		/// </summary>
		[XmlIgnore]
		public Selmerel.Core.DataModel CPDataModel
		{
			get
			{
				if (_CPDataModel == null)
				{
					ConstructCPDataModel();
				}

				return _CPDataModel;
			}
		}
#endregion

#region Methods

		public void ConstructObjectList()
		{
			// Replaces _ObjectList with a new empty list, then visits every segment of each
			// field's dot-separated path except the last one, the element name.
			var separators = new char[] { '.' };

			var temp = _ObjectList;
			_ObjectList = new DbMetaObjectList();

			foreach (QueryLayoutField layoutField in Fields)
			{
				var fullPath = layoutField.Path;
				var split = fullPath.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < split.Length - 1; ++i)
				{
					string path = split[i];
					if (!_ObjectList.Contains(path))
					{
						BaseLayout parentLayout = null;
						BaseLayout objectLayout = parentLayout.Clone();
					}
				}
			}
		}
		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
	    {

	    }

		private CPRelationship MakeCPRelation(IDbRelationship relation)
		{
			CPRelationship crel = new CPRelationship();

			crel.ChildObjectName = relation.ChildObjectName;
			// Both table names get the "#" prefix used by MakeCPObject, so relationship table
			// names match object table names.
			crel.ChildTableName = "#" + relation.ChildTableName;
			crel.ParentAlias = relation.ParentAlias;
			crel.ChildAlias = relation.ChildAlias;
			crel.ParentObjectName = relation.ParentObjectName;
			crel.ParentTableName = "#" + relation.ParentTableName;

			foreach (IDbRelationshipField field in relation.Fields)
			{
				CPRelationshipField cfield = new CPRelationshipField();
				cfield.ChildColumnName = field.ChildColumnName;
				cfield.ChildElementName = field.ChildElementName;
				cfield.ParentColumnName = field.ParentColumnName;
				cfield.ParentElementName = field.ParentElementName;

				crel.Fields.Add(cfield);
			}

			return crel;
		}

		private CPMetaObject MakeCPObject(BaseLayout obj)
		{
			CPMetaObject meta = new CPMetaObject();
			meta.Name = obj.Name;

			if (obj is DbLayout)
			{
				// DbLayout objects take the database table name from their DbReaderOptions; any
				// other layout uses its own name. A non-database layout named "Orders" ends up as
				// "#Orders".
				meta.TableName = (obj.ReaderOptions as DbReaderOptions).DbInfo.TableName;
			}
			else
			{
				meta.TableName = obj.Name;
			}

			meta.TableName = string.Format("#{0}", meta.TableName);
			meta.Elements.Clear();
			foreach (IMetaElement field in obj.Meta.Elements)
			{
				CPMetaElement expressionField = new CPMetaElement();
				expressionField.Name = field.Name;
				expressionField.DataType = field.DataType;
				// Each element must be a BaseField, since its primary-key flag is read through
				// that cast.
				expressionField.IsPrimaryKey = (field as BaseField).IsPrimaryKey;
				meta.Elements.Add(expressionField);
			}

			return meta;
		}
		private void ConstructCPDataModel()
		{
			ConstructObjectList();

			Selmerel.Core.DataModel model = new Selmerel.Core.DataModel();

			foreach (BaseLayout layout in _ObjectList)
			{
				model.MetaObjects.Add(MakeCPObject(layout));
			}

			foreach (IDbRelationship rels in _Schema.Relationships)
			{
				// Relationships are kept only when both parent and child are in the object list,
				// so the name lookups below find both meta objects.
				if (_ObjectList.Contains(rels.ParentObjectName) &&
					_ObjectList.Contains(rels.ChildObjectName))
				{
					model.Relationships.Add(MakeCPRelation(rels));
					CPMetaObject mParent = model.MetaObjects[rels.ParentObjectName];
					CPMetaObject mChild = model.MetaObjects[rels.ChildObjectName];

					// Links the two objects in both directions; this creates the cycles that
					// reference-walking code elsewhere must tolerate.
					mParent.Referenced.Add(mChild);
					mChild.Referenced.Add(mParent);
				}
			}

			_CPDataModel = model;
		}
#endregion
	}
}
