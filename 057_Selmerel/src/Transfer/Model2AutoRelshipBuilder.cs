/*
 * Infers parent-child relationships in a data model from matching column names. A table with a
 * primary key becomes a parent of any other non-query table that has every key column by name and
 * data type, provided none of those columns is already a foreign key. Existing model relationships
 * are scanned first so their child columns are excluded. Each inferred relationship that is
 * accepted then claims its own child columns, so later candidates cannot reuse them. Results are
 * kept one per parent alias.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class Model2AutoRelshipBuilder
    {
        private readonly DataModelDocumentBase Model;

        /// <summary>
        /// Maps each child-side element already used as a foreign key to the relationship that
        /// claimed it; the first relationship to reach an element keeps it.
        /// </summary>
        private readonly Dictionary<IMetaElement, FlowDocumentItemRelationship> ForeignKeys =
            new Dictionary<IMetaElement, FlowDocumentItemRelationship>();

        /// <summary>
        /// Accepted inferred relationships keyed by ParentAlias; a later relationship with an alias
        /// already present is dropped.
        /// </summary>
        private readonly Dictionary<string, FlowDocumentItemRelationship> Relships =
            new Dictionary<string, FlowDocumentItemRelationship>();

        public Model2AutoRelshipBuilder(DataModelDocumentBase model)
        {
            Model = model;
        }

        public IEnumerable<FlowDocumentItemRelationship> InferRelationshipsFromNames()
        {
            // Both maps are rebuilt on each call, so inference starts only from the model's
            // current relationships.
            Relships.Clear();
            GetForeignKeysForExistingRelationships();
            foreach (FlowDocumentItemAction parent in Model.Actions)
                InferRelationshipsFromNames(parent);
            // Values is a live view of the dictionary, so a later call, which clears it, also
            // empties what an earlier caller holds.
            return Relships.Values;
        }

        private void GetForeignKeysForExistingRelationships()
        {
            ForeignKeys.Clear();
            foreach (var relship in Model.Relationships)
                GetForeignKey(relship);
        }

        private void GetForeignKey(FlowDocumentItemRelationship relship)
        {
            // Each relationship field is resolved to the child action's element, and elements
            // already in the map are skipped, so earlier relationships win.
            foreach (var childElement in relship.Elements.Select(field => Model.GetElement(relship.ChildActionName, field.ChildElement)).Where(childElement => !ForeignKeys.ContainsKey(childElement)))
                ForeignKeys.Add(childElement, relship);
        }

        /// <summary>
        /// Searches for PrimaryKeys and infers relationships based on those.
        /// </summary>
        private void InferRelationshipsFromNames(FlowDocumentItemAction parent)
        {
            // Materialised once, because the key is checked against every other action.
            var parentPrimaryKey = Model.GetPrimaryKeyFields(parent.Name)?.ToArray();

            // If parent has no primary keys, parent cannot be linked
            if (parentPrimaryKey == null || parentPrimaryKey.Length == 0)
                return;

            foreach (FlowDocumentItemAction child in Model.Actions)
            {
                // A table is never inferred to reference itself.
                if (child.Name == parent.Name)
                    continue;

                // Example: parent Orders with key OrderID (int); a child that has an int OrderID
                // column, not marked as a foreign key and not yet claimed, passes this check.
                if (!ContainsAllElements(child, parentPrimaryKey))
                    continue;

                // Query objects are never made children, even when their columns match.
                if (Model.GetTableInfo(child.Name).TableType == TableObjectTypes.Query)
                    continue;

                AddRelationship(parent, child, parentPrimaryKey);
            }
        }

        private void AddRelationship(FlowDocumentItemAction parent, FlowDocumentItemAction child, IMetaElement[] keyElements)
        {
            // create fk
            var foreignKey = CreateForeignKey(parent, child, keyElements);
            
            // create relationship
            var rev = new Model2ReverseEngineer(Model.DbInfo, Model, null);
            // A null result means no relationship could be built from the key, and nothing is
            // recorded.
            var relationship = rev.CreateRelationShipForFK(foreignKey);

            if (relationship == null)
                return;

            /* check loop */
            var list = new FlowDocumentRelationshipList();
            // The circular check runs against a snapshot of the relationships accepted so far in
            // this run.
            list.AddRange(Relships.Values);

            var loopRelship = Model.FindCheckCircular(new[] { relationship }, list);

            if (Relships.ContainsKey(relationship.ParentAlias))
                return;

            // Rejected when the relationship reported by the circular check links the same parent
            // and child actions as the new one.
            if (loopRelship?.ChildActionName == relationship.ChildActionName && loopRelship?.ParentActionName == relationship.ParentActionName)
                return;

            Relships.Add(relationship.ParentAlias, relationship);
            // Claims the new child columns so that ContainsAllElements rejects them for later
            // parents in the same run.
            GetForeignKey(relationship);
        }

        private ForeignKey CreateForeignKey(FlowDocumentItemAction parent, FlowDocumentItemAction child, IMetaElement[] keyElements)
        {
            var parentTableInfo = Model.GetTableInfo(parent.Name);
            var childTableInfo = Model.GetTableInfo(child.Name);

            // ActionName is set on these objects before the TableInfo instances for the foreign
            // key are constructed from them.
            parentTableInfo.ActionName = parent.Name;
            childTableInfo.ActionName = child.Name;

            // The child table is the referencing side and the parent the referenced side; each key
            // column is paired with the same-named column on both sides.
            var relationship = new ForeignKey(new TableInfo(childTableInfo), new TableInfo(parentTableInfo));
            keyElements.Select(field => new ForeignKeyColumn(field.Name, field.Name)).ForEach(relationship.Columns.Add);

            return relationship;
        }

        private bool ContainsAllElements(FlowDocumentItemAction child, IMetaElement[] parentPrimaryKey)
        {
            foreach (var parentColumn in parentPrimaryKey)
            {
                //Check if the child table contains the column
                if (!Model.GetMeta(child.Name).Elements.Contains(parentColumn.Name))
                    return false;

                // if child table contains the field then check if it is an FK or not
                var childField = Model.GetElement(child.Name, parentColumn.Name);
                // The column is rejected if the model already marks it as a foreign key, or if an
                // existing or newly accepted relationship has claimed it.
                if (Model.IsForeignKey(child.Name, childField.Name) || ForeignKeys.ContainsKey(childField))
                    return false;
                
                // PK and FK has to be of same data type
                if (childField.DataType != parentColumn.DataType)
                    return false;
            }

            // Reached only when every parent key column passed all three checks.
            return true;
        }
    }
}
