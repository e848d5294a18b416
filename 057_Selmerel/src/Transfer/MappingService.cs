using Selmerel.Core;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Selmerel.Transfer;

/// <inheritdoc/>
internal class MappingService
{
    private readonly DatabaseCopyContext _copyContext;

    /// <inheritdoc />
    public MappingService(DatabaseCopyContext copyContext)
    {
        _copyContext = copyContext;
    }

    /// <summary>
    /// Loads mapping info from an XML file.
    /// </summary>
    /// <param name="xmlFilePath">The XML file path.</param>
    /// <returns>The mapping configuration item.</returns>
    public (Dictionary<string, TableMappingInfo> mappings, Dictionary<string, string> targetToSourceMappings) LoadMappings(string xmlFilePath)
    {
        // A cloud path is fetched to a local file first; only that local copy is deleted after
        // parsing, and a path that exists nowhere throws before any XML is read.
        var localFileCopyPath = GetLocalCopyPath(xmlFilePath);

        var doc = XDocument.Load(localFileCopyPath);
        // Both dictionaries ignore case, so "Orders" and "orders" in the XML collide and the later
        // group wins.
        var mappingDict = new Dictionary<string, TableMappingInfo>(StringComparer.OrdinalIgnoreCase);
        var targetToSourceDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Extract SourceSystemKey from root element
        var sourceSystemId = doc.Root?.Element("SourceSystemKey")?.Value ?? string.Empty;

        // Descendants finds EntityMappingGroup at any depth, not only directly under the root.
        var entityMappingGroups = doc.Descendants("EntityMappingGroup");
        foreach (var group in entityMappingGroups)
        {
            // Every group gets the same SourceSystemKey value, or an empty string when the root
            // lacks that element.
            var mappingInfo = CreateTableMappingInfo(group);
            mappingInfo.SourceSystemId = sourceSystemId; // Set the SourceSystemId
            ProcessEntityMappings(group, mappingInfo);

            // Use source table name as key to preserve all mappings even with duplicate target names
            mappingDict[mappingInfo.SourceTableName] = mappingInfo;

            // Build reverse mapping from target table name to source table name
            if (!string.IsNullOrEmpty(mappingInfo.TableName))
            {
                // Two groups with the same target table leave only the last source name here,
                // while the forward dictionary keeps both because it is keyed by source.
                targetToSourceDict[mappingInfo.TableName] = mappingInfo.SourceTableName;
            }
        }

        // This runs after all groups are read, so IsExpressionMapping is set only on columns that
        // passed ShouldIncludeColumn.
        MarkExpressionFields(mappingDict);

        // Only a cloud path produced a temporary copy; a local source file must never be deleted
        // here.
        if (CloudPath.IsCloudPath(xmlFilePath) && File.Exists(localFileCopyPath))
        {
            try
            {
                // A failed delete is swallowed so cleanup cannot hide mappings that already
                // loaded.
                File.Delete(localFileCopyPath);
            }
            catch
            {
                // ignore errors while deleting the .xml file
            }
        }

        return (mappingDict, targetToSourceDict);
    }

    private TableMappingInfo CreateTableMappingInfo(XElement group)
    {
        return new TableMappingInfo
        {
            TableName = group.Element("TargetEntity")?.Value ?? string.Empty,
            SourceTableName = group.Element("SourceEntity")?.Value ?? string.Empty,
            Columns = []
        };
    }

    private void ProcessEntityMappings(XElement group, TableMappingInfo mappingInfo)
    {
        var entityMappings = group.Element("EntityMappings")?.Elements("EntityMapping");
        if (entityMappings == null) return;

        foreach (var mapping in entityMappings)
        {
            // Order matters: the source columns need Type, set at creation, to choose lookup or
            // expression handling, and the data type needs the target column name.
            var columnInfo = CreateColumnMappingInfo(mapping, mappingInfo.SourceTableName);
            ProcessSourceColumns(mapping, columnInfo, mappingInfo.SourceTableName);
            ProcessLookupInfo(mapping, columnInfo);
            SetDataType(columnInfo, mappingInfo.TableName);

            // The column is fully built before the filter, so rejected columns still cost a target
            // data model lookup.
            if (ShouldIncludeColumn(columnInfo))
            {
                mappingInfo.Columns.Add(columnInfo);
            }
        }
    }

