/*
 * Checks the relationships and entity actions of one data model document and reports each problem
 * to a DataModel2DocumentVerifier as an error, keyed by a location string that usually starts with
 * the document name. Verify is the only entry point: it runs a circular-dependency check, then
 * checks each relationship, then each action, then checks across all relationships. Which checks
 * run depends on the verifier's VerificationMode, and some run only for ForwardEngineering while
 * others run only outside it. Every check reads the shared DataModel, and none of them changes it,
 * so the order of calls affects only the order of the messages.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;

namespace Selmerel.Transfer
{
    public class RelationshipsVerifier
    {
        /// <summary>
        /// The document whose Relationships, Actions, DataProvider and element lookup every check
        /// reads; set once in the constructor and visible to subclasses.
        /// </summary>
        protected readonly DataModelDocumentBase DataModel;

        public RelationshipsVerifier(DataModelDocumentBase dataModel)
        {
            DataModel = dataModel;
        }

        /// <summary>
        /// Read through DataModel on each access, so the checks always see the document's current
        /// relationship and action lists.
        /// </summary>
        private FlowDocumentRelationshipList Relationships => DataModel.Relationships;
        private FlowDocumentActionList Actions => DataModel.Actions;

        /// <summary>
        /// Runs every check that applies to the verifier's mode and reports through verifier;
        /// docName is used as the prefix of most error locations. Nothing is returned, so callers
        /// read the results from the verifier.
        /// </summary>
        public void Verify(DataModel2DocumentVerifier verifier, string docName)
        {
            // Runs first and once for the whole model; at most one circular-dependency message
            // comes from it.
            VerifyCircularRelationship(verifier);
            Relationships.ForEach(rel =>
            {
                // PolyRelation relationships skip every per-relationship check below, and the
                // grouping checks further down filter them out too.
                if(rel.RelationshipType == RelationshipType.PolyRelation)
                {
                    return;
                }
                // The constraint and element checks run in every mode, but some of them report
                // only under ForwardEngineering.
                VerifyConstraintName(verifier, rel);
                VerifyRelationExistenceForBoth(verifier, rel);
                VerifyDuplicateReferenceFieldsChild(docName, verifier, rel);
                VerifyDuplicateReferenceFieldsParent(docName, verifier, rel);
                if (verifier.VerificationMode !=
                    DataModelVerifictionMode.ForwardEngineering)
                {
                    // Outside ForwardEngineering, a relationship whose parent alias equals its
                    // child alias is reported.
                    VerifyParentChildAliasSameInRelationship(verifier, docName, rel);
                    
                }
            });
            // Self-relationship checks run for each action in every mode.
            Actions.ForEach(action => 
                VerifySelfRelationship(action, verifier, docName));
            if (verifier.VerificationMode != DataModelVerifictionMode.ForwardEngineering)
            {
                
                // Outside ForwardEngineering, each entity table action is compared with every
                // relationship in the model for clashes between names and aliases.
                Actions.ForEach(action =>
                    VerifyEntityNameSameAsFieldNameBetweenParentAndChildInRelationship(
                        action.ItemData, verifier, docName));
            }

            if (verifier.VerificationMode == DataModelVerifictionMode.ForwardEngineering)
            {
                // Under ForwardEngineering, constraint names must be unique across the model.
                VerifyEntityDuplicateRelationship(verifier, docName);
            }

            if (verifier.VerificationMode != DataModelVerifictionMode.ForwardEngineering)
            {
                // Outside ForwardEngineering, duplicates are found by alias instead of by
                // constraint name.
                VerifyChildDuplicateRelationshipBetween(verifier, docName);
                VerifyParentDuplicateRelationshipBetween(verifier, docName);
            }
        }

        /// <summary>
        /// Asks the model for a circular chain among the relationships; a non-null result is one
        /// relationship on the cycle. Its parent action and parent alias name where the cycle
        /// starts, and the error is reported there.
        /// </summary>
        private void VerifyCircularRelationship(DataModel2DocumentVerifier verifier)
        {
            var nextDep = DataModel.FindCheckCircular(Relationships);
            if (nextDep != null)
            {
                verifier.AddMessage(nextDep.ParentActionName,
                    string.Format(
                        Localizable.Messages.CircularDependencyFoundInDataModelStartingAtRelationshipP0P1.Text, nextDep.ParentAlias), MessageType.Error);
            }
        }

        /// <summary>
        /// Reports each (ParentAlias, ChildActionName) pair used by more than one non-PolyRelation
        /// relationship. For example, two relationships into child "Order" that both have parent
        /// alias "Owner" form a group of 2 and give one error; a group of 3 also gives one error.
        /// </summary>
        private void VerifyParentDuplicateRelationshipBetween(DataModel2DocumentVerifier verifier,
            string docName)
        {
            var duplicateRelationships = Relationships
                .Where(rel => rel.RelationshipType != RelationshipType.PolyRelation)
                .GroupBy(relationship =>
                {
                    // The anonymous type compares by value, so the same alias and child name land
                    // in one group.
                    return new
                    {
                        ParentAlias = relationship.ParentAlias,
                        ChildActionName = relationship.ChildActionName
                    };
                })
                .Select(group => new
                {
                    Count = group.Count(),
                    ParentActionName = group.ElementAt(0).ParentActionName,
                    ChildActionName = group.Key.ChildActionName,
                    Alias = group.Key.ParentAlias
                })
                .Where(x => x.Count > 1);
            
            // The query is deferred and runs here, once per call.
            foreach (var dupRelationship in duplicateRelationships)
                verifier.AddError(
                    $"{docName} :: {dupRelationship.ParentActionName} - {dupRelationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.AnotherParentRelationshipBetweenP0andP1WithParentNameP2AlreadyExistsInTheModel.Text,
                        dupRelationship.ChildActionName,
                        dupRelationship.Alias));
        }

        /// <summary>
        /// Mirrors the parent check with the roles swapped: relationships are grouped by
        /// (ChildAlias, ParentActionName), and each group of two or more gives one error that names
        /// the parent action and the repeated child alias.
        /// </summary>
        private void VerifyChildDuplicateRelationshipBetween(DataModel2DocumentVerifier verifier,
            string docName)
        {
            var duplicateRelationships = Relationships
                .Where(rel => rel.RelationshipType != RelationshipType.PolyRelation)
                .GroupBy(item =>
                {
                    return new
                    {
                        ChildAlias = item.ChildAlias,
                        ParentActionName = item.ParentActionName
                    };
                })
                .Select(group => new
                {
                    Count = group.Count(),
                    ParentActionName = group.Key.ParentActionName,
                    ChildActionName = group.ElementAt(0).ChildActionName,
                    Alias = group.Key.ChildAlias
                })
                .Where(x => x.Count > 1);
            
            foreach (var dupRelationship in duplicateRelationships)
                verifier.AddError(
                    $"{docName} :: {dupRelationship.ParentActionName} - {dupRelationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.AnotherChildRelationshipBetweenP0andP1WithChildNameP2AlreadyExistsInTheModel.Text,
                        dupRelationship.ParentActionName,
                        dupRelationship.Alias));
        }

        /// <summary>
        /// Groups the constraint names of non-PolyRelation relationships and reports each name that
        /// appears two or more times. A null or empty name is grouped like any other value, so two
        /// relationships without a name are also reported.
        /// </summary>
        private void VerifyEntityDuplicateRelationship(DataModel2DocumentVerifier verifier, 
            string docName)
        {
         
            var duplicateRelationships = Relationships
                .Where(rel => rel.RelationshipType != RelationshipType.PolyRelation)
                .Select(field => field.ConstraintName)
                .GroupBy(i => i)
                .Select(group => new
                {
                    Count = group.Count(),
                    Alias = group.Key
                })
                .Where(x => x.Count > 1);
                
            foreach (var dupRelationship in duplicateRelationships)
            {
                // Copies the item so that the lambda below uses this item's alias.
                var line = dupRelationship;
                // The location comes from the first relationship in the whole list with this
                // constraint name, PolyRelation ones included, so it may name a different pair
                // than the duplicates.
                var foundRelationShipForDupliacteConstraint = Relationships
                    .FirstOrDefault(o => o.ConstraintName == line.Alias);
                verifier.AddError(
                    $"{docName} :: {foundRelationShipForDupliacteConstraint?.ParentActionName} - {foundRelationShipForDupliacteConstraint?.ChildActionName}",
                    string.Format(Localizable.Messages.AnotherRelationshipWithConstraintP0AlreadyExistsInTheModel.Text,
                        line.Alias));
            }
        }
        /// <summary>
        /// Both rules apply only under ForwardEngineering: a constraint name that is null, empty or
        /// whitespace is reported, and so is an overly long name when the provider is PostgreSql.
        /// </summary>
        private void VerifyConstraintName(DataModel2DocumentVerifier verifier,FlowDocumentItemRelationship rel)
        {
            if (verifier.VerificationMode == DataModelVerifictionMode.ForwardEngineering
                && string.IsNullOrWhiteSpace(rel.ConstraintName))
            {
                verifier.AddError(rel.ParentAlias, string.Format(Localizable.Messages.ErrorInRelationship_ConstraintNameMissing.Text));
            }

            // The null check guards Length. A name of 63 characters passes and one of 64 or more
            // is reported, which lines up with PostgreSQL's default identifier limit of 63 bytes.
            if (rel.ConstraintName != null 
                && verifier.VerificationMode == DataModelVerifictionMode.ForwardEngineering 
                && rel.ConstraintName.Length >= 64  
                && DataModel.DataProvider == DataProviderType.PostgreSql)
            {
                verifier.AddError(rel.ParentAlias,
                    Localizable.Messages.PostgreErrorInRelationship_ConstraintNameTooLong.Text, rel.ConstraintName);
            }
        }
        /// <summary>
        /// Compares the two aliases with ==, so the comparison is ordinal and case-sensitive, and
        /// two null aliases also count as the same.
        /// </summary>
        private void VerifyParentChildAliasSameInRelationship(DataModel2DocumentVerifier verifier, 
            string docName, FlowDocumentItemRelationship rel)
        {
            if (rel.ParentAlias == rel.ChildAlias)
            {
                verifier.AddError(docName, 
                    string.Format(
                        Localizable.Messages.ParentAndChildAliasCannotBeSame.Text, rel.ParentAlias, rel.ParentActionName, rel.ChildActionName));
            }
        }

        /// <summary>
        /// Acts only on entity table actions; for any other item data the cast yields null and
        /// nothing is checked. Each relationship in the model, PolyRelation ones included, is
        /// checked against this entity in three ways, so the work grows with actions ×
        /// relationships × fields.
        /// </summary>
        private void VerifyEntityNameSameAsFieldNameBetweenParentAndChildInRelationship(
            IFlowItemData itemData, DataModel2DocumentVerifier verifier, string docName)
        {
            var item = itemData as DataModelItemDataEntityTable;
            if (item != null)
                foreach (var relationship in DataModel.Relationships)
                {
                    VerifyFieldSameAsParentOrChildAliasFromEntityProcess(relationship, item,
                        verifier, docName);
                    VerifyEntityNameSameAsParentOrChildAliasFromEntityProcess(relationship, 
                        item, verifier, docName);
                    
                    VerifyFieldSameAsParentOrChildAliasFromCurrentDocumentRelationship(
                        relationship, item, verifier, docName);
                }
        }

        /// <summary>
        /// When the entity is the child, the relationship's parent alias must not be empty; when it
        /// is the parent, the child alias must not be empty. Both can apply to a relationship that
        /// points from the entity to itself.
        /// </summary>
        private void VerifyFieldSameAsParentOrChildAliasFromCurrentDocumentRelationship(FlowDocumentItemRelationship relationship, DataModelItemDataEntityTable itemdata, DataModel2DocumentVerifier verifier, string docName)
        {
            if (relationship.ChildActionName.EqualsCi(itemdata.Name))
            {
                VerifyEmptyParentAlias(verifier, docName, relationship);
            }

            if (relationship.ParentActionName.EqualsCi(itemdata.Name))
            {
                VerifyEmptyChildAlias(verifier, docName, relationship);
            }
        }

        /// <summary>
        /// Reports a null or empty ParentAlias; whitespace alone is not treated as empty here.
        /// </summary>
        private void VerifyEmptyParentAlias(DataModel2DocumentVerifier verifier, string docName,
            FlowDocumentItemRelationship relationship)
        {
            if (relationship.ParentAlias == null || relationship.ParentAlias == "")
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.DataModelVerifierEmptyParentAlias.Text
                       , relationship.ParentActionName
                       , relationship.ChildActionName
                       , relationship.ConstraintName));
            }
        }

        /// <summary>
        /// Same rule as for the parent alias, applied to ChildAlias.
        /// </summary>
        private void VerifyEmptyChildAlias(DataModel2DocumentVerifier verifier, string docName,
            FlowDocumentItemRelationship relationship)
        {
            if (relationship.ChildAlias == null || relationship.ChildAlias == "")
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.DataModelVerifierEmptyChildAlias.Text
                       , relationship.ParentActionName
                       , relationship.ChildActionName
                       , relationship.ConstraintName));
            }
        }

        /// <summary>
        /// The entity's own name must not equal the alias on the other side: as parent, it is
        /// compared with ChildAlias; as child, it is compared with ParentAlias.
        /// </summary>
        private void VerifyEntityNameSameAsParentOrChildAliasFromEntityProcess(FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable itemdata, DataModel2DocumentVerifier verifier, string docName)
        {
            if (relationship.ParentActionName.EqualsCi(itemdata.Name))
            {
                VerifyEntityNameSameAsChildAlias(verifier, docName, relationship, itemdata);
            }

            if (relationship.ChildActionName.EqualsCi(itemdata.Name))
            {
                VerifyEntityNameSameAsParentAlias(verifier, docName, relationship, itemdata);
            }
        }

        /// <summary>
        /// Reports when the relationship's child alias matches the parent entity's name under
        /// EqualsCi.
        /// </summary>
        private void VerifyEntityNameSameAsChildAlias(DataModel2DocumentVerifier verifier, string docName,
            FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable itemdata)
        {
            if (relationship.ChildAlias.EqualsCi(itemdata.Name))
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.EntityNameSameAsChildAliasBetweenP0andP1.Text,
                        itemdata.Name, relationship.ParentActionName,
                        relationship.ChildActionName));
            }
        }

        /// <summary>
        /// Reports when the relationship's parent alias matches the child entity's name under
        /// EqualsCi.
        /// </summary>
        private void VerifyEntityNameSameAsParentAlias(DataModel2DocumentVerifier verifier, string docName,
            FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable itemdata)
        {
            if (relationship.ParentAlias.EqualsCi(itemdata.Name))
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.EntityNameSameAsParentAliasBetweenP0andP1.Text,
                        itemdata.Name, relationship.ParentActionName,
                        relationship.ChildActionName));
            }
        }

        /// <summary>
        /// Checks each layout field of the entity against the alias on the other side. As child,
        /// every field name is compared with ParentAlias; as parent, with ChildAlias. A field that
        /// matches gives one error per relationship.
        /// </summary>
        private void VerifyFieldSameAsParentOrChildAliasFromEntityProcess(FlowDocumentItemRelationship relationship,
            DataModelItemDataEntityTable itemdata, DataModel2DocumentVerifier verifier, string docName)
        {
            if (relationship.ChildActionName.EqualsCi(itemdata.Name))
            {
                foreach (DbLayoutField field in itemdata.Layout.Fields)
                {
                    VerifyFieldSameAsParentAlias(verifier, docName, field, relationship);
                }
            }

            if (relationship.ParentActionName.EqualsCi(itemdata.Name))
            {
                foreach (DbLayoutField field in itemdata.Layout.Fields)
                {
                    VerifyFieldSameAsChildAlias(verifier, docName, field, relationship);
                }
            }
        }

        /// <summary>
        /// Reports a child-entity field whose name matches the relationship's parent alias under
        /// EqualsCi.
        /// </summary>
        private void VerifyFieldSameAsParentAlias(DataModel2DocumentVerifier verifier, string docName,
            DbLayoutField field,
            FlowDocumentItemRelationship relationship)
        {
            if (field.Name.EqualsCi(relationship.ParentAlias))
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.FieldNameSameAsParentAliasBetweenP0andP1.Text,
                        field.Name,
                        relationship.ParentActionName, relationship.ChildActionName));
            }
        }

        /// <summary>
        /// Reports a parent-entity field whose name matches the relationship's child alias under
        /// EqualsCi.
        /// </summary>
        private void VerifyFieldSameAsChildAlias(DataModel2DocumentVerifier verifier, string docName,
            DbLayoutField field,
            FlowDocumentItemRelationship relationship)
        {
            if (field.Name.EqualsCi(relationship.ChildAlias))
            {
                verifier.AddError(
                    $"{docName} :: {relationship.ParentActionName} - {relationship.ChildActionName}",
                    string.Format(
                        Localizable.Messages.FieldNameSameAsChildAliasBetweenP0andP1.Text,
                        field.Name,
                        relationship.ParentActionName, relationship.ChildActionName));
            }
        }

        /// <summary>
        /// Checks each element pair of the relationship; a relationship with no elements gives no
        /// error here.
        /// </summary>
        private void VerifyRelationExistenceForBoth(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel)
        {
            foreach (var element in rel.Elements)
            {
                VerifyRelationExistence(verifier, rel, element);
                VerifyRelationFieldLinksExistingFields(verifier, rel, element);
            }
        }

        /// <summary>
        /// Reports each side of the pair that is null, so one element can give two errors.
        /// </summary>
        private void VerifyRelationExistence(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, FlowDocumentRelationshipElement element)
        {
            VerifyParentPrimaryKeyMissingInRelationship(verifier, rel, element);
            VerifyChildPrimaryKeyMissingInRelationship(verifier, rel, element);
        }

        /// <summary>
        /// The field lookups need both element names, so a pair with a null side is only reported
        /// by the missing-key checks above.
        /// </summary>
        private void VerifyRelationFieldLinksExistingFields(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel,
            FlowDocumentRelationshipElement element)
        {
            if (element.ParentElement != null && element.ChildElement != null)
            {
                VerifyDataModelContainsParentElementInRelationship(verifier, rel, element);
                VerifyDataModelContainsChildElementInRelationship(verifier, rel, element);

                // These two type checks return silently if either field is missing, because that
                // case was already reported by the two lines above.
                VerifyParentChildElementDataTypeSame(verifier, rel, element);
                VerifyParentChildElementDbDataTypeSame(verifier, rel, element);
            }
        }

        /// <summary>
        /// Looks up both fields by action name and element name; if either is missing or not a
        /// DbLayoutField, nothing is reported.
        /// </summary>
        private void VerifyParentChildElementDataTypeSame(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel,
            FlowDocumentRelationshipElement element)
        {
            var parent = DataModel.GetElement(rel.ParentActionName, element.ParentElement) as DbLayoutField;
            var child = DataModel.GetElement(rel.ChildActionName, element.ChildElement) as DbLayoutField;
            if (parent != null && child != null)
            {
                VerifyDataTypeSame(verifier, rel, parent, child);
            }
        }

        /// <summary>
        /// Compares the model-level DataType values and reports any difference in every
        /// verification mode.
        /// </summary>
        private void VerifyDataTypeSame(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, DbLayoutField parent, DbLayoutField child)
        {
            if (parent.DataType != child.DataType)
            {
                VerifyDataModelChildAndParentHaveDifferentDataType(verifier, rel, parent, child);
            }
        }

        /// <summary>
        /// Only under ForwardEngineering, the database type names of the two fields must match
        /// while ignoring case, so "INT" and "int" pass. A null name differs from any non-null
        /// name, and two null names match.
        /// </summary>
        private void VerifyParentChildElementDbDataTypeSame(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel,
            FlowDocumentRelationshipElement element)
        {
            var parent = DataModel.GetElement(rel.ParentActionName, element.ParentElement) as DbLayoutField;
            var child = DataModel.GetElement(rel.ChildActionName, element.ChildElement) as DbLayoutField;
            if (verifier.VerificationMode == DataModelVerifictionMode.ForwardEngineering
                && parent != null && child != null
                && !string.Equals(parent.DbDataTypeName, child.DbDataTypeName, StringComparison.OrdinalIgnoreCase))
            {
                verifier.AddError(rel.ParentAlias + " - " + rel.ChildAlias,
                    string.Format(Localizable.Messages.ErrorInRelationship_DBTypeMismatchModifiedRelationship.Text,
                    parent.DbDataTypeName?.ToString(), parent.Name, child.DbDataTypeName?.ToString(), child.Name));
            }
        }

        /// <summary>
        /// Reports an element name that has no DbLayoutField in the parent action; a field of
        /// another type counts as missing.
        /// </summary>
        private void VerifyDataModelContainsParentElementInRelationship(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, FlowDocumentRelationshipElement element)
        {
            var parent = DataModel.GetElement(rel.ParentActionName, element.ParentElement) as DbLayoutField;
            if (parent is null)
            {
                verifier.AddError(rel.ParentAlias, string.Format(
                    Localizable.Messages
                       .ParentElementP0ReferencedInRelationshipP1DoesNotExistInTableP2.Text,
                    element.ParentElement, rel.DisplayName, rel.ParentActionName));
            }
        }

        /// <summary>
        /// Same lookup on the child action for the child element name.
        /// </summary>
        private void VerifyDataModelContainsChildElementInRelationship(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel,
            FlowDocumentRelationshipElement element)
        {
            var child = DataModel.GetElement(rel.ChildActionName, element.ChildElement) as DbLayoutField;
            if (child is null)
            {
                verifier.AddError(rel.ParentAlias, string.Format(
                    Localizable.Messages
                       .ChildElementP0ReferencedInRelationshipP1DoesNotExistInTableP2.Text,
                    element.ChildElement, rel.DisplayName, rel.ChildActionName));
            }
        }

        /// <summary>
        /// A pair with no parent element is reported with the primary-key-missing message, and the
        /// location is "parentAlias - childAlias".
        /// </summary>
        private void VerifyParentPrimaryKeyMissingInRelationship(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, FlowDocumentRelationshipElement element)
        {
            if (element.ParentElement is null)
            {
                verifier.AddError(rel.ParentAlias + " - " + rel.ChildAlias, string.Format(
                    Localizable.Messages.ErrorInRelationship_PrimaryKeyIsMissing.Text,
                    rel.ParentActionName, rel.ChildActionName));
            }
        }

        /// <summary>
        /// A pair with no child element is reported with the foreign-key-missing message.
        /// </summary>
        private void VerifyChildPrimaryKeyMissingInRelationship(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, FlowDocumentRelationshipElement element)
        {
            if (element.ChildElement is null)
            {
                verifier.AddError(rel.ParentAlias + " - " + rel.ChildAlias, string.Format(
                    Localizable.Messages.ErrorInRelationship_ForeignKeyIsMissing.Text,
                    rel.ParentActionName, rel.ChildActionName));
            }
        }

        /// <summary>
        /// Always reports when called; the caller decides whether the types differ. The location is
        /// the parent alias, and the message shows both DataType values.
        /// </summary>
        private void VerifyDataModelChildAndParentHaveDifferentDataType(DataModel2DocumentVerifier verifier, FlowDocumentItemRelationship rel, DbLayoutField parent, DbLayoutField child)
        {
            verifier.AddError(rel.ParentAlias, string.Format(
                Localizable.Messages
                   .ErrorInRelationship_DatatypeMismatchModifiedRelationship.Text,
                parent.DataType.ToString(),
                child.DataType.ToString()));
        }

        /// <summary>
        /// Checks the relationships of one action that are marked as self-relationships. It reads
        /// them from verifier.DataModel, not from DataModel.
        /// </summary>
        private void VerifySelfRelationship(FlowDocumentItemAction action, DataModel2DocumentVerifier verifier,
                string docName)
        {
            var actionRelationships = verifier.DataModel.Relationships.GetAllForAction(action.Name)
                .Where(actionRel => actionRel.IsSelfRelationship)
                .ToArray();
            // If any of these relationships has no elements, the whole action is skipped, because
            // the loop below reads Elements[0] of each one.
            if (!actionRelationships.All(actionRel => actionRel.Elements.Count > 0))
                return;
            
            foreach (var relation in actionRelationships)
            {
                // Two self-relationships count as duplicates when their first element pair and
                // their parent action match, so later element pairs are ignored. Each relationship
                // counts itself, so a count above 1 means at least one other match.
                if (actionRelationships.Count(r => r.Elements[0].ChildElement == relation.Elements[0].ChildElement
                                                   && r.Elements[0].ParentElement == relation.Elements[0].ParentElement
                                                   && r.ParentActionName == relation.ParentActionName) > 1)
                {
                    verifier.AddError(docName,
                        Localizable.Messages.EntityDuplicateSelfReference.Text,
                        action.Name);
                    // Stops after the first duplicate so the action gets only one duplicate error,
                    // and the same-key check is skipped for the rest of its relationships.
                    return;
                }

                foreach (var element in relation.Elements)
                {
                    // A pair whose child element equals its parent element is reported, and each
                    // such pair gives its own error.
                    if (element.ChildElement == element.ParentElement)
                    {
                        verifier.AddError(docName, Localizable.Messages.EntitySelfReferenceWithSameKey.Text,
                            action.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Reports each parent element name used by more than one pair in this relationship. For
        /// example, pairs (Id→A) and (Id→B) repeat Id, so Id is reported once; null parent elements
        /// form a group of their own.
        /// </summary>
        private void VerifyDuplicateReferenceFieldsParent(string docName, DataModel2DocumentVerifier verifier, 
            FlowDocumentItemRelationship rel)
        {
            var duplicateElements = rel.Elements
                .Select(e => e.ParentElement)
                .GroupBy(elm => elm)
                .Select(elm => new { Name = elm.Key, Count = elm.Count() })
                .Where(x => x.Count > 1);
            foreach (var dupElement in duplicateElements)
                verifier.AddError(docName, string.Format(
                    Localizable.Messages.EntityDuplicateReferenceFields.Text,
                    dupElement.Name, rel.DisplayName));
            
        }
        /// <summary>
        /// Same as the parent check, applied to child element names, and it uses the same message.
        /// </summary>
        private void VerifyDuplicateReferenceFieldsChild(string docName, DataModel2DocumentVerifier verifier, 
            FlowDocumentItemRelationship rel)
        {
            var duplicateElements = rel.Elements
                .Select(e => e.ChildElement)
                .GroupBy(elm => elm)
                .Select(elm => new { Name = elm.Key, Count = elm.Count() })
                .Where(x => x.Count > 1);
            foreach (var dupElement in duplicateElements)
                verifier.AddError(docName, string.Format(
                    Localizable.Messages.EntityDuplicateReferenceFields.Text,
                    dupElement.Name, rel.DisplayName));
        }
    }
}
