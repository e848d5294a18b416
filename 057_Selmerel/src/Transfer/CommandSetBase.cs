/*
 * Holds one writer's set of database commands and sends each record operation to the command
 * chosen for the provider and writer options. The commands are select, insert, update, delete,
 * upsert, delete-through-temp-table, drop and create. The constructor calls Init, which picks each
 * command through the virtual Create* methods; for a pushdown writer it builds only the
 * drop/create pair, and only when a new table is requested. Each command assigned through a
 * property setter gets the layout's command timeout and a back-reference to this set. OnInitialize
 * wires command error events to this set and initializes the commands, Flush asks them to complete
 * writing, and OnClose closes them and clears their slots under a lock.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class CommandSetBase : ProcessorBase
    {
        private IDbProvider _Provider;
        /// <summary>
        /// Shared by CloseAll and Flush, so the command slots cannot be closed and nulled while
        /// completion is running on them.
        /// </summary>
        private readonly object _Locker = new object();
        /// <summary>
        /// Placeholder assigned to a slot when the write strategy does not need that operation, and
        /// in some fallback cases, so those slots are not null.
        /// </summary>
        private DbWriterCommandNull NullCommand;
        private DbWriterCommandBase _Create;
        private DbWriterCommandBase _Delete;
        private DbWriterCommandBase _DeleteWithTempTable;
        private DbWriterCommandBase _Drop;
        private DbWriterCommandBase _Insert;
        private DbWriterCommandSelect _Select;
        private DbWriterCommandBase _Update;
        private DbWriterCommandBase _Upsert;

        /// <summary>
        /// A null layout falls back to the strategy's layout. Init runs last because choosing
        /// commands reads WriteStrategy, Layout and Options, which are set just above.
        /// </summary>
        public CommandSetBase(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
        {
            WriteStrategy = writeStrategy;
            Layout = layout ?? writeStrategy.Layout;
            Context = writer.Context;
            Init(writer);
        }

        /// <summary>
        /// Overload that takes the layout from the write strategy.
        /// </summary>
        public CommandSetBase(DbWriterBase writer, DbWriteStrategyBase writeStrategy)
            : this(writer, writeStrategy, writeStrategy.Layout)
        {
            Context = writer.Context;
        }

        public DbLayout Layout { get; }
        public DbWriterBase Writer { get; private set; }
        /// <summary>
        /// Pushdown writers get no per-record commands, so their per-record slots stay null apart
        /// from what CreateDropAndCreateCommands sets.
        /// </summary>
        private bool IsPushdown => Writer is DbWriterPushdown;
        public DbWriterOptions Options => Layout.WriterOptions;

        /// <summary>
        /// Resolved from the options' DbInfo on first access and then cached in _Provider. Layout
        /// must already be set, because Options reads from it.
        /// </summary>
        private IDbProvider Provider => _Provider ?? (_Provider = Options.DbInfo.GetProvider());

        public DbWriteStrategyBase WriteStrategy { get; }

        public IDbTransaction Transaction => WriteStrategy.Transaction;

        /// <summary>
        /// Last link of the error chain: a command's error reaches Command_UnhandledException, is
        /// raised as this set's event, and arrives here to be passed to the writer.
        /// </summary>
        private void CommandSetBase_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            Writer.RaiseUnhandledException(e);
        }

        private void Init(DbWriterBase writer)
        {
            // Writer is assigned first because IsPushdown, checked just below, reads it.
            Writer = writer;
            UnhandledException += CommandSetBase_UnhandledException;
            Context = writer.Context;

            // Created before the Create* calls because several of them return this shared
            // instance.
            NullCommand = new DbWriterCommandNull(this);

            if (!IsPushdown)
            {
                // Each assignment goes through a property setter that applies the command timeout
                // and back-reference.
                Select = CreateSelectCommand();
                Insert = CreateInsertCommand();
                Update = CreateUpdateCommand();
                Delete = CreateDeleteCommand();
                Upsert = CreateUpsertCommand();
                DeleteWithTempTable = CreateDeleteWithTempTableCommand();
            }

            // Runs for pushdown writers too.
            CreateDropAndCreateCommands();
        }

        public IDbConnection AcquireConnection()
        {
            return WriteStrategy.AcquireConnection();
        }

        public void ReleaseConnection(IDbConnection connection)
        {
            WriteStrategy.ReleaseConnection(connection);
        }

        /// <summary>
        /// Uses null-conditional calls because pushdown writers and closed sets have null slots.
        /// </summary>
        protected override void OnTerminate()
        {
            Select?.Terminate();
            Insert?.Terminate();
            Update?.Terminate();
            Delete?.Terminate();
            Upsert?.Terminate();
            DeleteWithTempTable?.Terminate();
        }

        /// <summary>
        /// Returns true straight away when field-length checking is off. Otherwise the layout
        /// checks the record, truncating values when truncate is true, and a
        /// TransferRecordException counts as a failed check. A record that cannot be written is
        /// still reported to the writer as write-completed, so callers only skip Execute.
        /// </summary>
        private bool CheckLengthsOrTruncate(RecordObject record, bool truncate)
        {
            if (!Options.CheckFieldLengths)
            {
                return true;
            }

            bool canWrite;

            try
            {
                canWrite = Layout.CheckLengthsOrTruncate(record, truncate);
            }
            catch (TransferRecordException)
            {
                canWrite = false;
            }

            if (!canWrite)
            {
                Writer.RaiseWriteCompleted(record);
            }

            return canWrite;
        }

        /// <summary>
        /// Lets commands report completion through the set; forwards to the writer.
        /// </summary>
        public void RaiseWriteCompleted(RecordObject record)
        {
            Writer.RaiseWriteCompleted(record);
        }

        /// <summary>
        /// Insert, update and upsert share the same length gate, so a record that fails it never
        /// reaches the command.
        /// </summary>
        public void InsertRecord(RecordObject record)
        {
            if (CheckLengthsOrTruncate(record, Options.TruncateToFit))
            {
                Insert.Execute(record);
            }
        }

        public void UpdateRecord(RecordObject record)
        {
            if (CheckLengthsOrTruncate(record, Options.TruncateToFit))
            {
                Update.Execute(record);
            }
        }

        public void UpsertRecord(RecordObject record)
        {
            if (CheckLengthsOrTruncate(record, Options.TruncateToFit))
            {
                Upsert.Execute(record);
            }
        }

        /// <summary>
        /// Delete has no length check. The flag is stored on the shared Delete command, so it stays
        /// in force until the next DeleteRecord call sets it again.
        /// </summary>
        public void DeleteRecord(RecordObject record, bool raiseWriteCompleted = true)
        {
            Delete.DoRaiseWriteCompleted = raiseWriteCompleted;
            Delete.Execute(record);
        }

        /// <summary>
        /// Select may be null even for non-pushdown writers, because CreateSelectCommand returns
        /// null when no select is needed. Past the pushdown check, the other five slots are used
        /// without null checks; the base Create* methods always return either a real command or
        /// NullCommand.
        /// </summary>
        protected override void OnInitialize()
        {
            if (Select != null)
            {
                Select.UnhandledException += Command_UnhandledException;
                Select.Initialize();
            }

            if (IsPushdown)
            {
                return;
            }

            Insert.UnhandledException += Command_UnhandledException;
            Insert.Initialize();
            Update.UnhandledException += Command_UnhandledException;
            Update.Initialize();
            Delete.UnhandledException += Command_UnhandledException;
            Delete.Initialize();
            Upsert.UnhandledException += Command_UnhandledException;
            Upsert.Initialize();
            DeleteWithTempTable.UnhandledException += Command_UnhandledException;
            DeleteWithTempTable.Initialize();
        }

        /// <summary>
        /// Raises a command's error as this set's own event, which
        /// CommandSetBase_UnhandledException then passes to the writer.
        /// </summary>
        private void Command_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        /// <summary>
        /// The commands are closed before the base close runs.
        /// </summary>
        protected override void OnClose()
        {
            CloseAll();
            base.OnClose();
        }

        /// <summary>
        /// Closes each per-record command and then nulls its slot, all under _Locker so Flush
        /// cannot run between the two steps. Nulling goes through the setters, and SetProperties
        /// skips null. Create and Drop are not closed here; ExecuteDropCreateOrTruncate closes them
        /// after use.
        /// </summary>
        private void CloseAll()
        {
            lock (_Locker)
            {
                Select?.Close();
                Delete?.Close();
                DeleteWithTempTable?.Close();
                Update?.Close();
                Insert?.Close();
                Upsert?.Close();

                Select = null;
                Upsert = Delete = Update = Insert = null;
                DeleteWithTempTable = null;
            }
        }

        /// <summary>
        /// Asks insert, update, delete and upsert to complete writing; select and
        /// delete-through-temp-table are not included. Slots already nulled by CloseAll are
        /// skipped.
        /// </summary>
        public void Flush()
        {
            lock (_Locker)
            {
                Insert?.CompleteWriting();
                Update?.CompleteWriting();
                Delete?.CompleteWriting();
                Upsert?.CompleteWriting();
            }
        }

        /// <summary>
        /// A real upsert command is built only when the strategy needs upserts, the provider
        /// supports synchronization and bulk insert is enabled. Every other case gets the
        /// placeholder.
        /// </summary>
        protected virtual DbWriterCommandBase CreateUpsertCommand()
        {
            if (WriteStrategy.NeedsUpsert && Provider.SupportsSynchronization && Options.UseBulkInsert)
            {
                return new DbWriterCommandUpsertWithTempTable(this);
            }
            else
            {
                return NullCommand;
            }
        }

        /// <summary>
        /// Checks run in order. Any of three combinations selects the temp-table delete with true:
        /// array-insert support with ArrayInsert, synchronization support with UseBulkInsert, or
        /// loader support with SQLLoader. Example: a provider with synchronization support and
        /// UseBulkInsert on, but InsertOptions set to SingleInsert, fails the first check and
        /// passes the second. Anything else falls through to DbWriterCommandDelete.
        /// </summary>
        protected virtual DbWriterCommandBase CreateDeleteCommand()
        {
            if (!WriteStrategy.NeedsDelete) return NullCommand;

            if (Provider.SupportsArrayInsert && Options.InsertOptions == InsertOptions.ArrayInsert)
            {
                return new DbWriterCommandDeleteWithTempTable(this, true);
            }

            if (Provider.SupportsSynchronization && Options.UseBulkInsert)
            {
                return new DbWriterCommandDeleteWithTempTable(this, true);
            }

            if (Provider.SupportsSQlLoader && Options.InsertOptions == InsertOptions.SQLLoader)
            {
                return new DbWriterCommandDeleteWithTempTable(this, true);
            }

            return new DbWriterCommandDelete(this);
        }

        /// <summary>
        /// Returns null rather than the placeholder; both the Select setter and OnInitialize allow
        /// null.
        /// </summary>
        protected virtual DbWriterCommandSelect CreateSelectCommand()
        {
            if (!WriteStrategy.NeedsSelect)
            {
                return null;
            }

            return new DbWriterCommandSelect(this);
        }

        /// <summary>
        /// Chooses by InsertOptions. SQLLoader without provider support, and any option value not
        /// listed, leave the shared placeholder in cmd.
        /// </summary>
        protected virtual DbWriterCommandBase CreateInsertCommand()
        {
            if (!WriteStrategy.NeedsInsert)
            {
                return new DbWriterCommandNull(this);
            }
            DbWriterCommandBase cmd = NullCommand;

            switch (Layout.WriterOptions.InsertOptions)
            {
                case InsertOptions.SingleInsert:
                    cmd = DbWriterCommandInsertFactory.Create(this);
                    break;
                case InsertOptions.ArrayInsert:
                    cmd = new DbWriterCommandArrayInsert(this);
                    break;
                case InsertOptions.BulkInsert:
                    {
                        // Example: the provider supports bulk insert, the layout has a long field
                        // and CanUsePassthru is false, so the right side is false and the
                        // single-insert factory is used instead.
                        if (Provider.SupportsBulkInsert && (WriteStrategy.CanUsePassthru || !Layout.HasLongField))
                        {
                            cmd = DBWriterCommandBulkInsertFactory.Create(this);
                        }
                        else
                        {
                            cmd = DbWriterCommandInsertFactory.Create(this);
                        }
                    }
                    break;
                case InsertOptions.SQLLoader:
                    if (Provider.SupportsSQlLoader)
                    {
                        cmd = new DbWriterCommandOracleSqlLoader(this);
                    }
                    break;
            }

            return cmd;
        }

        /// <summary>
        /// The first matching rule wins. One provider type gets its own update command. Next comes
        /// the temp-table update when bulk insert is requested and supported, there are no long
        /// fields and the provider supports temp-table updates. One other provider type gets the
        /// temp-table update even with long fields. Then comes array update, and last the single
        /// update.
        /// </summary>
        protected virtual DbWriterCommandBase CreateUpdateCommand()
        {
            if (!WriteStrategy.NeedsUpdate)
            {
                return NullCommand;
            }

            IDbProvider provider = Provider;

            if (provider.ProviderType == DataProviderType.DynamicsCrm)
            {
                return new DbWriterCommandUpdateDynamics(this);
            }

            if (Options.UseBulkInsert && Provider.SupportsBulkInsert && !Layout.HasLongField &&
                provider.SupportsUpdateWithTempTable)
            {
                return new DbWriterCommandUpdateWithTempTable(this);
            }

            if (Options.UseBulkInsert && Provider.SupportsBulkInsert &&
                Provider.ProviderType == DataProviderType.Snowflake)
            {
                return new DbWriterCommandUpdateWithTempTable(this);
            }

            if (provider.SupportsArrayInsert && Options.InsertOptions == InsertOptions.ArrayInsert)
            {
                return new DbWriterCommandArrayUpdate(this);
            }

            // Reaching this point with bulk or array insert requested means no faster path
            // applied, so a warning naming the layout is traced before falling back.
            if (Options.UseBulkInsert || Options.InsertOptions == InsertOptions.ArrayInsert)
            {
                TraceWriter.WriteJobTrace(
                    TraceEvent.TransferWarning,
                    Localizable.Messages.BulkLoadWasSpecified_HoweverTheDatabaseProviderDoesNotSupportBulkLoadAndSingleUpdateCommandWasChosen.Text,
                    Layout.Name);
            }

            return new DbWriterCommandUpdate(this);
        }

        private DbWriterCommandBase CreateDeleteWithTempTableCommand()
        {
            if (!WriteStrategy.NeedsDeleteWithTempTable)
            {
                return NullCommand;
            }

            return new DbWriterCommandDeleteWithTempTable(this, false);
        }

        /// <summary>
        /// Called from Init and again from ExecuteDropCreateOrTruncate; the second call replaces
        /// the instances built by the first.
        /// </summary>
        protected virtual void CreateDropAndCreateCommands()
        {
            if (Options.CreateNewTable)
            {
                Create = new DbWriterCommandCreate(this);
                Drop = new DbWriterCommandDrop(this);
            }
        }

        /// <summary>
        /// Rebuilds drop/create, runs them or a truncate, then closes drop/create, since they are
        /// used once here.
        /// </summary>
        public void ExecuteDropCreateOrTruncate()
        {
            CreateDropAndCreateCommands();
            ExecuteCommands();
            if (Options.CreateNewTable)
            {
                Create.Close();
                Drop.Close();
            }
        }

        /// <summary>
        /// CreateNewTable takes precedence over TruncateTable, and drop runs before create. Execute
        /// gets null because these commands take no record. The truncate borrows a connection from
        /// the strategy and returns it in finally even when the truncate throws.
        /// </summary>
        private void ExecuteCommands()
        {
            if (Options.CreateNewTable)
            {
                Drop.Execute(null);
                Create.Execute(null);
            }
            else if (Options.TruncateTable)
            {
                IDbConnection cn = AcquireConnection();

                try
                {
                    TruncateTable(cn, Transaction);
                }
                finally
                {
                    ReleaseConnection(cn);
                }
            }
        }

        /// <summary>
        /// Gets the provider's truncate script for the options' table and runs it through the
        /// writer, with a localized description naming the table, in the strategy's transaction.
        /// </summary>
        private void TruncateTable(IDbConnection connection, IDbTransaction transaction)
        {
            IDbProvider provider = Provider;
            TableInfo tableInfo = Options.DbInfo.TableInfo;

            string cmd = provider.GetTruncateTableScript(tableInfo);

            Writer.ExecuteCommand(cmd, string.Format(Localizable.Strings.TruncateTableP0, tableInfo), connection,
                transaction);
        }

        /// <summary>
        /// Does the same setup as SetProperties, written inline for the select command type.
        /// </summary>
        public DbWriterCommandSelect Select
        {
            get => _Select;
            private set
            {
                _Select = value;
                if (_Select != null)
                {
                    _Select.DbCommand.CommandTimeout = Layout.DbInfo.CommandTimeOut;
                    _Select.CommandSet = this;
                }
            }
        }

        public DbWriterCommandBase Upsert
        {
            get => _Upsert;
            private set
            {
                _Upsert = value;
                SetProperties(value);
            }
        }

        private DbWriterCommandBase Insert
        {
            get
            {
                return _Insert;
            }
            set
            {
                _Insert = value;
                SetProperties(value);
            }
        }

        private DbWriterCommandBase Update
        {
            get => _Update;
            set
            {
                _Update = value;
                SetProperties(value);
            }
        }

        protected DbWriterCommandBase Drop
        {
            get => _Drop;
            set
            {
                _Drop = value;
                SetProperties(value);
            }
        }

        protected DbWriterCommandBase Create
        {
            get => _Create;
            set
            {
                _Create = value;
                SetProperties(value);
            }
        }

        private DbWriterCommandBase Delete
        {
            get => _Delete;
            set
            {
                _Delete = value;
                SetProperties(value);
            }
        }

        public DbWriterCommandBase DeleteWithTempTable
        {
            get => _DeleteWithTempTable;
            private set
            {
                _DeleteWithTempTable = value;
                SetProperties(value);
            }
        }

        /// <summary>
        /// Applies the layout's command timeout to the command's DbCommand and points the command
        /// back at this set. Null assignments, as in CloseAll, skip both steps.
        /// </summary>
        private void SetProperties(DbWriterCommandBase command)
        {
            if (command == null)
            {
                return;
            }

            command.DbCommand.CommandTimeout = Layout.DbInfo.CommandTimeOut;
            command.CommandSet = this;
        }
    }
}
