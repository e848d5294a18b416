/*
 * Keeps an ordered, serializable list of relationships between model objects, plus three lookup
 * maps kept in step with it. The first map goes from each relationship's composite key to its list
 * position, and the other two go from child object name and from parent object name to the
 * relationships that use them. Add validates a relationship, inserts it, fills every map and
 * raises RelationshipsModified. The set, remove and clear hooks keep the maps current when items
 * change through the list. IndexOf, Contains and the string indexer resolve composite keys, while
 * GetChildren and GetReferencedOrParents read the object-name maps. PerformPostLoad copies schema
 * and table names from the owning data model onto each relationship.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Represents the list of database relationship objects along with their properties. 
    /// </summary>
    /// <seealso cref="System.Collections.CollectionBase" />
    /// <seealso cref="System.Collections.IList" />
    /// <seealso cref="Selmerel.Core.IRelationshipList" />
    [Serializable]
    public class DbRelationshipList : DbRelationships, IRelationshipList, IEnumerable<DbRelationship>
    {
        /// <summary>
        /// Represents the Child hash.
        /// </summary>
        private readonly Dictionary<string, List<DbRelationship>> _ChildHash = new();

        /// <summary>
        /// Represents the Name hash.
        /// </summary>
        private readonly Hashtable _NameHash = new();

        /// <summary>
        /// Represents the Parent hash.
        /// </summary>
        private readonly Dictionary<string, List<DbRelationship>> _ParentHash = new();

        /// <summary>
        /// used by newly created relationship object
        /// </summary>
        public DbRelationshipList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbRelationshipList"/> class. 
        /// </summary>
        /// <param name="model">IDbDataModel object.</param>
        public DbRelationshipList(DbDataModel model)
        {
            // DataModel has no setter, so it can only be given here; a list built with the
            // parameterless constructor keeps it null, which makes PerformPostLoad do nothing.
            DataModel = model;
        }

        /// <summary>
        /// Raised only at the end of Add; removing, replacing through the indexer or clearing does
        /// not raise it.
        /// </summary>
        public event RelationshipListModifiedHandler RelationshipsModified;

        /// <summary>
        /// Gets the data model.
        /// </summary>
        /// <value>
        /// The data model.
        /// </value>
        [XmlIgnore]
        public DbDataModel DataModel { get; }

        /// <summary>
        /// Gets or sets the at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="System.Object" />.
        /// </value>
        /// <param name="index">The index.</param>
        public DbRelationship this[int index]
        {
            // The as cast yields null for an element that is not a DbRelationship instead of
            // throwing.
            get => List[index] as DbRelationship;
            // Assigning through List runs the OnSetComplete hook, which moves the old and new
            // items between the lookup maps and rebuilds the name map.
            set => List[index] = value;
        }

        /// <summary>
        /// index operator
        /// </summary>
        public DbRelationship this[string name]
        {
            get
            {
                // The name here is the composite key built by GetUniqueIdentifier, not a plain
                // alias.
                var index = IndexOf(name);

                if (index < 0)
                {
                    // Unlike IndexOf, which reports a missing key as -1, the indexer turns it into
                    // a DbModelException.
                    throw new DbModelException(string.Format(Localizable.Messages.RelationshipAliasP0DoesNotEixst.Text, name));
                }

                return this[index];
            }
        }

        public int IndexOf(string name)
        {
            // Hashtable rejects a null key, so null and empty names are answered with -1 before
            // the lookup.
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }

            // The Hashtable indexer returns null for a missing key rather than throwing; stored
            // positions come back boxed and are unboxed by Convert.ToInt32.
            var index = _NameHash[name];

            return index == null ? -1 : Convert.ToInt32(index);
        }

        /// <summary>
        /// Finds the specified parent object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="childObject">The child object.</param>
        public IRelationship Find(string parentObject, string childObject)
        {
            // Linear scan comparing object names, not aliases, so the first relationship added for
            // a parent and child pair wins when several exist.
            foreach (IRelationship item in this)
            {
                if (item.ParentObjectName == parentObject && item.ChildObjectName == childObject)
                {
                    return item;
                }
            }

            return null;
        }

        public DbRelationship[] ToArray()
        {
            // Copies into a new array, so the caller may change the result or the list without
            // affecting the other.
            var list = new List<DbRelationship>(Count);

            foreach (DbRelationship obj in this)
            {
                list.Add(obj);
            }
            return list.ToArray();
        }

        /// <summary>
        /// add relationship
        /// </summary>
        public int Add(DbRelationship relationship)
        {
            // Both object names are required because they become keys of the child and parent
            // maps, which reject null keys.
            if (string.IsNullOrEmpty(relationship.ParentObjectName))
            {
                throw new DbModelException(Localizable.Messages.ParentObjectNameIsNotValid.Text);
            }
            if (string.IsNullOrEmpty(relationship.ChildObjectName))
            {
                throw new DbModelException(Localizable.Messages.ChildObjectNameIsNotValid.Text);
            }

            // Runs before List.Add so a duplicate composite key leaves the list and all maps
            // untouched.
            CheckForDuplicate(relationship);

            var index = List.Add(relationship);
            // The position returned by List.Add is stored under the composite key; keys are unique
            // because CheckForDuplicate has already rejected a repeat.
            _NameHash[GetUniqueIdentifier(relationship)] = index;
            AddToChildAndParentHashTables(relationship);

            // Raised after every map is updated, so handlers that query the list see the new
            // relationship in all lookups.
            RelationshipsModified?.Invoke(new EventArgs()); 
            
            return index;
        }

        /// <summary>
        /// Adds to child and parent hash tables.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        private void AddToChildAndParentHashTables(DbRelationship relationship)
        {
            // A relationship is filed under its child object name here and under its parent object
            // name below, which is what lets GetReferencedOrParents and GetChildren answer without
            // scanning.
            List<DbRelationship> childList;
            if (!_ChildHash.TryGetValue(relationship.ChildObjectName, out childList))
            {
                childList = new List<DbRelationship>();
                _ChildHash.Add(relationship.ChildObjectName, childList);
            }
            childList.Add(relationship);

            List<DbRelationship> parentList;
            if (!_ParentHash.TryGetValue(relationship.ParentObjectName, out parentList))
            {
                parentList = new List<DbRelationship>();
                _ParentHash.Add(relationship.ParentObjectName, parentList);
            }
            parentList.Add(relationship);
        }

        /// <summary>
        /// Removes from child and parent hash tables.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        private void RemoveFromChildAndParentHashTables(DbRelationship relationship)
        {
            if (_ChildHash.TryGetValue(relationship.ChildObjectName, out var childList))
            {
                // Matching by reference removes only this instance; an equal but separate
                // relationship object stays listed. An emptied list stays in the map, and later
                // lookups return an empty array.
                childList.RemoveAll(item => ReferenceEquals(item, relationship));
            }
            if (_ParentHash.TryGetValue(relationship.ParentObjectName, out var parentList))
            {
                parentList.RemoveAll(item => ReferenceEquals(item, relationship));
            }
        }

        /// <summary>
        /// Load relationship
        /// </summary>
        public void PerformPostLoad()
        {
            // Meant to be called once the list is filled, for example after loading, so each
            // relationship's schema and table names come from the parent and child meta objects of
            // the current model.
            foreach (DbRelationship item in this)
            {
                AddSchemaAndTableInfo(item);
            }
        }

        /// <summary>
        /// Add schema, table info from corresponding metaobject.
        /// </summary>
        /// <param name="relationship"></param>
        private void AddSchemaAndTableInfo(DbRelationship relationship)
        {
            if (DataModel == null)
            {
                return;
            }

            // parent
            var metaObject = DataModel.MetaObjects[relationship.ParentObjectName];
            relationship.ParentSchema = metaObject.TableSchema;
            relationship.ParentTableName = metaObject.TableName;

            // child
            metaObject = DataModel.MetaObjects[relationship.ChildObjectName];
            relationship.ChildSchema = metaObject.TableSchema;
            relationship.ChildTableName = metaObject.TableName;
        }

        /// <summary>
        /// replace exsting relationship (gui use only)
        /// </summary>
        public void Replace(DbRelationship relationship, DbRelationship newRelationship)
        {
            try
            {
                // The old relationship is located through its composite key, so its aliases and
                // first field must still match what was stored when it was added.
                var index = IndexOf(GetUniqueIdentifier(relationship));
                RemoveAt(index);
                Add(newRelationship);
            }
            catch (DbModelException exception)
            {
                // If adding the new relationship fails, the original is put back, at the end of
                // the list, before the exception is passed on.
                Add(relationship);
                throw exception;
            }
        }

        /// <summary>
        /// Checks for duplicate.
        /// </summary>
        /// <param name="relationship">The relationship.</param>
        /// <exception cref="Selmerel.DataModel.DbModelDuplicationObjectException"></exception>
        private void CheckForDuplicate(DbRelationship relationship)
        {
            // Contains looks up the composite key, so two relationships clash only when both
            // aliases and both first-field column names match.
            if (Contains(GetUniqueIdentifier(relationship)))
            {
                throw new DbModelDuplicationObjectException(
                    string.Format(
                        Localizable.Messages.AnotherRelationshipWithNameP0AlreadyExistsInTheModel.Text,
                        relationship.ParentAlias + relationship.ChildAlias));
            }
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            // CollectionBase calls this after a slot is overwritten: the old item leaves the
            // object-name maps, the new one joins them, and the name map is rebuilt so the new
            // item's key points at the slot.
            RemoveFromChildAndParentHashTables((DbRelationship)oldValue);
            AddToChildAndParentHashTables((DbRelationship)newValue);
            ReassignHashIndexes();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            var relation = (DbRelationship)value;
            // ReassignHashIndexes rebuilds the whole name map because a removal shifts later items
            // down; for example, removing position 1 of three moves the item at position 2 to
            // position 1.
            _NameHash.Remove(GetUniqueIdentifier(relation));
            RemoveFromChildAndParentHashTables(relation);
            ReassignHashIndexes();
        }

        /// <summary>
        /// Builds the key from the aliases and the first field's column names, with blank columns
        /// reduced to empty. ParentAlias "Order", parent column "Id", ChildAlias "Line", child
        /// column "OrderId" gives "Order_Id_Line_OrderId"; with no fields it gives "Order__Line_".
        /// </summary>
        protected string GetUniqueIdentifier(DbRelationship relationship)
        {
            string parentColumnName = string.Empty;
            string childColumnName = string.Empty;
            if (relationship.Fields != null && relationship.Fields.Count > 0)
            {
                childColumnName = string.IsNullOrWhiteSpace(relationship.Fields[0].ChildColumnName) ? string.Empty : relationship.Fields[0].ChildColumnName;
                parentColumnName = string.IsNullOrWhiteSpace(relationship.Fields[0].ParentColumnName) ? string.Empty : relationship.Fields[0].ParentColumnName;
            }

            return relationship.ParentAlias + "_" + parentColumnName + "_" + relationship.ChildAlias + "_" + childColumnName;
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            // The name map and the parent and child lookups are all cleared here.
            _NameHash.Clear();
            _ChildHash.Clear();
            _ParentHash.Clear();
        }

        private void ReassignHashIndexes()
        {
            // Clearing first drops keys of removed items, then each remaining item is filed under
            // its current position.
            _NameHash.Clear();
            for (int index = 0; index < Count; ++index)
            {
                var relation = this[index];
                _NameHash[GetUniqueIdentifier(relation)] = index;
            }
        }

        public int IndexOf(DbRelationship relationship)
        {
            // Position by object identity through the underlying list, independent of the name
            // map.
            return List.IndexOf(relationship);
        }

        public bool Contains(string parentAlias)
        {
            // Despite the parameter name, the argument is looked up as a composite key in the name
            // map.
            return IndexOf(parentAlias) >= 0;
        }

        public DbRelationship[] GetChildren(string name)
        {
            // The parent map is keyed by parent object name, so this returns the relationships in
            // which the name is the parent; the copy protects the stored list.
            return _ParentHash.TryGetValue(name, out var results) ? 
                results.ToArray() : Array.Empty<DbRelationship>();
        }

        /// <summary>
        /// Returns a DbRelationship array of only the parents of the given element name
        /// </summary>
        public DbRelationship[] GetReferencedOrParents(string name)
        {
            if (name == null)
            {
                return Array.Empty<DbRelationship>();
            }

            // The child map is keyed by child object name, so the result holds the relationships
            // in which the given name is the child.
            if (_ChildHash.TryGetValue(name, out var results))
            {
                return results.ToArray();
            }

            return Array.Empty<DbRelationship>();
        }

        public DbRelationship GetParentChildRelationship(string child)
        {
            foreach (DbRelationship relation in this)
            {
                // Returns the first relationship of type Parent whose child object is the given
                // name, or null after a full scan.
                if (relation.RelationshipType == RelationshipType.Parent && relation.ChildObjectName == child)
                {
                    return relation;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
        /// </returns>
        public new IEnumerator<DbRelationship> GetEnumerator()
        {
            // Hides the non-generic enumerator so foreach over this type yields DbRelationship
            // directly; each element is cast, so a foreign item would throw InvalidCastException.
            foreach (DbRelationship relationship in List)
            {
                yield return relationship;
            }
        }
    }
}