    private ColumnMappingInfo CreateColumnMappingInfo(XElement mapping, string sourceTableName)
    {
        // A missing Expression element becomes an empty string, which the regex passes through
        // unchanged.
        var rawExpression = mapping.Element("Expression")?.Value ?? string.Empty;

        // Normalize JSON paths: Product.Supplier → Product_Supplier
        var normalizedExpression = NormalizeExpression(rawExpression);

        return new ColumnMappingInfo
        {
            ColumnName = mapping.Element("TargetColumn")?.Value ?? string.Empty,
            SourceColumnName = string.Empty,
            Type = ParseMappingType(mapping.Element("MappingType")?.Value),
            Expression = normalizedExpression,
            DataType = DataType.Unknown,
            IsExpressionMapping = false,
            ExpressionSourceColumns = [],
            LookupSourceColumns = []
        };
    }

    private void ProcessSourceColumns(XElement mapping, ColumnMappingInfo columnInfo, string sourceTableName)
    {
        var sourceColumnElement = mapping.Element("SourceColumn");
        if (sourceColumnElement == null) return;

        // Only child elements named "string" count; other children of SourceColumn are ignored.
        var sourceColumns = sourceColumnElement.Elements("string")
            .Select(e => e.Value)
            .ToList();

        // With no source strings, SourceColumnName stays empty and both source lists stay empty.
        if (!sourceColumns.Any()) return;

        // Process sources for all mapping types
        ProcessLookupSourceColumns(sourceColumns, columnInfo);

        // Set the first source column as default
        SetSourceColumnName(sourceColumns, columnInfo);

        // Process expression-specific properties
        ProcessExpressionSourceColumns(sourceColumns, columnInfo, sourceTableName);
    }

    private void ProcessLookupSourceColumns(List<string> sourceColumns, ColumnMappingInfo columnInfo)
    {
        foreach (var sourceCol in sourceColumns)
        {
            // Empty entries are skipped, so LookupSourceColumns can be shorter than the XML list.
            if (string.IsNullOrEmpty(sourceCol)) continue;

            // For lookup mappings, store ALL source columns
            if (columnInfo.Type == MappingType.Lookup || columnInfo.Type == MappingType.SystemLookup)
            {
                columnInfo.LookupSourceColumns.Add(sourceCol);
            }
        }
    }

    private void SetSourceColumnName(List<string> sourceColumns, ColumnMappingInfo columnInfo)
    {
        // Only the first entry is used; if it is empty, later non-empty entries do not take its
        // place.
        var firstSource = sourceColumns.FirstOrDefault();
        if (!string.IsNullOrEmpty(firstSource))
        {
            columnInfo.SourceColumnName = firstSource;
        }
    }

    private void ProcessExpressionSourceColumns(List<string> sourceColumns, ColumnMappingInfo columnInfo, string sourceTableName)
    {
        // Source columns are stored for expression mappings only; for lookups the names live in
        // LookupSourceColumns.
        if (columnInfo.Type != MappingType.Expression) return;

        foreach (var sourceCol in sourceColumns)
        {
            if (string.IsNullOrEmpty(sourceCol)) continue;

            columnInfo.ExpressionSourceColumns.Add(CreateExpressionSourceColumnInfo(sourceCol, sourceTableName));
        }
    }

