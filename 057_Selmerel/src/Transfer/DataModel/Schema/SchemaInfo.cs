/*
 * Builds one side of a schema comparison and answers table lookups for it. For a data-model
 * source, the constructor loads the model, builds one Table per selected action, maps action names
 * to those tables and sets each table's dimension type. A data-model target, or a side with no
 * model path, ends with no tables. A database target only registers each table name with a null
 * value, and TryGetTable later loads and caches that schema on first request. Tables is keyed by
 * schema-qualified name and uses the context's string comparer.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataModel.Schema;


public class SchemaInfo
{
    /// <summary>
    /// Handed back through TryGetTable's out parameter whenever the lookup fails, so those callers
    /// receive a default-constructed Table instead of null.
    /// </summary>
    private static readonly Table NullTable = new();
    private readonly bool _isSource;
    [XmlIgnore]
    private readonly DataModelDocument _model;
    private readonly IDataModelOperation _operation;
    private readonly ForwardEngineerContext _context;
    [XmlIgnore]
    private readonly Dictionary<string, Table> _actionToTable = [];

    [XmlIgnore]
    public readonly Dictionary<string, Table> Tables;

    public SchemaInfo(ForwardEngineerContext context, IDataModelOperation operation, bool isSource)
    {
        _context = context;
        _operation = operation;

        _isSource = isSource;

        context.SetSourceAndTargetCompareType();
        var compareType = _isSource ? context.SourceCompareType : context.TargetCompareType;
        var model = isSource ? context.DataModelFilePath : context.ForwardEngineerTargetOptions.TargetDataModelFilePath;
        if (compareType == CompareItemType.DataModel)
        {
            if (model is not null)
            {
                _model = (DataModelDocument)DataModelDocument.Load(model.Path, context.FlowContext?.DocumentContext?.Archive, context.FlowContext?.DocumentContext);
                // The loaded model is given the target database's DbInfo, on the source side as
                // well.
                _model.DbInfo = _context.TargetDbInfo;
            }
            Tables = new(context.StringComparer);

            // DistinctBy keeps the first table for each schema-qualified name, which stops Add
            // from throwing when several actions build the same table. Actions whose table cannot
            // be built yield null and are dropped.
            GetModelActions()
                .Select(item => _model.BuildModelTable(item.Name))
                .Where(item => item is not null)
                .DistinctBy(item => item.SchemaTableName)
                .ForEach(item => Tables.Add(item.SchemaTableName, item));

            // An action whose table was dropped by the null filter above gets no entry here.
            GetModelActions().ForEach(item =>
            {
                if (Tables.TryGetValue(_model.GetTableInfo(item.Name).SchemaTableName, out var actionTable))
                    _actionToTable[item.Name] = actionTable;
            });

            GetModelActions().ForEach(action =>
            {
                var itemData = action.ItemData;
                // The cast requires each action here to carry entity-table item data. Actions with
                // no TableInfo, or whose table was not built, are skipped.
                var schemaTableName = ((DataModelItemDataEntityTable)action.ItemData).TableInfo?.SchemaTableName;
                
                if (schemaTableName == null || !Tables.ContainsKey(schemaTableName)) 
                    return;
                
                var table = Tables[schemaTableName];

                // Set dimension type based on item data type
                table.DimensionType = itemData switch
                {
                    DataModelItemDataDateDimension => DimensionType.Date,
                    DataModelItemDataTimeDimension => DimensionType.Time,
                    DataModelItemDataDateWeekDimension => DimensionType.Week,
                    DataModelItemDataDateMonthDimension => DimensionType.Month,
                    DataModelItemDataDateQuarterDimension => DimensionType.Quarter,
                    DataModelItemDataDateYearDimension => DimensionType.Year,
                    _ => Tables[schemaTableName].DimensionType, // preserve existing value
                };
            });

            // Ends construction for a data-model side, so the database registration below is
            // reached only for database sides.
            return;

            // Re-enumerated by each of the three passes above. It returns nothing for a target
            // side or a missing model. Otherwise it returns the context's selected entities that
            // exist in the model and hold entity-table item data. With no selection, it returns
            // every model entity when no view name is set, and otherwise the actions of the named
            // view.
            IEnumerable<FlowDocumentItemAction> GetModelActions()
            {
                if (!_isSource || _model is null)
                {
                    return [];
                }

                // when source is data model. Transfer using selected actions if there is one or else it will
                // compare and transfer all actions.
                if (_isSource && _model is not null && context.GetEntities().Any())
                {
                    var modelActions = context.GetEntities()
                        .Where(item => _model.Actions.Contains(item) )
                        .Select(item=> _model.Actions[item])
                        .Where(item => item.ItemData is DataModelItemDataEntityTable);

                    return modelActions;
                }

                if (string.IsNullOrWhiteSpace(context.DataModelViewName))
                    return _model.Entities;

                return _model.GetView(context.DataModelViewName).ActionNames.Select(item => _model.Actions[item]);
            }
        }

        Dictionary<string, TableInfo> tableInfos = (string.IsNullOrWhiteSpace(context.TableNames) || !isSource || compareType != CompareItemType.Database) 
            ? []
            : context.TableNames.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .DistinctBy(item => item)
                .Select(item => TableInfo.CreateFromFullName(item))
                .ToDictionary(ti => ti.FullName, ti => ti);
        
        Tables = new(context.StringComparer);

        // A database source gets no entries. A database target gets every table the provider
        // lists, once per schema-qualified name, each with a null value that is loaded lazily.
        if(!isSource && compareType == CompareItemType.Database)
        {
            Provider.GetTables(DbInfo, TableObjectTypes.Table)
                .Where(tableInfo => tableInfos.Count == 0 || tableInfos.ContainsKey(tableInfo.FullName))
                .DistinctBy(item => item.SchemaTableName)
                .ForEach(tableInfo => Tables[tableInfo.SchemaTableName] = null!);
        }
        
    }

    /// <summary>
    /// The loaded data model of a data-model side; null for a database side.
    /// </summary>
    [XmlIgnore]
    public DataModelDocument Model => _model;

    /// <summary>
    /// The table built for each model action, by action name.
    /// </summary>
    [XmlIgnore]
    public IReadOnlyDictionary<string, Table> ActionToTable => _actionToTable;

    [XmlIgnore]
    public DatabaseInfo DbInfo
    {
        get
        {
            if (!_isSource)
            {
                return _context.TargetDbInfo;
            }

            return _context.DbInfo;        
        }
    }

    [XmlIgnore]
    public IDbProvider Provider => DbInfo.GetProvider();

    /// <summary>
    /// Parses the name into a TableInfo and looks it up by that parsed SchemaTableName, so this
    /// call may load and cache a database table.
    /// </summary>
    public bool TryGetTable(string schemaAndName, out Table table)
    {
        return TryGetTable(TableInfo.CreateFromFullName(schemaAndName), out table);
    }
    /// <summary>
    /// Looks up the exact key without loading anything. A registered but unloaded database table
    /// still succeeds, with a TableInfo parsed from the key, which is how the diff builder tests
    /// for presence.
    /// </summary>
    public bool TryGetTableInfo(string schemaAndName, out TableInfo tableInfo)
    {
        tableInfo = null;

        if (!Tables.TryGetValue(schemaAndName, out var table))
        {
            return false;
        }

        // Model cannot have missing tables
        tableInfo = table ?? TableInfo.CreateFromFullName(schemaAndName);

        return true;
    }

    private Table GetTable(TableInfo tableInfo)
    {
        return TryGetTable(tableInfo, out var table) ? table : null;
    }

    /// <summary>
    /// An unknown name fails, and a cached Table is returned as is. A null entry fails on a source
    /// or data-model side; otherwise the schema is loaded. For example, a target database entry
    /// registered as null is loaded on the first call and returned from the dictionary on the
    /// second.
    /// </summary>
    private bool TryGetTable(TableInfo tableInfo, out Table table)
    {
        var compareType = _isSource ? _context.SourceCompareType : _context.TargetCompareType;

        table = NullTable;

        // If table is in the dictionary
        if (!Tables.TryGetValue(tableInfo.SchemaTableName, out var p))
        {
            return false;
        }

        // If table was already loaded
        if (p is not null)
        {
            table = p;

            return true;
        }

        // If it's a model (and table was not loaded yet - it's missing from model)
        if (_isSource || compareType != CompareItemType.Database)
        {
            return false;
        }

        // If it's not a model - load from database
        var dbTable = LoadDbTable(tableInfo);

        if (dbTable == null)
        {
            // Return false, so we don't cache "null tables"
            return false;
        }
        
        Tables[tableInfo.SchemaTableName] = dbTable;
        table = dbTable;

        return true;
    }

    private Table? LoadDbTable(TableInfo tableInfo)
    {
        _operation.RaiseProgressEvent(string.Format(Localizable.Strings.LoadingSchemaForTableP0, tableInfo.SchemaTableName));

        var table = Provider.GetTableSchema(tableInfo, DbInfo);

        if (table == null)
        {
            return null;
        }

        table.Database = DbInfo.Database;
        
        // Column types from the database layout overwrite those of the fetched schema; layout
        // fields with no column of the same name are ignored.
        var layout = DataModelDocumentBase.DbLayout(DbInfo, table, false);

        layout.Fields.Cast<DbLayoutField>().ForEach(field =>
        {
            if (!table.Columns.TryGet(field.ColumnName, out var column))
            {
                return;
            }

            column.DataType = field.DataType;
            column.DbDataTypeName = field.DbDataTypeName;
            column.Length = field.Length;
            column.DecimalLength = field.DecimalLength;
        });

        return table;
    }

    public bool IsForeignKeyValid(ForeignKey key)
    {
        // Both lookups may load table schemas. A key with no column pairs counts as invalid, and
        // each pair needs its primary column in the referenced table and its foreign column in the
        // owning table.
        if (!TryGetTable(key.Table, out var child))
        {
            return false;
        }

        if (!TryGetTable(key.ReferencedTable, out var parent))
        {
            return false;
        }

        if (key.Columns.Count == 0)
        {
            return false;
        }

        return key.Columns.All(item => parent.Columns.Contains(item.PrimaryColumn) && child.Columns.Contains(item.ForeignColumn));
    }

    public IEnumerable<ForeignKey> GetDependentForeignKeys(TableInfo tableInfo)
    {
        if (tableInfo is null)
        {
            return [];
        }

        var table = GetTable(tableInfo);

        if (table is null)
        {
            return [];
        }

        // Outgoing keys come before incoming ones, so when both share a name, DistinctBy keeps the
        // outgoing key.
        var result = table.ForeignKeys.Concat(table.ReferencingForeignKeys)
            .DistinctBy(item => item.Name)
            .Where(item => item is not null);

        return result;
    }

    /// <summary>
    /// Assumes a loaded model in which the action exists and carries entity-table item data.
    /// </summary>
    private DataModelItemDataEntityTable GetItemData(string actionName)
    {
        return (DataModelItemDataEntityTable)_model.Actions[actionName].ItemData;
    }

    public DbLayout GetLayout(string actionName)
    {
        return GetItemData(actionName).DbLayout;
    }
}
