namespace Selmerel.Transfer;

/// <summary>
/// Provides methods for mapping entities and fields between source and target schemas based
/// on loaded mapping configuration.
/// </summary>
/// <remarks>Use this service to translate entity and field names between source and target systems, 
/// resolve expression or lookup mappings, and retrieve table-level mapping information.
/// All matching is case-insensitive. This class is typically used when integrating data from
/// multiple systems or migrating data between different database schemas.</remarks>
internal class EntityMappingService
{
    private readonly Dictionary<string, MappingService.TableMappingInfo> _mappings;
    private readonly Dictionary<string, string> _targetToSourceMappings;
    private readonly DatabaseCopyContext _copyContext;

    /// <summary>
    /// Initializes a new instance of the EntityMappingService class using the specified table mappings and optional
    /// copy context.
    /// </summary>
    /// <param name="mappings">A dictionary containing source table mapping information, where the key is the source table name and the
    /// value is the corresponding TableMappingInfo. Cannot be null.</param>
    /// <param name="targetToSourceMappings">A dictionary mapping target table names to their corresponding source table names. This supports resolving
    /// relationships between tables in the source and target schemas.</param>
    /// <param name="copyContext">An instance of DatabaseCopyContext that provides schema and data model information used during mapping and
    /// copy operations. This parameter can be null if copy context-specific operations are not required.</param>
    public EntityMappingService(Dictionary<string, MappingService.TableMappingInfo> mappings,
                               Dictionary<string, string> targetToSourceMappings,
                               DatabaseCopyContext copyContext)
    {
        // Both dictionaries are used as given, so their case-insensitive comparers from
        // MappingService carry over to every lookup here.
        _mappings = mappings;
        _targetToSourceMappings = targetToSourceMappings;
        _copyContext = copyContext;
    }

    /// <summary>
    /// Gets a value indicating whether mappings have been loaded.
    /// </summary>
    public bool HasMappings => _mappings != null;

    /// <summary>
    /// Determines whether the specified table name corresponds to a source table in the mappings.
    /// </summary>
    /// <param name="tableName">The name of the table to check. This value is treated as the source table name.</param>
    /// <returns>true if the specified table name is a source table; otherwise, false.</returns>
    public bool IsSourceTable(string tableName) => _mappings?.ContainsKey(tableName) ?? false;

    /// <summary>
    /// Determines whether the specified table name corresponds to a target table in the current mappings.
    /// </summary>
    /// <param name="tableName">The name of the table to check. This should be the target table name as defined in the mapping
    /// metadata.</param>
    /// <returns>true if the specified table name is a target table; otherwise, false.</returns>
    public bool IsTargetTable(string tableName) => _targetToSourceMappings?.ContainsKey(tableName) ?? false;

    /// <summary>
    /// Gets the target table name for the specified source table name, or returns the source table name if no mapping
    /// is found.
    /// </summary>
    /// <param name="sourceTableName">The name of the source table for which to retrieve the corresponding target table name.</param>
    /// <returns>The target table name if a mapping exists for the specified source table; otherwise, the original source
    /// table name.</returns>
    public string GetTargetTableName(string sourceTableName)
    {
        if (_mappings == null)
            return sourceTableName;

        // A mapped source table with no TargetEntity returns an empty string, not the source name.
        return _mappings.TryGetValue(sourceTableName, out var mapping)
            ? mapping.TableName
            : sourceTableName;
    }

    /// <summary>
    /// Gets the name of the source table that corresponds to the specified target table.
    /// </summary>
    /// <param name="targetTableName">The name of the target table for which to retrieve the source table name.</param>
    /// <returns>The name of the source table mapped to the specified target table, or the original target table name if no
    /// mapping exists.</returns>
    public string GetSourceTableName(string targetTableName)
    {
        if (_targetToSourceMappings == null)
            return targetTableName;

        // An unmapped name passes through unchanged, so callers cannot tell a mapped name from an
        // unknown one.
        return _targetToSourceMappings.TryGetValue(targetTableName, out var sourceTable)
            ? sourceTable
            : targetTableName;
    }

