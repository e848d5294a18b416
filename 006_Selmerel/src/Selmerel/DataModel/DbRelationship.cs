using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

#pragma warning disable 1591

namespace Selmerel.DataModel
{
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {ParentAlias}")]
    public class DbRelationship : VerifiableBase, IDbRelationship, IRelationship, ICloneable
    {
        string _ChildTableName;
        string _ParentTableName;
        /// <summary>
        /// Defaults to OneToMany; Verify recomputes it from the primary keys.
        /// </summary>
        RelationshipCardinality _Cardinality = RelationshipCardinality.OneToMany;
        bool _CheckKeys = true;

		public List<DbRelationshipField> Fields { get; } = new List<DbRelationshipField>();

        public DbRelationship()
        {
        }

        public DbRelationship(DbRelationship source)
        {
            ChildObjectName = source.ChildObjectName;
            ParentObjectName = source.ParentObjectName;

            ChildSchema = source.ChildSchema;
            ChildTableName = source.ChildTableName;
            ParentSchema = source.ParentSchema;
            ParentTableName = source.ParentTableName;
            ParentAlias = source.ParentAlias;
            ChildAlias = source.ChildAlias;
            Cardinality = source.Cardinality;
            RelationshipType = source.RelationshipType;
            // Fields are copied one by one into new objects rather than shared.
            foreach (DbRelationshipField field in source.Fields)
            {
                Fields.Add(new DbRelationshipField(field));
            }
        }

        IList IRelationship.Fields => Fields;

	    public RelationshipErrorType ErrorType { get; set; }

		public object Clone()
        {
            return new DbRelationship(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance should be verified using keys.
        /// </summary>
        /// <value><c>true</c> if relationship should be checked on keys, otherwise, <c>false</c>.</value>
        public bool CheckKeys
        {
            get => _CheckKeys;
            set => _CheckKeys = value;
        }

        [XmlAttribute]
        public string ParentAlias { get; set; }

        [XmlAttribute]
        public string ChildAlias { get; set; }

        [XmlAttribute]
        public string ChildObjectName { get; set; }

        [XmlAttribute]
        public string ChildSchema { get; set; }

        [XmlAttribute]
        public string ParentSchema { get; set; }

        [XmlAttribute]
        public string ChildTableName
        {
            // Falls back to the object name when no table name is set. ParentTableName works the
            // same way.
            get => string.IsNullOrEmpty(_ChildTableName) ? ChildObjectName : _ChildTableName;
            set => _ChildTableName = value;
        }

        [XmlAttribute]
        public string ParentObjectName { get; set; }

        [XmlAttribute]
        public string ParentTableName
        {
            get => string.IsNullOrEmpty(_ParentTableName) ? ParentObjectName : _ParentTableName;
            set => _ParentTableName = value;
        }

        [XmlAttribute]
        public RelationshipCardinality Cardinality
        {
            get => _Cardinality;
            set => _Cardinality = value;
        }

        [XmlAttribute]
        public RelationshipType RelationshipType { get; set; }

        [XmlAttribute]
        public string ConstraintName { get; set; }

        /// <summary>
        /// Determines whether [is relationship one to one].
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        ///   <c>true</c> if [is relationship one to one] [the specified model]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRelationshipOneToOne(IDataModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            List<string> parentElementNames = new List<string>();
            List<string> childElementNames = new List<string>();
            foreach (DbRelationshipField field in Fields)
            {
                parentElementNames.Add(field.ParentElementName);
                childElementNames.Add(field.ChildElementName);
            }

            // One-to-one only when the fields are exactly the full primary key on both sides. For
            // example, parent key (Id), child key (Id) and one field Id=Id give true. A child key
            // of (Id, Line) gives 2 ≠ 1, so false.
            return DoFieldsFormPrimaryKey(model, ParentObjectName, parentElementNames) && DoFieldsFormPrimaryKey(model, ChildObjectName, childElementNames);
        }

        bool DoFieldsFormPrimaryKey(IDataModel model, string objectName, List<string> elementNames)
        {
            IDbMetaObject meta = (IDbMetaObject)model.MetaObjects[objectName];
            // The count check means a subset of a composite key is not treated as the key.
            if (meta.PrimaryKeyCount != elementNames.Count)
            {
                return false;
            }

            return elementNames.All(elementName => meta.Elements[elementName].IsPrimaryKey);
        }

        /// <summary>
        /// Determines whether this instance is equal to the specified object.
        /// </summary>
        /// <param name="obj">Specified object.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is equal to the specified object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is DbRelationship)
            {
                // Equality is by ParentAlias only, which is also how seen-relationship lists look
                // entries up.
                return ParentAlias == ((DbRelationship)obj).ParentAlias;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            if (!String.IsNullOrEmpty(this.ParentAlias))
                return this.ParentAlias.GetHashCode();
            else
                return base.GetHashCode();
        }

