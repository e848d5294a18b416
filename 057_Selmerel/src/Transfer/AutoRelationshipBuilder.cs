/*
 * Infers parent-child relationships in a data model from matching field names. For each entity
 * with primary key fields, every other table-type entity whose layout has a same-named field for
 * each key field, none of them marked as a foreign key, becomes a child. The model's existing
 * relationships are indexed by their string form first, so an inferred relationship that matches
 * an existing one, or one already inferred, is skipped. Results build up in a dictionary kept on
 * the instance and are returned as its values.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class AutoRelationshipBuilder
    {
        readonly DataModelDocumentBase Model;

        readonly Dictionary<IMetaElement, FlowDocumentItemRelationship> ForeignKeys =
            new Dictionary<IMetaElement, FlowDocumentItemRelationship>();

        /// <summary>
        /// Existing model relationships keyed by ToString(). This is filled at the start of the
        /// public method and used only to filter inferred duplicates.
        /// </summary>
        readonly Dictionary<string, FlowDocumentItemRelationship> ModelRelationships =
            new Dictionary<string, FlowDocumentItemRelationship>();

        /// <summary>
        /// Inferred relationships keyed by ToString(). The key also serves as the duplicate check
        /// across all parents.
        /// </summary>
        readonly Dictionary<string, FlowDocumentItemRelationship> Relationships =
            new Dictionary<string, FlowDocumentItemRelationship>();

        public AutoRelationshipBuilder(DataModelDocumentBase model)
        {
            Model = model;
        }

        public IEnumerable<FlowDocumentItemRelationship> InferRelationshipsFromNames()
        {
            Model.Relationships.ForEach(item => ModelRelationships[item.ToString()] = item);

            Model.Entities.ForEach(InferRelationshipsFromNames);

            return Relationships.Values;
        }

        private void InferRelationshipsFromNames(FlowDocumentItemAction parent)
        {
            var parentPrimaryKey = Model.GetPrimaryKeyFields(parent.Name)?.ToArray();

            // An entity with no primary key fields, whether null or empty, can't act as a parent.
            if (parentPrimaryKey == null || parentPrimaryKey.Length == 0)
                return;

            // This is a lazy filter that runs inside the foreach below. Example: parent key
            // CustomerId; Orders qualifies only if it is a plain table whose layout has a
            // CustomerId field with IsForeignKey false.
            var children = Model.Entities.Where(childAction =>
            {
                if (childAction.Name == parent.Name)
                    return false;

                var childTableInfo = Model.GetTableInfo(childAction.Name);

                if (childTableInfo is null || childTableInfo.TableType != TableObjectTypes.Table)
                    return false;

                // The cast assumes that table-type entities carry DataModelItemDataEntityTable and
                // throws otherwise.
                var itemData = (DataModelItemDataEntityTable)childAction.ItemData;

                // A field that is not a DbLayoutField yields null, which is not equal to false, so
                // such a field disqualifies the child.
                if (!parentPrimaryKey.All(item => itemData.DbLayout.Fields.TryGet(item.Name, out var field) && (field as DbLayoutField)?.IsForeignKey == false))
                    return false;

                return true;
            });

            void BuildRelationship(FlowDocumentItemAction child, IMetaElement[] keyElements)
            {
                var childLayout = ((DataModelItemDataEntityTable)child.ItemData).DbLayout;

                var relationship = new FlowDocumentItemRelationship
                {
                    ParentActionName = parent.Name,
                    ChildActionName = child.Name
                };

                // Each element pairs a parent key field with the child field of the same name.
                keyElements.ForEach(item => relationship.Elements.Add(new FlowDocumentRelationshipElement { ParentElement = item.Name, ChildElement = item.Name }));

                // OfType drops fields that aren't IColumn. If none remain, All returns true and
                // the relationship counts as mandatory.
                relationship.IsMandatory = keyElements.Select(item => childLayout.Fields[item.Name, true]).OfType<IColumn>()
                    .All(item => !item.AllowsNull);

                // The relationship is OneToOne when every matching child column is also a child
                // primary key, for example when the child's key equals the parent's key. Otherwise
                // it is OneToMany.
                relationship.RelationshipType =
                    keyElements.Select(item => childLayout.Fields[item.Name, true]).OfType<IColumn>().All(item => item.IsPrimaryKey)
                        ? RelationshipType.OneToOne
                        : RelationshipType.OneToMany;

                if (!ModelRelationships.ContainsKey(relationship.ToString()) &&
                    !Relationships.ContainsKey(relationship.ToString()))
                {
                    Relationships.Add(relationship.ToString(), relationship);
                }
            }

            foreach (var child in children)
            {
                BuildRelationship(child, parentPrimaryKey);
            }
        }
    }
}