    /// <summary>
    /// Determines whether the specified table contains expression fields.
    /// </summary>
    /// <param name="sourceTableName">The name of the source table to check for expression fields.</param>
    /// <returns>true if the specified table contains one or more expression fields; otherwise, false.</returns>
    public bool HasExpressionFields(string sourceTableName)
    {
        // This reads Type rather than IsExpressionMapping, so it does not depend on
        // MarkExpressionFields having run.
        if (_mappings == null || !_mappings.TryGetValue(sourceTableName, out var mapping))
            return false;

        return mapping.Columns.Any(c => c.Type == MappingType.Expression);
    }

    /// <summary>
    /// Retrieves the list of column mappings that are defined as expression fields for the specified source table.
    /// </summary>
    /// <param name="sourceTableName">The name of the source table for which to retrieve expression field mappings. Cannot be null.</param>
    /// <returns>A list of ColumnMappingInfo objects representing the expression fields for the specified source table. Returns
    /// an empty list if the table is not found or has no expression fields.</returns>
    public List<MappingService.ColumnMappingInfo> GetExpressionFields(string sourceTableName)
    {
        // A new list is returned each time, so callers may change it without touching the
        // mappings.
        if (_mappings == null || !_mappings.TryGetValue(sourceTableName, out var mapping))
            return [];

        return mapping.Columns.Where(c => c.Type == MappingType.Expression).ToList();
    }

