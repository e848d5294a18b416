/*
 * Describes a staging-table step that writes incoming records to a database table and reads them
 * back, or, when the step before it was pushed down to the database, only reads.
 * PredecessorPushedDown controls that switch: it makes InboundMeta null and limits meta usage to
 * outbound, and CreateProcessor then returns a StagingTableReader instead of a
 * StagingTableProcessor. Database settings live in the DbLayout's reader options, and DbInfo
 * builds and stores DatabaseInfo objects through them. The reader runs any pushdown DML before it
 * reads and, when DeleteTableWhenDone is set, drops the staging table afterwards.
 */
using System.Collections.Generic;
using System.Data;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("StagingTable")]
	public class DataflowItemDataStagingTable : DataflowItemDataWithLayout, INeedsSourcePaths, ISupportsViewTableDataAndSchema, IAppliesSharedConnectionInfo, IPushdownableSource, IHasDbWriteStrategy
    {
        /// <summary>
        /// Set when the preceding step was pushed down; it switches InboundMeta, SingleMetaUsage
        /// and the processor choice.
        /// </summary>
        internal bool PredecessorPushedDown;

        public string StagingTablePrefix { get; set; } = "Tmp";
        public bool DeleteTableWhenDone { get; set; } = true;

        [ParameterContainer]
        public TableInfo TableInfo { get; set; } = new TableInfo();

        public int InsertBatchSize { get; set; } = 10000;
		public WritePortType OutputPortType { get; set; } = WritePortType.NoOutput;

        public bool CanPushdown { get; set; } = true;

        [XmlIgnore]
        [JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            get
            {
                // Writes the current supported-provider filter into the reader options' DbInfo on
                // every read before returning it.
                DbLayout.ReaderOptions.DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
                return DbLayout.ReaderOptions.DbInfo.providerFilter ;
            }
        }
        
        public string TablePrefix { get; set; }
        
        public DataflowItemDataStagingTable()
        {
                Layout = new DbLayout();
        }

        protected override MetaUsage SingleMetaUsage
        {
            get
            {
                return PredecessorPushedDown ? MetaUsage.Outbound : MetaUsage.Both;
            }
        }

        public override FieldPropertyTypes[] SupportedFieldProperties => FieldPropertyTypesExtensionMethods.GetDbFieldProperties(DbInfo);

        public override IReadOnlyList<DataType> SupportedDataTypes => DataType.DataPipelineDb.GetDbDataTypes();

        protected override RecordType RecordType => RecordType.Database;

        public override IMetaObject InboundMeta
        {
            get
            {
                // Returning null here is what makes CreateProcessor choose the reader path.
                return PredecessorPushedDown ? null : base.InboundMeta;
            }
        }

        [XmlIgnore]
        public PushdownExecutionInfo PushdownExecutionInfo { get; set; }

        public DbLayout DbLayout => Layout as DbLayout;
		public override bool IsBlocking => true;
		public TableWriteType TableWriteType { get; set; }

		public List<string> KeyFields
		{
			get => DbLayout.WriterOptions.KeyFields;
		}

		public bool IsCaseSensitive { get; set; }

		public bool SupportsSync
		{
			get => false;
		}

		[ParameterContainer]
		public DatabaseInfo DbInfo
		{
			get
			{
				// Each get builds a new DatabaseInfo from the reader options and attaches a
				// TableInfo made of the reader's table name and schema.
				return new DatabaseInfo(DbLayout.ReaderOptions.DbInfo) { TableInfo = new TableInfo(DbLayout.ReaderOptions.TableName, DbLayout.ReaderOptions.DbInfo.TableSchema) };
			}
			set
			{
				// The stored DatabaseInfo is constructed from the value, with its TableInfo
				// rebuilt from the reader's table name and the value's schema.
				var dbInfo = new DatabaseInfo(value);
				dbInfo.TableInfo = new TableInfo(DbLayout.ReaderOptions.TableName, dbInfo.TableSchema);
				DbLayout.ReaderOptions.DbInfo = dbInfo;
			}
		}

        
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            if (string.IsNullOrWhiteSpace(TablePrefix))
            {
                verifier.AddError(Name, Localizable.Messages.StagingTablePrefixMustBeProvided.Text);
            }

        }

        protected override BaseField CreateField(IMetaElement template)
		{
			// The third argument to CreateField is passed as true; the cast requires the converter
			// to return a DbLayoutField for the Database record type.
			var field = (DbLayoutField)LayoutConverter.CreateField(template, RecordType, true);
			field.IsPrimaryKey = field.IsForeignKey = false;

			// since Stage is writing data, provide DbInfo to Field
			DbInfo.GetProvider().ChangeProvider(field, TableInfo);

			// Field ColumnName must contains the name and not alias even if not imported from a database
			field.ColumnName = field.Name;

			return field;
		}

        public override bool CanAddElement(string objectPath)
        {
			return true;
        }

        public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
        {
            // Previewing leaves the layout's source paths untouched.
            if (isPreviewing)
                return;

            DbLayout toProcess = (DbLayout)Layout;
            toProcess.ProcessSourcePaths(paths);
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // No inbound meta means there are no records to write, so the step only reads the
            // table.
            if (InboundMeta == null)
            {
                return new StagingTableReader(context, this);
            }
            else
            {
                return new StagingTableProcessor(context, this);
            }
        }

        public bool SharingConnection { get; set; }
        public string SharedConnectionName { get; set; }
        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;
    }

    internal class StagingTableReader : DbReader
    {
        private readonly DataflowItemDataStagingTable Stage;

        public StagingTableReader(IFlowRuntimeContext context, DataflowItemDataStagingTable staging)
            : base(staging.DbLayout, context)
        {
            Context = context;
            // The stage's TableInfo is copied into the reader options before reading, so the
            // reader targets the staging table.
            staging.DbLayout.ReaderOptions.DbInfo.TableInfo = staging.TableInfo;
            Stage = staging;
        }

        protected override void RunBeforeCommands(IDbConnection connection)
        {
            base.RunBeforeCommands(connection);

            // Without pushdown information there is no DML to run before the read.
            if (Stage.PushdownExecutionInfo == null) return;

            Stage.PushdownExecutionInfo.DbInfo = Stage.DbInfo;
            // The DML runs on the reader's own Connection with the stage's current DbInfo.
            var delExec = new PushdownSqlExecution(Stage.PushdownExecutionInfo, Connection, null, Context);
            delExec.RunDml();
        }

        protected override void RunAfterCommands(IDbConnection connection)
        {
            base.RunAfterCommands(connection);

            var provider = Stage.DbInfo.GetProvider();
            // The drop is skipped when the reader holds no connection.
            if (Stage.DeleteTableWhenDone && Connection != null)
            {
                provider.ExecuteNonQuery(provider.GetDropTableScript(Stage.TableInfo), Connection);
            }
        }

    }
}
