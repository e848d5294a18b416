/*
 * Configures a database table source whose DbLayout and its ReaderOptions hold the real settings;
 * many properties here only forward to those options. CreateProcessor picks a set processor in
 * transformation mode and a factory-made reader otherwise. SetOrderBy can push sorting into the
 * reader's where clause and records the keys for IOutputsOrderedRecords. GetState and SetState
 * translate between the options and a DatabaseTableSourceActionState JSON object: GetState reads,
 * while SetState validates, writes and marks meta dirty.
 */
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("DatabaseSource")]
[DebuggerTypeProxy(typeof(DataflowItemDataDatabase.DebuggerViewSourceDatabase))]
public class DataflowItemDataSourceDatabase : DataflowItemDataDatabase, INeedsSourcePaths, ISupportsViewTableDataAndSchema,
    INeedsDestinationPaths, ICanDoOrderBy, IOutputsOrderedRecords, IHasVirtualModelEntityType, ISupportsDynamicLayout,
    ICreatesAiDataSourceReader, ISupportMcpTool
{
    /// <summary>
    /// The configuration options for the dynamic layout.
    /// </summary>
    public DynamicLayoutOptions DynamicLayoutOptions { get; set; } = new()
    {
        AddFieldsInSubsequentObjects = true,
        DeleteFieldsInSubsequentObjects = true
    };

    public DataflowItemDataSourceDatabase()
    {
        Layout = new DbLayout();
        // The filter is set here and set again on every ProviderFilters read.
        DbLayout.ReaderOptions.DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
    }

    protected override ContextType VerificationContextType => SharingConnection
        ? ContextType.DataflowSourceWithSharedConnection
        : base.VerificationContextType;

    /// <summary>
    /// Destination paths have no effect on this source.
    /// </summary>
    public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
    {
    }

    public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
    {
        // In preview the paths are dropped and DbLayout is left untouched.
        if (isPreviewing)
        {
            return;
        }

        var dbLayout = (DbLayout)Layout;
        dbLayout.ProcessSourcePaths(paths);
    }

    public bool IsDynamicLayout { get; set; }

    /// <summary>
    /// Appends the CDC audit file path, whatever its value, after the base class's file paths.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([CDCAuditFieldFile]);

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        // In transformation mode the set processor takes the whole action. Otherwise the reader is
        // built from DbLayout alone, and a null context counts as not previewing while still being
        // passed on.
        IProcessor reader = IsTransformation
            ? new DbReaderSetProcessor(context, this)
            : ReaderFactory.CreateDbReader(DbLayout, context, context?.IsPreviewing == true);

        return reader;
    }

    [XmlIgnore]
    [JsonIgnore]
    public IEnumerable<DataProviderType> ProviderFilters
    {
        get
        {
            // Each read resets the filter to the supported-provider list, overwriting any value
            // set elsewhere.
            this.DbLayout.ReaderOptions.DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
            return this.DbLayout.ReaderOptions.DbInfo.providerFilter;
        }
    }

    [Parameterize]
    public FilePath CDCAuditFieldFile
    {
        // The CDC audit file is the same value as the incremental transfer file path in the reader
        // options.
        get => this.DbLayout.ReaderOptions.IncrementalTransferFilePath;
        set => this.DbLayout.ReaderOptions.IncrementalTransferFilePath = value;
    }

    [Parameterize]
    public bool PerformFullLoad
    {
        get => this.DbLayout.ReaderOptions.PerformFullLoad;
        set => this.DbLayout.ReaderOptions.PerformFullLoad = value;
    }

    public bool PerformCDC
    {
        get => this.DbLayout.ReaderOptions.IncrementalReadStrategy is IncrementalReadStrategy.TriggerCDC;
        set
        {
            // Setting false is ignored and leaves the strategy as it was; to stop CDC, assign
            // IncrementalReadStrategy instead.
            if (!value)
            {
                return;
            }

            this.DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.TriggerCDC;
        }
    }

    [Parameterize(SupportsInterpolation = true)]
    public string WhereClause
    {
        get => DbLayout.ReaderOptions.WhereClause;
        set => DbLayout.ReaderOptions.WhereClause = value;
    }

    [Parameterize]
    public IncrementalReadStrategy IncrementalReadStrategy
    {
        get => DbLayout.ReaderOptions.IncrementalReadStrategy;
        set => DbLayout.ReaderOptions.IncrementalReadStrategy = value;
    }
    
    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Database;

    public override void Verify(string name, FlowDocumentVerifier @verifier)
    {
        base.Verify(name, @verifier);
        // Also runs the parameter check on the where clause text after the base checks.
        verifier.VerifyParameteredString(name, DbLayout.ReaderOptions.WhereClause, nameof(DbLayout.ReaderOptions.WhereClause));
    }

    /// <summary>
    /// Use orderby when no filter specified
    /// </summary>
    public bool SetOrderBy(SortKey[] elements)
    {
        // Any existing where clause blocks ordering, including a previous successful SetOrderBy,
        // since it stores its generated SQL in the same WhereClause; a second call therefore
        // returns false.
        if (!string.IsNullOrWhiteSpace(DbLayout.ReaderOptions.WhereClause))
            return false;

        if (DbInfo.DataProvider is DataProviderType.SelmerelDataFlow or DataProviderType.HadoopHive)
            return false;

        var orderBy = new SqlOrderBy();

        // Keys map in order, so for [Region ascending, Id descending] the columns are added as
        // Region then Id, with only Id flagged descending. A key missing from the layout returns
        // false before anything is written, leaving the action unchanged. An empty array still
        // writes the generated SQL and marks the output ordered.
        foreach (var key in elements)
        {
            if (!DbLayout.Fields.Contains(key.FieldName))
                return false;
        
            // The field is cast to DbLayoutField for its column name, and each column is added
            // together with this action's Name.
            var field = (DbLayoutField)Layout.Fields[key.FieldName, true];
            orderBy.AddColumn(field.ColumnName, Name, key.SortOrder == SortOrder.Descending);
        }

        // The generated SQL fills the empty where clause; only after that are the keys and the
        // ordered flag recorded.
        DbLayout.ReaderOptions.WhereClause = DbInfo.GenerateSql(orderBy);
            
        _OrderElements = elements;
        _IsOrdered     = true;

        return true;
    }
    
    private SortKey[] _OrderElements;
    /// <summary>
    /// Empty array until a SetOrderBy succeeds.
    /// </summary>
    SortKey[] IOutputsOrderedRecords.OrderElements => _OrderElements ?? [];

    private bool _IsOrdered;
    bool IOutputsOrderedRecords.IsOrdered => _IsOrdered;

    public IAiDataSourceReader CreateAndInitialize()
    {
        // Callers get the reader only after Initialize has run on it.
        var reader = new AiSourceDbReader(DbLayout, DbInfo);
        reader.Initialize();
        return reader;
    }

    public virtual string GetSchemaForAction()
    {
        // The schema describes DatabaseTableSourceActionState, the same shape GetState returns and
        // SetState parses.
        var schema = NJsonSchema.JsonSchema.FromType<DatabaseTableSourceActionState>();

        return schema.ToJson();
    }

    public virtual object GetState()
    {
        // Schema "dbo" with name "Customers" gives "dbo.Customers", and a blank schema gives just
        // the name. SetState rejects a name without a schema, so a state read from a schema-less
        // table will not pass SetState unchanged.
        var tableName = string.IsNullOrWhiteSpace(TableInfo.Schema) 
            ? TableInfo.Name 
            : $"{TableInfo.Schema}.{TableInfo.Name}";
        
        // Dynamic layout options are included only when the layout is dynamic. The strategy is
        // written as its enum name. Partition key values become null, not an empty list, when the
        // list is missing or empty.
        var state = new DatabaseTableSourceActionState()
        {
            SharedConnectionName = SharedConnectionName ?? string.Empty, 
            TableName = tableName ?? string.Empty,
            WhereClause = DbLayout.ReaderOptions.WhereClause,
            IsDynamicLayout = IsDynamicLayout,
            DynamicLayoutOptions = IsDynamicLayout ? new DatabaseTableSourceActionState.DynamicLayoutOptionsState()
            {
                AddFieldsInSubsequentObjects = this.DynamicLayoutOptions.AddFieldsInSubsequentObjects,
                DeleteFieldsInSubsequentObjects = this.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects
            } : null,
            IncrementalReadOptions = new DatabaseTableSourceActionState.IncrementalReadOptionsState()
            {
                IncrementalReadStrategy = DbLayout.ReaderOptions.IncrementalReadStrategy.ToString(),
                IncrementalTransferFieldName = DbLayout.ReaderOptions.IncrementalTransferFieldName,
                IncrementalTransferFilePath = DbLayout.ReaderOptions.IncrementalTransferFilePath?.Path,
                PerformFullLoad = DbLayout.ReaderOptions.PerformFullLoad
            },
            TablePartitionOptions = new DatabaseTableSourceActionState.TablePartitionOptionsState()
            {
                PartitionTable = DbLayout.ReaderOptions.PartitionTable,
                PartitionCount = DbLayout.ReaderOptions.PartitionCount,
                PartitionKeyField = DbLayout.ReaderOptions.PartitionKeyField,
                PartitionKeyValues = DbLayout.ReaderOptions.PartitionKeyValues?.Count > 0 
                    ? DbLayout.ReaderOptions.PartitionKeyValues.ToList() 
                    : null
            }
        };

        return state;
    }

    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            // Unknown JSON members are ignored rather than failing the parse; malformed JSON
            // throws and is reported by the catch below.
            var settings = new Newtonsoft.Json.JsonSerializerSettings 
            { 
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore 
            };

            DatabaseTableSourceActionState deserializedState = null;
            if (!string.IsNullOrWhiteSpace(state))
            {
                deserializedState = Newtonsoft.Json.JsonConvert.DeserializeObject<DatabaseTableSourceActionState>(state, settings);
            }
            
            // A blank or null state, or one without a shared connection name, fails here before
            // anything is changed.
            if (deserializedState == null || string.IsNullOrWhiteSpace(deserializedState.SharedConnectionName))
            {
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        ErrorType = "ValidationError",
                        Message = "SetState failed: SharedConnectionName is required. Database Table Source only supports shared connections.",
                        Details = "You must provide a valid SharedConnectionName that references an existing shared database connection in your project."
                    },
                    McpStateErrorType.Properties);
            }
            
            if (string.IsNullOrWhiteSpace(deserializedState.TableName))
            {
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        ErrorType = "ValidationError",
                        Message = "SetState failed: TableName is required.",
                        Details = "You must specify the name of the database table to read from."
                    },
                    McpStateErrorType.Properties);
            }

            // Update the database info to use shared connection
            SharedConnectionName = deserializedState.SharedConnectionName;
            // From here on the object is modified. Connection fields are set before the schema
            // check, so a later validation failure leaves them changed.
            SharingConnection = true;
            
            if (DbLayout.ReaderOptions.DbInfo == null)
            {
                DbLayout.ReaderOptions.DbInfo = new DatabaseInfo();
            }
            // The shared connection name is written both on this action and on the reader options'
            // DbInfo, which is created first when absent.
            DbLayout.ReaderOptions.DbInfo.SharedConnectionName = deserializedState.SharedConnectionName;

            // Parse schema and table name from TableName (format: "schema.tablename")
            string tableName = deserializedState.TableName;
            string schema = null;
            
            if (!string.IsNullOrWhiteSpace(tableName) && tableName.Contains('.'))
            {
                // Splits at the first dot only: "a.b.c" gives schema "a" and table "b.c", while
                // ".orders" leaves an empty schema and fails below.
                var parts = tableName.Split('.', 2);
                if (parts.Length == 2)
                {
                    schema = parts[0];
                    tableName = parts[1];
                }
            }

            if (string.IsNullOrWhiteSpace(schema))
            {
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        ErrorType = "ValidationError",
                        Message = "SetState failed: TableName must include schema in 'schema.tablename' format.",
                        Details = $"The TableName '{deserializedState.TableName}' must be in the format 'schema.tablename' (e.g., 'dbo.Customers', 'public.orders')."
                    },
                    McpStateErrorType.Properties);
            }

            // Create table info with separate name and schema
            this.TableInfo = new TableInfo(tableName, schema);

            // Update where clause if provided
            if (!string.IsNullOrWhiteSpace(deserializedState.WhereClause))
            {
                // A blank where clause in the state leaves the existing clause in place rather
                // than clearing it.
                DbLayout.ReaderOptions.WhereClause = deserializedState.WhereClause;
            }

            // Update dynamic layout setting
            IsDynamicLayout = deserializedState.IsDynamicLayout;

            // Update dynamic layout options if dynamic layout is enabled
            if (deserializedState.IsDynamicLayout && deserializedState.DynamicLayoutOptions != null)
            {
                // Options are replaced only when dynamic layout is on and options are supplied;
                // otherwise the previous options stay.
                this.DynamicLayoutOptions = new DynamicLayoutOptions
                {
                    AddFieldsInSubsequentObjects = deserializedState.DynamicLayoutOptions.AddFieldsInSubsequentObjects,
                    DeleteFieldsInSubsequentObjects = deserializedState.DynamicLayoutOptions.DeleteFieldsInSubsequentObjects
                };
            }

            // Update incremental read options if provided
            if (deserializedState.IncrementalReadOptions != null)
            {
                // Parsing ignores case, and a value that does not parse leaves the current
                // strategy unchanged.
                if (Enum.TryParse<IncrementalReadStrategy>(deserializedState.IncrementalReadOptions.IncrementalReadStrategy, true, out var parsedReadStrategy))
                {
                    DbLayout.ReaderOptions.IncrementalReadStrategy = parsedReadStrategy;
                }

                if (!string.IsNullOrWhiteSpace(deserializedState.IncrementalReadOptions.IncrementalTransferFieldName))
                {
                    DbLayout.ReaderOptions.IncrementalTransferFieldName = deserializedState.IncrementalReadOptions.IncrementalTransferFieldName;
                }

                if (!string.IsNullOrWhiteSpace(deserializedState.IncrementalReadOptions.IncrementalTransferFilePath))
                {
                    DbLayout.ReaderOptions.IncrementalTransferFilePath = new FilePath(deserializedState.IncrementalReadOptions.IncrementalTransferFilePath, true);
                }

                // Whenever incremental options are present, PerformFullLoad is taken from the
                // state, even when it is false.
                DbLayout.ReaderOptions.PerformFullLoad = deserializedState.IncrementalReadOptions.PerformFullLoad;
            }

            // Update table partition options if provided
            if (deserializedState.TablePartitionOptions != null)
            {
                // PartitionTable is always copied. Count, key field and key values are applied
                // only when partitioning is on, and key values replace the current list only when
                // the state supplies at least one.
                DbLayout.ReaderOptions.PartitionTable = deserializedState.TablePartitionOptions.PartitionTable;
                
                if (deserializedState.TablePartitionOptions.PartitionTable)
                {
                    DbLayout.ReaderOptions.PartitionCount = deserializedState.TablePartitionOptions.PartitionCount;
                    
                    if (!string.IsNullOrWhiteSpace(deserializedState.TablePartitionOptions.PartitionKeyField))
                    {
                        DbLayout.ReaderOptions.PartitionKeyField = deserializedState.TablePartitionOptions.PartitionKeyField;
                    }

                    if (deserializedState.TablePartitionOptions.PartitionKeyValues != null && 
                        deserializedState.TablePartitionOptions.PartitionKeyValues.Count > 0)
                    {
                        DbLayout.ReaderOptions.PartitionKeyValues.Clear();
                        DbLayout.ReaderOptions.PartitionKeyValues.AddRange(deserializedState.TablePartitionOptions.PartitionKeyValues);
                    }
                }
            }
            
            // Set only on the success path, after every change above.
            IsMetaDirty = true;

            // fieldCount reports the layout's current field count, or 0 when Layout or Fields is
            // null; tableName and schema are the split parts, not the combined input.
            return McpSetStateResponse.CreateSuccess(new
            {
                message = "State updated successfully",
                tableName = tableName,
                schema = schema,
                connectionName = deserializedState.SharedConnectionName,
                hasIncrementalReadOptions = deserializedState.IncrementalReadOptions != null,
                isPartitioned = deserializedState.TablePartitionOptions?.PartitionTable == true,
                fieldCount = Layout?.Fields?.Count ?? 0
            });
        }
        catch (Exception ex)
        {
            // Any exception, including a JSON parse error, becomes a failure tagged as a schema
            // error with the full exception text as details, unlike the validation failures above,
            // which use the properties error type.
            return McpSetStateResponse.CreateFailure(
                new
                {
                    ErrorType = "SetStateError",
                    Message = $"SetState failed: {ex.Message}",
                    Details = ex.ToString()
                },
                McpStateErrorType.Schema);
        }
    }
}
