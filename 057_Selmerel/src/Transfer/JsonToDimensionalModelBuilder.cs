/*
 * Builds a data model from a JSON array of table descriptions and replaces every action and
 * relationship already in the document. Build first parses the file into private TableDefinition
 * and ColumnDefinition records held in _tableDefinitions, which every later step reads. It then
 * adds one table entity per definition, links children to parents from each column's ParentKey,
 * and sets the primary key flag back on key columns that also reference a parent. When any table
 * has the role fact or dimension, it runs DimensionalModelBuilder and then copies SCD roles onto
 * dimension fields. Entities must exist before the later steps, because those steps look them up
 * by table name.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Workflow;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer;

public class JsonToDimensionalModelBuilder : DataModelModifier
{
    private readonly string _jsonFilePath;
    /// <summary>
    /// Build appends the parsed definitions to this list, and all later steps iterate it.
    /// </summary>
    private readonly List<TableDefinition> _tableDefinitions;
    private readonly DataModelOperationsContext _context;
    private readonly DatabaseInfo _dbInfo;

    /// <summary>
    /// All steps read and write the document reached through the context.
    /// </summary>
    private DataModelDocument DataModel => _context.DataModel;

    public JsonToDimensionalModelBuilder(DataModelDocument dataModel, DataModelOperationsContext context, 
        FlowDocumentTransaction txn) : base(dataModel, txn)
    {
        _context = context;
        _tableDefinitions = [];
        _dbInfo = context.DbInfo;
    }

    public void Build()
    {
        // The null-conditional calls skip a collection that is missing, so a document without one
        // still builds.
        DataModel.Actions?.Clear();
        DataModel.Relationships?.Clear();

        var jsonContent = File.ReadAllText(_jsonFilePath);
        // The root must be a JSON array, because JArray.Parse throws for any other root value.
        var jsonTables = JArray.Parse(jsonContent);
        _tableDefinitions.AddRange(ParseJsonTables(jsonTables));

        // Relationships need the entities by name, and the key restoration and dimensional steps
        // need both entities and relationships in place.
        CreateEntities();
        CreateRelationships();
        RestoreCompositePrimaryKeys();

        // The role check ignores case, and without such a role the model stays as plain tables.
        if (HasDimensionalEntities())
        {
            ApplyDimensionalModeling();
            ConfigureScdTypes();
        }
    }

    private void CreateEntities()
    {
        foreach (var tableDef in _tableDefinitions)
        {
            var action = CreateEntityAction(tableDef);
            DataModel.AddAction(action, false);
        }
    }

    private void CreateRelationships()
    {
        // The map is keyed child table, then parent alias, then a list of (childField,
        // parentTable, parentField). Columns that share an alias become one relationship, so a
        // child can reference the same parent twice under different aliases.
        var parentChildMap = new Dictionary<string, Dictionary<string, List<(string childField, string parentTable, 
            string parentField)>>>();

        foreach (var tableDef in _tableDefinitions)
        {
            var childTable = tableDef.TableName;

            if (!parentChildMap.ContainsKey(childTable))
            {
                parentChildMap[childTable] = [];
            }

            foreach (var column in tableDef.Columns)
            {
                // Only columns whose ParentKey split into exactly two parts take part in
                // relationships.
                if (column.ParentTableName == null || column.ParentFieldName == null)
                {
                    continue;
                }

                var parentAlias = column.ParentAlias;

                // The first column with the same name and a non-empty alias supplies the alias.
                // When no such column exists, the alias found so far is kept.
                foreach (var otherColumn in tableDef.Columns)
                {
                    if (otherColumn.ColumnName == column.ColumnName && 
                        !string.IsNullOrEmpty(otherColumn.ParentAlias))
                    {
                        parentAlias = otherColumn.ParentAlias;
                        break;
                    }
                }

                // Example: ParentKey "Customer.CustomerId" with no alias groups under "Customer".
                if (string.IsNullOrEmpty(parentAlias))
                {
                    parentAlias = column.ParentTableName;
                }

                if (!parentChildMap[childTable].ContainsKey(parentAlias))
                {
                    parentChildMap[childTable][parentAlias] = [];
                }

                parentChildMap[childTable][parentAlias].Add((
                    column.ColumnName, column.ParentTableName
                    , column.ParentFieldName));
            }
        }

        foreach (var childEntry in parentChildMap)
        {
            var childTable = childEntry.Key;

            foreach (var parentAliasEntry in childEntry.Value)
            {
                var parentAlias = parentAliasEntry.Key;
                var relationships = parentAliasEntry.Value;

                // One column gives a single-field relationship, and several give a composite one.
                // Example: OrderId and LineNo both under alias "Ord" become one relationship with
                // two field pairs.
                if (relationships.Count == 1)
                {
                    var singleRel = relationships[0];
                    var relationship = CreateRelationship(
                        parentEntityName: singleRel.parentTable,
                        childEntityName: childTable,
                        parentField: singleRel.parentField,
                        childField: singleRel.childField,
                        relationshipType: RelationshipType.ManyToOne,
                        parentAlias: parentAlias
                    );
                    AddRelationshipSuppressException(relationship);
                }
                else if (relationships.Count > 1)
                {
                    var firstRel = relationships[0];
                    // The parent table comes from the first entry of the group.
                    var parentTable = firstRel.parentTable;

                    var keyMappings = new Dictionary<string, string>();
                    foreach (var rel in relationships)
                    {
                        // The mappings are keyed by parent field, so two child columns pointing at
                        // the same parent field leave only the last one.
                        keyMappings[rel.parentField] = rel.childField;
                    }

                    var compositeKeyRelationship = CreateCompositeKeyRelationship(
                        parentEntityName: parentTable,
                        childEntityName: childTable,
                        keyMappings: keyMappings,
                        relationshipType: RelationshipType.ManyToOne,
                        parentAlias: parentAlias
                    );
                    AddRelationshipSuppressException(compositeKeyRelationship);
                }
            }
        }
    }

    /// <summary>
    /// Adds one field pair per mapping, and each pair uses the same text for element and column
    /// names.
    /// </summary>
    private DbRelationship CreateCompositeKeyRelationship(
        string parentEntityName,
        string childEntityName,
        Dictionary<string, string> keyMappings,
        RelationshipType relationshipType = RelationshipType.ManyToOne,
        string? parentAlias = null)
    {
        var relationship = new DbRelationship
        {
            ParentObjectName = parentEntityName,
            ChildObjectName = childEntityName,
            ParentTableName = parentEntityName,
            ChildTableName = childEntityName,
            RelationshipType = relationshipType
        };

        // An empty alias leaves the relationship's ParentAlias unset.
        if (!string.IsNullOrEmpty(parentAlias))
        {
            relationship.ParentAlias = parentAlias;
        }

        foreach (var mapping in keyMappings)
        {
            relationship.Fields.Add(new DbRelationshipField
            {
                ParentElementName = mapping.Key,
                ChildElementName = mapping.Value,
                ParentColumnName = mapping.Key,
                ChildColumnName = mapping.Value
            });
        }

        return relationship;
    }

    private bool HasDimensionalEntities()
    {
        // EntityRole is never null, because parsing defaults it to an empty string.
        return _tableDefinitions.Any(t =>
            t.EntityRole.Equals("fact", StringComparison.OrdinalIgnoreCase) ||
            t.EntityRole.Equals("dimension", StringComparison.OrdinalIgnoreCase));
    }

    private void ApplyDimensionalModeling()
    {
        // Every parsed table is passed in. Tables with role "fact" are set to fact, and all
        // others, including those with an empty or unknown role, are set to dimension.
        var options = new DimensionalModelBuilderOptions
        {
            EntitiesToUse = _tableDefinitions.Select(t => t.TableName).ToArray(),
            EntityOptions = new NamedObjectList<DimensionModelBuilderEntityOptions>(
                _tableDefinitions.Select(t => new DimensionModelBuilderEntityOptions
                {
                    Name = t.TableName,
                    EntityType = DataModelEntityType.Table,
                    EntityOptionType = t.EntityRole.Equals("fact", StringComparison.OrdinalIgnoreCase)
                        ? DimensionModelBuilderEntityOptionType.SetToFact
                        : DimensionModelBuilderEntityOptionType.SetToDimension
                }), true),
            NumericFactFieldOnly = true,
            AddSystemGeneratedKey = true,
            AddEffectiveDate = true,
            AddExpirationDate = true,
            AddCurrentRecordDesignator = false,
            AddVersionNumber = false,
            AddPlaceholder = false,
            AddSurrogateKey = true,
            PlaceholderFieldName = "Placeholder",
            EffectiveDateFieldName = "EffectiveDate",
            ExpirationDateFieldName = "ExpirationDate",
            CurrentRecordDesignatorFieldName = "CurrentRecordDesignator",
            VersionNumberFieldName = "VersionNumber",
            SurrogateKeySuffix = "Key",
            BuildDateTimeDimensionRelationships = false,
            BuildDateDimensionRelationships = true,
            BuildTimeDimensionRelationships = false,
            MergeAdjacentFact = true,
            SeparateAdjacentFact = false,
            IdentifiedFactTables = Array.Empty<string>()
        };

        var dimensionalBuilder = new DimensionalModelBuilder(DataModel, options);
        dimensionalBuilder.StartTask();
    }

    private List<TableDefinition> ParseJsonTables(JArray tables)
    {
        var result = new List<TableDefinition>();

        // Each element is cast to JObject, so a non-object entry throws InvalidCastException.
        foreach (JObject table in tables)
        {
            var tableDef = new TableDefinition
            {
                TableName = table["table_name"]?.ToString() ?? string.Empty,
                EntityRole = table["entity_role"]?.ToString() ?? string.Empty
            };

            // A table without a "columns" array keeps an empty column list.
            if (table["columns"] is JArray columns)
            {
                foreach (JObject column in columns)
                {
                    var colDef = new ColumnDefinition
                    {
                        ColumnName = column["column_name"]?.ToString() ?? string.Empty,
                        CoreDbType = column["CoreDbType"]?.ToString() ?? string.Empty,
                        ParentAlias = column["ParentAlias"]?.ToString() ?? string.Empty,
                        IsPrimaryKey = column["IsPrimaryKey"]?.ToObject<bool>() ?? false,
                        ScdRole = column["SCD_Role"]?.ToString()
                    };

                    colDef.ParseParentKey(column["ParentKey"]?.ToString());
                    tableDef.Columns.Add(colDef);
                }
            }

            result.Add(tableDef);
        }

        return result;
    }

    private FlowDocumentItemAction CreateEntityAction(TableDefinition tableDef)
    {
        // The schema falls back to "dbo" when the database info has none.
        var tableInfo = new TableInfo(tableDef.TableName,
            string.IsNullOrWhiteSpace(_dbInfo?.Schema) ? "dbo" : _dbInfo.Schema);
        var entityAction = DynamicActionBuilder.CreateAction(
            0,
            0,
            "DmTable",
            tableDef.TableName);

        var dmTable = new DataModelItemDataEntityTable
        {
            EntityType = DataModelEntityType.Table,
            DimensionType = DimensionType.None,
            TableInfo = tableInfo,
            Name = tableDef.TableName
        };


        var layout = new DbLayout();
        foreach (var col in tableDef.Columns)
        {
            // Columns without a name or type get no field. Later steps skip them through their
            // Contains checks.
            if (string.IsNullOrWhiteSpace(col.ColumnName) || string.IsNullOrWhiteSpace(col.CoreDbType))
            {
                continue;
            }

            // Example: "varchar(50)" gives ("varchar", 50), and "int" gives ("int", 0).
            var (dataType, length) = ParseDataTypeAndLength(col.CoreDbType);
            var field = CreateDbLayoutField(col, dataType, length);
            layout.Fields.Add(field);
        }

        dmTable.Layout = layout;
        entityAction.ItemData = dmTable;
        return entityAction;
    }

    private DbLayoutField CreateDbLayoutField(ColumnDefinition column, string coredbtype, int length)
    {
        // The parse ignores case, and a name that is not a CoreDbType member throws
        // ArgumentException, which stops Build.
        var coreDbTypeEnum = Enum.Parse<CoreDbType>(coredbtype, true);
        // Timestamp, DateTimeTz and TimeTz fields get length 0 whatever length the JSON gave.
        var isPlaceholderLength = coreDbTypeEnum is CoreDbType.Timestamp or
            CoreDbType.DateTimeTz or CoreDbType.TimeTz;

        var field = new DbLayoutField
        {
            Name = column.ColumnName,
            DataType = coreDbTypeEnum.GetDataType(),
            ColumnName = column.ColumnName,
            CoreDbType = coreDbTypeEnum,
            Length = isPlaceholderLength ? 0 : length,
            AllowsNull = true,
            IsPrimaryKey = column.IsPrimaryKey,
            IsSystemGenerated = false
        };

        // The provider's type name is taken only after every other property is set, because it is
        // derived from the field.
        field.DbDataTypeName = _dbInfo.GetProvider().GetDatabaseTypeName(field);
        return field;
    }

    private (string ParsedDataType, int Length) ParseDataTypeAndLength(string fullDataType)
    {
        // Matches a word followed by one parenthesised whole number. Anything else is returned
        // whole with length 0.
        var match = Regex.Match(fullDataType, @"(\w+)\((\d+)\)");
        if (match.Success)
        {
            var dataType = match.Groups[1].Value;
            var length = int.Parse(match.Groups[2].Value);
            return (dataType, length);
        }

        return (fullDataType, 0);
    }

    private DbRelationship CreateRelationship(
        string parentEntityName,
        string childEntityName,
        string parentField,
        string childField,
        RelationshipType relationshipType = RelationshipType.ManyToOne,
        string? parentAlias = null)
    {
        var relationship = new DbRelationship
        {
            ParentObjectName = parentEntityName,
            ChildObjectName = childEntityName,
            ParentTableName = parentEntityName,
            ChildTableName = childEntityName,
            RelationshipType = relationshipType
        };

        if (!string.IsNullOrEmpty(parentAlias))
        {
            relationship.ParentAlias = parentAlias;
        }

        relationship.Fields.Add(new DbRelationshipField
        {
            ParentElementName = parentField,
            ChildElementName = childField,
            ParentColumnName = parentField,
            ChildColumnName = childField
        });

        return relationship;
    }

    /// <summary>
    /// Sets IsPrimaryKey back on layout fields for columns that the JSON marked both as primary key
    /// and as a reference to a parent, after relationships have been added.
    /// </summary>
    private void RestoreCompositePrimaryKeys()
    {
        foreach (var tableDef in _tableDefinitions)
        {
            foreach (var column in tableDef.Columns)
            {
                // Plain primary keys and plain references are skipped, and only columns that are
                // both are handled.
                if (!column.IsPrimaryKey || column.ParentTableName == null)
                {
                    continue;
                }

                var action = DataModel.Actions[tableDef.TableName];
                if (action.ItemData is DataModelItemDataEntityTable entityTable &&
                    entityTable.Layout is DbLayout layout)
                {
                    if (layout.Fields.Contains(column.ColumnName))
                    {
                        if (layout.Fields[column.ColumnName, true] is DbLayoutField field)
                        {
                            field.IsPrimaryKey = true;
                        }
                    }
                }
            }
        }
    }

    private void AddRelationshipSuppressException(DbRelationship relationship)
    {
        // Any exception from adding is discarded, so a relationship the document refuses is
        // skipped and the remaining ones are still added.
        try
        {
            var flowDocItem = new FlowDocumentItemRelationship(relationship);
            DataModel.AddRelationship(flowDocItem, null);
        }
        catch (Exception)
        {
        }
    }
    
    private void ConfigureScdTypes()
    {
        foreach (var tableDef in _tableDefinitions)
        {
            // Only tables with role "dimension" (ignoring case) get SCD settings.
            if (!tableDef.EntityRole.Equals("dimension", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            var action = DataModel.Actions[tableDef.TableName];
            if (action.ItemData is not DataModelItemDataEntityTable entityTable ||
                entityTable.Layout is not DbLayout layout)
            {
                continue;
            }

            foreach (var columnMd in tableDef.Columns)
            {
                if (!layout.Fields.Contains(columnMd.ColumnName))
                {
                    continue;
                }

                // System-generated, primary key and foreign key fields keep their SCD setting,
                // which leaves out keys added by the dimensional builder.
                if (layout.Fields[columnMd.ColumnName, true] is not DbLayoutField field ||
                    field.IsSystemGenerated || field.IsPrimaryKey || field.IsForeignKey)
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(columnMd.ScdRole))
                {
                    continue;
                }

                // Roles are matched ignoring case, so "scd-2" becomes Scd2. Any other value keeps
                // the field's current type.
                field.ScdFieldType = columnMd.ScdRole.ToUpperInvariant() switch
                {
                    "SCD-1" => ScdFieldType.Scd1,
                    "SCD-2" => ScdFieldType.Scd2,
                    _ => field.ScdFieldType
                };
            }
        }
    }
    
    /// <summary>
    /// One entry of the JSON array, keeping only the values this builder uses.
    /// </summary>
    private class TableDefinition
    {
        public string TableName { get; set; } = string.Empty;
        public string EntityRole { get; set; } = string.Empty;
        public List<ColumnDefinition> Columns { get; set; } = new();
    }

    private class ColumnDefinition
    {
        public string ColumnName { get; set; } = string.Empty;
        public string CoreDbType { get; set; } = string.Empty;
        public bool IsPrimaryKey { get; set; }
        public string? ParentFieldName { get; set; }
        public string? ParentTableName { get; set; }
        public string? ParentAlias { get; set; }
        public string? ScdRole { get; set; }

        /// <summary>
        /// Example: "Customer.CustomerId" sets table Customer and field CustomerId. A value with
        /// one part or three parts, such as "dbo.Customer.Id", leaves both null, and the column
        /// gets no relationship.
        /// </summary>
        public void ParseParentKey(string? parentKey)
        {
            if (string.IsNullOrWhiteSpace(parentKey))
            {
                return;
            }

            var parts = parentKey.Split('.');
            if (parts.Length == 2)
            {
                ParentTableName = parts[0];
                ParentFieldName = parts[1];
            }
        }
    }
}