    private void ProcessLookupInfo(XElement mapping, ColumnMappingInfo columnInfo)
    {
        var lookup = mapping.Element("Lookup");
        if (lookup == null) return;

        var inputMappings = new List<string>();
        var inputMappingsElement = lookup.Element("InputMappings");

        if (inputMappingsElement != null)
        {
            var lookupInputMappings = inputMappingsElement.Elements("LookupInputMapping");
            foreach (var mapping_item in lookupInputMappings)
            {
                var sourceField = mapping_item.Element("SourceInputField")?.Value;
                var lookupField = mapping_item.Element("LookupInputField")?.Value;

                // A pair counts only when both fields are present, yet only the lookup side is
                // kept, so the source field names are dropped.
                if (!string.IsNullOrEmpty(sourceField) && !string.IsNullOrEmpty(lookupField))
                {
                    inputMappings.Add(lookupField ?? "");
                }
            }
        }

        // InputMappings is null rather than empty when no pair qualified, so callers must check
        // for null.
        columnInfo.Lookup = new LookupInfo
        {
            InputMappings = inputMappings.Count > 0 ? inputMappings : null,
            LookupEntity = lookup.Element("LookupEntity")?.Value,
            LookupOutputField = lookup.Element("LookupOutputField")?.Value
        };
    }

    private void SetDataType(ColumnMappingInfo columnInfo, string tableName)
    {
        // Without a target column or table name the data type stays Unknown.
        if (!string.IsNullOrEmpty(columnInfo.ColumnName) && !string.IsNullOrEmpty(tableName))
        {
            columnInfo.DataType = GetTargetFieldDataType(tableName, columnInfo.ColumnName);
        }
    }

    private bool ShouldIncludeColumn(ColumnMappingInfo columnInfo)
    {
        // These two literal markers and SystemGenerated, which also covers "systemcolumn", drop
        // the column from the mapping entirely.
        return columnInfo.SourceColumnName != "NotApplicable" &&
               columnInfo.SourceColumnName != "N/A" &&
               columnInfo.Type != MappingType.SystemGenerated;
    }

    private void MarkExpressionFields(Dictionary<string, TableMappingInfo> mappingDict)
    {
        foreach (var tableMapping in mappingDict.Values)
        {
            var expressionColumns = tableMapping.Columns
                .Where(c => c.Type == MappingType.Expression)
                .ToList();

            foreach (var column in expressionColumns)
            {
                column.IsExpressionMapping = true;
            }
        }
    }

    private string NormalizeExpression(string rawExpression)
    {
        // Dotted words become underscore-joined, e.g. "Product.Supplier.Name * 2" gives
        // "Product_Supplier_Name * 2"; the lookahead keeps decimals such as "1.5" intact.
        return Regex.Replace(
            rawExpression,
            @"\b(?!\d+\.\d+)(\w+(?:\.\w+)+)\b",
            m => m.Value.Replace(".", "_")
        );
    }

    private MappingType ParseMappingType(string mappingType)
    {
        if (string.IsNullOrWhiteSpace(mappingType))
            return MappingType.Direct;

        // Matching ignores case, and an unknown value silently becomes Direct instead of failing.
        return mappingType.ToLower() switch
        {
            "direct" => MappingType.Direct,
            "systemlookup" => MappingType.SystemLookup,
            "expression" => MappingType.Expression,
            "lookup" => MappingType.Lookup,
            "systemgenerated" => MappingType.SystemGenerated, // when the source system does not contain the data (e.g. InsertedOn, CreatedBy, etc.)
            "systemcolumn" => MappingType.SystemGenerated,
            _ => MappingType.Direct
        };
    }

    private ExpressionSourceColumnInfo CreateExpressionSourceColumnInfo(string columnRef, string sourceTableName)
    {
        var expressionColumn = new ExpressionSourceColumnInfo
        {
            ColumnName = columnRef
        };

        // Handle the "UnitPrice" case - just a column name without table prefix
        var parts = columnRef.Split('.');
        string fieldName;
        // With a dotted reference, the second-to-last part is the alias, e.g.
        // "Product.Category.CategoryID" gives TableName "Category" and FieldName
        // "Product_Category_CategoryID".
        if (parts.Length >= 2)
        {
            expressionColumn.TableName = parts[^2]; // This should be the parent alias
            fieldName = parts[^1];
        }
        else
        {
            // A bare name such as "UnitPrice" belongs to the mapping's own source table.
            expressionColumn.TableName = sourceTableName;
            fieldName = parts[0];
        }

        // Apply normalization to create the proper field reference
        expressionColumn.FieldName = string.Join("_", parts);
        // The type is resolved from the raw dotted reference, not the underscore-joined FieldName.
        expressionColumn.DataType = GetSourceFieldDataType(columnRef, sourceTableName);

        return expressionColumn;
    }

