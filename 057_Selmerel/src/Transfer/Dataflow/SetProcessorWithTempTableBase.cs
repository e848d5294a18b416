/*
 * Base for set processors that collect incoming records in a database temp table before acting on
 * them. OnInitialize opens a dedicated connection and then creates the table: subclasses supply
 * the layout and keys, all fields are made nullable, and the writer options and properties are set
 * before Initialize. Process adds records, EndOfInput signals that no more will come, and OnClose
 * or OnTerminate close or terminate the table and then close the connection, suppressing errors.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal abstract class SetProcessorWithTempTableBase : AsyncSetProcessorBase
{
    protected readonly IHasDbWriteStrategy ItemData;

    protected DbLayout Layout;
    protected readonly IDbProvider Provider;

    protected IDbConnection Connection = null!;

    protected List<DbLayoutField>? Keys;
    protected string? TableSchema;
    public bool CreateUniqueName = true;

    protected TempTable TempTable = null!;
    protected DbLayout TempTableLayout = null!;
    protected bool IsTempTable = true;

    protected SetProcessorWithTempTableBase(IFlowRuntimeContext context, IHasDbWriteStrategy itemData)
        : base(itemData.Name)
    {
        Context = context;
        ItemData = itemData;
        // Until a subclass replaces TempTableLayout, it is the same object as Layout, so changes
        // made to the temp layout's fields also apply to Layout.
        TempTableLayout = Layout = (DbLayout)itemData.Layout;
        Provider = ItemData.DbInfo.GetProvider();
    }

    protected DatabaseInfo DbInfo => ItemData.DbInfo;

    public string TempTableName { get; set; } = null!;

    protected virtual bool TempTableKeysOnly => false;

    public override void Process(IDataflowTask task) => Process(task.Mapped);

    public virtual void Process(RecordObject obj) => TempTable.AddRecord(obj);

    protected override void OnInitialize()
    {
        base.OnInitialize();

        Connection = DbInfo.CreateAndOpenConnection(Context.ProcessId);

        CreateTempTable();
    }

    private void CreateTempTable()
    {
        // The layout and Keys must be ready before the options are built, because both are copied
        // into them.
        CreateTempTableLayout();

        // Every temp column accepts null, so rows with missing values can still be buffered.
        SetLayoutFieldsToAllowNull();

        var options = new TableWriterContext
        {
            ActionName = ItemData.Name,
            TableName = TempTableName,
            KeyFieldNames = Keys?.Select(item => item.Name).ToArray() ?? [],
            DbLayout = TempTableLayout,
            FlowContext = Context,
            ConnectionProvider = new ConnectionProvider(null, Connection),
            DbInfo = DbInfo,
            WriteType = ItemData.TableWriteType,
            BatchSize = ItemData.InsertBatchSize,
        };

        TempTable = TempTable.Create(options);

        TempTable.CreateUniqueTableName = CreateUniqueName;

        // Failures inside the temp table's writer are passed on as this processor's own unhandled
        // exceptions.
        TempTable.UnhandledException += (_, info) =>
        {
            RaiseUnhandledException(info);
        };

        void SetLayoutFieldsToAllowNull()
        {
            TempTableLayout.Fields.Cast<DbLayoutField>().ForEach(field => field.AllowsNull = true);
        }

        // These properties are set after Create but before Initialize, so they take effect when
        // the table is actually created.
        TempTable.IsTemp = IsTempTable;
        TempTable.TableNamePrefix = TempTableName;
        TempTable.TableSchema = TableSchema;
        TempTable.CreateUniqueTableName = CreateUniqueName;
        TempTable.KeysOnly = TempTableKeysOnly;
        TempTable.TraceWriter = TraceWriter;

        TempTable.Initialize();
    }

    protected virtual void CreateTempTableLayout()
    {
        // no-op in base class
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        // The null-conditional guards the case where initialization never created the table.
        TempTable?.CompleteAdding();
    }

    protected override void OnClose()
    {
        // Both close steps run with exceptions suppressed, so a failure closing the table does not
        // prevent the connection from closing.
        TempTable?.CallWithExceptionSuppress(TempTable.Close);
        if (Connection != null)
            CallWithExceptionSuppress(Connection.Close);

        base.OnClose();
    }

    protected override void OnTerminate()
    {
        TempTable?.CallWithExceptionSuppress(TempTable.Terminate);
        if (Connection != null)
            CallWithExceptionSuppress(Connection.Close);

        base.OnTerminate();
    }
}
