/*
 * Exposes attribute editing on data model documents as tools of an MCP service, each returning a
 * tool response built by the inherited success and error helpers. Every tool first resolves a
 * document, which is the active one or, for renames, one found by name or path. It then selects
 * entity actions whose item data is an entity table, edits their fields, and saves only when at
 * least one change was counted. Each tool creates a DataModelModifier over a
 * FlowDocumentTransaction before editing. On success it calls NotifyObservers and then saves the
 * document under its own name. Any exception becomes an error response.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer;
using Selmerel.UserInterface.Factory;
using DataModelDesigner.Interfaces;
using Infragistics.Windows.DataPresenter;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Attribute = DataModelDesigner.Interfaces.Attribute;

using McpToolResponse=Selmerel.Core.AI.MCP.McpToolResponse;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;


namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// The description passed to McpService travels with the service, and the tools it offers are
    /// the public methods below that carry McpToolAttribute.
    /// </summary>
    [McpService(description:"A data model service that allows users to manage attributes in a Data Model using defined tools")]
    public class AttributeOperation : AiClientContext, IAttributeOperations
    {
        /// <summary>
        /// Renames the field currentName in every entity that passes entityFilterExpression.
        /// renameType chooses between the logical name, the physical column name, or both.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> RenameAttribute([Required] string entityFilterExpression, [Required] string currentName, [Required] string newName, string? dataModelPath = null, RenameType renameType = RenameType.Logical)
        {
            try
            {
                // Use specified data model path or current document
                DataModelDocumentBase currentDataModelDocument;
                
                // A given path is resolved in a fixed order: first an open document whose Name
                // equals it ignoring case, then a file on disk, and otherwise an error. An open
                // document therefore wins even when a file with that path also exists.
                if (!string.IsNullOrWhiteSpace(dataModelPath))
                {
                    // First, check if the data model is already open in memory (handles unsaved documents)
                    var openDataModel = DataModelOperationHelper.GetAllOpenDataModelDocuments()
                        .FirstOrDefault(doc => string.Equals(doc.Name, dataModelPath, StringComparison.OrdinalIgnoreCase));
                    
                    if (openDataModel != null)
                    {
                        // Use the in-memory document (handles unsaved newly created DMs)
                        currentDataModelDocument = openDataModel;
                    }
                    else if (File.Exists(dataModelPath))
                    {
                        // Load from file system (for existing saved files)
                        try
                        {
                            // A null result and a thrown exception both become error responses
                            // that name the path. The outer catch is not reached, so the caller
                            // sees which path failed.
                            currentDataModelDocument = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
                            if (currentDataModelDocument == null)
                            {
                                return BuildErrorResponse($"Failed to load data model from path: {dataModelPath}");
                            }
                        }
                        catch (Exception ex)
                        {
                            return BuildErrorResponse($"Failed to load data model from path '{dataModelPath}': {ex.Message}");
                        }
                    }
                    else
                    {
                        return BuildErrorResponse($"Data model file not found at path: {dataModelPath}");
                    }
                }
                else
                {
                    // Without a path the active document is used, and a null result ends the call
                    // before any transaction is created.
                    currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                    if (currentDataModelDocument == null)
                    {
                        return BuildErrorResponse("No active data model document found");
                    }
                }

                // The transaction description carries both names, and the modifier built next ties
                // this transaction to the chosen document.
                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Rename Attribute {currentName} to {newName}",
                };

                var modifier = new DataModelModifier(currentDataModelDocument, transaction);

                // ToList fixes the set of matching entities before any edit, so renames made
                // inside the loop cannot change which entities are visited. Actions whose ItemData
                // is not a DataModelItemDataEntityTable drop out before the filter runs.
                var matchingEntities = currentDataModelDocument.Actions
                    .Where(action => action.IsEntity)
                    .Select(action => new { Action = action, Data = action.ItemData as DataModelItemDataEntityTable })
                    .Where(item => item.Data != null && DataModelOperationHelper.MatchesFilter(item.Data!, entityFilterExpression))
                    .ToList();

                // Returning here leaves the document untouched and unsaved.
                if (matchingEntities.Count == 0)
                {
                    return BuildErrorResponse("No entities found matching the specified criteria");
                }

                int renamedCount = 0;

                foreach (var entityInfo in matchingEntities)
                {
                    var action = entityInfo.Action;
                    var entityTable = entityInfo.Data!;

                    // renamedCount grows for every entity whose fields contain currentName,
                    // whichever switch branch then runs. Entities lacking the field are skipped
                    // without a message.
                    if (entityTable.DbLayout.Fields.Contains(currentName))
                    {
                        var field = entityTable.DbLayout.Fields[currentName, true] as DbLayoutField;
                        if (field != null)
                        {
                            switch (renameType)
                            {
                                // The Logical and Physical cases write straight to the field
                                // object inside the document's own item data, not to a clone. They
                                // keep the other name by reading it first and writing it back
                                // afterwards.
                                case RenameType.Logical:
                                    // Renaming Logical Name Only
                                    var physicalName = field.ColumnName;
                                    field.Name = newName;
                                    field.ColumnName = physicalName; // Ensure physical name is unchanged
                                    break;
                                    
                                case RenameType.Physical:
                                    var logicalName = field.Name;
                                    field.ColumnName = newName;
                                    field.Name = logicalName; // Ensure logical name is unchanged
                                    break;
                                    
                                // The document-level rename takes the entity name, then the new
                                // name, then the old name, the same order ModifyAttribute uses.
                                case RenameType.Both:
                                    // Rename both logical and physical names through the document
                                    currentDataModelDocument.RenameElement(action.Name, newName, currentName);
                                    break;
                            }
                        }

                        renamedCount++;
                    }
                    
                }
                
                // A zero count means no field was touched, so the call returns before notifying
                // observers or saving.
                if (renamedCount == 0)
                {
                    return BuildErrorResponse($"No attributes named '{currentName}' were found in the matching entities");
                }
                
                // Observers are notified before the save, and the document is written back under
                // its own Name.
                modifier.NotifyObservers();
                currentDataModelDocument.Save(currentDataModelDocument.Name);

                // The default arm yields "names" for any RenameType value outside the three
                // handled cases.
                var renameTypeDescription = renameType switch
                {
                    RenameType.Logical => "logical name only",
                    RenameType.Physical => "physical name only", 
                    RenameType.Both => "both logical and physical names",
                    _ => "names"
                };

                // For example, renaming Cust to CustomerId physically in 3 entities reports
                // "Renamed attribute Cust to CustomerId (physical name only) in 3 entities".
                return BuildSuccessResponse($"Renamed attribute {currentName} to {newName} ({renameTypeDescription}) in {renamedCount} entities");
            }
            catch (Exception ex)
            {
                // Exceptions from filtering, renaming or saving all end here as error responses,
                // so the tool never throws to its caller.
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Applies one AttributeModification to the field attributeName in each entity that passes
        /// the filter, renaming it first when a different NewName is given. This tool always works
        /// on the active document.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> ModifyAttribute([Required] string entityFilterExpression, [Required] string attributeName, [Required] AttributeModification modification)
        {
            try
            {
                var currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (currentDataModelDocument == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Modify Attribute {attributeName}"
                };

                var modifier = new DataModelModifier(currentDataModelDocument, transaction);

                // The same entity selection as the rename tool: entity actions with entity-table
                // item data that pass MatchesFilter, collected before any change.
                var matchingEntities = currentDataModelDocument.Actions
                    .Where(action => action.IsEntity)
                    .Select(action => new { Action = action, Data = action.ItemData as DataModelItemDataEntityTable })
                    .Where(item => item.Data != null && DataModelOperationHelper.MatchesFilter(item.Data!, entityFilterExpression))
                    .ToList();

                if (matchingEntities.Count == 0)
                {
                    return BuildErrorResponse("No entities found matching the specified criteria");
                }

                int modifiedCount = 0;

                foreach (var entityInfo in matchingEntities)
                {
                    var action = entityInfo.Action;
                    // Edits go to a clone of the action, and the clone reaches the document only
                    // through modifier.Update after the modifications are applied.
                    var clonedAction = action.Clone();
                    var entityTable = (DataModelItemDataEntityTable)clonedAction.ItemData!;
                    // Entities without the attribute are skipped and are not counted.
                    if (entityTable.DbLayout.Fields.TryGet(attributeName, out BaseField field))
                    {
                        // Handle rename if new name is provided and different from current name
                        if (!string.IsNullOrEmpty(modification.NewName) && modification.NewName != attributeName)
                        {
                            // The rename goes through the document using the original action's
                            // name, which replaces the document's action, so the clone is taken
                            // again from the document to carry the new name before its field is
                            // looked up.
                            currentDataModelDocument.RenameElement(action.Name, modification.NewName, attributeName);
                            clonedAction = currentDataModelDocument.Actions[action.Name].Clone();
                            entityTable = (DataModelItemDataEntityTable)clonedAction.ItemData!;
                            field = entityTable.DbLayout.Fields[modification.NewName, true]; // Update field reference after rename
                        }

                        // Only DbLayoutField instances receive the modifications and count toward
                        // modifiedCount. If NewName is empty or equals attributeName, the rename
                        // block is skipped and just the other changes apply.
                        var dbField = field as DbLayoutField;
                        
                        if (dbField != null)
                        {
                            // The modifications are applied to the cloned field before the clone
                            // is handed to Update, so the update carries the changed field.
                            DataModelOperationHelper.ApplyAttributeModifications(dbField, modification);
                            modifier.Update(clonedAction);
                            modifiedCount++;
                        }
                    }
                }
                
                // With nothing modified the call returns an error and does not notify or save.
                // Note that a rename done through the document earlier in the loop has already
                // been applied by then.
                if (modifiedCount == 0)
                    return BuildErrorResponse($"No attributes named '{attributeName}' were found in the matching entities");
                else
                {
                    modifier.NotifyObservers();
                    currentDataModelDocument.Save(currentDataModelDocument.Name);
                    return BuildSuccessResponse($"Modified attribute {attributeName} in {modifiedCount} entities");
                }
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Adds each given Attribute as a new field to every entity that passes the filter. A field
        /// whose name already exists in an entity is skipped for that entity.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> AddAttributes([Required] string entityFilterExpression, [Required] Attribute[] attributes)
        {
            try
            {
                var currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (currentDataModelDocument == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                // The document check comes first, so a missing document is reported even when the
                // attribute array is also empty.
                if (attributes == null || attributes.Length == 0)
                    return BuildErrorResponse("No attributes provided to add");

                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Add Attributes"
                };

                var modifier = new DataModelModifier(currentDataModelDocument, transaction);

                var matchingEntities = currentDataModelDocument.Actions
                    .Where(action => action.IsEntity)
                    .Select(action => new { Action = action, Data = action.ItemData as DataModelItemDataEntityTable})
                    .Where(item => item.Data != null && DataModelOperationHelper.MatchesFilter(item.Data!, entityFilterExpression))
                    .ToList();

                if (matchingEntities.Count == 0)
                {
                    return BuildErrorResponse("No entities found matching the specified criteria");
                }

                int totalAdded = 0;
                int alreadyExists = 0;

                foreach (var entityInfo in matchingEntities)
                {
                    var action = entityInfo.Action;
                    // Each entity gets its own clone, and all additions for that entity collect on
                    // the clone before one Update call.
                    var clonedAction = action.Clone();
                    var entityTable = (DataModelItemDataEntityTable)clonedAction.ItemData!;
                    foreach (var attribute in attributes)
                    {
                        // Each attribute is converted once per entity, using the provider of the
                        // document's database settings.
                        var field = DataModelOperationHelper.ConvertAttributeToField(attribute, currentDataModelDocument.DbInfo.GetProvider());
                        // Both counters count entity-and-attribute pairs. For example, 3
                        // attributes over 2 entities, with one already present in both, give
                        // totalAdded 4 and alreadyExists 2.
                        if (entityTable.DbLayout.Fields.Contains(field.Name))
                        {
                            alreadyExists++;
                        }
                        else
                        {
                            entityTable.DbLayout.Fields.Add(field);
                            totalAdded++;
                        }
                    }

                    // Update is called for every matching entity, including one where every
                    // attribute already existed.
                    modifier.Update(clonedAction);
                }
                
                // The message uses the array length, for example "All 3 attributes already exist
                // in the entities", however many entities matched.
                if (totalAdded == 0)
                    return BuildErrorResponse($"All {attributes.Length} attributes already exist in the entities");
                else
                {
                    modifier.NotifyObservers();
                    currentDataModelDocument.Save(currentDataModelDocument.Name);
                    return BuildSuccessResponse($"Added {totalAdded} attributes to {matchingEntities.Count} entities. {alreadyExists} attributes were already present.");
                }
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Deletes, from each entity that passes the filter, the attributes that
        /// attributeFilterExpression selects for that entity. Each attribute is removed through the
        /// modifier by an "Entity.Attribute" location.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> DeleteAttributes([Required] string entityFilterExpression, [Required] string attributeFilterExpression)
        {
            try
            {
                var currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (currentDataModelDocument == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Delete Attributes",
                };

                var modifier = new DataModelModifier(currentDataModelDocument, transaction);

                var matchingEntities = currentDataModelDocument.Actions
                    .Where(action => action.IsEntity)
                    .Select(action => new { Action = action, Data = action.ItemData as DataModelItemDataEntityTable })
                    .Where(item => item.Data != null && DataModelOperationHelper.MatchesFilter(item.Data!, entityFilterExpression))
                    .ToList();

                int totalAffected = 0;
                // The two messages differ only in whether entityFilterExpression is null.
                if (matchingEntities.Count == 0)
                {
                    return BuildErrorResponse(entityFilterExpression == null
                        ? "No entities found in the data model"
                        : "No entities found matching the specified criteria");
                }

                foreach (var entityInfo in matchingEntities)
                {
                    // No clone is taken here; only the action's Name is read, and removal goes
                    // through the modifier.
                    var clonedEntity = entityInfo.Action;

                    var entityName = clonedEntity.Name;

                    // The attribute filter is evaluated separately for each entity by name, so the
                    // same expression can select different attributes in different entities.
                    var attributesToDelete = DataModelOperationHelper.GetFilteredAttributes(attributeFilterExpression, entityName);
                    if (attributesToDelete.Count > 0)
                    {
                        foreach (var attributeName in attributesToDelete)
                        {
                            // For example, entity Orders and attribute Amount give the location
                            // "Orders.Amount".
                            string uiLocation = entityName + "." + attributeName;
                            modifier.RemoveElement(uiLocation);

                            totalAffected++;
                        }
                    }
                }

                // No attribute matched in any entity, so nothing is notified or saved.
                if (totalAffected == 0)
                {
                    return BuildErrorResponse("No attributes found matching the specified criteria");
                }

                modifier.NotifyObservers();
                currentDataModelDocument.Save(currentDataModelDocument.Name);

                // The entity count here is every matched entity, including ones from which nothing
                // was deleted.
                return BuildSuccessResponse($"Deleted {totalAffected} attributes from {matchingEntities.Count} entities");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Sets ScdFieldType on the named tracking fields of each named dimension table.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> ModifyScdAttributes([Required] string[] dimensionTables, [Required] ScdFieldType scdType, [Required] string[] trackingFields)
        {
            try
            {
                // The type check runs before the document lookup, so an unsupported type is
                // reported even when no document is open.
                if (scdType != ScdFieldType.Scd1 && scdType != ScdFieldType.Scd2)
                {
                    return BuildErrorResponse("Only SCD Type 1 and Type 2 are supported");
                }

                var currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (currentDataModelDocument == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                if (dimensionTables == null || dimensionTables.Length == 0)
                {
                    return BuildErrorResponse("No dimension tables specified");
                }

                if (trackingFields == null || trackingFields.Length == 0)
                {
                    return BuildErrorResponse("No tracking fields provided");
                }

                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Set SCD Type {(scdType == ScdFieldType.Scd1 ? "1" : "2")} attributes",
                };
                var modifier = new DataModelModifier(currentDataModelDocument, transaction);
                int modifiedTables = 0;

                foreach (var tableName in dimensionTables)
                {
                    // Table names must match exactly, case included, while field names in the
                    // inner lookup are compared ignoring case. For example, "DimCustomer" must be
                    // given as written, but "email" matches a field named Email.
                    var action = currentDataModelDocument.Actions.FirstOrDefault(a => a.IsEntity && a.Name == tableName);
                    if (action != null && action.ItemData is DataModelItemDataEntityTable entityTable)
                    {
                        foreach (var fieldName in trackingFields)
                        {
                            // Fields that are missing or are not DbLayoutField are skipped without
                            // being reported.
                            if (entityTable.DbFields.FirstOrDefault(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase)) is DbLayoutField field)
                            {
                                // The change is written directly to the field inside the
                                // document's item data; no clone or Update is involved.
                                field.ScdFieldType = scdType;
                            }
                        }
                        // A table counts once it is found as an entity table, even if none of the
                        // tracking fields matched in it.
                        modifiedTables++;
                    }
                }

                // Every named table was missing or not an entity table, so nothing is notified or
                // saved.
                if (modifiedTables == 0)
                {
                    return BuildErrorResponse("No dimension tables were modified");
                }

                modifier.NotifyObservers();
                currentDataModelDocument.Save(currentDataModelDocument.Name);
                return BuildSuccessResponse($"SCD Type {(scdType == ScdFieldType.Scd1 ? "1" : "2")} attributes set for {modifiedTables} dimension tables");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Marks one field of a fact table as its transaction date key.
        /// </summary>
        [McpToolAttribute(isAsync: true, invokesUIAction: false)]
        public async Task<McpToolResponse> MarkFactTransactionDateKey([Required] string factTableName, [Required] string transactionDateFieldName)
        {
            try
            {
                var currentDataModelDocument = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (currentDataModelDocument == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                // Both name checks run after the document lookup, so a missing document is
                // reported first.
                if (string.IsNullOrWhiteSpace(factTableName))
                {
                    return BuildErrorResponse("Fact table name cannot be empty");
                }

                if (string.IsNullOrWhiteSpace(transactionDateFieldName))
                {
                    return BuildErrorResponse("Transaction date field name cannot be empty");
                }

                // Find the fact table
                var tableAction = currentDataModelDocument.Actions.FirstOrDefault(a => a.IsEntity && string.Equals(a.Name, factTableName, StringComparison.OrdinalIgnoreCase));
                // The negated pattern returns whenever the cast fails, so entityTable is
                // definitely assigned for all later statements.
                if (tableAction == null || !(tableAction.ItemData is DataModelItemDataEntityTable entityTable))
                {
                    return BuildErrorResponse($"Fact table '{factTableName}' not found in the data model");
                }

                // Verify it's a fact table
                if (entityTable.EntityType != DataModelEntityType.Fact)
                {
                    return BuildErrorResponse($"Entity '{factTableName}' is not a fact table. Current type: {entityTable.EntityType}");
                }

                // Find the field
                var field = entityTable.DbFields.FirstOrDefault(f => string.Equals(f.Name, transactionDateFieldName, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    return BuildErrorResponse($"Field '{transactionDateFieldName}' not found in table '{factTableName}'");
                }

                // Check if already marked
                if (field.FactFieldType == FactFieldType.TxnDate)
                {
                    // Marking a field twice returns an error rather than success, and the document
                    // is not saved again.
                    return BuildErrorResponse($"Field '{transactionDateFieldName}' is already marked as a Transaction Date Key");
                }

                // The transaction and modifier are created only after every check has passed, and
                // the field is then changed in place.
                var transaction = new FlowDocumentTransaction
                {
                    Description = $"Mark Transaction Date Key: {factTableName}.{transactionDateFieldName}",
                };
                var modifier = new DataModelModifier(currentDataModelDocument, transaction);

                // Mark as transaction date key
                field.FactFieldType = FactFieldType.TxnDate;

                modifier.NotifyObservers();
                currentDataModelDocument.Save(currentDataModelDocument.Name);

                return BuildSuccessResponse($"Successfully marked field '{transactionDateFieldName}' as Transaction Date Key in fact table '{factTableName}'");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// ServiceName and Category override members of AiClientContext and give the fixed name and
        /// grouping for this service.
        /// </summary>
        public override string ServiceName => "Data Model Service";

        public override string Category => "Data Models";
    }
}