    /// <summary>
    /// Gets the data type of a source field from the source data model.
    /// </summary>
    private DataType GetSourceFieldDataType(string columnRef, string sourceTableName)
    {
        try
        {
            // Without a source data model no type can be known, and Unknown keeps expression
            // transfer from forcing a conversion.
            if (_copyContext.DataModel == null)
                return DataType.Unknown;

            // Check if it's a related field (has dots)
            var parts = columnRef.Split('.');
            return parts.Length >= 2
                ? GetRelatedFieldDataType(parts, sourceTableName)
                : GetDirectFieldDataType(parts[0], sourceTableName);
        }
        catch (Exception)
        {
            // If there's any error getting the data type, return Unknown so the type is not used by TransferValuesInExpression.
            // If we use DataType.Integer for example, any source int value that overflows would throw an exception.
            // For other DataType values, if the runtime value can't be converted, we get a null value instead.
            return DataType.Unknown;
        }
    }

    /// <summary>
    /// Gets the data type for a field that comes from a related entity.
    /// </summary>
    /// <param name="parts">Array of column reference parts</param>
    /// <param name="sourceTableName">Name of the source table</param>
    /// <returns>The DataType of the related field</returns>
    private DataType GetRelatedFieldDataType(string[] parts, string sourceTableName)
    {
        // e.g., 
        // if the mapping Expression contains, Product_Category_CategoryID, then:
        // - parentAlias is Product_Category 
        // - targetFieldName is CategoryID
        // Found a relationship ie. Product_Category from the source data model.
        // Then, get the parent table, which is Product.
        // Get the DataType for the field CategoryID from the parent table.

        var parentAlias = parts[^2];
        // The alias is matched against relationships by ParentAlias ignoring case, and the first
        // match wins.
        var targetFieldName = parts[^1];

        var relatedDataModel = _copyContext.DataModel.Relationships
                        .FirstOrDefault(r => string.Equals(r.ParentAlias, parentAlias, StringComparison.OrdinalIgnoreCase));

        if (relatedDataModel == null)
            return DataType.Unknown;

        // The field type is read from the relationship's parent table, not from the mapping's
        // source table.
        var parentTable = relatedDataModel.ParentActionName;
        return GetFieldDataTypeFromLayout(parentTable, targetFieldName);
    }

    /// <summary>
    /// Gets the data type for a field that belongs directly to the source table.
    /// </summary>
    /// <param name="fieldName">Name of the field</param>
    /// <param name="sourceTableName">Name of the source table</param>
    /// <returns>The DataType of the field</returns>
    private DataType GetDirectFieldDataType(string fieldName, string sourceTableName)
    {
        return GetFieldDataTypeFromLayout(sourceTableName, fieldName);
    }

    /// <summary>
    /// Gets the DataType for a specific field from a table's layout.
    /// </summary>
    /// <param name="tableName">Name of the table</param>
    /// <param name="fieldName">Name of the field</param>
    /// <returns>The DataType of the field</returns>
    private DataType GetFieldDataTypeFromLayout(string tableName, string fieldName)
    {
        // A missing layout or field gives Unknown instead of an exception.
        var layout = _copyContext.DataModel.GetDbLayout(tableName);
        if (layout == null)
            return DataType.Unknown;

        var field = layout.DbFields.FirstOrDefault(f =>
            string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));

