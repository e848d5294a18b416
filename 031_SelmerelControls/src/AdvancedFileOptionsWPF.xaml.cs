using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Advanced reader options of a file source page: header rows and column matching, the raw
    /// text filter, records/bytes to skip and, for hierarchical files, the hierarchy definition
    /// file. Edits go straight to FileLayout.ReaderOptions.
    /// </summary>
    public partial class AdvancedFileOptionsWPF : UserControl, ICleanable
    {
        private FileLayout _FileLayout;
        private bool _Refreshing;
        private bool _ShowHeaderOptions = true;
        private bool _ShowRawTextFilter = true;
        private bool _ShowSkipRecords = true;
        private bool _ShowTreeOptions = true;

        public AdvancedFileOptionsWPF()
        {
            InitializeComponent();
            comboBoxColumnMatching.ItemsSource = Enum.GetValues(typeof(ColumnMatching));
            comboBoxFilterType.ItemsSource = Enum.GetValues(typeof(PreparseFilterType));

            textBoxHeaderRowCount.TextChanged += (s, e) => Update(o => o.HeaderRowCount = ParseCount(textBoxHeaderRowCount.Text, 1));
            comboBoxColumnMatching.SelectionChanged += (s, e) => Update(o => o.ColumnMatching = (ColumnMatching)comboBoxColumnMatching.SelectedItem);
            checkBoxCaseInsensitiveHeaderMatch.Click += (s, e) => Update(o => o.CaseInsensitiveHeaderMatch = checkBoxCaseInsensitiveHeaderMatch.IsChecked == true);
            comboBoxFilterType.SelectionChanged += (s, e) => { Update(o => o.PreparserFilterType = (PreparseFilterType)comboBoxFilterType.SelectedItem); RefreshFilterValue(); };
            textBoxFilterValue.TextChanged += (s, e) => Update(SetFilterValue);
            textBoxSkipRecords.TextChanged += (s, e) => Update(o => o.SkipFirstNRecords = ParseCount(textBoxSkipRecords.Text, 0));
            textBoxSkipBytes.TextChanged += (s, e) => Update(o => o.SkipFirstNBytes = ParseCount(textBoxSkipBytes.Text, 0));
            textBoxHierarchyDefinitionPath.TextChanged += (s, e) => Update(o => o.HierarchyDefinitionPath = new FilePath(textBoxHierarchyDefinitionPath.Text));
        }

        /// <summary>
        /// The layout whose reader options are shown; setting it refreshes every section.
        /// </summary>
        public FileLayout FileLayout
        {
            get => _FileLayout;
            set
            {
                _FileLayout = value;
                RefreshView();
            }
        }

        public bool ShowHeaderOtions
        {
            get => _ShowHeaderOptions;
            set { _ShowHeaderOptions = value; RefreshVisibility(); }
        }

        public bool ShowRawTextFilter
        {
            get => _ShowRawTextFilter;
            set { _ShowRawTextFilter = value; RefreshVisibility(); }
        }

        public bool ShowSkipRecords
        {
            get => _ShowSkipRecords;
            set { _ShowSkipRecords = value; RefreshVisibility(); }
        }

        public bool ShowTreeOptions
        {
            get => _ShowTreeOptions;
            set { _ShowTreeOptions = value; RefreshVisibility(); }
        }

        /// <summary>
        /// Header options apply only when the first row holds the headers.
        /// </summary>
        public void RefreshHeaderOptions()
        {
            groupBoxHeaderOptions.IsEnabled = _FileLayout?.ReaderOptions?.FirstRowContainsHeaders == true;
        }

        public void Clean()
        {
            _FileLayout = null;
        }

        private void RefreshView()
        {
            var options = _FileLayout?.ReaderOptions;
            RefreshVisibility();
            if (options == null)
                return;

            _Refreshing = true;
            try
            {
                textBoxHeaderRowCount.Text = options.HeaderRowCount.ToString();
                comboBoxColumnMatching.SelectedItem = options.ColumnMatching;
                checkBoxCaseInsensitiveHeaderMatch.IsChecked = options.CaseInsensitiveHeaderMatch;
                comboBoxFilterType.SelectedItem = options.PreparserFilterType;
                RefreshFilterValue();
                textBoxSkipRecords.Text = options.SkipFirstNRecords.ToString();
                textBoxSkipBytes.Text = options.SkipFirstNBytes.ToString();
                textBoxHierarchyDefinitionPath.Text = options.HierarchyDefinitionPath?.UncPath ?? string.Empty;
            }
            finally
            {
                _Refreshing = false;
            }

            RefreshHeaderOptions();
        }

        private void RefreshVisibility()
        {
            groupBoxHeaderOptions.Visibility = _ShowHeaderOptions ? Visibility.Visible : Visibility.Collapsed;
            groupBoxRawTextFilter.Visibility = _ShowRawTextFilter ? Visibility.Visible : Visibility.Collapsed;
            groupBoxSkipRecords.Visibility = _ShowSkipRecords ? Visibility.Visible : Visibility.Collapsed;
            groupBoxTreeOptions.Visibility = _ShowTreeOptions && _FileLayout?.IsHierarchicalFile == true ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The filter value is the leading text for ProcessOnlyRecordsBeginWithValues and the
        /// regular expression for ProcessIfMatchesRegularExpression; ProcessAll takes none.
        /// </summary>
        private void RefreshFilterValue()
        {
            var options = _FileLayout?.ReaderOptions;
            if (options == null)
                return;

            var refreshing = _Refreshing;
            _Refreshing = true;
            textBoxFilterValue.IsEnabled = options.PreparserFilterType != PreparseFilterType.ProcessAll;
            textBoxFilterValue.Text = options.PreparserFilterType == PreparseFilterType.ProcessIfMatchesRegularExpression
                ? options.PreparserFilterRegularExpression
                : options.ProcessOnlyRecordsStartingWith;
            _Refreshing = refreshing;
        }

        private void SetFilterValue(FileReaderOptions options)
        {
            if (options.PreparserFilterType == PreparseFilterType.ProcessIfMatchesRegularExpression)
                options.PreparserFilterRegularExpression = textBoxFilterValue.Text;
            else if (options.PreparserFilterType == PreparseFilterType.ProcessOnlyRecordsBeginWithValues)
                options.ProcessOnlyRecordsStartingWith = textBoxFilterValue.Text;
        }

        private void Update(Action<FileReaderOptions> apply)
        {
            var options = _FileLayout?.ReaderOptions;
            if (_Refreshing || options == null)
                return;

            apply(options);
        }

        private static int ParseCount(string text, int fallback)
        {
            return int.TryParse(text, out var value) && value >= 0 ? value : fallback;
        }
    }
}