    /// <summary>
    /// Retrieves the column mapping information for a specific field in a target entity.
    /// </summary>
    /// <param name="targetEntity">The name of the target entity (e.g., "Product") as defined in the target schema.</param>
    /// <param name="fieldName">The name of the field in the target schema for which to retrieve mapping information.</param>
    /// <returns>A ColumnMappingInfo object representing the mapping details for the specified field, or null if no mapping is
    /// found for the given target entity and field name.</returns>
    public MappingService.ColumnMappingInfo GetFieldMappingInfo(string targetEntity, string fieldName)
    {
        if (_mappings == null)
            return null;

        // Find mapping for the target entity (e.g., "Product")
        var tableMapping = _mappings.Values.FirstOrDefault(m =>
            string.Equals(m.TableName, targetEntity, StringComparison.OrdinalIgnoreCase));

        if (tableMapping == null)
            return null;

        // Find field mapping within the target entity (e.g., "ReturnCode")
        return tableMapping.Columns.FirstOrDefault(c =>
            string.Equals(c.ColumnName, fieldName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Retrieves the name of the source column that maps to the specified field in the target entity.
    /// </summary>
    /// <remarks>If the mapping involves an expression, the method returns an empty string. If no mapping is found,
    /// null is returned.</remarks>
    /// <param name="targetEntity">The name of the target entity for which to find the source column.</param>
    /// <param name="fieldName">The name of the field in the target entity to resolve to a source column.</param>
    /// <returns>The name of the source column mapped to the specified target field, or an empty string if the mapping is an
    /// expression. Returns null if no mapping exists for the given entity and field.</returns>
    public string GetSourceColumnName(string targetEntity, string fieldName)
    {
        // First try direct mapping lookup
        var tableMapping = _mappings?.Values.FirstOrDefault(m =>
            string.Equals(m.TableName, targetEntity, StringComparison.OrdinalIgnoreCase));

        if (tableMapping == null)
            return null;

        var fieldMapping = tableMapping.Columns.FirstOrDefault(c =>
            string.Equals(c.ColumnName, fieldName, StringComparison.OrdinalIgnoreCase));

        // An expression mapping has no single physical source column, so an empty string marks it
        // apart from null, which means not found.
        if (fieldMapping != null)
            return fieldMapping.IsExpressionMapping ? "" : fieldMapping.SourceColumnName;

        // If no direct mapping found, check if this field maps through a relationship
        return GetSourceColumnNameThroughRelationship(targetEntity, fieldName);
    }

    /// <summary>
    /// Resolves the source column name for a target entity field by following relationship mappings.
    /// </summary>
    /// <remarks>This method is useful for locating source columns that are mapped through relationships rather
    /// than direct field-to-column mappings. If the target field belongs to a child table, the method traverses the
    /// relationship to the parent and retrieves the corresponding source column. Expression mappings are ignored, as
    /// they do not correspond to physical source columns.</remarks>
    /// <param name="targetEntity">The name of the target entity containing the field to resolve, such as a table or object name.</param>
    /// <param name="fieldName">The name of the field in the target entity whose source column should be determined. May be a child field if
    /// mapped through a relationship.</param>
    /// <returns>The name of the source column mapped to the specified target entity field through a relationship, or null if
    /// the field cannot be resolved through relationship mappings or is an expression mapping.</returns>
    private string GetSourceColumnNameThroughRelationship(string targetEntity, string fieldName)
    {
        // Check if this field belongs to a child entity that maps through a relationship
        var targetLayout = _copyContext?.TargetDataModel?.GetDbLayout(targetEntity);
        // This field lookup is not used further down; resolution depends only on the relationships
        // and the mappings.
        var field = targetLayout?.DbFields.FirstOrDefault(f =>
            string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));

        // Parse the field name to check if it's a flattened relationship
        // e.g., fieldName "Category_CategoryName" in table "Product"
        // should map to source column "Category_CategoryName" which maps to "Categories[CategoryName]"
        var parts = fieldName.Split('_');
        // A name without an underscore cannot be a flattened relationship field.
        if (parts.Length < 2)
            return null;

        // Check each part to see if it's a child alias
        for (int i = 0; i < parts.Length - 1; i++)
        {
            var potentialParentAlias = string.Join("_", parts.Take(i + 1));
            var remainingFieldName = string.Join("_", parts.Skip(i + 1));

            // Find relationship where this is the parent alias and targetEntity is the child
            var relationship = _copyContext?.TargetDataModel?.Relationships
                .FirstOrDefault(r => 
                    string.Equals(r.ParentAlias, potentialParentAlias, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(r.ChildActionName, targetEntity, StringComparison.OrdinalIgnoreCase));

            if (relationship != null)
            {
                // Only the first relationship element is used; a relationship with no elements
                // throws here.
                var childFieldName = relationship.Elements[0].ChildElement;
                
                // Find the mapping for this child field
                var childTableMapping = _mappings?.Values.FirstOrDefault(m =>
                    string.Equals(m.TableName, relationship.ChildActionName, StringComparison.OrdinalIgnoreCase));

                if (childTableMapping != null)
                {
                    var childFieldMapping = childTableMapping.Columns.FirstOrDefault(c =>
                        string.Equals(c.ColumnName, childFieldName, StringComparison.OrdinalIgnoreCase));

                    // The first relationship whose child has a table mapping ends the search, even
                    // if that child field is not mapped.
                    return childFieldMapping?.IsExpressionMapping == true ? "" : childFieldMapping?.SourceColumnName;
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Retrieves the mapping information for the specified source table.
    /// </summary>
    /// <param name="sourceTableName">The name of the source table for which to retrieve mapping information. Cannot be null.</param>
    /// <returns>A TableMappingInfo instance containing mapping details for the specified source table, or null if no mapping is
    /// found.</returns>
    public MappingService.TableMappingInfo GetTableMapping(string sourceTableName)
    {
        // The mapping object itself is returned, so changes by the caller affect this service too.
        return _mappings?.TryGetValue(sourceTableName, out var mapping) == true ? mapping : null;
    }

    /// <summary>
    /// Gets all table mappings defined for the source system.
    /// </summary>
    /// <returns>A dictionary containing source table names as keys and their corresponding table mapping information as values.
    /// Returns null if no mappings have been defined.</returns>
    public Dictionary<string, MappingService.TableMappingInfo> GetAllMappings() => _mappings;
}