        return field?.DataType ?? DataType.Unknown;
    }

    /// <summary>
    /// Gets the data type of a target field from the target data model.
    /// </summary>
    /// <param name="targetTableName">Name of the target table</param>
    /// <param name="targetColumnName">Name of the target column</param>
    /// <returns>The DataType of the target field</returns>
    private DataType GetTargetFieldDataType(string targetTableName, string targetColumnName)
    {
        // Any failure while reading the target model yields Unknown, so a bad target schema never
        // stops mapping loading.
        try
        {
            if (_copyContext.TargetDataModel != null)
            {
                var targetLayout = _copyContext.TargetDataModel.GetDbLayout(targetTableName);
                if (targetLayout != null)
                {
                    var targetField = targetLayout.DbFields.FirstOrDefault(f =>
                        string.Equals(f.Name, targetColumnName, StringComparison.OrdinalIgnoreCase));

                    if (targetField != null)
                    {
                        return targetField.DataType;
                    }
                }
            }
        }
        catch (Exception)
        {
            // ignore
        }

        return DataType.Unknown;
    }

    private string GetLocalCopyPath(string fileToProcess)
    {
        // A cloud path is tested first in the second branch, so a local path must exist or the
        // method throws.
        if (FilePath.FileExists(fileToProcess) && !CloudPath.IsCloudPath(fileToProcess))
        {
            var localCopyPath = Common.GetLocalCopy(fileToProcess);
            // If no copy can be made, the original path is read directly.
            return localCopyPath ?? fileToProcess;
        }
        if (CloudPath.IsCloudPath(fileToProcess))
        {
            var localCopyPath = CloudPath.GetLocalCopy(fileToProcess);
            return localCopyPath ?? fileToProcess;
        }
        throw new CPException($"Source file {fileToProcess} was not found at the specified location.");
    }

    /// <summary>
    /// Source column information for expression mappings.
    /// </summary>
    internal class ExpressionSourceColumnInfo
    {
        /// <summary>
        /// Gets or sets the full reference.
        /// </summary>
        public string ColumnName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the table context where field originates.
        /// </summary>
        public string TableName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the field name within the context.
        /// </summary>
        public string FieldName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the data type of the field.
        /// </summary>
        public DataType DataType { get; set; } = DataType.Unknown;
    }

    /// <summary>
    /// Table mapping information.
    /// </summary>
    internal class TableMappingInfo
    {
        /// <summary>
        /// Gets or sets the target table name.
        /// </summary>
        public string TableName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the source table name.
        /// </summary>
        public string SourceTableName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the source system Id from the XML.
        /// </summary>
        public string SourceSystemId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the column mappings.
        /// </summary>
        public List<ColumnMappingInfo> Columns { get; set; } = [];
    }

    /// <summary>
    /// Column mapping information.
    /// </summary>
    internal class ColumnMappingInfo
    {
        /// <summary>
        /// Gets or sets the target column name.
        /// </summary>
        public string ColumnName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the source column name.
        /// </summary>
        public string SourceColumnName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the mapping type.
        /// </summary>
        public MappingType Type { get; set; }

        /// <summary>
        /// Gets or sets the mapping expression.
        /// </summary>
        public string Expression { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the source columns used in expressions.
        /// For expression mappings, this contains all referenced columns.
        /// </summary>
        public List<ExpressionSourceColumnInfo> ExpressionSourceColumns { get; set; } = [];

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public DataType DataType { get; set; } = DataType.Unknown;

        /// <summary>
        /// Gets or sets a value indicating whether this is an expression mapping.
        /// </summary>
        public bool IsExpressionMapping { get; set; }

        /// <summary>
        /// Gets or sets the lookup configuration.
        /// </summary>
        public LookupInfo Lookup { get; set; }

        /// <summary>
        /// Gets or sets the source columns used in lookups.
        /// For lookup mappings, this contains one or more columns used as keys.
        /// </summary>
        public List<string> LookupSourceColumns { get; set; } = [];
    }

    /// <summary>
    /// Lookup configuration information.
    /// </summary>
    internal class LookupInfo
    {
        /// <summary>
        /// Gets or sets the input field mappings for lookup.
        /// </summary>
        public List<string> InputMappings { get; set; }

        /// <summary>
        /// Gets or sets the lookup entity name.
        /// </summary>
        public string LookupEntity { get; set; }

        /// <summary>
        /// Gets or sets the output field name from lookup.
        /// </summary>
        public string LookupOutputField { get; set; }
    }
}
