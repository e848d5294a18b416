/*
 * Shows a data profile's quality results in two grids: a summary of record counts with error and
 * warning percentages, and per-rule statistics for either the source or the destination side.
 * ShowData(profile, viewData) stores both inputs, then rebuilds the summary grid, then the rule
 * grid, then resets a flag. Both grid builders read Profile and ViewData, so these must be set
 * before they run. The rule rows are kept in a field so that a left click on a rule's failed-count
 * cell can be mapped back to its row and raised as a DetailRequested event carrying an error-log
 * filter. Clean detaches that click handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;

namespace Selmerel.TransferControls
{
    /// <summary>
	/// Interaction logic for DataQualityProfile.xaml
	/// </summary>
	public partial class DataQualityProfileWPF : IProfileViewControl, ICleanable
    {
        private readonly string _SplitterHeight = Strings.DataQualityProfileSplitterHeight;
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Hidden from designer property grids and from designer serialization. It is set through
        /// ShowData and read by every grid-building step, so it must be non-null before they run.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataProfile Profile { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ViewData ViewData { get; set; }

        /// <summary>
        /// Rows behind the rule grid. The click handler looks rows up here by their position in the
        /// grid's Items, so this must be the same collection that is assigned as ItemsSource.
        /// </summary>
        private ObservableCollection<ValidationRuleStatsViewModel> _validationRulesCollection;

        #region Constructors

        public DataQualityProfileWPF()
        {
            InitializeComponent();
            // Makes the control itself the binding source for its XAML.
            DataContext = this;

            // In the designer, the click subscription and the MRUTag setup are skipped.
            if (DesignMode) return;

            // Clean removes this subscription.
            this.gridDataQualityRules.MouseLeftButtonUp += GridDataQualityRules_OnMouseLeftButtonUp;
            gridDataQualitySummary.MRUTag = gridDataQualitySummary.Name;
            gridDataQualityRules.MRUTag = gridDataQualityRules.Name;
        }

        /// <summary>
        /// Undoes the mouse subscription made in the constructor. The null check covers a grid that
        /// was never created.
        /// </summary>
        public void Clean()
        {
            if (gridDataQualityRules != null)
            {
                gridDataQualityRules.MouseLeftButtonUp -= GridDataQualityRules_OnMouseLeftButtonUp;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raised only when a failed-count cell is clicked on a rule whose failed count is not
        /// zero.
        /// </summary>
        public event EventHandler<DetailRequestedEventArgs> DetailRequested;


        private void SetSplitterHeight()
        {
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Entry point: stores the profile and the side to show, then rebuilds both grids from
        /// them.
        /// </summary>
        internal void ShowData(DataProfile dataProfile, ViewData viewData)
        {
            Profile = dataProfile;
            ViewData = viewData;
            ShowData();
        }

        private void ShowData()
        {
            GetDataQualitySummary();
            GetRuleDetail();
            SetSplitterHeight();
        }
        #endregion

        private void GetDataQualitySummary()
        {
            void BuildDataQualitySummaryGrid()
            {
                // Columns are cleared and added again on every call, so repeated ShowData calls do
                // not stack up duplicate columns.
                gridDataQualitySummary.Columns.Clear();
                gridDataQualitySummary.Columns.Add(new DataGridTextColumn
                {
                    Header = Localizable.Controls.DataQualityProfile_Description_HeaderText,
                    IsReadOnly = true,
                    FontWeight = FontWeights.Bold,
                    Binding = new Binding
                    {
                        Path = new PropertyPath("Description"),
                        Mode = BindingMode.OneWay
                    }
                });

                gridDataQualitySummary.Columns.Add(new DataGridTextColumn
                {
                    Header = Localizable.Controls.DataQualityProfile_Value_HeaderText,
                    IsReadOnly = true,
                    Binding = new Binding
                    {
                        Path = new PropertyPath("Value"),
                        Mode = BindingMode.OneWay
                    }
                });
            }

            BuildDataQualitySummaryGrid();

            // This header text and the one set in LocalizeStrings write to the same control, so
            // whichever runs last is what the user sees.
            nbDataQuality.Text = Strings.Summary;

            gridDataQualitySummary.ItemsSource = null;

            // Each row's Value is already a formatted string, so both columns only display text.
            var summaryCollection = new ObservableCollection<SummaryGridViewModel>(GetListsForSummaryGrid());

            gridDataQualitySummary.ItemsSource = summaryCollection;
        }

        private void GetRuleDetail()
        {
            void BuildDataQualityRulesGrid()
            {
                gridDataQualityRules.Columns.Clear();
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_RuleDescription_HeaderText, "Description", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
                gridDataQualityRules.AddCheckBoxColumn(Localizable.Controls.DataQualityProfile_Active_HeaderText, "IsActive");
                gridDataQualityRules.AddCheckBoxColumn(Localizable.Controls.DataQualityProfile_Warning_HeaderText, "IsWarning");
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_Total_HeaderText, "Ran", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_PassedCount_HeaderText, "Passed", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_PassesdPercent_HeaderText, "PercentPassed", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_FailedCount_HeaderText, "Failed", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
                gridDataQualityRules.AddTextColumn(Localizable.Controls.DataQualityProfile_FailedPercentage_HeaderText, "PercentFailed", true, DataType.String, UpdateSourceTrigger.PropertyChanged);
            }

            // The caption is followed by ViewData's string form, which shows which side the
            // statistics belong to.
            nbDataQualityDetail.Text = Strings.DataQualityStatisticsByRule + ViewData;
            gridDataQualityRules.Visibility = Visibility.Visible;
            BuildDataQualityRulesGrid();
            FillDataQualityRulesGrid();
        }

        /// <summary>
        /// The percentages come in as 0–100 values. Dividing by 100 gives the fraction that the
        /// "P3" format expects; it multiplies by 100 again and shows three decimals. For example,
        /// 12.5 becomes 0.125 and is shown as about "12.500 %", with spacing that depends on the
        /// culture.
        /// </summary>
        private List<SummaryGridViewModel> GetListsForSummaryGrid()
        {
            return new List<SummaryGridViewModel>
            {
                new SummaryGridViewModel(Strings.TotalRecords, Profile.RecordsRead.ToString()),
                new SummaryGridViewModel(Strings.TotalRecordsWithErrors, Profile.RecordsWithErrors.ToString()),
                new SummaryGridViewModel(Strings.RecordsWithErrors1, (Profile.PercentageRecordWithErrors / 100).ToString("P3")),
                new SummaryGridViewModel(Strings.TotalRecordsWithWarnings, Profile.RecordsWithWarnings.ToString()),
                new SummaryGridViewModel(Strings.RecordsWithWarnings, (Profile.PercentageRecordWithWarnings / 100).ToString("P3"))
            };
        }

        /// <summary>
        /// The new collection is kept in _validationRulesCollection before it is bound, so that
        /// clicks index the same rows the grid shows.
        /// </summary>
        private void FillDataQualityRulesGrid()
        {
            gridDataQualityRules.ItemsSource = null;
            _validationRulesCollection = GetValidationRulesCollection();
            gridDataQualityRules.ItemsSource = _validationRulesCollection;
        }

        private ObservableCollection<ValidationRuleStatsViewModel> GetValidationRulesCollection()
        {
            // Only Source reads SourceRuleStats; any other ViewData value falls through to
            // DestinationRuleStats.
            if (ViewData is ViewData.Source)
            {
                return new ObservableCollection<ValidationRuleStatsViewModel>(
                    Profile.SourceRuleStats.Select(x => new ValidationRuleStatsViewModel
                    {
                        Description = x.Description,
                        IsActive = x.IsActive,
                        IsWarning = x.IsWarning,
                        FieldName = x.FieldName,
                        Statistics = x.Statistics
                    }));
            }

            return new ObservableCollection<ValidationRuleStatsViewModel>(
                Profile.DestinationRuleStats.Select(x => new ValidationRuleStatsViewModel
                {
                    Description = x.Description,
                    IsActive = x.IsActive,
                    IsWarning = x.IsWarning,
                    FieldName = x.FieldName,
                    Statistics = x.Statistics
                }));
        }

        /// <summary>
        /// Runs the base localization first, then overrides the two header texts with this
        /// control's own resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            nbDataQuality.Text = Localizable.Controls.DataQualityProfile_nbDataQuality_Text;
            nbDataQualityDetail.Text = Localizable.Controls.DataQualityProfile_navigationBarPanel1_Text;
        }

        /// <summary>
        /// Uses the grid's CurrentCell rather than the mouse position, so the row and column tested
        /// are those of the cell that is current when the button is released.
        /// </summary>
        private void GridDataQualityRules_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null) return;
            var cell = dataGrid.CurrentCell;
            if (!cell.IsValid) return;

            // Gives -1 when the current item is not among the grid's items.
            var rowIdx = dataGrid.Items.IndexOf(cell.Item);
            if (rowIdx < 0) return; // Clicked on header or something weird happened

            // Check if user clicked on the failed count cell
            const int FAILED_COUNT_INDEX = 6;

            // The test uses DisplayIndex, the on-screen position. In BuildDataQualityRulesGrid,
            // position 6 is the seventh column added (Description 0, Active 1, Warning 2, Ran 3,
            // Passed 4, PercentPassed 5, Failed 6), so a moved column changes what index 6 points
            // at.
            if (cell.Column.DisplayIndex != FAILED_COUNT_INDEX) return;

            // No failed rows, no details to display
            if (_validationRulesCollection[rowIdx].Statistics.Failed == 0) return;

            var description = _validationRulesCollection[rowIdx].Description;

            // Asks for error-level log entries for this rule. RuleIndex is the row's position in
            // the grid items, and IsSource records which side's rules are shown.
            var filter = new LogFilter
            {
                LogLevel = LogLevelType.Error,
                RuleIndex = rowIdx,
                RuleDescription = description,
                IsSource = ViewData == ViewData.Source
            };

            DetailRequested?.Invoke(this, new DetailRequestedEventArgs { Filter = filter });
        }
    }

    /// <summary>
    /// One row of the rule grid. Its header fields are filled from localized resources each time an
    /// instance is created; the remaining properties are copied from the profile's rule statistics.
    /// </summary>
    class ValidationRuleStatsViewModel
    {
        public readonly string _descriptionHeader = Localizable.Controls.DataQualityProfile_RuleDescription_HeaderText;
        public readonly string _warningHeader = Localizable.Controls.DataQualityProfile_Warning_HeaderText;
        public readonly string _activeHeader = Localizable.Controls.DataQualityProfile_Active_HeaderText;
        public readonly string _totalHeader = Localizable.Controls.DataQualityProfile_Total_HeaderText;
        public readonly string _passedCountHeader = Localizable.Controls.DataQualityProfile_PassedCount_HeaderText;
        public readonly string _passedPercentHeader = Localizable.Controls.DataQualityProfile_PassesdPercent_HeaderText;
        public readonly string _failedCountHeader = Localizable.Controls.DataQualityProfile_FailedCount_HeaderText;
        public readonly string _failedPercentageHeader = Localizable.Controls.DataQualityProfile_FailedPercentage_HeaderText;
        public readonly string _fieldNameHeader = Localizable.Controls.DataQualityProfile_FieldName_HeaderText;
        public readonly string _errorCountHeader = Localizable.Controls.DataQualityProfile_ErrorCount_HeaderText;
        public readonly string _errorPercentageHeader = Localizable.Controls.DataQualityProfile_ErrorPercentage_HeaderText;
        public readonly string _warningCountHeader = Localizable.Controls.DataQualityProfile_WarningCount_HeaderText;
        public readonly string _warningPercentageHeader = Localizable.Controls.DataQualityProfile_WarningPercentage_HeaderText;
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsWarning { get; set; }
        public string FieldName { get; set; }
        public ValidationRuleSummary Statistics { get; set; }
    }

    /// <summary>
    /// One Description/Value pair in the summary grid. Value holds text that is already formatted,
    /// such as a count or a percentage.
    /// </summary>
    class SummaryGridViewModel
    {
        public SummaryGridViewModel() { }
        public SummaryGridViewModel(string description, string value)
        {
            Description = description;
            Value = value;
        }
        public string Description { get; set; }
        public string Value { get; set; }
    }
}
