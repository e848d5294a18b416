/*
 * Provides the shared base for query editor commands. It finds the query execution control of the
 * selected document, asks for connection details, opens connections, creates new query windows and
 * runs SQL batches on a worker thread. ExecuteAsync starts a thread that opens a connection when
 * the context has none and converts natural language to SQL. It then runs each command in order,
 * sending each one by its first word either to a non-query call or to a DataSet fill, and reports
 * each outcome through the context's controller. A connection opened here is closed when the run
 * ends, while a connection passed in stays open.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;

namespace Selmerel.QueryEditor
{
    public abstract class QueryEditorCommandBase : EditorCommandBaseWPF
    {
        #region Constants

        /// <summary>
        /// Tag passed to the connection dialog by commands that start a connection without earlier
        /// details, such as the new query and change connection commands.
        /// </summary>
        protected const string _DefaultDbInfoTag = "NewWindowConnectionTag";

        #endregion

        #region Constructors

        protected QueryEditorCommandBase()
        {
            // Groups every derived command under one category.
            Category = "QueryEditor";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the selected document is not a query editor window; derived commands check
        /// this null to disable themselves.
        /// </summary>
        public BaseUserControlWPF BaseExecutionControl =>
            (IdeManager.Instance.SelectedDocument as DocumentWindowQueryEditorWPF)?.ExecutionControl;

        /// <summary>
        /// A hard cast: a null control passes through, but a control of another type throws
        /// InvalidCastException.
        /// </summary>
        protected QueryExecutionControlWPF ExecutionControl => 
            (QueryExecutionControlWPF)BaseExecutionControl;

        public SqlCommandEditorBase BaseEditor =>
            ExecutionControl?.Editor;

        protected SqlCommandEditorBase Editor => BaseEditor; 

        /// <summary>
        /// The popup menu entry follows the same enabled state as the toolbar and menu entries.
        /// </summary>
        public override bool PopupEnabled => Enabled;

        /// <summary>
        /// Both browser accessors give null unless the context control implements the matching
        /// interface.
        /// </summary>
        protected IDbBrowserControlWPF DbBrowserControl => ContextControl as IDbBrowserControlWPF;

        protected IDbBrowserControlTreeWPF DbBrowserControlTree => ContextControl as IDbBrowserControlTreeWPF;


        #endregion

        #region Protected methods

        /// <summary>
        /// Shows the connection dialog with empty fields and returns what the dialog gives; callers
        /// treat null as a cancelled dialog.
        /// </summary>
        protected virtual DatabaseInfo GetDbInfo(bool includeDatabaseName = true)
        {
            var cnfUi = new ConnectionInfoUIWPF { AskForDatabaseName = includeDatabaseName };
            return cnfUi.GetDbInfo();
        }

        /// <summary>
        /// Prefills the dialog with defaultInfo and can also ask for a schema. The dialog returns a
        /// tuple, and only its first item is used.
        /// </summary>
        protected DatabaseInfo GetDbInfo(DatabaseInfo defaultInfo, bool includeDatabaseName, bool askForSchema)
        {
            var cnfUi = new ConnectionInfoUIWPF { AskForDatabaseName = includeDatabaseName, AskForSchema = askForSchema };
            return cnfUi.GetDbInfo(defaultInfo).Item1;
        }

        /// <summary>
        /// Passes no default details to the dialog, only the tag.
        /// </summary>
        protected DatabaseInfo GetDbInfo(string defaultTag, bool includeDatabaseName = true)
        {
            var cnfUi = new ConnectionInfoUIWPF { AskForDatabaseName = includeDatabaseName };
            return cnfUi.GetDbInfo(null, defaultTag);
        }

        /// <summary>
        /// A null dbInfo gives null without any attempt to connect. A failure to connect is shown
        /// in an error box and also gives null, so every caller must check the result instead of
        /// catching an exception.
        /// </summary>
        protected IDbConnection OpenConnection(DatabaseInfo dbInfo)
        {
            try
            {
                return dbInfo?.CreateAndOpenConnection();
            }
            catch (Exception x)
            {
                InfoBoxInvoker.ShowError(Form as Selmerel.IDE.WPF.IdeForm, x);
                return null;
            }
        }

        protected DocumentWindowQueryEditorWPF CreateNewWindow(DatabaseInfo dbInfo)
        {
            // The document is created before any attempt to connect, so a failed connection below
            // returns null even though the document already exists.
            var doc = (DocumentWindowQueryEditorWPF)IdeManager.Instance.CreateDocument("DocumentWindowQueryEditorWPF", true);
            // Without details, the new window is returned with no connection.
            if (dbInfo == null) return doc;
            var connection = OpenConnection(dbInfo);
            if (connection == null) return null;
            doc.ExecutionControl.Connection = connection;
            doc.ExecutionControl.DbInfo = dbInfo;
            return doc;
        }

        internal string GetTitleConnectionInfo(DatabaseInfo info)
        {
            return info.GetTitleConnectionInfo(false);
        }

        #endregion

        #region Execution support

        /// <summary>
        /// Each call starts a new foreground thread, because a Thread has IsBackground false by
        /// default, so a running query keeps the process alive until it ends. The caller returns at
        /// once and learns that the run finished through the controller events.
        /// </summary>
        internal void ExecuteAsync(QueryContext queryContext)
        {
            var t = new Thread(() =>
            {
                ExecuteCommand(queryContext);
            });
            t.Start();
        }

        private void ExecuteCommand(QueryContext context)
        {
            // Keeps the connection the caller supplied. Only a connection opened in this method is
            // closed in the finally block.
            IDbConnection connection = context.Connection;

            try
            {
                try
                {
                    if (connection == null)
                    {
                        connection = context.DbInfo.CreateAndOpenConnection();
                    }
                    // Conversion runs after the connection is open and before Commands is read, so
                    // the converted text is what gets executed.
                    context.ConvertNaturalLanguageToSql();
                }
                catch (DbProviderException ex)
                {
                    InfoBoxWPF.ShowError(ex); // we don't want to continue here if we can't connect to the database
                    context.Message = ex.Message;
                    // Returning here still runs the finally block, so the controller is told the
                    // run ended even when nothing was executed.
                    return;
                }

                ExecuteCommand(context.Commands.ToArray(), context, connection);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                context.Message = exception.Message;
            }
            finally
            {
                // A null context.Connection means this method opened the connection itself. A
                // connection owned by the editor is left open for the next run.
                if (context.Connection == null && connection != null && connection.State != ConnectionState.Closed)
                    connection.Close();
                context.Controller?.RaiseCommandCompled();
            }
        }

        /// <summary>
        /// Runs the commands strictly in order and stops at the first failure, so later commands in
        /// the batch are not executed. The text of the failing command is attached to the error.
        /// </summary>
        private void ExecuteCommand(string[] commands, QueryContext context, IDbConnection connection)
        {
            try
            {
                context.Controller.SetQueryRunning(true);
                var provider = context.DbInfo.GetProvider();
                DataSet dataSet = null;
                foreach (var command in commands)
                {
                    try
                    {
                        int rowsAffected;
                        // Example: "  INSERT\tINTO t ..." has the first word "insert" and goes to
                        // ExecuteNonQuery with a null DataSet. "select * from t", and any text
                        // whose first word is not listed (including "with"), goes to ExecuteQuery
                        // with a fresh DataSet, so each event carries only that command's results.
                        if (IsDml(command) || IsDdl(command))
                        {
                            dataSet = null;
                            rowsAffected = ExecuteNonQuery(connection, context, provider, command);
                        }
                        else
                        {
                            dataSet = new DataSet();
                            rowsAffected = ExecuteQuery(connection, context, provider, command, ref dataSet);
                        }
                        context.Controller.RaiseCommandCompleted(command, null, rowsAffected, dataSet);
                    }
                    catch (Exception x)
                    {
                        context.Controller.RaiseCommandCompleted(command, new ErrorInfo(x) { AdditionalData = command }, 0, null);
                        return;
                    }
                }
            }
            finally
            {
                // Cleared in the finally block so the running state is reset even when the
                // provider or a command throws.
                context.Controller.SetQueryRunning(false);
            }
        }

        private int ExecuteQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText, ref DataSet dataSet)
        {
            return FillDataSet(connection, context, ref dataSet, provider, commandText);
        }

        private int ExecuteNonQuery(IDbConnection connection, QueryContext context, IDbProvider provider, string commandText)
        {
            using (IDbCommand command = provider.CreateCommand(commandText, connection))
            {
                // The context's timeout wins over the open editor's; 90 seconds is used only when
                // neither supplies one.
                if (context.DbInfo != null)
                    command.CommandTimeout = context.DbInfo.CommandTimeOut;
                else if (this.ExecutionControl?.DbInfo != null)
                    command.CommandTimeout = this.ExecutionControl.DbInfo.CommandTimeOut;
                else
                    command.CommandTimeout = 90;

                context.Controller.RaiseCommandStarted(command);
                return provider.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// First words that send a command to ExecuteNonQuery. Every other first word is run as a
        /// query.
        /// </summary>
        static readonly string[] dml = new[] { "insert", "update", "delete", "load" };
        static readonly string[] ddl = new[] { "create", "alter", "drop" };

        private bool IsDml(string commandText)
        {
            return FirstWordMatches(commandText, dml);
        }

        /// <summary>
        /// Trims the text, lower-cases it and cuts it at the first space, tab, CR or LF, then needs
        /// an exact match, so "insertx ..." does not match "insert". Null or empty text matches
        /// nothing and is therefore run as a query.
        /// </summary>
        private bool FirstWordMatches(string commandText, string[] items)
        {
            if (string.IsNullOrEmpty(commandText)) return false;

            var snippet = commandText.Trim().ToLower();

            var indexOfFirstSpace = snippet.IndexOfAny(new[] { ' ', '\n', '\r', '\t' });

            var firstWord = indexOfFirstSpace >= 0 ? snippet.Substring(0, indexOfFirstSpace) : snippet;

            return Array.IndexOf(items, firstWord) >= 0;
        }

        private bool IsDdl(string commandText)
        {
            return FirstWordMatches(commandText, ddl);
        }

        private int FillDataSet(IDbConnection connection, QueryContext context, ref DataSet dataSet, IDbProvider provider, string commandText)
        {
            using (IDbCommand command = provider.CreateCommand(commandText, connection))
            {
                // The timeout is chosen in the same order as in ExecuteNonQuery.
                if (context.DbInfo != null)
                    command.CommandTimeout = context.DbInfo.CommandTimeOut;
                else if (this.ExecutionControl?.DbInfo != null)
                    command.CommandTimeout = this.ExecutionControl.DbInfo.CommandTimeOut;
                else
                    command.CommandTimeout = 90;

                context.Controller.RaiseCommandStarted(command);

                // Only readers that also expose records take the hierarchical path; any other
                // reader fills the DataSet as the adapter path does, without a second run.
                if (provider.SupportsHierarchicalQuery)
                {
                    using (IDataReader reader = provider.ExecuteReader(command))
                    {
                        if (reader is IRecordReader recordReader)
                        {
                            return FillDataSetRecordReader(reader, recordReader, ref dataSet);
                        }
                        return new ReaderDataAdapter().Fill(dataSet, "Results", reader);
                    }
                }

                // Providers without hierarchical support always fill through a data adapter, which
                // limits the result to the user's maximum row count.
                return FillDataSetAdapter(provider, command, ref dataSet);
            }
        }

        /// <summary>
        /// Reads every row without the MaxResultRows limit and keeps each row's record object. It
        /// then replaces the caller's DataSet with one built from those records, so the DataSet
        /// passed in is discarded. The return value is the number of rows read.
        /// </summary>
        private int FillDataSetRecordReader(IDataReader reader, IRecordReader recordReader, ref DataSet dataSet)
        {
            int rows = 0;
            var records = new List<IDataObject>();
            while (reader.Read())
            {
                records.Add(recordReader.CurrentRecord);
                ++rows;
            }
            dataSet = BuildDataTable(records);
            return rows;
        }

        private int FillDataSetAdapter(IDbProvider provider, IDbCommand command, ref DataSet dataSet)
        {
            // The provider's adapter must be a DbDataAdapter and the command a DbCommand.
            // Otherwise the casts throw, and the catch for each command reports the error.
            var da = (DbDataAdapter)provider.CreateDataAdapter();
            da.SelectCommand = (DbCommand)command;
            // Fills from record 0 into a table named Results. With the standard
            // DbDataAdapter.Fill, a maxRecords value of 0 reads all rows.
            return da.Fill(dataSet, 0, UserOptions.Instance.MaxResultRows, "Results");
        }

        #endregion

        #region Protected operations

        /// <summary>
        /// Collects the object paths used across all records before adding any record, so the
        /// builder is set up with the paths of every record first. Records are then added in list
        /// order, and the builder's DataSet is returned.
        /// </summary>
        public DataSet BuildDataTable(List<IDataObject> records)
        {
            var recordsArray = records.ToArray();
            var dataSetBuilder = new TreeDataSetBuilder(ObjectPath.GetPathsUsed(recordsArray));
            foreach (var record in recordsArray)
            {
                dataSetBuilder.Add(record);
            }
            return dataSetBuilder.DataSet;
        }
        #endregion
    }
}
