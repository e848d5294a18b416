using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using DataModelDesigner.Interfaces;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;
using MappingType = Selmerel.TransferControls.MappingType;

namespace Selmerel.TransferFlowUI.AI.MCP.DataModel;

/// <summary>
/// Contains MCP tools related to data model operations
/// </summary>
public class ModelMappings : AiClientContext, IModelMappings
{
    /// <summary>
    /// Generates entity mappings between source and target data models
    /// </summary>
    /// <param name="sourceModelPath">Full path to the source data model</param>
    /// <param name="targetModelPath">Full path to the target data model</param>
    /// <param name="entityMappings">Optional array of specific entity mappings to use. Entities without an explicit mapping are matched by name.</param>
    /// <returns>Response holding a JSON string representing the entity mappings</returns>
    [McpTool(true, false)]
    public async Task<McpToolResponse> GenerateDataModelMappings(
        [Required] string sourceModelPath,
        [Required] string targetModelPath,
        EntityMap[] entityMappings = null)
    {
        try
        {
            var mappingGroups = GenerateMappingGroupsInternal(sourceModelPath, targetModelPath, entityMappings, false);

            // Options are made per call; output is indented for readability in the tool response.
            var result = JsonSerializer.Serialize(mappingGroups, new JsonSerializerOptions { WriteIndented = true });
            
            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Generates mapping groups between source and target data models without the tool attribute.
    /// </summary>
    public List<EntityMappingGroup> GenerateMappingGroupsInternal(
        string sourceModelPath,
        string targetModelPath,
        EntityMap[] entityMappings = null,
        bool filterByEntityMappings = false)
    {
        // Load and validate source and target data models
        var sourceModel = DataModelOperationHelper.LoadDataModelDocument(sourceModelPath);
        var targetModel = DataModelOperationHelper.LoadDataModelDocument(targetModelPath);

        // Checked before any model is read, so a load that returns null fails with one message for
        // either model.
        if (sourceModel == null || targetModel == null)
        {
            throw new InvalidOperationException("Failed to load source or target data model");
        }

        var mappingGroups = new List<EntityMappingGroup>();

        // Get all entity tables from target model
        var targetEntities = targetModel.Actions
            .Where(a => a.IsEntity)
            .ToList();

        // If filtering by entity mappings, only process entities in the mappings
        if (filterByEntityMappings && entityMappings is { Length: > 0 })
        {
            var targetEntityNames = entityMappings
                .Select(m => m.TargetEntity)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            
            targetEntities = targetEntities
                .Where(a => targetEntityNames.Contains(a.Name))
                .ToList();
        }

        // Separate dimension tables and fact tables
        var dimensionTables = targetEntities
            .Where(a => a.ItemData is DataModelItemDataEntityTable t && 
                       (t.EntityType == DataModelEntityType.Dimension || t.EntityType == DataModelEntityType.Table))
            .ToList();

        var factTables = targetEntities
            .Where(a => a.ItemData is DataModelItemDataEntityTable t && 
                       t.EntityType == DataModelEntityType.Fact)
            .ToList();

        // Process dimension tables and regular tables (direct field mappings)
        foreach (var targetAction in dimensionTables)
        {
            if (targetAction.ItemData is not DataModelItemDataEntityTable targetTable)
                continue;

            // Use explicit mapping if provided, otherwise find by matching name
            var explicitMapping = entityMappings?.FirstOrDefault(m => 
                string.Equals(m.TargetEntity, targetAction.Name, StringComparison.OrdinalIgnoreCase));
            
            // An explicit mapping's SourceEntity is used even if no such entity exists in the
            // source model.
            var sourceEntity = explicitMapping?.SourceEntity ?? FindMatchingSourceTable(sourceModel, targetTable);

            if (sourceEntity == null) continue;

            var mappingGroup = new EntityMappingGroup
            {
                SourceEntity = sourceEntity,
                TargetEntity = targetAction.Name,
                EntityMappings = []
            };

            // Dimension and Table entities are mapped before fact tables, so groups appear in that
            // order in the result; entities of any other type are never mapped.
            MapFields(sourceEntity, targetAction.Name, sourceModel, targetModel, mappingGroup, isFactTable: false);

            // Step 1 always adds one entry per target column, so a group is dropped only when the
            // target layout has no fields.
            if (mappingGroup.EntityMappings.Any())
            {
                mappingGroups.Add(mappingGroup);
            }
        }

        // Process fact tables (wrap-up flow mappings)
        foreach (var targetAction in factTables)
        {
            if (targetAction.ItemData is not DataModelItemDataEntityTable targetTable)
                continue;

            // Use explicit mapping if provided, otherwise find by matching name
            var explicitMapping = entityMappings?.FirstOrDefault(m => 
                string.Equals(m.TargetEntity, targetAction.Name, StringComparison.OrdinalIgnoreCase));
            
            var sourceEntity = explicitMapping?.SourceEntity ?? FindMatchingSourceTable(sourceModel, targetTable);

            if (sourceEntity == null) continue;

            var mappingGroup = new EntityMappingGroup
            {
                SourceEntity = sourceEntity,
                TargetEntity = targetAction.Name,
                EntityMappings = []
            };

            MapFields(sourceEntity, targetAction.Name, sourceModel, targetModel, mappingGroup, isFactTable: true);

            if (mappingGroup.EntityMappings.Any())
            {
                mappingGroups.Add(mappingGroup);
            }
        }
        
        return mappingGroups;
    }

    public override string ServiceName => "Data Model Service";

    public override string Category => "Data Models";
        
    /// <summary>
    /// Finds a matching source table in the source model based on the target entity
    /// </summary>
    private string FindMatchingSourceTable(DataModelDocumentBase sourceModel, DataModelItemDataEntityTable targetEntity)
    {
        var matchingSource = sourceModel.Actions
            .FirstOrDefault(a => a.IsEntity && 
                              string.Equals(a.Name, targetEntity.Name, StringComparison.OrdinalIgnoreCase));
        
        // Matching is by name only, ignoring case; returns null when none matches, and the target
        // entity is then skipped.
        return matchingSource?.Name;
    }

    /// <summary>
    /// Gets the DbLayout for a specific action/entity in a document
    /// </summary>
    private DbLayout GetDbLayout(DataModelDocumentBase document, string actionName)
    {
        // Both casts throw if the action is missing or has no DbLayout; callers do not catch this,
        // so it reaches the tool's error response.
        var itemData = (DataflowItemDataWithLayout)document.GetItemData(actionName);
        return (DbLayout)itemData.Layout;
    }

    /// <summary>
    /// Finds a field by traversing the relationship hierarchy upward to the topmost parent
    /// </summary>
    private string FindFieldInParentHierarchy(
        DataModelDocumentBase sourceModel,
        string entityName,
        string fieldName,
        HashSet<string> visitedEntities = null)
    {
        // One visited set is shared across the whole depth-first search, so an entity reached
        // through one branch is skipped on every other branch, and the first path found wins.
        visitedEntities ??= new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Prevent infinite loops
        if (!visitedEntities.Add(entityName))
            return null;

        var relationships = sourceModel.Relationships
            .Where(r => string.Equals(r.ChildActionName, entityName, StringComparison.OrdinalIgnoreCase))
            .ToList();

        foreach (var relationship in relationships)
        {
            // Check if the field exists in this parent entity
            var parentLayout = GetDbLayout(sourceModel, relationship.ParentActionName);

            var fieldExists = parentLayout.DbFields
                .Any(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));

            // A parent's own field is preferred over anything deeper, so the shortest path in
            // depth-first order is returned, e.g. "Customer.City" ahead of "Customer.Region.City".
            if (fieldExists)
            {
                // Found the field - return the full path
                return $"{relationship.ParentAlias}.{fieldName}";
            }

            // Keep traversing up the hierarchy
            var nestedPath = FindFieldInParentHierarchy(sourceModel, relationship.ParentActionName, fieldName, visitedEntities);

            if (nestedPath != null)
            {
                return $"{relationship.ParentAlias}.{nestedPath}";
            }
        }

        return null;
    }

    /// <summary>
    /// Finds a field using dimension name prefix matching.
    /// E.g., "Employee_Country" → find Employee dimension relationship → search Employee's ancestors for "Country"
    /// Uses underscore greedy matching to recursively find the correct path.
    /// </summary>
    private string FindFieldByDimensionNamePrefix(
        DataModelDocumentBase sourceModel,
        string childEntity,
        string fieldName,
        HashSet<string> visitedEntities = null)
    {
        if (string.IsNullOrEmpty(fieldName) || !fieldName.Contains('_'))
            return null;

        visitedEntities ??= new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // A repeat visit returns null rather than throwing, which cuts cycles in the relationship
        // graph.
        if (!visitedEntities.Add(childEntity))
            return null;

        var knownAliases = sourceModel.Relationships.Select(r => r.ParentAlias).ToArray();
        // Builds the alias list from every relationship in the source model, not only those of
        // childEntity, so a prefix can match an alias that childEntity itself has no relationship
        // to; the recursion below then looks for it further up.
        int lastUnderscore = fieldName.LastIndexOf('_');
        string potentialParentAlias = "";

        // Greedy from the right: tries the longest prefix first. For "Sales_Region_Name" it tests
        // "Sales_Region", then "Sales", and stops at the first known alias, leaving lastUnderscore
        // on the split point.
        while (lastUnderscore != -1)
        {
            potentialParentAlias = fieldName.Substring(0, lastUnderscore);
            if (knownAliases.Contains(potentialParentAlias, StringComparer.OrdinalIgnoreCase))
            {
                break;
            }
            // When lastUnderscore is 0, no earlier underscore can exist, so -1 is set and the loop
            // ends.
            lastUnderscore = lastUnderscore > 0 ? fieldName.LastIndexOf('_', lastUnderscore - 1) : -1;
        }

        if (lastUnderscore == -1)
        {
            return null; 
        }

        // The remainder is everything after the chosen prefix, so "Employee_Country" with alias
        // "Employee" searches for "Country"; the remainder may itself contain underscores.
        string remainingField = fieldName.Substring(lastUnderscore + 1);
        var childRelationships = sourceModel.Relationships
            .Where(r => string.Equals(r.ChildActionName, childEntity, StringComparison.OrdinalIgnoreCase));

        var exactParentRel = childRelationships.FirstOrDefault(r =>
            string.Equals(r.ParentAlias, potentialParentAlias, StringComparison.OrdinalIgnoreCase));

        if (exactParentRel != null)
        {
            var parentLayout = GetDbLayout(sourceModel, exactParentRel.ParentActionName);
            if (parentLayout.DbFields.Any(f => string.Equals(f.Name, remainingField, StringComparison.OrdinalIgnoreCase)))
            {
                return $"{exactParentRel.ParentAlias}.{remainingField}";
            }
        }

        // Each parent is searched with the full original fieldName, not the remainder, so the
        // prefix alias is resolved again at every level; the shared visited set stops cycles and
        // also stops the same entity being searched twice through different branches.
        foreach (var relationship in childRelationships)
        {
            var recursivePath = FindFieldByDimensionNamePrefix(
                sourceModel,
                relationship.ParentActionName,
                fieldName,
                visitedEntities);

            if (recursivePath != null)
            {
                return $"{relationship.ParentAlias}.{recursivePath}";
            }
        }

        return null;
    }

    /// <summary>
    /// Gets missing target fields (fields in target but not in source)
    /// </summary>
    private List<DbLayoutField> GetMissingFields(DbLayout targetLayout, DbLayout sourceLayout)
    {
        // Matching here is case-sensitive, unlike the direct-match step, so a field that differs
        // only in case counts as missing; MapMissingFields then maps it through its case-only
        // branch.
        return [.. targetLayout.DbFields
            .Where(targetField => sourceLayout.DbFields.All(f => 
                f.Name != targetField.Name))];
    }

    /// <summary>
    /// Resolves a source field path by traversing relationship chain upward
    /// </summary>
    private string ResolveSourceFieldPath(DataModelDocumentBase sourceModel, string sourceEntity, string sourceColumnName)
    {
        // The plain name search in the parent chain runs first; the underscore-prefix search only
        // runs when it finds nothing, and it also returns null for names with no underscore.
        return FindFieldInParentHierarchy(sourceModel, sourceEntity, sourceColumnName)
            ?? FindFieldByDimensionNamePrefix(sourceModel, sourceEntity, sourceColumnName);
    }

    /// <summary>
    /// Checks if the layout has fields that need lookup mappings
    /// </summary>
    private bool NeedsForeignKeyLookups(DbLayout targetLayout)
    {
        return targetLayout.DbFields.Any(field =>
            field.DataModelRole == DataModelFieldRole.Dimension ||
            field.DataModelRole == DataModelFieldRole.Audit);
    }

    /// <summary>
    /// Maps foreign key fields to lookup mappings
    /// </summary>
    private void MapForeignKeyFields(
        string sourceEntity,
        string targetEntity,
        DataModelDocumentBase sourceModel,
        DataModelDocumentBase targetModel,
        EntityMappingGroup mappingGroup)
    {
        var targetLayout = GetDbLayout(targetModel, targetEntity);

        // This check passes as soon as any field is a Dimension or Audit role, even if that field
        // is not a foreign key; the loop below still only handles foreign keys.
        if (!NeedsForeignKeyLookups(targetLayout))
            return;

        // Get foreign key fields
        var foreignKeyFields = targetLayout.DbFields.Where(f => f.IsForeignKey).ToList();

        if (!foreignKeyFields.Any())
            return;

        foreach (var fkField in foreignKeyFields)
        {
            // Find the relationship between source and target entity for this specific foreign key field
            var targetRelationship = targetModel.Relationships.FirstOrDefault(r =>
                string.Equals(r.ChildActionName, targetEntity, StringComparison.OrdinalIgnoreCase) &&
                r.Elements.Any(e => string.Equals(e.ChildElement, fkField.Name, StringComparison.OrdinalIgnoreCase)));

            if (targetRelationship == null)
                continue;

            // Find the target dimension entity for this foreign key
            var targetDimensionName = targetRelationship.ParentActionName;
            var targetDimensionLayout = GetDbLayout(targetModel, targetDimensionName);

            // Check if the dimension has DataModelFieldRole.Dimension fields (lookup keys)
            var dimensionLookupKeys = targetDimensionLayout.DbFields
                .Where(f => f.DataModelRole == DataModelFieldRole.Dimension)
                .ToList();

            // Get the primary key of the dimension for lookup output
            var dimensionPrimaryKey = targetDimensionLayout.PrimaryKeyFields.FirstOrDefault();

            if (!dimensionLookupKeys.Any() || dimensionPrimaryKey == null)
                continue;

            // Get the relationship between source and dimension
            var sourceRelsToDimension = sourceModel.Relationships.FirstOrDefault(r =>
                string.Equals(r.ChildActionName, sourceEntity, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(r.ParentAlias, targetRelationship.ParentAlias, StringComparison.OrdinalIgnoreCase));

            if (sourceRelsToDimension == null)
                continue;

            // Get parent fields from the relationship
            var parentFields = sourceRelsToDimension.Elements.Select(e => e.ChildElement).ToList();

            if (!parentFields.Any())
                continue;

            // Create lookup with input mappings
            var entityMapping = new EntityMapping
            {
                Expression = "",
                SourceColumn = [.. parentFields],
                TargetColumn = fkField.Name,
                MappingType = MappingType.SystemLookup.ToString(),
                Lookup = new MapLookup
                {
                    LookupEntity = targetDimensionName,
                    LookupOutputField = dimensionPrimaryKey.Name,
                    InputMappings = []
                }
            };

            // Map input fields to lookup keys
            if (dimensionLookupKeys.Count == 1 && parentFields.Count == 1)
            {
                entityMapping.Lookup.InputMappings.Add(new LookupInputMapping
                {
                    SourceInputField = parentFields.First(),
                    LookupInputField = dimensionLookupKeys.First().Name
                });
            }
            else
            {
                foreach (var lookupInputField in dimensionLookupKeys)
                {
                    var matchingParentField = parentFields.FirstOrDefault(sf =>
                        string.Equals(sf, lookupInputField.Name, StringComparison.OrdinalIgnoreCase)
                    );

                    if (matchingParentField != null)
                    {
                        entityMapping.Lookup.InputMappings.Add(new LookupInputMapping
                        {
                            SourceInputField = matchingParentField,
                            LookupInputField = lookupInputField.Name
                        });
                    }
                }
            }

            // Runs after the type-specific step, so for fact tables this replaces a lookup set
            // there; TargetColumn is left as it is.
            var existingMapping = mappingGroup.EntityMappings.FirstOrDefault(m =>
                string.Equals(m.TargetColumn, fkField.Name, StringComparison.OrdinalIgnoreCase));

            if (existingMapping != null)
            {
                existingMapping.Expression = entityMapping.Expression;
                existingMapping.SourceColumn = entityMapping.SourceColumn;
                existingMapping.MappingType = entityMapping.MappingType;
                existingMapping.Lookup = entityMapping.Lookup;
            }
            else
            {
                mappingGroup.EntityMappings.Add(entityMapping);
            }
        }
    }

    /// <summary>
    /// Maps fields between source and target entities following wrap-up flow principles
    /// </summary>
    private void MapFields(
        string sourceEntity,
        string targetEntity,
        DataModelDocumentBase sourceModel,
        DataModelDocumentBase targetModel,
        EntityMappingGroup mappingGroup,
        bool isFactTable = false)
    {
        // Step 1: Add an entry for every target column, marking system-generated columns
        var targetLayout = GetDbLayout(targetModel, targetEntity);
        
        // Every target column gets exactly one entry here, and later steps only update these
        // entries, finding them by TargetColumn with an empty Expression.
        foreach (var targetField in targetLayout.DbFields)
        {
            var sourceColumn = "";
            var mappingType = "Direct";

            // Check if field is system-generated
            var isSystemGenerated = targetField.DataModelRole == DataModelFieldRole.Audit ||
                                    targetField.ScdFieldType == ScdFieldType.Audit ||
                                    targetField.ScdFieldType == ScdFieldType.ExpirationDate ||
                                    targetField.ScdFieldType == ScdFieldType.EffectiveDate ||
                                    targetField.ScdFieldType == ScdFieldType.VersionNumber ||
                                    targetField.ScdFieldType == ScdFieldType.SurrogateKey ||
                                    targetField.IsSystemGenerated ||
                                    (isFactTable && targetField.FactFieldType == FactFieldType.SurrogateKey);
            
            if (isSystemGenerated)
            {
                // "N/A" stays in SourceColumn unless a later step finds a source field by the same
                // name.
                sourceColumn = "N/A";
                mappingType = "SystemColumn";
            }

            var columnMapping = new EntityMapping
            {
                Expression = "",
                SourceColumn = [sourceColumn],
                TargetColumn = targetField.Name,
                MappingType = mappingType,
                Lookup = new MapLookup()
            };
            
            mappingGroup.EntityMappings.Add(columnMapping);
        }

        // Step 2: Handle fact tables vs regular tables differently
        if (isFactTable)
        {
            // Fact tables use wrap-up flow with dimension lookups
            MapFactFields(sourceEntity, targetEntity, sourceModel, targetModel, mappingGroup);
        }
        else
        {
            // Regular/Dimension tables use direct field mappings
            MapDimensionOrRegularFields(sourceEntity, targetEntity, sourceModel, targetModel, mappingGroup);
        }
        
        // Step 3: Handle foreign key mappings
        MapForeignKeyFields(sourceEntity, targetEntity, sourceModel, targetModel, mappingGroup);
    }

    /// <summary>
    /// Maps fields for dimension and regular tables (direct field mappings)
    /// </summary>
    private void MapDimensionOrRegularFields(
        string sourceEntity,
        string targetEntity,
        DataModelDocumentBase sourceModel,
        DataModelDocumentBase targetModel,
        EntityMappingGroup mappingGroup)
    {
        var targetLayout = GetDbLayout(targetModel, targetEntity);
        var sourceLayout = GetDbLayout(sourceModel, sourceEntity);

        // Find direct matches and update existing entries
        var directMatchFields = targetLayout.DbFields
            .Where(targetField => !ShouldExcludeFromDirectMapping(targetField))
            .Where(targetField => sourceLayout.DbFields.Any(sourceField => 
                string.Equals(sourceField.Name, targetField.Name, StringComparison.OrdinalIgnoreCase)))
            .ToList();

        foreach (var directField in directMatchFields)
        {
            // Find the existing entry with an empty expression for this target field
            var existingMapping = mappingGroup.EntityMappings.FirstOrDefault(m =>
                string.Equals(m.TargetColumn, directField.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(m.Expression, "", StringComparison.OrdinalIgnoreCase));

            if (existingMapping != null)
            {
                // Check if this is a system-generated column (SystemColumn mapping type)
                var isSystemColumn = existingMapping.MappingType == "SystemColumn";

                // Update existing entry
                existingMapping.Expression = "";
                existingMapping.SourceColumn = [directField.Name];

                // Only change mapping type if not a system column
                if (!isSystemColumn)
                {
                    existingMapping.MappingType = "Direct";
                }
            }
        }

        // Find missing fields after direct mapping
        var missingFields = GetMissingFields(targetLayout, sourceLayout);

        if (!missingFields.Any())
            return;

        // Resolve missing fields
        MapMissingFields(missingFields, sourceEntity, targetEntity,
            sourceModel, mappingGroup);
    }

    /// <summary>
    /// Maps fields for fact tables using wrap-up flow with dimension lookups
    /// </summary>
    private void MapFactFields(
        string sourceEntity,
        string targetEntity,
        DataModelDocumentBase sourceModel,
        DataModelDocumentBase targetModel,
        EntityMappingGroup mappingGroup)
    {
        var targetLayout = GetDbLayout(targetModel, targetEntity);
        var sourceLayout = GetDbLayout(sourceModel, sourceEntity);

        // Find direct matches for non-system fields and update existing entries
        var directMatchFields = targetLayout.DbFields
            .Where(targetField => !ShouldExcludeFromDirectMapping(targetField, isFactTable: true))
            .Where(targetField => sourceLayout.DbFields.Any(sourceField => 
                string.Equals(sourceField.Name, targetField.Name, StringComparison.OrdinalIgnoreCase)))
            .ToList();

        foreach (var directField in directMatchFields)
        {
            var existingMapping = mappingGroup.EntityMappings.FirstOrDefault(m =>
                string.Equals(m.TargetColumn, directField.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(m.Expression, "", StringComparison.OrdinalIgnoreCase));

            if (existingMapping != null)
            {
                var isSystemColumn = existingMapping.MappingType == "SystemColumn";
                
                existingMapping.Expression = "";
                existingMapping.SourceColumn = [directField.Name];
                
                if (!isSystemColumn)
                {
                    existingMapping.MappingType = "Direct";
                }
            }
        }

        // Handle foreign key lookups (dimension lookups)
        var foreignKeyFields = targetLayout.DbFields
            .Where(field => field.IsForeignKey)
            .Where(field => mappingGroup.EntityMappings.Any(m =>
                string.Equals(m.TargetColumn, field.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(m.Expression, "", StringComparison.OrdinalIgnoreCase)))
            .ToList();

        foreach (var fkField in foreignKeyFields)
        {
            // Find which dimension table this FK references by looking at target model relationships
            var targetDimensionEntity = FindTargetEntityForForeignKey(targetModel, targetEntity, fkField.Name);
            
            if (targetDimensionEntity == null)
                continue;
                
            // Find path from source entity to the dimension table and get the actual source field name
            var parentAliasPath = FindParentAliasPathToAlias(sourceModel, sourceEntity, targetDimensionEntity);
            
            if (parentAliasPath == null)
                continue;
                
            // Get the actual field name used in sourceModel relationship element
            var actualSourceFieldName = GetActualFieldNameFromRelationship(sourceModel, sourceEntity, targetDimensionEntity, parentAliasPath);
            
            if (actualSourceFieldName == null)
                continue;

            var fullPath = $"{parentAliasPath}.{actualSourceFieldName}";
            // The full path ends with the parent's key field; OptimizePath may swap the last two
            // segments for the matching child column one level down.
            var optimizedPath = OptimizePath(sourceModel, sourceEntity, fullPath);

            var existingFkMapping = mappingGroup.EntityMappings.FirstOrDefault(m =>
                string.Equals(m.TargetColumn, fkField.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(m.Expression, "", StringComparison.OrdinalIgnoreCase));

            if (existingFkMapping != null)
            {
                // The source path is set even when no lookup is built below, so the field is left
                // as Direct with a dotted path if the dimension or its keys are not found.
                existingFkMapping.SourceColumn = [optimizedPath];
                
                // Find dimension table and set up lookup
                var dimensionTable = FindDimensionEntityByName(targetModel, targetDimensionEntity);
                
                if (dimensionTable != null)
                {
                    // Get the surrogate key (primary key) of the dimension
                    var surrogateKey = GetDimensionSurrogateKey(dimensionTable);
                    
                    // Get business keys (what we're looking up)
                    var businessKeys = GetDimensionBusinessKeys(dimensionTable);
                    
                    // A lookup needs both an output key and at least one input key; without them
                    // the mapping stays as a plain path.
                    if (surrogateKey != null && businessKeys.Any())
                    {
                        existingFkMapping.Expression = "";
                        existingFkMapping.MappingType = MappingType.SystemLookup.ToString();
                        existingFkMapping.Lookup = new MapLookup
                        {
                            LookupEntity = dimensionTable.Name,
                            LookupOutputField = surrogateKey,
                            InputMappings = []
                        };
                        
                        // Add an input mapping for each business key
                        foreach (var businessKey in businessKeys)
                        {
                            // Business key names are used on both sides, so this assumes the
                            // source row exposes columns with the same names as the dimension's
                            // business keys.
                            existingFkMapping.Lookup.InputMappings.Add(new LookupInputMapping
                            {
                                SourceInputField = businessKey,
                                LookupInputField = businessKey
                            });
                        }
                    }
                }
            }
        }

        // Find missing fields after direct and FK mapping
        var missingFields = GetMissingFields(targetLayout, sourceLayout);

        if (!missingFields.Any())
            return;

        // Resolve missing fields
        MapMissingFields(missingFields, sourceEntity, targetEntity, sourceModel, mappingGroup);
    }

    /// <summary>
    /// Determines if a field should be excluded from direct mapping
    /// </summary>
    private bool ShouldExcludeFromDirectMapping(DbLayoutField targetField, bool isFactTable = false)
    {
        // Exclude auditing columns
        if (targetField.DataModelRole == DataModelFieldRole.Audit ||
            targetField.ScdFieldType == ScdFieldType.ExpirationDate ||
            targetField.ScdFieldType == ScdFieldType.EffectiveDate ||
            targetField.ScdFieldType == ScdFieldType.VersionNumber ||
            targetField.ScdFieldType == ScdFieldType.SurrogateKey)
            return true;
            
        // For fact tables, exclude system-generated columns (surrogate keys)
        if (isFactTable && 
            (targetField.FactFieldType == FactFieldType.SurrogateKey ||
             targetField.IsSystemGenerated))
            return true;
        
        return false;
    }

    /// <summary>
    /// Finds the target entity name for a given foreign key field by analyzing target model relationships
    /// </summary>
    private string FindTargetEntityForForeignKey(DataModelDocumentBase document, string entityName, string fieldName)
    {
        var relationships = document.Relationships
            .Where(r => string.Equals(r.ChildActionName, entityName, StringComparison.OrdinalIgnoreCase));

        foreach (var relationship in relationships)
        {
            
            if (relationship.Elements.Any(e => string.Equals(e.ChildElement, fieldName, StringComparison.OrdinalIgnoreCase)))
            {
                // Returns the alias, not the entity name; callers pass it on to
                // FindParentAliasPathToAlias and FindDimensionEntityByName, which both look
                // entities up by alias.
                return relationship.ParentAlias; // Return the alias which represents target entity in relationship
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the full parent alias path from source entity to target alias by traversing relationship chain
    /// </summary>
    private string FindParentAliasPathToAlias(DataModelDocumentBase sourceModel, string startEntityName, string targetAlias, HashSet<string> visitedEntities = null)
    {
        // This is breadth-first, so the path with the fewest hops is found. The visitedEntities
        // parameter is never read; a fresh visited set is used on every call.
        var visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var queue = new Queue<(string entityName, string pathAccumulated)>();
        
        // Start from source entity with empty path
        queue.Enqueue((startEntityName, string.Empty));
        
        while (queue.Count > 0)
        {
            var (currentEntity, pathAccumulated) = queue.Dequeue();
            
            // The same entity can be queued from several children; only its first dequeue, which
            // carries the shortest path, is expanded.
            if (!visited.Add(currentEntity))
                continue;
        
            
            var relationships = sourceModel.Relationships
                .Where(r => string.Equals(r.ChildActionName, currentEntity, StringComparison.OrdinalIgnoreCase));

            foreach (var relationship in relationships)
            {
                
                // Check if parent alias directly points to our target
                if (string.Equals(relationship.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase))
                {
                    // The match is on the alias only; the parent's entity name plays no part, so
                    // an alias used in two places resolves to whichever is reached first.
                    return string.IsNullOrEmpty(pathAccumulated) ? relationship.ParentAlias : $"{pathAccumulated}.{relationship.ParentAlias}";
                }
                
                // Queue parent entity for further traversal
                var newPath = string.IsNullOrEmpty(pathAccumulated) ? relationship.ParentAlias : $"{pathAccumulated}.{relationship.ParentAlias}";
                queue.Enqueue((relationship.ParentActionName, newPath));
            }
        }

        return null;
    }

    /// <summary>
    /// Optimizes a path by examining parent relationship to find which field they're actually exposing upward
    /// </summary>
    private string OptimizePath(
        DataModelDocumentBase sourceModel,
        string childEntity,
        string path)
    {
        // If path doesn't contain relationship structure, return as-is
        if (!path.Contains('.'))
            return path;

        // For example, "Cust.Region.RegionId" with "Region" having an element whose ParentElement
        // is "RegionId" and whose ChildElement is "RegionKey" becomes "Cust.RegionKey".
        var parts = path.Split('.');
        
        // Need at least ParentAlias.ParentField.ChildField
        if (parts.Length < 3)
            return path;

        var targetField = parts[^1];
        var parentToCheck = parts[^2];

        // Find the parent entity relationship
        var parentRelationship = sourceModel.Relationships
            .FirstOrDefault(r => string.Equals(r.ParentAlias, parentToCheck, StringComparison.OrdinalIgnoreCase));

        if (parentRelationship == null)
            return path;

        var mapping = parentRelationship.Elements
            .FirstOrDefault(e => string.Equals(e.ParentElement, targetField, StringComparison.OrdinalIgnoreCase));

        if (mapping != null)
        {
            // Replace the last two segments with the child field name
            if (parts.Length == 3)
            {
                // Direct child field - just use ParentAlias.FieldName
                return $"{parts[0]}.{mapping.ChildElement}";
            }
            else
            {
                // Multiple levels - remove both the parent alias and its field
                return $"{string.Join(".", parts.Take(parts.Length - 2))}.{mapping.ChildElement}";
            }
        }

        return path;
    }

    /// <summary>
    /// Gets the actual field name used in the source model relationship element for a given alias and child entity
    /// </summary>
    private string GetActualFieldNameFromRelationship(DataModelDocumentBase sourceModel, string startEntityName, string targetAlias, string parentAliasPath)
    {
        var aliases = parentAliasPath.Split('.');
        var currentEntity = startEntityName;
        
        // Navigate through each alias in the path to find the relationship that points to the target
        for (int i = 0; i < aliases.Length; i++)
        {
            var expectedAlias = aliases[i];
            
            // Find relationship: currentEntity -> expectedAlias entity
            var relationship = sourceModel.Relationships
                .FirstOrDefault(r => string.Equals(r.ChildActionName, currentEntity, StringComparison.OrdinalIgnoreCase) &&
                                    string.Equals(r.ParentAlias, expectedAlias, StringComparison.OrdinalIgnoreCase));
            
            if (relationship == null)
                return null;
                
            // If this is the last alias and matches our target, we found the field
            if (i == aliases.Length - 1 && string.Equals(relationship.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase))
            {
                // Return the first parent element (most relationships should have one primary key)
                return relationship.Elements.FirstOrDefault()?.ParentElement;
            }
            
            // Move to parent entity for next iteration
            currentEntity = relationship.ParentActionName;
        }
        
        return null;
    }

    /// <summary>
    /// Maps missing fields consistently
    /// </summary>
    private void MapMissingFields(
        List<DbLayoutField> missingFields,
        string sourceEntity,
        string targetEntity,
        DataModelDocumentBase sourceModel,
        EntityMappingGroup mappingGroup)
    {
        foreach (var missingField in missingFields)
        {
            // Check if existing entry exists
            var existingMapping = mappingGroup.EntityMappings.FirstOrDefault(m =>
                string.Equals(m.TargetColumn, missingField.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(m.Expression, "", StringComparison.OrdinalIgnoreCase));

            if (existingMapping == null)
                continue;

            // Check for a name match that differs only in case
            var exactMatch = GetDbLayout(sourceModel, sourceEntity)
                .DbFields
                .FirstOrDefault(f => 
                    string.Equals(f.Name, missingField.Name, StringComparison.OrdinalIgnoreCase) &&
                    f.Name != missingField.Name);

            if (exactMatch != null)
            {
                existingMapping.Expression = "";
                existingMapping.SourceColumn = [exactMatch.Name];
                existingMapping.MappingType = "Direct";
                continue;
            }

            // Try to resolve by searching in parent hierarchy
            var targetFieldName = missingField.Name;
            var resolvedPath = ResolveSourceFieldPath(sourceModel, sourceEntity, targetFieldName);

            // Unresolved fields keep the entry from Step 1, with an empty source column and type
            // Direct, or "N/A" if system-generated; entries of another type are kept as they are.
            if (resolvedPath == null || existingMapping.MappingType != "Direct")
            {
                continue;
            }

            existingMapping.Expression = "";
            existingMapping.SourceColumn = [resolvedPath];
            existingMapping.MappingType = "Direct";
        }
    }

    /// <summary>
    /// Finds dimension table by searching the target model relationships for entity that references the target alias
    /// </summary>
    private DataModelItemDataEntityTable FindDimensionEntityByName(DataModelDocumentBase targetModel, string targetAlias)
    {
        // Find relationship where ParentAlias matches our target alias
        var relationship = targetModel.Relationships.FirstOrDefault(r =>
            string.Equals(r.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase));
        
        if (relationship == null)
            return null;
            
        // ParentActionName is the actual dimension entity name
        var entityAction = targetModel.Actions.FirstOrDefault(a => 
            string.Equals(a.Name, relationship.ParentActionName, StringComparison.OrdinalIgnoreCase));
            
        var result = entityAction?.ItemData as DataModelItemDataEntityTable;
        // Only entities typed Dimension are returned; a plain Table parent gives null, so no
        // lookup is set up for it here.
        return result?.EntityType == DataModelEntityType.Dimension ? result : null;
    }

    /// <summary>
    /// Extracts surrogate key from dimension table layout
    /// </summary>
    private string GetDimensionSurrogateKey(DataModelItemDataEntityTable dimensionEntity)
    {
        // Look for field with SurrogateKey ScdFieldType
        var surrogateKeyField = dimensionEntity.DbFields
            .FirstOrDefault(f => f.ScdFieldType == ScdFieldType.SurrogateKey || f.IsSystemGenerated);
            
        return surrogateKeyField?.Name;
    }

    /// <summary>
    /// Extracts business keys from dimension table layout
    /// </summary>
    private List<string> GetDimensionBusinessKeys(DataModelItemDataEntityTable dimensionEntity)
    {
        // Look for fields with BusinessKey ScdFieldType
        var businessKeyFields = dimensionEntity.DbFields      
            .Where(f => f.ScdFieldType == ScdFieldType.BusinessKey)
            .Select(f => f.Name)
            .ToList();
            
        return businessKeyFields;
    }
}
