/*
 * Loads UI automation regression results from the XML files in one directory and shows them in a
 * grid that can be searched by file path. Only test cases whose names appear in the shared
 * SelectedFilePaths list are kept. Assigning CurrentUIRegressionResults rebuilds Items, which
 * recreates the filtered view, binds the grid and updates the toolbar count. A double-click on a
 * file path cell opens that file, and the error-trace action shows a row's message and trace.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using UIRegression = Selmerel.UIRegression;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for DocumentWindowUIRegressionResultsWpf.xaml
    /// </summary>
    public partial class DocumentWindowUiRegressionResultsWpf : DocumentWindowBaseWPF, INotifyPropertyChanged
    {
        private string _searchTerm;
        public string SearchText
        {
            get => _searchTerm;
            // Only stores the text and notifies bindings. SearchDataflowRegressionResults must be
            // called to re-filter the grid.
            set
            {
                _searchTerm = value;
                OnPropertyChanged("SearchText");
            }
        }

        public List<UiRegressionResult> CurrentUIRegressionResults
        {
            get => _uIRegressionResults;
            // Assigning a list replaces all grid rows through RefreshView.
            set 
            { 
                _uIRegressionResults = value;
                RefreshView();
            }
        }
        private List<UiRegressionResult> _uIRegressionResults = [];

        public DocumentWindowUiRegressionResultsWpf(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            this.DataContext = this;
            BuildToolbar();
        }
        public ICollectionView ItemsView { get; protected set; }
        private ObservableCollection<UiRegressionResult> _items;
        public ObservableCollection<UiRegressionResult> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged("Items");

                // ItemsView and its filter must be set before SetItemsCountOnToolbar reads the
                // count from ItemsView.
                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = FilterItems;

                selmerelDataGrid.ItemsSource = Items;
                SetItemsCountOnToolbar();
            }
        }

        /// <summary>
        /// Static, so shared by every window of this type. It must be assigned before
        /// LoadResultsFromDirectory, because GetTestResult calls Contains on it for each test case.
        /// </summary>
        public static List<string> SelectedFilePaths;

        private void SetItemsCountOnToolbar()
        {
            var tb = (ToolbarNumberOfRegressionResultsLabel)((WPFBarLabelCommand)_toolBarUIRegressionResult
                .CommandLinks["Regression.NumberOfRegressionResults"].CommandCore).UiBarCommand;

            tb.NumberOfResults = ItemsView.GetCount();
            tb.SetText();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool FilterItems(object obj)
        {
            if (obj is UiRegressionResult filter)
            {
                // Blank search text lets every row through. Otherwise this is a case-insensitive
                // substring match on FilePath.
                return string.IsNullOrWhiteSpace(SearchText) || filter.FilePath.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }
        private void BuildToolbar()
        {
            var toolbarBuilder = new StandardToolbarBuilder();
            toolbarBuilder.BuildUIAutomationRegressionResultToolBar(_toolBarUIRegressionResult, this);
        }

        private void RefreshView()
        {
            // Re-entrancy guard so a nested RefreshView call during the rebuild is ignored.
            if (_refreshing) return;
            _refreshing = true;

            Items = new ObservableCollection<UiRegressionResult>(CurrentUIRegressionResults);

            _refreshing = false;
        }


        private void ShowErrorTrace(object sender, RoutedEventArgs e)
        {
            // Uses the grid's current item. With none, null message and trace are passed on.
            var item = selmerelDataGrid.CurrentItem as UiRegressionResult;

            InfoBoxWPF.ShowError(item?.ErrorTrace, item?.ErrorMessage);
        }
        public void LoadResultsFromDirectory(string directoryPath)
        {
            UIRegression.resultType testResultFile;

            // Specify the file pattern to search for
            string filePattern = "*.xml";

            // Get all XML files in the directory, sorted by creation date
            var xmlFiles = Directory.EnumerateFiles(directoryPath, filePattern, SearchOption.TopDirectoryOnly)
                                    .Select(filePath => new FileInfo(filePath))
                                    .OrderBy(fileInfo => fileInfo.CreationTime);

            // Check if any XML files were found
            if (xmlFiles.ToList().Count == 0)
                RefreshView();

            var resultList = new List<UiRegressionResult>();

            // Iterate over each XML file in sorted order
            foreach (var xmlFile in xmlFiles)
            {
                // Each file is deserialized into a resultType. Its kept rows are appended after
                // those of older files.
                testResultFile = XmlConverter.XmlFileToClassObject<UIRegression.resultType>(xmlFile.FullName);
                resultList.AddRange(GetTestResult(testResultFile));
            }

            // Replaces the displayed rows through the property setter, even when the directory
            // held no files.
            CurrentUIRegressionResults = resultList;

        }
        private bool _refreshing;

        /// <summary>
        /// Keeps only test cases named in SelectedFilePaths. Each is inserted at the front, so
        /// order within one file is reversed: cases a1, a2 come out as a2, a1. Returns an empty
        /// list when the file has no result items.
        /// </summary>
        private List<UiRegressionResult> GetTestResult(UIRegression.resultType testResultFile)
        {
            var resultList = new List<UiRegressionResult>();

            if (testResultFile.testsuite.results.Items == null) return resultList;

            foreach (UIRegression.testcaseType testResult in testResultFile?.testsuite?.results?.Items)
            {
                if (SelectedFilePaths.Contains(testResult.name))
                {
                    resultList.Insert(0, new UiRegressionResult
                    {
                        FilePath = testResult.name,
                        JobResult = testResult.result,
                        JobDuration = testResult.duration,
                        JobStartTime = testResult.startTime,
                        TestType = testResult.testType,
                        ErrorMessage = ((UIRegression.failureType?)testResult.failureresult)?.message,
                        ErrorTrace = ((UIRegression.failureType?)testResult.failureresult)?.stacktrace
                    });
                }
            }
            return resultList;
        }

        public void SearchDataflowRegressionResults()
        {
            // Re-applies FilterItems after SearchText changed and refreshes the toolbar count. It
            // needs Items to have been set once.
            ItemsView.Refresh();
            SetItemsCountOnToolbar();
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dataGrid = sender as DataGrid;

                // Acts only when the double-clicked cell is in the column whose header equals
                // UiRegressionResult.FilePathHeader.
                if ((string)dataGrid?.CurrentColumn.Header != UiRegressionResult.FilePathHeader) return;
                var item = dataGrid?.CurrentItem as UiRegressionResult;

                if (item != null) IdeManager.Instance.CreateFileDocumentAndOpen(item.FilePath);
            }
            catch (Exception ex)
            {
                // Errors from reading the cell or opening the file are shown in an error box.
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
