/*
 * Shows a transfer log file one page at a time in a grid. Each page is read on a background
 * worker: GetDataSet opens a TransferLogReader, works out the log kind from its header, and picks
 * a matching formatter to build a DataSet, which LoadDataSetCompleted then binds and formats on
 * completion. Paging is tracked by CurrentStartIndex and _LastPopulatedRow, and one extra row is
 * fetched so the code can tell whether a next page exists. For tree, aggregate and dataflow tree
 * logs, a "View Details" link in a row raises RecordDetailRequested with that row's log item. When
 * a TransferSetting is assigned, the file path and log level typed into the controls are written
 * back into it.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;


namespace Selmerel.TransferControls
{
    public partial class TransferLogControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Taken from the setting's destination when a setting is assigned, or from the log header
        /// when no setting is present.
        /// </summary>
        private string _DestinationRecordType = RecordType.Xml.ToString();
        private AborableBackgroundWorker _Worker;
        private BackgroundWorker backgroundWorker;
        private const string _Message = "Message";
        private string _LogFilePath = string.Empty;
        private LogLevelType _LogLevelType = LogLevelType.Verbose;
        private string _SettingName = string.Empty;
        /// <summary>
        /// Row index where the shown page starts; Prev is enabled and the "no errors" label is
        /// shown only from these values.
        /// </summary>
        private int CurrentStartIndex;
        private bool _ClosingEventSet;
        protected DataViewManager _DataViewManager;
        private DataSet _DatasetObject;
        private int _PageSize = 20;
        /// <summary>
        /// Set while PopulateTransferSettingOptions pushes setting values into the controls, so the
        /// change handlers don't write those values back into the setting.
        /// </summary>
        private bool _IsChangedProgrammatically;
        /// <summary>
        /// Set to startIndex + count before the load, then overwritten by GetDataSet with the index
        /// of the last fetched row; Prev and Next page from this value.
        /// </summary>
        private int _LastPopulatedRow;

        /// <summary>
        /// The aggregate group box and radio buttons are built in code before AddDelegates runs,
        /// because AddDelegates subscribes to radioButtonSource and would fail on a null field. The
        /// group box stays collapsed until an aggregate log is loaded.
        /// </summary>
        public TransferLogControlWPF()
        {
            InitializeComponent();
            groupBoxAggregateOptions = new System.Windows.Controls.GroupBox { Visibility = Visibility.Collapsed };
            radioButtonDestination = new System.Windows.Controls.RadioButton();
            radioButtonSource = new System.Windows.Controls.RadioButton();
            var aggregateOptionsPanel = new StackPanel();
            aggregateOptionsPanel.Children.Add(radioButtonSource);
            aggregateOptionsPanel.Children.Add(radioButtonDestination);
            groupBoxAggregateOptions.Content = aggregateOptionsPanel;
            AddDelegates();
            FillComboBoxes();
        }

        public event EventHandler<LogControlEventArgs> RecordDetailRequested;

        public void RefreshView(bool overriden)
        {
            RefreshView();
        }
        /// <summary>
        /// Loading runs on a background worker, so LogViewRefreshed is raised once the load has
        /// started, not once the data has arrived.
        /// </summary>
        protected override void RefreshView()
        {
            OnLogViewRefreshing(EventArgs.Empty);

            PopulateLogGrid();

            OnLogViewRefreshed(EventArgs.Empty);
        }

        public event EventHandler FilePathChanged;

        public event EventHandler LogViewRefreshed;

        public event EventHandler LogViewRefreshing;

        protected virtual void OnFilePathChanged(EventArgs e)
        {
            FilePathChanged?.Invoke(this, e);
        }

        protected virtual void OnLogViewRefreshed(EventArgs e)
        {
            LogViewRefreshed?.Invoke(this, e);
        }

        protected virtual void OnLogViewRefreshing(EventArgs e)
        {
            LogViewRefreshing?.Invoke(this, e);
        }

        /// <summary>
        /// Both Checked and Unchecked go to one handler, so switching between source and
        /// destination in either direction filters the grid again.
        /// </summary>
        private void AddDelegates()
        {
            logDataGrid.ViewRecordClicked += logDataGrid_AfterSelectChange;
            textBoxFilePath.TextChanged += textBoxFilePath_TextChanged;
            comboBoxLogOptions.SelectionChanged += comboBoxLogOptions_SelectedIndexChanged;
            radioButtonSource.Checked += radioButtonSource_CheckedChanged;
            radioButtonSource.Unchecked += radioButtonSource_CheckedChanged;
        }

        void comboBoxLogOptions_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsChangedProgrammatically)
            {
                return;
            }
            // Index 0 is ignored, and nothing is stored while no setting is assigned; unlike the
            // LogLevelType setter, this handler does not reload the grid.
            if (comboBoxLogOptions.SelectedIndex > 0)
            {
                if (_TransferSetting != null)
                {
                    _TransferSetting.LogOptions.LogLevel = (LogLevelType)comboBoxLogOptions.CurrentEnumValue;
                    _LogLevelType = _TransferSetting.LogOptions.LogLevel;
                }
            }
        }
        /// <summary>
        /// Does nothing until a LogFilter exists. Otherwise it stores the source/destination choice
        /// in the filter and reloads from the first row.
        /// </summary>
        void radioButtonSource_CheckedChanged(object sender, EventArgs e)
        {
            if (LogFilter == null)
                return;
            LogFilter.IsSource = radioButtonSource.IsChecked ?? false;
            PopulateLogGrid();
        }
        /// <summary>
        /// An empty path shows a message box; the first page is then requested from row 0 with
        /// _PageSize rows.
        /// </summary>
        private void PopulateLogGrid()
        {
            if (string.IsNullOrEmpty(_LogFilePath))
            {
                InfoBoxWPF.Show(Messages.LogPathIsNotValid.Text);
            }

            PopulateLogGrid(0, _PageSize);
        }

        /// <summary>
        /// The combo lists every LogLevelType value and starts on Error, while _LogLevelType starts
        /// as Verbose until a setting or the LogLevelType property changes it.
        /// </summary>
        private void FillComboBoxes()
        {
            comboBoxLogOptions.EnumType = typeof(LogLevelType);
            comboBoxLogOptions.CurrentEnumValue = LogLevelType.Error;
        }

        /// <summary>
        /// Keeps the field and the setting in step with typed text; unlike the LogFilePath setter,
        /// it neither raises FilePathChanged nor reloads the grid.
        /// </summary>
        private void textBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            if (_IsChangedProgrammatically)
            {
                return;
            }
            _LogFilePath = textBoxFilePath.Text;
            if (_TransferSetting != null)
            {
                _TransferSetting.LogOptions.LogFilePath = textBoxFilePath.Text;
            }
        }

        /// <summary>
        /// Hides the grid and error label while the page loads. The requested range reaches
        /// LoadDataSet through PagerInfoWPF as the worker argument.
        /// </summary>
        private void PopulateLogGrid(int startIndex, int count)
        {
            logDataGrid.Visibility = Visibility.Collapsed;
            labelError.Visibility = Visibility.Collapsed;
            CurrentStartIndex = startIndex;
            _LastPopulatedRow = startIndex + count;

            this.Unloaded += TransferLogControlWPF_Unloaded;

            // A new worker is created for each page; Prev and Next check IsBusy on the current
            // worker, so a second load is not started while one is running.
            _Worker = new AborableBackgroundWorker();
            _Worker.WorkerSupportsCancellation = true;
            _Worker.DoWork += LoadDataSet;
            _Worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            _Worker.RunWorkerAsync(new PagerInfoWPF(startIndex, count));
        }

        /// <summary>
        /// An exception from reading or formatting the log comes back in e.Error and is shown in
        /// labelError in place of the grid.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                logDataGrid.Visibility = Visibility.Visible;
                LoadDataSetCompleted();
            }
            else
            {
                labelError.Visibility = Visibility.Visible;
                labelError.Content = e.Error.Message;
            }
        }


        /// <summary>
        /// Stops if Unloaded has cleared or stopped the worker, or if the dispatcher is shutting
        /// down, so no controls are touched after the view is gone.
        /// </summary>
        private void LoadDataSetCompleted()
        {
            if (_Worker == null)
            {
                return;
            }
            if (_Worker.StopCalled)
            {
                return;
            }
            if (this.Dispatcher.HasShutdownStarted)
            {
                return;
            }

            buttonPrev.IsEnabled = (CurrentStartIndex > 0);


            if ((_DatasetObject == null) || (_DatasetObject.Tables.Count == 0))
            {
                logDataGrid.DataSource = null;
            }
            else
            {
                SetCurrentView();
                HideGridColumns();
                FormatColumns();
            }

            // The grid and bottom area show only when the first table has at least one row.
            logDataGrid.Visibility = areaBottom.Visibility = GetVisibility();
            // Also read when no tables came back; a null DataSet or an empty Tables collection
            // leaves the button disabled.
            buttonNext.IsEnabled = _DatasetObject != null && _DatasetObject.Tables.Count > 0 && _DatasetObject.Tables[0].Rows.Count > _PageSize;
            // Shown only on the first page, when the log was read and its first table came back
            // empty.
            labelNoErrors.Visibility = ((CurrentStartIndex == 0) && _DatasetObject != null && _DatasetObject.Tables.Count > 0 && (_DatasetObject.Tables[0].Rows.Count == 0))
                ? Visibility.Visible
                : Visibility.Collapsed;

        }

        private Visibility GetVisibility()
        {
            if (_DatasetObject != null && _DatasetObject.Tables.Count > 0 && _DatasetObject.Tables[0].Rows.Count > 0)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a DataViewManager over the result and binds the whole DataSet, so each of its
        /// tables can appear as a band in the grid.
        /// </summary>
        private void SetCurrentView()
        {
            if (_DatasetObject == null || _DatasetObject.Tables.Count == 0)
            {
                logDataGrid.DataSource = null;
                return;
            }

            CreateDataViewManager();

            logDataGrid.DataSource = _DatasetObject;

        }

        /// <summary>
        /// Runs on the worker thread and hands its result to LoadDataSetCompleted through the
        /// shared _DatasetObject field. One row more than the page size is requested: for a page
        /// size of 20, GetDataSet is asked for 21 rows, and when 21 come back, 21 &gt; 20 enables
        /// Next.
        /// </summary>
        private void LoadDataSet(object sender, DoWorkEventArgs e)
        {
            PagerInfoWPF pagerInfo = (PagerInfoWPF)e.Argument;
            _DatasetObject = GetDataSet(pagerInfo.PageIndex, pagerInfo.RecordsCount + 1);
        }

        private void CreateDataViewManager()
        {
            if (_DatasetObject == null || _DatasetObject.Tables.Count == 0)
            {
                return;
            }

            _DataViewManager = new DataViewManager(_DatasetObject);
        }

        /// <summary>
        /// Only a busy worker is stopped, with its thread aborted. Setting the field to null makes
        /// a later LoadDataSetCompleted return early.
        /// </summary>
        void TransferLogControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_Worker != null)
            {
                if (_Worker.IsBusy)
                {
                    _Worker?.StopImmediately(abortThread: true);
                    _Worker = null;
                }
            }
        }

        /// <summary>
        /// Links in the grid lead anywhere only for tree, aggregate and dataflow tree logs; for
        /// every other log kind the click is ignored.
        /// </summary>
        void logDataGrid_AfterSelectChange(object sender, EventArgs e)
        {
            if (!IsTreeLog && !IsAggregateLog && !_IsDataflowTreeLog)
                return;

            // The sender is the clicked Hyperlink; the code climbs the visual tree until it
            // reaches the DataGridRow that holds it, and stops if there is none.
            var parent = ((Hyperlink)sender).Parent;
            while (parent != null && !(parent is DataGridRow))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent == null) return;

            // Fixed column positions in the row's ItemArray: column 4 holds the log item id and
            // column 3 holds the destination text passed as details.
            int logItemIdentifierIndex = 4; // default in non-dataflow and in dataflow
            int logIdDestinationIndex = 3; // default in non-dataflow and in dataflow

            DataRowView dataRowView = (parent as DataGridRow).Item as DataRowView;
            int logId = Convert.ToInt32(dataRowView.Row.ItemArray[logItemIdentifierIndex]);
            string iLogIdDestination = (string)dataRowView.Row.ItemArray[logIdDestinationIndex];


            // The record is looked up only through a TreeTransferLogDataFormatter's
            // LogItemsDictionary; with any other formatter the click raises nothing.
            var treeLogDataFormatter = _LogFormatter as TreeTransferLogDataFormatter;
            if (treeLogDataFormatter == null) return;
            var logItemRecord = treeLogDataFormatter.LogItemsDictionary[logId];
            RaiseRecordDetailsRequested(logItemRecord,iLogIdDestination);

        }

        private void RaiseRecordDetailsRequested(LogItemRecord logItemRecord, string details)
        {
            RecordDetailRequested?.Invoke(this, new LogControlEventArgs(logItemRecord,details));
        }

        /// <summary>
        /// Carries the looked-up log item and the row's destination text to RecordDetailRequested
        /// handlers.
        /// </summary>
        public class LogControlEventArgs : EventArgs
        {
            public string Details;
            public LogItemRecord LogItemRecord;

            public LogControlEventArgs(LogItemRecord logItemRecord, string details)
            {
                LogItemRecord = logItemRecord;
                Details = details;
            }
        }

        public void EnableDataGridSingleViewStyleBand(bool enable)
        {
            logDataGrid.DisplayLayout.ViewStyle = enable ? ViewStyle.SingleBand : ViewStyle.MultiBand;
        }

        /// <summary>
        /// Same logic as the SelectionChangedEventArgs overload above, which is the one
        /// AddDelegates attaches to SelectionChanged.
        /// </summary>
        private void comboBoxLogOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsChangedProgrammatically)
            {
                return;
            }
            if (comboBoxLogOptions.SelectedIndex > 0)
            {
                if (_TransferSetting != null)
                {
                    _TransferSetting.LogOptions.LogLevel = (LogLevelType)comboBoxLogOptions.CurrentEnumValue;
                    _LogLevelType = _TransferSetting.LogOptions.LogLevel;
                }
            }
        }

        /// <summary>
        /// The setter writes the text box, which raises TextChanged; unless
        /// _IsChangedProgrammatically is set, that handler repeats the same assignments. It copies
        /// the path into the setting and raises FilePathChanged, but does not load the grid.
        /// </summary>
        [Browsable(false)]
        public string LogFilePath
        {
            get { return _LogFilePath; }
            set
            {
                _LogFilePath = value;
                textBoxFilePath.Text = _LogFilePath;

                if (_TransferSetting != null)
                {
                    _TransferSetting.LogOptions.LogFilePath = _LogFilePath;
                }

                OnFilePathChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A null value is ignored and the previous setting is kept; otherwise the setting's path,
        /// log level and destination type are loaded into the control.
        /// </summary>
        public TransferSetting TransferSetting
        {
            get
            {
                return _TransferSetting;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                _TransferSetting = value;
                PopulateTransferSettingOptions();
            }
        }

        [Browsable(false)]
        public string SettingName
        {
            get { return _SettingName; }
            set { _SettingName = value; }
        }

        /// <summary>
        /// Reloads from the first row, but only when a log path is set.
        /// </summary>
        [Browsable(false)]
        public LogLevelType LogLevelType
        {
            get { return _LogLevelType; }
            set
            {
                _LogLevelType = value;
                if (!string.IsNullOrEmpty(_LogFilePath))
                {
                    PopulateLogGrid();
                }
            }
        }

        /// <summary>
        /// Set by GetDataSet from the log header on the worker thread; they decide formatting,
        /// column hiding and whether detail links respond.
        /// </summary>
        internal bool IsTreeLog { get; private set; }
        internal bool IsAggregateLog { get; private set; }

        /// <summary>
        /// When not null, the grid is filtered with this object in place of _LogLevelType alone;
        /// GetDataSet creates one for aggregate logs if none exists.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LogFilter LogFilter { get; set; }

        /// <summary>
        /// The guard flag is set so the change handlers skip writing back, but the LogFilePath
        /// setter still raises FilePathChanged.
        /// </summary>
        private void PopulateTransferSettingOptions()
        {
            _IsChangedProgrammatically = true;
            LogFilePath = _TransferSetting.LogOptions.LogFilePath;
            _LogLevelType = _TransferSetting.LogOptions.LogLevel;
            comboBoxLogOptions.SelectedItem = _LogLevelType;

            if (_TransferSetting.Destination != null)
            {
                _DestinationRecordType = _TransferSetting.Destination.RecordType.ToString();
            }
            _IsChangedProgrammatically = false;
        }

        /// <summary>
        /// Opens a new reader for each page and disposes it before returning. The formatter is
        /// chosen in this order: dataflow tree, dataflow, aggregate, tree, plain. For example, a
        /// log with an Xml source and the aggregate mapper sets both IsTreeLog and IsAggregateLog,
        /// and gets AggregateLogDataFormatter because that branch is checked first.
        /// </summary>
        private DataSet GetDataSet(int startIndex, int count)
        {
            using (TransferLogReader transferLogReader = new TransferLogReader(_LogFilePath))
            {
                // Either side being Xml is enough to treat the log as a tree.
                IsTreeLog = transferLogReader.DocumentInfo.DestinationType == RecordType.Xml.ToString() ||
                            transferLogReader.DocumentInfo.SourceType == RecordType.Xml.ToString();
                IsAggregateLog = transferLogReader.DocumentInfo.MapperType == "Selmerel.Transfer.AggregateMapper";
                _IsDataFlowLog = transferLogReader.DocumentInfo.PofileType == Transfer.Log.ProfileType.Dataflow;
                // A dataflow tree is recognised by layout 1 having children or references.
                _IsDataflowTreeLog = transferLogReader.Layouts[1].Children.Count > 0 || transferLogReader.Layouts[1].Referenced.Count>0;

                // Without a setting, the destination type comes from the log header.
                if (_TransferSetting == null && transferLogReader.DocumentInfo != null)
                    _DestinationRecordType = transferLogReader.DocumentInfo.DestinationType;
                DataSet ds = null;
                if (_IsDataflowTreeLog)
                {
                    _LogFormatter = new DataflowTreeLogFormatter();
                }
                else if (_IsDataFlowLog)
                {
                    _LogFormatter = new DataflowLogFormatter();
                }
                else if (IsAggregateLog)
                {
                    // This code runs on the worker thread, so the group box change is sent to the
                    // UI dispatcher. A separate thread makes the blocking Dispatcher.Invoke call,
                    // so the worker does not wait for it.
                    var handleaggregateoptionsvisibilitythread = new System.Threading.Thread(() =>
                    {
                        Dispatcher.Invoke(new Action(HandleAggregateOptionsVisibility));
                    }
                        );
                    handleaggregateoptionsvisibilitythread.Start();
                    // The filter is created only once and starts with the current log level; later
                    // pages reuse it, together with its source/destination choice.
                    LogFilter ??= new LogFilter { LogLevel = _LogLevelType };
                    _LogFormatter = new AggregateLogDataFormatter();
                }
                else if (IsTreeLog)
                {
                    _LogFormatter = new TreeTransferLogDataFormatter();
                }
                else
                {
                    _LogFormatter = new TransferLogDataFormatter();
                }


                if (LogFilter == null)
                {
                    ds = _LogFormatter.GetDataSet(_LogLevelType, transferLogReader, startIndex, count);
                }
                else
                {
                    ds = _LogFormatter.GetDataSet(LogFilter, transferLogReader, startIndex, count);
                }
                // count includes the extra row, so for startIndex 0 and count 21 this is 20, and
                // Next starts the following page at 21.
                _LastPopulatedRow = startIndex + count - 1;
                FormatColumns();
                return ds;
            }
        }
        /// <summary>
        /// Applies only to tree, aggregate and dataflow tree logs; every band that has a "View
        /// Details" column is shown blue and underlined, like a link.
        /// </summary>
        private void FormatColumns()
        {
            if (IsTreeLog || IsAggregateLog || _IsDataflowTreeLog)
            {
                if (logDataGrid.DisplayLayout == null)
                    return;
                for (int i = 0; i < logDataGrid.DisplayLayout.Bands.Count; i++)
                {
                    Band currentBand = logDataGrid.DisplayLayout.Bands[i];
                    if (currentBand.Columns.Exists("View Details"))
                    {
                        currentBand.Columns["View Details"].CellAppearance.ForeColor = System.Windows.Media.Brushes.Blue;
                        currentBand.Columns["View Details"].CellAppearance.FontData.Underline = true;
                    }
                }
            }
        }

        /// <summary>
        /// Steps back two pages from the last fetched row. For example, after the second page (rows
        /// 21 to 41, _LastPopulatedRow 41) with a page size of 20: 41 - 40 - 1 = 0.
        /// </summary>
        private void ButtonPrev_Clicked(object sender, RoutedEventArgs e)
        {
            if (_Worker != null && _Worker.IsBusy)
                return;
            int nextStartRow = _LastPopulatedRow - 2 * _PageSize - 1;

            PopulateLogGrid(nextStartRow, _PageSize);
        }

        /// <summary>
        /// The next page starts just after the last fetched row, which was the extra look-ahead
        /// row.
        /// </summary>
        private void ButtonNext_Clicked(object sender, RoutedEventArgs e)
        {
            if (_Worker != null && _Worker.IsBusy)
                return;
            PopulateLogGrid(_LastPopulatedRow + 1, _PageSize);
        }

        /// <summary>
        /// Hides the internal id columns by band. The set of bands depends on the formatter chosen
        /// in GetDataSet: two bands for aggregate and dataflow logs, and four otherwise. Columns
        /// are looked up by name, so each named column must exist in its band.
        /// </summary>
        private void HideGridColumns()
        {
            if (logDataGrid == null) return;
            if (IsAggregateLog)
            {
                // LogFilter is not null here because GetDataSet creates one for aggregate logs.
                // The source view hides only the source id, while the destination view hides both
                // ids.
                if (LogFilter.IsSource)
                {
                    logDataGrid.DisplayLayout.Bands[0].Columns["___SourceId___"].Hidden = true;
                }
                else
                {
                    logDataGrid.DisplayLayout.Bands[0].Columns["___SourceId___"].Hidden = true;

                    logDataGrid.DisplayLayout.Bands[0].Columns["___DestinationId___"].Hidden = true;
                }
                logDataGrid.DisplayLayout.Bands[1].Columns["___SourceId___"].Hidden = true;
                logDataGrid.DisplayLayout.Bands[1].Columns["___DestinationId___"].Hidden = true;
                logDataGrid.DisplayLayout.Bands[1].Columns["___MessageId___"].Hidden = true;
            }
            else
            {
                if (_IsDataFlowLog || _IsDataflowTreeLog)
                {
                    logDataGrid.DisplayLayout.Bands[0].Columns["___DestinationId___"].Hidden = true;

                    logDataGrid.DisplayLayout.Bands[1].Columns["___DestinationId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[1].Columns["___MessageId___"].Hidden = true;
                    if (logDataGrid.DisplayLayout.Bands[0].Columns.Exists("__LogItemIdentifier__"))
                    {
                        logDataGrid.DisplayLayout.Bands[0].Columns["__LogItemIdentifier__"].Hidden = true;
                    }
                    if (_IsDataflowTreeLog)
                    {
                        logDataGrid.DisplayLayout.Bands[0].Columns["___SourceId___"].Hidden = true;
                        logDataGrid.DisplayLayout.Bands[1].Columns["___SourceId___"].Hidden = true;
                    }
                }
                else
                {
                    logDataGrid.DisplayLayout.Bands[0].Columns["___SourceId___"].Hidden = true;

                    logDataGrid.DisplayLayout.Bands[1].Columns["___SourceId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[1].Columns["___DestinationId___"].Hidden = true;

                    logDataGrid.DisplayLayout.Bands[3].Columns["___SourceId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[3].Columns["___DestinationId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[3].Columns["___MessageId___"].Hidden = true;

                    logDataGrid.DisplayLayout.Bands[2].Columns["___SourceId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[2].Columns["___DestinationId___"].Hidden = true;
                    logDataGrid.DisplayLayout.Bands[2].Columns["___MessageId___"].Hidden = true;
                }
            }
        }

        /// <summary>
        /// Called on the UI thread through the dispatcher from GetDataSet; the Parent check keeps
        /// the group box from being added to the main area twice.
        /// </summary>
        private void HandleAggregateOptionsVisibility()
        {
            if (IsAggregateLog)
            {
                // The group box is created in code and added to the main area the first time an
                // aggregate log is loaded.
                groupBoxAggregateOptions.Visibility = Visibility.Visible;
                if (groupBoxAggregateOptions.Parent == null)
                    areaMainBody.Children.Add(groupBoxAggregateOptions);
                // When the value differs, setting IsChecked raises the Checked or Unchecked
                // handler, which reloads from the first row.
                if (LogFilter != null)
                    radioButtonSource.IsChecked = LogFilter.IsSource;
            }
        }

        /// <summary>
        /// Also sets the text of the group box and radio buttons built in the constructor, so those
        /// must exist before this runs.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            buttonNext.Content = Localizable.Controls.BaseLogControl_linkLabelNext_Text;
            buttonPrev.Content = Localizable.Controls.BaseLogControl_linkLabelPrev_Text;
            labelNoErrors.Content = Localizable.Controls.BaseLogControl_labelNoErrors_Text;
            groupBoxAggregateOptions.Header = Localizable.Controls.TransferLogControl_groupBoxAggregateOptions_Text;
            radioButtonSource.Content = Localizable.Controls.TransferLogControl_radioButtonSource_Text;
            radioButtonDestination.Content = Localizable.Controls.TransferLogControl_radioButtonDestination_Text;
        }

        /// <summary>
        /// PageIndex holds the starting row index, not a page number; LoadDataSet passes it to
        /// GetDataSet as startIndex.
        /// </summary>
        internal struct PagerInfoWPF
        {
            public PagerInfoWPF(int pageIndex, int recordsCount)
            {
                PageIndex = pageIndex;
                RecordsCount = recordsCount;
            }

            public int RecordsCount;
            public int PageIndex;
        }

        /// <summary>
        /// Set by GetDataSet for every load; together with _IsDataflowTreeLog, it chooses the
        /// formatter and the columns to hide.
        /// </summary>
        private bool _IsDataFlowLog;

        private bool _IsDataflowTreeLog;

        /// <summary>
        /// Replaced on each load by GetDataSet and read by the detail-link handler to look up the
        /// clicked record.
        /// </summary>
        private BaseLogDataFormatter _LogFormatter;
        private GroupBox groupBoxAggregateOptions;
        private RadioButton radioButtonDestination;
        private RadioButton radioButtonSource;
        private TransferSetting _TransferSetting;
    }
}
