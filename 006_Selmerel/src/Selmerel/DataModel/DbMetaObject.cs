using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
#pragma warning disable 1591

namespace Selmerel.DataModel
{
    /// <summary>
    /// Represents a database table or view.
    /// </summary>
    [Serializable]
    public class DbMetaObject : IDbMetaObject, IMetaObject, INamed, INeedsExpanding, IEmbeddedMember
    {
        /// <summary>
        /// Guards Expand so relationships are resolved only once per instance.
        /// </summary>
        private bool _IsExpanded;
        private string _Name;
        private IDataObject _NullObject;
        private DbMetaObject _Parent;

        [XmlIgnore]
        internal DbDataModel DbDataModel;

        /// <summary>
        /// Gets the child objects of this instance.
        /// </summary>
        [XmlIgnore]
        public DbMetaObjectList Children { get; } = new DbMetaObjectList();

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        [XmlIgnore]
        public bool IsValid { get; } = true;

        /// <summary>
        /// Gets the objects referenced by this instance.
        /// </summary>
        [XmlIgnore]
        public DbMetaObjectList Referenced { get; } = new DbMetaObjectList();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DbMetaObject"/> class.
        /// </summary>
        public DbMetaObject()
        {
            // A definition built here owns fresh data; the internal constructor instead takes the
            // data of the object it copies.
            MetaObjectData = new DbMetaObjectData();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is primitive value collection.
        /// </summary>
        /// <value><c>true</c> if this instance is primitive value collection; otherwise, <c>false</c>.</value>
        public bool IsPrimitiveValueCollection
        {
            get => MetaObjectData.IsPrimitiveValueCollection;
            set => MetaObjectData.IsPrimitiveValueCollection = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is embedded member.
        /// </summary>
        /// <value><c>true</c> if this instance is an embedded member; otherwise, <c>false</c>.</value>
        public bool IsEmbeddedMember
        {
            get => MetaObjectData.IsEmbeddedMember;
            set => MetaObjectData.IsEmbeddedMember = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbMetaObject"/> class.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="container">The container.</param>
        /// <param name="model">The model.</param>
        internal DbMetaObject(DbMetaObject meta, DbMetaObject container, DbDataModel model)
        {
            // Takes the source definition's data, so elements, table name, schema and the view,
            // collection and embedded flags come from the source rather than being rebuilt.
            MetaObjectData = meta.MetaObjectData;
            Name = meta.Name;
            Parent = container;
            DbDataModel = model;
            // AddRange skips blank names and names already present, so members repeated in the
            // source are dropped without an error.
            Children.AddRange(meta.Children.OfType<DbMetaObject>().Cast<DbMetaObject>());
            Referenced.AddRange(meta.Referenced.OfType<DbMetaObject>().Cast<DbMetaObject>());
        }

        /// <summary>
        /// Gets the meta object data.
        /// </summary>
        /// <value>The meta object data.</value>
        [XmlIgnore]
        public DbMetaObjectData MetaObjectData { get; private set; }

		/// <summary>
		/// Measure indicating whether this is a view
		/// </summary>
		[XmlIgnore]
        public bool IsView
        {
            get => MetaObjectData.IsView;
            set => MetaObjectData.IsView = value;
        }


        /// <summary>
        /// A list of <see cref="DbMetaElement"/> (table fields) contained in this meta data set.
        /// </summary>
        public DbMetaElementList Elements
        {
            get => MetaObjectData.Elements;
            set => MetaObjectData.Elements = value;
        }

        /// <summary>
        /// Gets the primary key elements.
        /// </summary>
        /// <value>The primary key elements.</value>
        public DbMetaElementList PrimaryKeyElements
        {
            get
            {
                // Builds a new list on every call, in the order of Elements; adding to it does not
                // change this object.
                DbMetaElementList keyElements = new DbMetaElementList();
                foreach (DbMetaElement element in Elements)
                {
                    if (element.IsPrimaryKey)
                    {
                        keyElements.Add(element);
                    }
                }

                return keyElements;
            }
        }

        /// <summary>
        /// Parent of this object.
        /// </summary>
        [XmlIgnore]
        public DbMetaObject Parent
        {
            get => _Parent;
            set => _Parent = value;
        }

        /// <summary>
        /// Gets or sets the type of the entity.
        /// </summary>
        /// <value>The type of the entity.</value>
        public DataModelEntityType EntityType { get; set; }

        /// <summary>
        /// Gets or sets the type of the dimension.
        /// </summary>
        /// <value>The type of the dimension.</value>
        public DimensionType DimensionType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has elements with default values.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has elements with default values; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public bool HasElementsWithDefaultValues => false;

        /// <summary>
        /// Expands this instance.
        /// </summary>
        public void Expand()
        {
            // Objects without a model cannot be expanded, and calling Expand again does nothing. A
            // null seenBefore means the top-level call tracks no visited relationships.
            if (DbDataModel != null)
            {
                if (!_IsExpanded)
                {
                    SetReferences(DbDataModel, null);
                    _IsExpanded = true;
                }
            }
        }

        private static DbRelationship BuildRelationship(DbMetaObject referencedObject, DbMetaObject childObject, RelationshipType relationshipType)
        {

            // Relationships built here are not checked on keys, while a new DbRelationship
            // defaults to CheckKeys true.
            return new DbRelationship
            {
                ParentObjectName = referencedObject.Name,
                ChildObjectName = childObject.Name,
                RelationshipType = relationshipType,
                ParentTableName = referencedObject.TableName,
                ChildTableName = childObject.TableName,
                CheckKeys = false
            };
        }

        /// <summary>
        /// Determines whether this instance is equal to the specified object.
        /// </summary>
        /// <param name="obj">The specified object.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is equal to the specified object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is DbMetaObject)
            {
                // Equality is an ordinal, case-sensitive comparison of Name only; table name and
                // schema are ignored.
                return String.CompareOrdinal(Name, ((DbMetaObject) obj).Name) == 0;
            }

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
            return Name?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Fills the object from table.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="table">The table.</param>
        public static void FillObjectFromTable(DbMetaObject meta, Table table)
        {
            // Recursive: columns of a complex member become its elements, and nested complex
            // members go into the member's Referenced list. Top-level complex members go into
            // Children.
            DbMetaObject AddComplexColumns(TableComplexMember member, DbMetaObject memberMeta)
            {
                foreach (TableColumn childColumn in member.Columns)
                {
                    DbMetaElement childElement = new DbMetaElement
                    {
                        Name = childColumn.Name,
                        DataType = childColumn.DataType,
                        Type = childColumn.Type,
                        Length = childColumn.Length
                    };

                    memberMeta.Elements.Add(childElement);
                }

                foreach (TableComplexMember complexMember in member.ComplexMembers)
                {
                    DbMetaObject childComplexMeta = new DbMetaObject {Name = complexMember.Name};
                    memberMeta.Referenced.Add(AddComplexColumns(complexMember, childComplexMeta));
                }

                return memberMeta;
            }

            void AddColumn(TableColumn column)
            {
                var element = new DbMetaElement(column);
                var uniqueName = element.Name;
                var uniqueIndex = 1;
                // Names that collide after MakeValidName get a numeric suffix. For example, if
                // "Id" exists, the next one becomes "Id1", then "Id2".
                while (meta.Elements.Contains(uniqueName))
                {
                    uniqueName = $"{element.Name}{uniqueIndex++}";
                }
                element.Name = uniqueName;
                //Setting this for extracting the smart defaults such as Start EndDates for SCDs during table load
                element.ScdFieldType = column.ScdFieldType;
                element.FactFieldType = column.FactFieldType;
                element.ActiveValue = column.ActiveValue;
                element.InactiveValue = column.InactiveValue;
                element.RelatedScdFieldName = column.RelatedScdFieldName;
                meta.Elements.Add(element);
            }

            // Name is the valid identifier; TableName keeps the raw name that is used in SQL.
            meta.Name = Common.MakeValidName(table.Name);
            meta.TableName = table.Name;
            meta.TableSchema = table.Schema;
            // Plain columns are added first, so they claim their names before collection and
            // complex members are turned into child objects.
            foreach (TableColumn column in table.Columns.Where(item => !item.HasCollections))
            {
                AddColumn(column);
            }

            foreach (TableColumn scalarColumn in table.Columns.Where(item => item.HasCollections))
            {
                // A collection column becomes a child object with a single "Value" element. The
                // primitive-collection flag keeps it when RemoveRelationshipMembers clears
                // relationship members.
                DbMetaObject childMeta = new DbMetaObject {Name = scalarColumn.Name, IsPrimitiveValueCollection = true};
                DbMetaElement childElement = new DbMetaElement
                {
                    Name = "Value",
                    DataType = scalarColumn.DataType,
                    Type = scalarColumn.Type,
                    Length = scalarColumn.Length
                };

                childMeta.Elements.Add(childElement);
                meta.Children.Add(childMeta);
            }

            foreach (TableComplexMember complexMember in table.ComplexMembers)
            {
                // The embedded flag likewise keeps this child when relationship members are
                // cleared.
                DbMetaObject childComplexMeta = new DbMetaObject {Name = complexMember.Name, IsEmbeddedMember = true};
                meta.Children.Add(AddComplexColumns(complexMember, childComplexMeta));
            }
        }

        /// <summary>
        /// Gets the table.
        /// </summary>
        public Table GetTable()
        {
            // Only this object's own elements become columns; child and referenced objects are not
            // included. Columns take the element Name, not ColumnName.
            Table table = new Table {Name = TableName, Schema = TableSchema};
            foreach (DbMetaElement element in Elements)
            {
                TableColumn column = new TableColumn
                {
                    Name = element.Name,
                    DataType = element.DataType,
                    AllowsNull = element.AllowsNull,
                    IsPrimaryKey = element.IsPrimaryKey,
                    Length = element.Length,
                    ScdFieldType = element.ScdFieldType,
                    FactFieldType = element.FactFieldType
                };

                table.Columns.Add(column);
            }

            return table;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Sets the references.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="seenBefore">The seen before.</param>
        public void SetReferences(DbDataModel model, DbRelationshipList seenBefore)
        {
            {
                // Referenced objects are resolved before children. Each step first strips members
                // it added earlier, so calling again rebuilds them rather than adding them twice.
                SetReferenced(this, model, seenBefore);
                SetChildren(this, model, seenBefore);
            }
        }

        /// <summary>
        /// Sets the referenced.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="model">The model.</param>
        /// <param name="seenBefore">The seen before.</param>
        public void SetReferenced(DbMetaObject container, DbDataModel model, DbRelationshipList seenBefore)
        {
            {
                // Clears members added by an earlier pass; primitive collections and embedded
                // members stay.
                RemoveRelationshipMembers(container.Referenced);
                // Falls back to Name when the object has no table name.
                string tableName = container.MetaObjectData?.TableName ?? container.Name;
                // For a nested object, drops relationships that point back at its own alias or at
                // its parent's name, so the tree does not walk back up.
                foreach (DbRelationship relationship in model.Relationships.GetReferencedOrParents(tableName).Where(
                             o => container.Parent == null ||
                                  !(o.ParentAlias == container.Name || o.ParentTableName == container.Parent.Name)))
                {
                    // When the caller supplies seenBefore, a parent alias already on the path is
                    // skipped to stop cycles.
                    if (seenBefore != null && seenBefore.Contains(relationship.ParentAlias))
                    {
                        continue;
                    }

                    // The relationship is pushed for the duration of this step and popped again
                    // below.
                    int seenIndex = seenBefore?.Add(relationship) ?? -1;
                    if (relationship.ChildObjectName == tableName)
                    {
                        // && binds tighter than ||, so this skips either a link back to the parent
                        // or any relationship without a parent alias.
                        if (container.Parent != null && 
                            relationship.ParentObjectName == container.Parent.Name ||
                            string.IsNullOrWhiteSpace(relationship.ParentAlias))
                        {
                            continue;
                        }
                        var parent = model.MetaObjects[relationship.ParentObjectName];
                        // Each alias gets its own instance, so one table can appear several times
                        // under different names.
                        DbMetaObject child = new DbMetaObject(parent, container, model)
                        {
                            
                            Name = relationship.ParentAlias
                        };
                        // Stored under the alias, which is also the object's Name.
                        container.Referenced.AddReferenced(child, relationship.ParentAlias);
                        child.Parent = container;
                    }

                    seenBefore?.RemoveAt(seenIndex);
                }
            }
        }

        /// <summary>
        /// Sets the children.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="model">The model.</param>
        /// <param name="seenBefore">The seen before.</param>
        public void SetChildren(DbMetaObject container, DbDataModel model, DbRelationshipList seenBefore)
        {
            RemoveRelationshipMembers(container.Children);
            // Looks relationships up by Name first and falls back to TableName.
            // reachedWithoutAlias is true only when the lookup by Name found results.
            DbRelationship[] childRelationships = model.Relationships.GetChildren(container.Name);
            bool reachedWithoutAlias = true;
            if (childRelationships.Length < 1)
            {
                childRelationships = model.Relationships.GetChildren(container.TableName);
                reachedWithoutAlias = false;
            }

            foreach (DbRelationship relationship in childRelationships)
            {
                if (seenBefore != null && seenBefore.Contains(relationship.ParentAlias))
                {
                    continue;
                }

                int seenIndex = seenBefore?.Add(relationship) ?? -1;
                // A child alias already present is not added again.
                if (container.Children.Contains(relationship.ChildAlias))
                {
                    continue;
                }

                if (container.Name == relationship.ChildObjectName && container.Children.Contains(relationship.ChildObjectName))
                {
                    continue;
                }

                // Stops the parent from being added again as its own child.
                if (reachedWithoutAlias && container.Parent?.Name == relationship.ChildAlias)
                {
                    continue;
                }

                DbMetaObject child = new DbMetaObject(model.MetaObjects[relationship.ChildObjectName], container, model)
                {
                    Parent = container,
                    Name = relationship.ChildAlias
                };

                // One-to-one relationships go to Referenced; all others become Children.
                // Cardinality is set by DbRelationship.Verify.
                if (relationship.Cardinality == RelationshipCardinality.OneToOne)
                {
                    container.Referenced.Add(child);
                }
                else
                {
                    container.Children.Add(child);
                }

                seenBefore?.RemoveAt(seenIndex);
            }
        }

        /// <summary>
        /// ToArray takes a snapshot first, because removing from the list while enumerating it
        /// would break the enumeration.
        /// </summary>
        private static void RemoveRelationshipMembers(DbMetaObjectList list)
        {
            foreach (IMetaObject childObject in
                     list.Cast<IMetaObject>().Where(item =>
                         !item.IsPrimitiveValueCollection() &&
                         !item.IsEmbeddedObject()).ToArray())
            {
                list.Remove(childObject.Name);
            }
        }

        /// <summary>
        /// Gets or sets the table name.
        /// </summary>
        /// <value>The name of the table.</value>
        [XmlIgnore]
        public string TableName
        {
            get => MetaObjectData.TableName;
            set => MetaObjectData.TableName = value;
        }

        /// <summary>
        /// Gets or sets the table schema.
        /// </summary>
        /// <value>The table schema.</value>
        [XmlIgnore]
        public string TableSchema
        {
            get => MetaObjectData.TableSchema;
            set => MetaObjectData.TableSchema = value;
        }


        /// <summary>
        /// Gets the number of the primary key records.
        /// </summary>
        /// <value>The primary key count.</value>
        [XmlIgnore]
        public int PrimaryKeyCount => MetaObjectData.PrimaryKeyCount;


        [XmlIgnore]
        IDbMetaElementList IDbMetaObject.Elements => Elements;

        [XmlIgnore]
        IDbMetaElementList IDbMetaObject.PrimaryKeyElements => PrimaryKeyElements;

        [XmlIgnore]
        IDbMetaObjectList IDbMetaObject.Children => Children;

        [XmlIgnore]
        IMetaObjectList IMetaObject.Children => Children;

        /// <summary>
        /// Gets and sets the name.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        [XmlIgnore]
        IMetaElementList IMetaObject.Elements => Elements;

        [XmlIgnore]
        IMetaObject IMetaObject.Parent => _Parent;


        [XmlIgnore]
        IDbMetaObjectList IDbMetaObject.Referenced => Referenced;

        [XmlIgnore]
        IMetaObjectList IMetaObject.Referenced => Referenced;

        /// <summary>
        /// Gets the index of the element given an element name.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        public int GetElementIndex(string memberName)
        {
            return Elements.IndexOf(memberName);
        }

        /// <summary>
        /// Gets the index of the child given a child name.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        public int GetChildIndex(string memberName)
        {
            return Children.IndexOf(memberName);
        }

        /// <summary>
        /// Gets the index of the referenced given a referenced object name.
        /// </summary>
        /// <param name="memberName">Name of the member.</param>
        public int GetReferencedIndex(string memberName)
        {
            return Referenced.IndexOf(memberName);
        }

        /// <summary>
        /// Gets the NullObject.
        /// </summary>
        /// <value>The null object.</value>
        public IDataObject NullObject
        {
            get
            {
                // Created on first access and then reused for this instance.
                if (_NullObject == null)
                {
                    _NullObject = CreateNew();
                }

                return _NullObject;
            }
        }

        /// <summary>
        /// Creates a new IDataObject based on this meta object.
        /// </summary>
        public IDataObject CreateNew()
        {
            return new CDataObject(this, null);
        }
    }
}
