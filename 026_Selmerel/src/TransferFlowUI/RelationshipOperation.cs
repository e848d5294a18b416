/*
 * Exposes data model relationship editing and querying as MCP tools that work on whichever data
 * model document DataModelOperationHelper reports as current. Each tool first fetches that
 * document and returns an error response if there is none. It then selects relationships through
 * the helper's filter expression, or looks up entities by name, and wraps any exception in an
 * error response instead of letting it reach the caller. The update tools change relationships by
 * removing and re-creating them, or by adding new ones. They save the document under its own name
 * only when something changed. The query tools convert document relationships into interface
 * Relationship objects before returning them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Transfer;
using DataModelDesigner.Interfaces;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Provides Model Context Protocol (MCP) services for managing data model relationships
/// within the Selmerel TransferFlow UI application.
/// </summary>
/// <remarks>
/// This service class standardizes how data model relationship operations are exposed across the UI project,
/// offering tools for querying, adding, modifying, and deleting relationships between entities
/// (tables) in the active data model. It supports bidirectional relationship discovery, field mapping management,
/// and relationship identification status management.
/// </remarks>
public class RelationshipOperation : AiClientContext, IRelationshipOperations
{
    /// <summary>
    /// Adds one or more relationships to the active data model document.
    /// </summary>
    /// <remarks>
    /// This method validates each relationship before adding it:
    /// - Verifies that the parent and child entities exist in the data model
    /// - Uses the parent's primary key fields as field mappings when none are given
    /// - Verifies that every mapped field exists on both entities
    /// 
    /// Relationships that fail validation are skipped and reported. If none could be added,
    /// an error response describing the validation issues is returned.
    /// </remarks>
    [McpTool(isUpdateTool: true)]
    public async Task<McpToolResponse> AddRelationships([Required] Relationship[] relationships)
    {
        // The whole body is inside the try, so a failure from the helper, the document or a save
        // becomes an error response rather than an exception thrown to the MCP caller.
        try
        {
            var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // The document check runs first, so an empty array with no open document reports the
            // missing document, not the missing input.
            if (relationships == null || relationships.Length == 0)
            {
                return BuildErrorResponse("No relationships provided to add");
            }

            // ValidateAndAddRelationship increments addedCount by reference only after a
            // relationship has been handed to the document, so this count is the number actually
            // added.
            int addedCount = 0;
            List<string> errors = new List<string>();

            // Each relationship is validated on its own, and one failure does not stop the rest;
            // for example, three inputs with one unknown parent give addedCount 2 and one error
            // message.
            foreach (Relationship relationship in relationships)
            {
                string error = ValidateAndAddRelationship(currentDataModel, relationship, ref addedCount);
                if (error != null)
                {
                    errors.Add(error);
                }
            }

            // When every relationship failed, nothing is saved and the collected messages are
            // returned together as an error, separated by blank lines.
            if (errors.Any() && addedCount == 0)
            {
                return BuildErrorResponse(string.Join("\n\n", errors));
            }

            // Partial success still saves the document and reports success, listing both the added
            // count and the failure messages.
            if (errors.Any())
            {
                currentDataModel.Save(currentDataModel.Name);
                return BuildSuccessResponse(
                    $"Added {addedCount} relationship(s) successfully.\n\n" +
                    $"The following {errors.Count} relationship(s) failed:\n" +
                    $"{string.Join("\n\n", errors)}");
            }

            currentDataModel.Save(currentDataModel.Name);
            return BuildSuccessResponse($"Added {addedCount} relationships to the data model");
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Returns null on success, or a message prefixed with "[Parent -&gt; Child]" describing the
    /// first problem found. Entities are matched by exact, case-sensitive name against the
    /// document's actions, taking the first match.
    /// </summary>
    private string ValidateAndAddRelationship(DataModelDocumentBase document, Relationship relationship, ref int addedCount)
    {
        var parentEntity = document.Actions.FirstOrDefault(a => a.Name == relationship.ParentEntity);
        var childEntity = document.Actions.FirstOrDefault(a => a.Name == relationship.ChildEntity);

        // The parent is checked before the child, so when both names are unknown only the parent
        // is reported.
        if (parentEntity is null)
        {
            return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: Parent entity '{relationship.ParentEntity}' does not exist in the data model";
        }

        if (childEntity is null)
        {
            return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: Child entity '{relationship.ChildEntity}' does not exist in the data model";
        }

        // Both actions must carry DataModelItemDataEntityTable item data. The pattern variables
        // parentTable and childTable are only usable after this check has passed.
        if (parentEntity.ItemData is not DataModelItemDataEntityTable parentTable ||
            childEntity.ItemData is not DataModelItemDataEntityTable childTable)
        {
            return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: Not a valid entity table";
        }

        // Get parent primary keys — these are the default FK fields
        var parentPKFields = parentTable.DbLayout.PrimaryKeyFields.OfType<DbLayoutField>()
            .Select(pk => pk.Name).ToList();

        // parentFields holds every parent field, not just the keys; it is used to check explicit
        // mappings, while parentPKFields only drives defaults and error text.
        var parentFields = parentTable.DbLayout.Fields.OfType<DbLayoutField>().ToList();
        var childFields = childTable.DbLayout.Fields.OfType<DbLayoutField>().ToList();
        // childFieldNames keeps the child's declared field order, which decides which 15 names
        // appear in the missing-field message.
        var childFieldNames = childFields.Select(f => f.Name).ToList();

        // If no field mappings provided, use parent PKs as default FK fields
        if (relationship.FieldMappings == null || relationship.FieldMappings.Length == 0)
        {
            // The default mapping pairs each parent key with a child field of the same name,
            // compared case-insensitively, and uses the parent's spelling on both sides; for
            // example, parent key CustomerId with child field customerid gives CustomerId ->
            // CustomerId.
            var defaultFkFields = parentPKFields
                .Where(pk => childFieldNames.Contains(pk, StringComparer.OrdinalIgnoreCase))
                .ToList();

            // If any parent key is absent from the child, the whole relationship is rejected and
            // no partial default is built; for example, keys OrderId and LineNo against a child
            // with only OrderId report LineNo.
            var missingInChild = parentPKFields
                .Where(pk => !childFieldNames.Contains(pk, StringComparer.OrdinalIgnoreCase))
                .ToList();

            if (missingInChild.Any())
            {
                return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: " +
                       $"Child entity is missing FK field(s): {string.Join(", ", missingInChild)}. " +
                       $"Parent PK(s): {string.Join(", ", parentPKFields)}. " +
                       $"Ask user if they want to add these fields.";
            }

            // Because every parent key is either matched or listed as missing, this branch is
            // reached only when the parent has no primary key fields at all.
            if (!defaultFkFields.Any())
            {
                return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: " +
                       $"No FieldMappings provided and no matching fields found. " +
                       $"Parent PK(s): {string.Join(", ", parentPKFields)}.";
            }

            // Set the default FieldMappings so the relationship has proper field mapping
            relationship.FieldMappings = defaultFkFields
                .Select(pk => new FieldMapping
                {
                    ParentFieldName = pk,
                    ChildFieldName = pk
                })
                .ToArray();
        }

        // Check that every mapped field exists on both entities
        var missingParentFields = relationship.FieldMappings
            .Where(m => !parentFields.Any(f => string.Equals(f.Name, m.ParentFieldName, StringComparison.OrdinalIgnoreCase)))
            .Select(m => m.ParentFieldName)
            .ToList();

        // The mappings checked here are either the ones supplied or the defaults just written back
        // onto the caller's Relationship object. Each ParentFieldName must match some parent field
        // case-insensitively.
        if (missingParentFields.Any())
        {
            return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: " +
                   $"Parent entity does not have field(s): {string.Join(", ", missingParentFields)}. " +
                   $"Parent PK(s): {string.Join(", ", parentPKFields)}.";
        }

        // The child side is checked only after the parent side passes, so each relationship yields
        // at most one message.
        var missingChildFields = relationship.FieldMappings
            .Where(m => !childFields.Any(f => string.Equals(f.Name, m.ChildFieldName, StringComparison.OrdinalIgnoreCase)))
            .Select(m => m.ChildFieldName)
            .ToList();

        // The message lists at most the first 15 child field names, then "..."; for example, a
        // child with 20 fields shows 15 names and the ellipsis.
        if (missingChildFields.Any())
        {
            return $"[{relationship.ParentEntity} -> {relationship.ChildEntity}]: " +
                   $"Child entity does not have field(s): {string.Join(", ", missingChildFields)}. " +
                   $"Available fields: {string.Join(", ", childFieldNames.Take(15))}{(childFieldNames.Count > 15 ? "..." : "")}. " +
                   $"Ask user if they want to add these fields.";
        }

        // IsIdentifying true maps to RelationshipType.Parent and false to Referenced. The delete
        // and toggle tools read the type back with the same rule when labelling relationships
        // Identifying or Non-Identifying.
        Selmerel.DataModel.DbRelationship dbRelationship = DataModelOperationHelper.CreateRelationship(
            relationship.ParentEntity,
            relationship.ChildEntity,
            relationship.FieldMappings,
            relationship.IsIdentifying ? RelationshipType.Parent : RelationshipType.Referenced);
        DataModelOperationHelper.AddRelationshipSuppressException(document, dbRelationship);
        // The relationship counts as added once AddRelationshipSuppressException returns, and the
        // caller uses this count to choose between success and error.
        addedCount++;

        // A null return tells AddRelationships that this relationship produced no error.
        return null;
    }

    /// <summary>
    /// Deletes specific relationships between entities based on the specified filter criteria and field mapping.
    /// </summary>
    [McpTool(isUpdateTool: true)]
    public async Task<McpToolResponse> DeleteRelationships(
        [Required] string relationshipFilterExpression,
        [Required] string parentFieldName,
        [Required] string childFieldName)
    {
        try
        {
            // Deletion needs both a filter match and a field match, so the two narrowing steps
            // below must both find something before anything is removed.
            DataModelDocumentBase currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            var relationships = DataModelOperationHelper.GetFilteredRelationships(relationshipFilterExpression);
            if (relationships.Count == 0)
            {
                return BuildErrorResponse("No relationships found matching the specified filter criteria");
            }

            // A relationship is kept if any one of its field elements matches both names
            // case-insensitively. A relationship with several mapped fields is removed whole even
            // though only one pair was named.
            var fieldRelationships = relationships.Where(rel =>
                rel.Elements.Any(element =>
                    string.Equals(element.ParentElement, parentFieldName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(element.ChildElement, childFieldName, StringComparison.OrdinalIgnoreCase))).ToList();

            if (fieldRelationships.Count == 0)
            {
                return BuildErrorResponse($"No relationships found with field mapping from '{parentFieldName}' to '{childFieldName}' matching the filter criteria");
            }

            // One transaction object is shared by every removal in this call.
            var transaction = new FlowDocumentTransaction
            {
                Description = "Delete Specific Relationships"
            };

            int deletedCount = 0;
            List<string> deletedRelationshipInfo = new();

            foreach (var relToDelete in fieldRelationships)
            {
                // Every matched relationship is removed without further checks, so deletedCount
                // ends up equal to the number of matches.
                currentDataModel.RemoveRelationship(transaction, relToDelete, false);
                deletedCount++;
                // Only RelationshipType.Parent is labelled Identifying; every other type is
                // reported as Non-Identifying.
                var relType = relToDelete.RelationshipType == RelationshipType.Parent ? "Identifying" : "Non-Identifying";
                deletedRelationshipInfo.Add($"'{relToDelete.ParentActionName}' -> '{relToDelete.ChildActionName}' ({parentFieldName} -> {childFieldName}) - {relType}");
            }

            if (deletedCount > 0)
            {
                currentDataModel.Save(currentDataModel.Name);
            }

            var message = $"Successfully deleted {deletedCount} relationship(s) with specified field mapping:\n" +
                          string.Join("\n", deletedRelationshipInfo);
            return BuildSuccessResponse(message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Retrieves all relationships between two specific entities, regardless of relationship direction.
    /// </summary>
    [McpTool(true, false)]
    public async Task<McpToolResponse> GetRelationshipsBetweenEntities(
        [Required] string parentEntityName,
        [Required] string childEntityName)
    {
        try
        {
            DataModelDocumentBase currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // Both entity names are checked first, so an unknown name gets a specific error
            // instead of the generic "no relationships" result from the filter.
            if (!currentDataModel.Actions.Contains(parentEntityName))
            {
                return BuildErrorResponse($"Parent entity '{parentEntityName}' does not exist");
            }

            if (!currentDataModel.Actions.Contains(childEntityName))
            {
                return BuildErrorResponse($"Child entity '{childEntityName}' does not exist");
            }

            // The filter matches either direction; for example, Order and Customer find both Order
            // -> Customer and Customer -> Order. The names are inserted verbatim inside single
            // quotes.
            string filter = $"(ParentEntityName = '{parentEntityName}' AND ChildEntityName = '{childEntityName}') OR " +
                            $"(ParentEntityName = '{childEntityName}' AND ChildEntityName = '{parentEntityName}')";

            // Delegating means this tool shares GetRelationshipsByFilter's empty-result error and
            // its conversion to interface relationships.
            return await GetRelationshipsByFilter(filter);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Retrieves relationships from the active data model based on filter criteria.
    /// </summary>
    [McpTool(true, false)]
    public async Task<McpToolResponse> GetRelationshipsByFilter(
        string relationshipFilterExpression = null)
    {
        try
        {
            DataModelDocumentBase currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // The filter expression is passed straight to the helper, including null or empty.
            List<FlowDocumentItemRelationship> filteredRelationships =
                DataModelOperationHelper.GetFilteredRelationships(relationshipFilterExpression);

            // An empty result is reported as an error, and the wording depends on whether a filter
            // expression was given.
            if (filteredRelationships.Count == 0)
            {
                return BuildErrorResponse(string.IsNullOrEmpty(relationshipFilterExpression)
                    ? "No relationships found in the data model"
                    : "No relationships found matching the specified criteria");
            }

            // Each document relationship is converted with the same helper the suggestion tool
            // uses, so both tools return the same shape.
            var relationshipDTOs = filteredRelationships
                .Select(rel => DataModelOperationHelper.ConvertToInterfaceRelationship(rel))
                .ToList();

            return BuildSuccessResponse(relationshipDTOs);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Suggests relationships between entities in the data model by analyzing field names.
    /// </summary>
    [McpTool(true, false)]
    public async Task<McpToolResponse> SuggestRelationshipsByFieldNames(
        string entityFilterExpression = null)
    {
        try
        {
            DataModelDocumentBase dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (dataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            // Only actions flagged IsEntity that carry table item data are considered. When a
            // filter is given, each entity must also pass MatchesFilter, and the resulting list
            // holds entity names.
            List<string> entitiesInModel = dataModel.Actions
                .Where(action => action.IsEntity)
                .Select(action => action.ItemData)
                .OfType<DataModelItemDataEntityTable>()
                .Where(entity => string.IsNullOrEmpty(entityFilterExpression) ||
                                 DataModelOperationHelper.MatchesFilter(entity, entityFilterExpression))
                .Select(entity => entity.Name)
                .ToList();

            // A filter that matches no entity is reported before any inference runs.
            if (!string.IsNullOrEmpty(entityFilterExpression) && entitiesInModel.Count == 0)
            {
                return BuildErrorResponse("No entities match the provided filter expression. The requested entities are not present in the data model.");
            }

            List<Relationship> allSuggestions = new();

            // The builder infers from the whole document; the entity filter is applied to its
            // results afterwards, not to its input.
            var builder = new AutoRelationshipBuilder(dataModel);
            var suggestedRelationships = builder.InferRelationshipsFromNames();

            foreach (var rel in suggestedRelationships)
            {
                // With a filter, both ends must be among the filtered entity names, compared
                // case-sensitively; without one, every suggestion is kept.
                if (string.IsNullOrEmpty(entityFilterExpression) ||
                    (entitiesInModel.Contains(rel.ParentActionName) && entitiesInModel.Contains(rel.ChildActionName)))
                {
                    allSuggestions.Add(DataModelOperationHelper.ConvertToInterfaceRelationship(rel));
                }
            }

            // Suggestions are merged per ordered parent-child pair. Field mappings are
            // concatenated, while IsIdentifying and Description come from the first suggestion.
            // For example, two Order -> Customer suggestions mapping CustomerId and CustomerCode
            // become one relationship with two mappings, and Customer -> Order stays a separate
            // entry.
            var uniqueRelationships = allSuggestions
                .GroupBy(r => new { Parent = r.ParentEntity, Child = r.ChildEntity })
                .Select(group => new Relationship
                {
                    ParentEntity = group.Key.Parent,
                    ChildEntity = group.Key.Child,
                    IsIdentifying = group.First().IsIdentifying,
                    Description = group.First().Description,
                    FieldMappings = group.SelectMany(r => r.FieldMappings).ToArray()
                })
                .ToList();

            // This is also reached with no filter when the builder finds nothing.
            if (uniqueRelationships.Count == 0)
            {
                return BuildErrorResponse("No relationships could be detected between the specified entities");
            }

            return BuildSuccessResponse(uniqueRelationships);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Toggles the IsIdentifying property of relationships matching the specified criteria.
    /// </summary>
    [McpTool(isUpdateTool: true)]
    public async Task<McpToolResponse> ToggleRelationshipIdentifyingStatus(
        [Required] string relationshipFilterExpression,
        [Required] string parentFieldName,
        [Required] string childFieldName,
        [Required] bool makeIdentifying)
    {
        try
        {
            // Like deletion, toggling needs a filter match and then a field-pair match before any
            // relationship is touched.
            DataModelDocumentBase currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            var relationships = DataModelOperationHelper.GetFilteredRelationships(relationshipFilterExpression);
            if (relationships.Count == 0)
            {
                return BuildErrorResponse("No relationships found matching the specified filter criteria");
            }

            // A relationship qualifies if any one of its elements matches the given field pair
            // case-insensitively.
            var fieldRelationships = relationships.Where(rel =>
                rel.Elements.Any(element =>
                    string.Equals(element.ParentElement, parentFieldName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(element.ChildElement, childFieldName, StringComparison.OrdinalIgnoreCase))).ToList();

            if (fieldRelationships.Count == 0)
            {
                return BuildErrorResponse($"No relationships found with field mapping from '{parentFieldName}' to '{childFieldName}' matching the filter criteria");
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Update Relationship Identifying Status"
            };

            int updatedCount = 0;
            var updateInfo = new List<string>();

            foreach (var relToUpdate in fieldRelationships)
            {
                // A relationship is treated as identifying exactly when its type is
                // RelationshipType.Parent, and only relationships whose status differs from the
                // request are rebuilt.
                var currentIdentifyingStatus = relToUpdate.RelationshipType == RelationshipType.Parent;
                if (currentIdentifyingStatus != makeIdentifying)
                {
                    // The type is changed by removing the relationship and creating a new one
                    // rather than editing it in place.
                    currentDataModel.RemoveRelationship(transaction, relToUpdate, false);

                    var relationshipType = makeIdentifying ? RelationshipType.Parent : RelationshipType.Referenced;
                    // All of the old relationship's elements are copied, not just the matched
                    // pair, so other field mappings survive the rebuild.
                    var fieldMappings = relToUpdate.Elements.Select(element => new FieldMapping
                    {
                        ParentFieldName = element.ParentElement,
                        ChildFieldName = element.ChildElement
                    }).ToArray();

                    var dbRelationship = DataModelOperationHelper.CreateRelationship(
                        relToUpdate.ParentActionName,
                        relToUpdate.ChildActionName,
                        fieldMappings,
                        relationshipType);
                    // The re-created relationship goes through the same helper that
                    // AddRelationships uses.
                    DataModelOperationHelper.AddRelationshipSuppressException(currentDataModel, dbRelationship);

                    updatedCount++;
                    var oldType = currentIdentifyingStatus ? "Identifying" : "Non-Identifying";
                    var newType = makeIdentifying ? "Identifying" : "Non-Identifying";
                    updateInfo.Add($"'{relToUpdate.ParentActionName}' -> '{relToUpdate.ChildActionName}' ({parentFieldName} -> {childFieldName}): {oldType} -> {newType}");
                }
            }

            // If every match already had the requested status, nothing is saved and an error is
            // returned.
            if (updatedCount == 0)
            {
                return BuildErrorResponse("No relationships required toggling - all targeted relationships already have the specified identifying status");
            }

            currentDataModel.Save(currentDataModel.Name);

            var message = $"Successfully toggled {updatedCount} relationship(s) to {(makeIdentifying ? "Identifying" : "Non-Identifying")} status:\n" +
                          string.Join("\n", updateInfo);
            return BuildSuccessResponse(message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Toggles the IsMandatory property of relationships matching the specified criteria.
    /// </summary>
    [McpTool(isUpdateTool: true)]
    public async Task<McpToolResponse> ToggleRelationshipMandatoryStatus(
        [Required] string relationshipFilterExpression,
        [Required] string parentFieldName,
        [Required] string childFieldName,
        [Required] bool makeMandatory)
    {
        try
        {
            // The mandatory toggle follows the same filter, field match, remove and re-create
            // steps as the identifying toggle.
            DataModelDocumentBase currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
            if (currentDataModel is null)
            {
                return BuildErrorResponse("No active data model document found");
            }

            var relationships = DataModelOperationHelper.GetFilteredRelationships(relationshipFilterExpression);
            if (relationships.Count == 0)
            {
                return BuildErrorResponse("No relationships found matching the specified filter criteria");
            }

            var fieldRelationships = relationships.Where(rel =>
                rel.Elements.Any(element =>
                    string.Equals(element.ParentElement, parentFieldName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(element.ChildElement, childFieldName, StringComparison.OrdinalIgnoreCase))).ToList();

            if (fieldRelationships.Count == 0)
            {
                return BuildErrorResponse($"No relationships found with field mapping from '{parentFieldName}' to '{childFieldName}' matching the filter criteria");
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Toggle Relationship Mandatory Status"
            };

            int updatedCount = 0;
            var updateInfo = new List<string>();

            foreach (var relToUpdate in fieldRelationships)
            {
                // Only relationships whose IsMandatory differs from the request are rebuilt; the
                // others are left untouched and not counted.
                var currentMandatoryStatus = relToUpdate.IsMandatory;
                if (currentMandatoryStatus != makeMandatory)
                {
                    currentDataModel.RemoveRelationship(transaction, relToUpdate, false);

                    var fieldMappings = relToUpdate.Elements.Select(element => new FieldMapping
                    {
                        ParentFieldName = element.ParentElement,
                        ChildFieldName = element.ChildElement
                    }).ToArray();

                    // The existing RelationshipType is passed through, so identifying status is
                    // preserved while the mandatory flag changes.
                    var dbRelationship = DataModelOperationHelper.CreateRelationship(
                        relToUpdate.ParentActionName,
                        relToUpdate.ChildActionName,
                        fieldMappings,
                        relToUpdate.RelationshipType);

                    // The mandatory flag is set on the FlowDocumentItemRelationship wrapper. This
                    // path therefore builds one and calls the document's AddRelationship directly
                    // instead of AddRelationshipSuppressException.
                    var updatedRelationship = new FlowDocumentItemRelationship(dbRelationship)
                    {
                        IsMandatory = makeMandatory
                    };

                    currentDataModel.AddRelationship(updatedRelationship);

                    updatedCount++;
                    var oldStatus = currentMandatoryStatus ? "Mandatory" : "Non-Mandatory";
                    var newStatus = makeMandatory ? "Mandatory" : "Non-Mandatory";
                    updateInfo.Add($"'{relToUpdate.ParentActionName}' -> '{relToUpdate.ChildActionName}' ({parentFieldName} -> {childFieldName}): {oldStatus} -> {newStatus}");
                }
            }

            // When no relationship needed a change, nothing is saved and an error is returned.
            if (updatedCount == 0)
            {
                return BuildErrorResponse("No relationships required toggling - all targeted relationships already have the specified mandatory status");
            }

            // The save happens once, after all rebuilt relationships have been added.
            currentDataModel.Save(currentDataModel.Name);

            var message = $"Successfully toggled {updatedCount} relationship(s) to {(makeMandatory ? "Mandatory" : "Non-Mandatory")} status:\n" +
                          string.Join("\n", updateInfo);
            return BuildSuccessResponse(message);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// These overrides of AiClientContext return fixed strings naming the service and its category.
    /// </summary>
    public override string ServiceName => "Data Model Service";
    public override string Category => "Data Models";
}
