/*
 * Shows regression results for the current project as a filterable grid with one row per result.
 * RefreshRegressionResults collects the project's Df, Wf, QueryFile and MapFile paths and takes
 * the project's RegressionProperties. It then assigns a lazily loaded sequence of results to
 * DataflowRegressionResultsList, whose setter rebuilds the row view models from each result and
 * its baseline and current monitoring records. Search text and result-type filters are applied
 * through the default collection view, and the toolbar label shows the count after every rebuild
 * or re-filter. Clicking a file path opens a per-result comparison document when both runs have
 * completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.QueryEditor
{
    public partial class DocumentWindowRegressionResultsWpf : DocumentWindowBaseWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// Can hold the iterator returned by GetResults, in which case every enumeration
        /// (RefreshView, the Contains check, getResult) reads the result files again.
        /// </summary>
        private IEnumerable<DataflowRegressionResults> _dataflowRegressionResultsList;
        /// <summary>
        /// Resolved on each access, so it always reflects the ProjectController singleton at that
        /// moment.
        /// </summary>
        private static ProjectController Controller => TransferControls.ProjectController.Instance;

        /// <summary>
        /// Excluded from XML serialization. It must be set before DataflowRegressionResultsList is
        /// assigned, because building rows and matching clicks both read its ProjectPath.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public RegressionProperties RegressionProperties { get; set; }
        /// <summary>
        /// Project item whose files RefreshRegressionResults scans. It must be assigned before that
        /// method runs.
        /// </summary>
        public ProjectItem CurrentProjectItem;
        
        public DocumentWindowRegressionResultsWpf(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            this.DataContext = this;
            BuildToolbar();
        }
        /// <summary>
        /// Default view over Items that carries FilterItems. It stays null until Items has been set
        /// once, so the filter and count methods need a prior load.
        /// </summary>
        private ICollectionView ItemsView { get; set; }
        private ObservableCollection<RegressionResultsViewModel> _items;
        /// <summary>
        /// Re-entrancy guard so a nested RefreshView call while Items is being rebuilt returns
        /// immediately.
        /// </summary>
        private bool _refreshing;
        private string _searchTerm;
        /// <summary>
        /// Null means rows of every result type pass the filter.
        /// </summary>
        private DataflowRegressionResultTypes? _filterRegressionResultType;

        /// <summary>
        /// The setter only raises PropertyChanged. The grid is re-filtered only when
        /// FilterDataflowRegressionResults is called.
        /// </summary>
        public string SearchText
        {
            get => _searchTerm;
            set { _searchTerm = value; OnPropertyChanged("SearchText"); }
        }  
        
        public DataflowRegressionResultTypes? FilterRegressionResultType
        {
            get => _filterRegressionResultType;
            set { _filterRegressionResultType = value; OnPropertyChanged("_filterRegressionResultType"); }
        }

        private void BuildToolbar()
        {
            var toolbarBuilder = new StandardToolbarBuilder();
            toolbarBuilder.BuildRegressionResultToolBar(_toolBarRegressionResultList, this);
        }

        /// <summary>
        /// Assigning a sequence immediately rebuilds every row through RefreshView, which
        /// enumerates the whole sequence.
        /// </summary>
        public IEnumerable<DataflowRegressionResults> DataflowRegressionResultsList 
        {
            get { return _dataflowRegressionResultsList; }
            set
            {
                _dataflowRegressionResultsList = value;
                RefreshView();
            }
        }
        public ObservableCollection<RegressionResultsViewModel> Items
        {
            get => _items;
            // The order matters here: ItemsView and its filter must exist before
            // SetItemsCountOnToolbar reads the count from ItemsView.
            set
            {
                _items = value;
                OnPropertyChanged("Items");

                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = FilterItems;

                selmerelUltraGrid.ItemsSource = Items;
                SetItemsCountOnToolbar();
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A row passes only if both checks pass. A null type filter or blank search text disables
        /// that check, and the search is a case-insensitive substring test on FilePath, so "sales"
        /// matches "Flows\Sales.df". Objects that are not RegressionResultsViewModel are rejected.
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (obj is RegressionResultsViewModel filter)
            {
                bool passesRegressionResultType =
                    !FilterRegressionResultType.HasValue || filter.RegressionResult == FilterRegressionResultType.Value;
                bool passesSearchText =
                    string.IsNullOrWhiteSpace(SearchText) || filter.FilePath.Contains(SearchText, StringComparison.OrdinalIgnoreCase);

                return passesRegressionResultType && passesSearchText;
            }

            return false;
        }

        private void SetItemsCountOnToolbar()
        {
            // Finds the count label through the command registered under the
            // "Regression.NumberOfRegressionResults" key in the toolbar built by BuildToolbar.
            var tb = (ToolbarNumberOfRegressionResultsLabel)((WPFBarLabelCommand)_toolBarRegressionResultList
                .CommandLinks["Regression.NumberOfRegressionResults"].CommandCore).UiBarCommand;

            tb.NumberOfResults = ItemsView.GetCount();
            tb.SetText();
        }

        private void RefreshView()
        {
            if (_refreshing) return;
            _refreshing = true;

            // Builds a fresh collection instead of editing the old one, so the Items setter
            // re-binds the grid and recreates the filtered view.
            var vm = CreateViewModel();
            Items = new ObservableCollection<RegressionResultsViewModel>(vm);

            _refreshing = false;
        }
        
        private List<RegressionResultsViewModel> CreateViewModel()
        {
            var viewModel = new List<RegressionResultsViewModel>();
            foreach (var item in DataflowRegressionResultsList)
            {
                // Null results are skipped and produce no row.
                if (item != null)
                {
                    // Either record may be null if it could not be found (see
                    // GetFlowMonitoringInfo). The row then shows empty status, duration and job
                    // ids.
                    var baselineMonitoringInfo = GetFlowMonitoringInfo(RegressionType.Baseline, item.DataflowFilePath);
                    var currentMonitoringInfo = GetFlowMonitoringInfo(RegressionType.Current, item.DataflowFilePath);
                    var dataRow = CreateResultRow(currentMonitoringInfo, item, baselineMonitoringInfo);
                    viewModel.Add(dataRow);
                }
            }

            return viewModel;
        }

        private RegressionResultsViewModel CreateResultRow(FlowMonitoringInfoBase currentMonitoringInfo, 
            DataflowRegressionResults item, FlowMonitoringInfoBase baselineMonitoringInfo)
        {
            RegressionResultsViewModel dataRow = new()
            {
                JobId = currentMonitoringInfo?.Id,
                ParentId = currentMonitoringInfo?.ParentId,
                FilePath = FilePath.GetRelativePath(item.DataflowFilePath, RegressionProperties.ProjectPath),
                BaselineDuration = (baselineMonitoringInfo?.EndTime - baselineMonitoringInfo?.StartTime)?.GetDisplayString(),
                CurrentDuration = (currentMonitoringInfo?.EndTime - currentMonitoringInfo?.StartTime)?.GetDisplayString(),
                RegressionResult = item.ResultType,
                BaselineStatus = baselineMonitoringInfo?.Status,
                CurrentStatus = currentMonitoringInfo?.Status,
                BaselineError = item.GetErrorMessageText(RegressionType.Baseline),
                CurrentError = item.GetErrorMessageText(RegressionType.Current),
            };

            return dataRow;
        }

        public void FilterDataflowRegressionResults()
        {
            // Re-applies FilterItems after SearchText or FilterRegressionResultType changed, then
            // updates the toolbar count.
            ItemsView.Refresh();
            SetItemsCountOnToolbar();
        }

        private FlowMonitoringInfoBase GetFlowMonitoringInfo(RegressionType regressionType, string dataflowFilePath)
        {
            FlowMonitoringInfoBase monitoringInfo = null;
            try
            {
                monitoringInfo = RegressionProperties.GetMonitoringInfo(regressionType, dataflowFilePath);
            }
            catch (CPException)
            {
                // ignored
            }

            return monitoringInfo;
        }

        public IEnumerable<DataflowRegressionResults> GetResults(string[] documentPaths, RegressionProperties properties)
        {
            // Lazy iterator: yields one loaded result per path, in input order, and reads each
            // file only when enumerated.
            foreach (var xmlLocation in documentPaths)
            {
                var results = DataflowRegressionResults.Load(properties.GetResultFilePath(xmlLocation));
                yield return results;
            }
        }

        public void RefreshRegressionResults()
        {
            try
            {
                var filePaths = new List<string>();

                    foreach (var filePath in Controller.GetFilePaths(CurrentProjectItem))
                    {
                        // Only these four file types are collected. Other project files get no
                        // result row.
                        if (filePath.GetFileType() == Selmerel.Core.FileType.Df ||
                            filePath.GetFileType() == Selmerel.Core.FileType.Wf ||
                            filePath.GetFileType() == Selmerel.Core.FileType.QueryFile ||
                            filePath.GetFileType() == Selmerel.Core.FileType.MapFile)
                        {
                            filePaths.Add(filePath);
                        }
                    }

                    var regressionProperties = Controller.Project.RegressionProperties;
                    // Set before the list assignment below, because that assignment immediately
                    // builds rows that read RegressionProperties.
                    RegressionProperties = Controller.Project.RegressionProperties;
                    DataflowRegressionResultsList = GetResults(filePaths.ToArray(), regressionProperties);

                    // Enumerates (and loads) the results again. The confirmation appears only when
                    // no path yielded a null result.
                    if (!DataflowRegressionResultsList.Contains(null))
                    {
                        InfoBoxWPF.ShowMessage(Messages.AllResultsHaveBeenPopulated.Text);
                    }

            }
            catch (Exception ex)
            {
                // Any failure while collecting paths or loading results is reported in an error
                // box instead of propagating.
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void ShowBaselineErrorTrace(object sender, System.Windows.RoutedEventArgs e)
        {

            var regressionResult = (RegressionResultsViewModel)selmerelUltraGrid.SelectedItem;
            ShowTraceWindow(RegressionType.Baseline, regressionResult.FilePath);
        }

        private void ShowCurrentErrorTrace(object sender, System.Windows.RoutedEventArgs e)
        {
            var regressionResult = (RegressionResultsViewModel)selmerelUltraGrid.SelectedItem;
            ShowTraceWindow(RegressionType.Current, regressionResult.FilePath);
        }

        /// <summary>
        /// Fetches the stored trace for the selected row's relative path and shows it in the
        /// "TransferProgressAndLog" dockable window. A CPException while fetching is shown as an
        /// error message.
        /// </summary>
        private void ShowTraceWindow(RegressionType regressionType, string filePath)
        {
            try
            {
                var jmtc = IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog") as JobMonitoringTabControl;
                var info = RegressionProperties.GetTrace(regressionType, filePath);

                if (jmtc == null)
                {
                    // Without the job monitoring control the trace is discarded and the window is
                    // not activated.
                    return;
                }
                jmtc.ShowRegressionResults(info, regressionType);

                IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog");
            }
            catch (CPException cpex)
            {
                InfoBoxWPF.ShowError(cpex.Message);
            }
        }

        /// <summary>
        /// Returns the first non-null result whose Name, made relative to the project path, equals
        /// the given row path. When there is no match, an error box is shown and null is returned.
        /// </summary>
        private DataflowRegressionResults getResult(string name)
        {
            try
            {
                foreach (var result in DataflowRegressionResultsList)
                {
                    if (result != null && FilePath.GetRelativePath(result.Name, RegressionProperties.ProjectPath) == name)
                    {
                        return result;
                    }
                }
                throw new ArgumentNullException();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, Messages.ProcessAlreadyRunning.Text, null);
                return null;
            }
        }

        /// <summary>
        /// Opens the comparison document for the clicked row. Rows with no matching result stop
        /// silently after getResult's error box.
        /// </summary>
        private void FilePathCellClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var textBlock = (System.Windows.Controls.TextBlock)sender;
            var dataRow = (RegressionResultsViewModel)textBlock.DataContext;
            string flowName = dataRow.FilePath;
            var result = getResult(flowName);

            if (result == null)
            {
                return;
            }

            FlowMonitoringInfoBase baselineMonitoringInfo = GetFlowMonitoringInfo(RegressionType.Baseline, result.DataflowFilePath);
            FlowMonitoringInfoBase currentMonitoringInfo = GetFlowMonitoringInfo(RegressionType.Current, result.DataflowFilePath);

            // Df and Wf files stop here with a message, so among the types
            // RefreshRegressionResults collects, only QueryFile and MapFile rows can reach the
            // comparison.
            if (InspectWorkflowSupport(result.DataflowFilePath)) { return; }

            if (JobsCompleted(baselineMonitoringInfo, currentMonitoringInfo))
            {
                CreateFlowResultsWindow(result, flowName);
            }
            else
            {
                InfoBoxWPF.ShowMessage(Messages.ActionDataComparisonNotAvailable.Text);
            }
        }

        private void CreateFlowResultsWindow(DataflowRegressionResults result, string flowName)
        {
            try {
                // Any failure, including creating or casting the document, is reported as the
                // result possibly having been deleted.
                var flowResultsWindow = (DocumentWindowFlowRegressionResultsWpf)IdeManager.Instance.CreateDocument(nameof(DocumentWindowFlowRegressionResultsWpf));

                // The comparison window receives this window's RegressionProperties and the
                // matched result, and its title uses the full dataflow path.
                flowResultsWindow.FileName = this.RegressionProperties.GetResultFilePath(result.DataflowFilePath);
                flowResultsWindow.RegressionProperties = this.RegressionProperties;
                flowResultsWindow.DataflowRegressionResults = result;
                flowResultsWindow.Text = string.Format(Strings.RegressionResultsP0, result.DataflowFilePath);
            }
            catch 
            {
                InfoBoxWPF.ShowMessage(Messages.ErrorOpeningRegressionResultForFlow_TheResultMightHaveBeenDeleted.Text);
            }
        }

        /// <summary>
        /// True only when both records exist and both have Completed status. For example, baseline
        /// Completed with current null gives false.
        /// </summary>
        private static bool JobsCompleted(FlowMonitoringInfoBase baselineMonitoringInfo,
            FlowMonitoringInfoBase currentMonitoringInfo)
        {
            if (baselineMonitoringInfo != null && baselineMonitoringInfo.Status == JobStatus.Completed)
            {
                if(currentMonitoringInfo == null) { return false; }
                return currentMonitoringInfo.Status == JobStatus.Completed;
            }

            return false;
        }

        private bool InspectWorkflowSupport(string filePath)
        {
            // Returns true, after showing the unsupported message, for Wf and Df paths. All other
            // types return false.
            if(filePath.GetFileType() != Selmerel.Core.FileType.Wf && filePath.GetFileType() != Selmerel.Core.FileType.Df) { return false; }
            InfoBoxWPF.ShowMessage(Messages.WorkflowRegressionUnsupported.Text);
            return true;
        }

        private void ShowError(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // Shows the clicked text block's own text, the error column content, in an error box.
            var textBlock = (System.Windows.Controls.TextBlock)sender;
            InfoBoxWPF.ShowError(textBlock.Text);
        }
    }
}