        /// <summary>
        /// Runs verification on this instance. Results are logged to the supplied VerificationContext.
        /// </summary>
        /// <param name="context">The verification context.</param>
        /// <param name="contextIndex">The context index.</param>
        /// <param name="contextType">The context type.</param>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            ModelVerificationContext ctx = (ModelVerificationContext) context;
            ModelVerifier verifier = new ModelVerifier();
            verifier.VerifyRelationship(ctx, this);
            // Verification also sets Cardinality, which decides whether SetChildren puts this
            // child into Referenced or Children.
            Cardinality = IsRelationshipOneToOne(ctx.Model) ? RelationshipCardinality.OneToOne : RelationshipCardinality.OneToMany;
        }


        /// <summary>
        /// Determines whether [is referential integrity ok] [the specified db info].
        /// </summary>
        /// <param name="dbInfo">The db info.</param>
        /// <returns>
        /// 	<c>true</c> if [is referential integrity ok] [the specified db info]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsReferentialIntegrityOK(DatabaseInfo dbInfo)
        {
            try
            {
                var provider = dbInfo.GetProvider();
                // Selects any child row with no matching parent row. A null scalar result
                // therefore means no orphans.
                string checkSql = @"
                  SELECT 'x' 
                  FROM " + provider.BuildTableName(ChildSchema, ChildTableName) + @" CHILD
                  WHERE " + BuildChildKeyNotNull() + @"NOT EXISTS 
                  (
                     SELECT 'x' FROM " + provider.BuildTableName(ParentSchema, ParentTableName) + @" PARENT
                     WHERE " + BuildKeyWhere() + ")";

                return provider.ExecuteScalar(checkSql, dbInfo) == null;
            }
            catch (DbProviderException e)
            {
                // Provider errors are rethrown as model errors, with the original kept as the
                // inner exception.
                throw new DbModelException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets the query for orphan records.
        /// </summary>
        /// <param name="dbInfo">The db info.</param>
        /// <param name="model">The model.</param>
        /// <param name="isCount">if set to <c>true</c> [is count].</param>
        public string GetQueryForOrphanRecords(DatabaseInfo dbInfo, DbDataModel model, bool isCount = false)
        {
            StringBuilder builder = new StringBuilder();
            IDbProvider provider = dbInfo.GetProvider();

            // The child table is taken from the model's meta object here, not from ChildSchema or
            // ChildTableName.
            DbMetaObject childMeta = model.MetaObjects[ChildObjectName];

            builder.Append("SELECT ");
            if (isCount)
            {
                builder.Append("COUNT(*)");
            }
            else
            {
                AddElements(builder, provider, childMeta);
            }

            builder.Append("\nFROM ");
            builder.Append(provider.BuildTableName(childMeta.TableSchema, childMeta.TableName));
            builder.Append(" CHILD\n");
            builder.Append("WHERE " + BuildChildKeyNotNull() + "NOT EXISTS (SELECT 'x' FROM " + provider.BuildTableName(ParentSchema, ParentTableName) + " PARENT WHERE " + BuildKeyWhere() + ")");

            return builder.ToString();
        }

        static void AddElements(StringBuilder builder, IDbProvider provider, DbMetaObject child)
        {
            for (int i = 0; i < child.Elements.Count; i++)
            {
                if (i != 0)
                {
                    builder.Append(",");
                }

                // Adds a line break after every third column. For example, six columns give
                // "a,b,c,\nd,e,f".
                if (i != 0 && i % 3 == 0)
                {
                    builder.Append("\n");
                }

                builder.Append(provider.BuildColumnName(child.Elements[i].ColumnName));
            }
        }

        /// <summary>
        /// Child rows with a NULL key part are left out, as the database does not enforce such
        /// keys. For example, two fields give "CHILD.A IS NOT NULL AND CHILD.B IS NOT NULL AND ".
        /// </summary>
        private string BuildChildKeyNotNull()
        {
            return string.Concat(Fields.Select(field => "CHILD." + field.ChildColumnName + " IS NOT NULL AND "));
        }

        /// <summary>
        /// One equality per field, joined with AND. For example, two fields give "CHILD.A =
        /// PARENT.X \nAND CHILD.B = PARENT.Y ".
        /// </summary>
        private string BuildKeyWhere()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < Fields.Count; i++)
            {
                DbRelationshipField field = Fields[i];
                if (i != 0)
                {
                    builder.Append("\nAND ");
                }

                builder.Append("CHILD." + field.ChildColumnName + " = PARENT." + field.ParentColumnName + " ");
            }

            return builder.ToString();
        }
    }
}
