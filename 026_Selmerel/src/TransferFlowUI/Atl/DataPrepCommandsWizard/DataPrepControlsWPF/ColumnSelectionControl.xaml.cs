/*
 * Shows the columns of a dataflow item's layout in a multi-select dropdown. A pair of radio
 * buttons chooses between the entire dataset and specific columns. SetAllAtlColumns loads the
 * column list from the layout and calls RefreshView, which fills and sorts the dropdown, selects
 * the stored columns that still exist, and picks the radio button from whether any columns are
 * stored. During the refresh _ModifiedByRefresh is raised, so the Checked and close handlers
 * return early instead of overwriting the stored selection. CurrentlyCheckedAtlColumnNodes holds
 * the chosen columns, and its setter pushes them into the dropdown selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class ColumnSelectionControlWPF : BaseControl_WPF
    {
        /// <summary>
        /// True only while RefreshView runs; handlers check it to ignore events raised by the
        /// refresh's own assignments.
        /// </summary>
        private bool _ModifiedByRefresh;

        #region Initialization

        public ColumnSelectionControlWPF()
            : base()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            LocalizeStrings();
            SetEventsToControls();
            SetTextToTooltip();
        }

        #endregion

        #region View

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;

            // Read before the dropdown is reloaded, so the mode follows the stored list rather
            // than the new dropdown selection.
            var haveSpecificColumnsBeenSelected = HaveSpecificColumnsBeenSelected();

            SpecificColumnsMultiSelectDropDown.ItemsSource = ExtractStringsFromAtlList(_AllAtlColumns);
            // Sorts the name list just assigned, in place.
            SpecificColumnsMultiSelectDropDown.ItemsSource.Sort();
            // Stored columns missing from the current layout are left out of the selection but
            // stay in the stored list.
            SpecificColumnsMultiSelectDropDown.SelectedItems = ExtractAtlColumnNamesAsStrings(CurrentlyCheckedAtlColumnNodes);
            SpecificColumnsMultiSelectDropDown.IsEnabled = haveSpecificColumnsBeenSelected;
            // Both buttons are set explicitly while the flag is up, so their Checked handlers
            // neither clear nor rebuild the stored list.
            ApplyToEntireDatasetRadioButton.IsChecked = !haveSpecificColumnsBeenSelected;
            ApplyToSpecificColumnRadioButton.IsChecked = haveSpecificColumnsBeenSelected;

            _ModifiedByRefresh = false;
        }

        #endregion

        #region Localization

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts empty and is replaced by SetAllAtlColumns. CoalesceAtlColumns uses it as the set
        /// of valid column names.
        /// </summary>
        private List<AtlColumn> _AllAtlColumns = new(new List<AtlColumn>());

        /// <summary>
        /// A null item is ignored and leaves the current list and view unchanged. Otherwise the
        /// layout's field names become the column list, empty when there is no layout, and the view
        /// is rebuilt.
        /// </summary>
        public void SetAllAtlColumns(DataflowItemDataApplyToAll itemData)
        {
            if (itemData == null) return;
            _AllAtlColumns = GetAtlColumnsFromLayout(itemData);
            RefreshView();
        }

        public List<AtlColumn> GetCurrentlyCheckedAtlColumnNodes()
        {
            return ExtractStringsAsAtlColumns(SpecificColumnsMultiSelectDropDown.SelectedItems);
        }

        private List<AtlColumn> _CurrentlyCheckedAtlColumnNodes = new List<AtlColumn>();

        /// <summary>
        /// A null assignment is ignored. A non-null value becomes the dropdown selection through
        /// MarkColumnsAsChecked, and the listed columns stay as they are.
        /// </summary>
        public List<AtlColumn> CurrentlyCheckedAtlColumnNodes
        {
            get { return _CurrentlyCheckedAtlColumnNodes; }
            set
            {
                if (value == null) return;
                _CurrentlyCheckedAtlColumnNodes = value;
                SetTextToTooltip(value);
                MarkColumnsAsChecked(value);
            }
        }

        #endregion

        #region Events

        private void SetEventsToControls()
        {
            ApplyToSpecificColumnRadioButton.Checked += ApplyToSpecificColumnRadioButton_OnCheckedChanged;
            ApplyToEntireDatasetRadioButton.Checked += ApplyToEntireDatasetRadioButton_OnCheckedChanged;
            SpecificColumnsMultiSelectDropDown.MouseDown += SpecificColumnsMultiSelectDropDown_Click;
        }

        private void _CheckedListBoxKeys_MouseLeave(object sender, EventArgs e)
        {
        }

        private void SpecificColumnsMultiSelectDropDown_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the dropdown selection into the stored list when the dropdown closes, except
        /// during a refresh.
        /// </summary>
        private void SpecificColumnsMultiSelectDropDown_OnClosedUp(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentlyCheckedAtlColumnNodes = ExtractStringsAsAtlColumns(SpecificColumnsMultiSelectDropDown.SelectedItems);
        }

        private void ApplyToEntireDatasetRadioButton_OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Returns only when IsChecked is explicitly false, so a null state is handled as
            // checked.
            if (ApplyToEntireDatasetRadioButton.IsChecked != null && !(bool)ApplyToEntireDatasetRadioButton.IsChecked) return;
            SpecificColumnsMultiSelectDropDown.IsEnabled = false;
            // The stored selection is emptied so that a later refresh keeps the entire-dataset
            // mode, and then the dropdown selection is cleared.
            CurrentlyCheckedAtlColumnNodes = new List<AtlColumn>();
            SpecificColumnsMultiSelectDropDown.SelectedItems = new List<string>();
        }

        private void ApplyToSpecificColumnRadioButton_OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (ApplyToSpecificColumnRadioButton.IsChecked != null && (bool)!ApplyToSpecificColumnRadioButton.IsChecked) return;
            SpecificColumnsMultiSelectDropDown.IsEnabled = true;
            // With nothing selected, the stored list is left as it is. Otherwise it is rebuilt
            // from the selection, and the selection is trimmed to columns present in the layout.
            if (SpecificColumnsMultiSelectDropDown.SelectedItems != null && SpecificColumnsMultiSelectDropDown.SelectedItems.Count > 0)
            {
                CurrentlyCheckedAtlColumnNodes = ExtractStringsAsAtlColumns(SpecificColumnsMultiSelectDropDown.SelectedItems);
                SpecificColumnsMultiSelectDropDown.SelectedItems = ExtractAtlColumnNamesAsStrings(CurrentlyCheckedAtlColumnNodes);
                SetTextToTooltip(GetCurrentlyCheckedAtlColumnNodes());
            }

            SpecificColumnsMultiSelectDropDown.Refresh();
        }

        #endregion

        #region Helpers

        private void SetTextToTooltip(List<AtlColumn> atlColumns)
        {
            var checkedColumnsStrings = ExtractStringsFromAtlList(atlColumns);
            var tooltipText = string.Empty;
            for (int index = 0; index < checkedColumnsStrings.Count; index++)
            {
                string checkedColumnString = checkedColumnsStrings[index];
                tooltipText = index == 0 ? checkedColumnString : tooltipText + ", " + checkedColumnString;
            }

            if (string.IsNullOrEmpty(tooltipText))
                tooltipText = Strings.ChangeCaseToolTipText;
        }

        private static List<string> ExtractStringsFromAtlList(List<AtlColumn> atlColumnList)
        {
            return atlColumnList.Select(atlColumn => atlColumn.Name.Token).ToList();
        }

        private static List<string> CoalesceActionLayout(Transfer.ILayout layout)
        {
            return layout == null ? new List<string>() : layout.Fields.GetNames();
        }

        private List<string> ExtractAtlColumnNamesAsStrings(IEnumerable<AtlColumn> columns)
        {
            return CoalesceAtlColumns(columns).Select(column => column.Name.Token).ToList();
        }

        /// <summary>
        /// Keeps the input columns whose name matches a layout column, in input order. If none
        /// match, the layout has columns, and the last input name contains "...", the last layout
        /// column is returned instead; input "Col..." against A, B gives B. A null input becomes
        /// one column with an empty name.
        /// </summary>
        private IEnumerable<AtlColumn> CoalesceAtlColumns(IEnumerable<AtlColumn> columns)
        {
            IEnumerable<AtlColumn> coalescedAtlColumns = columns ?? new List<AtlColumn> { new AtlColumn(string.Empty) };

            var availableColumns = _AllAtlColumns ?? new List<AtlColumn> { new AtlColumn(string.Empty) };

            coalescedAtlColumns =
                coalescedAtlColumns.Where(
                    coalescedColumn =>
                    availableColumns.Any(
                        availableColumn =>
                        availableColumn.Name.Token == coalescedColumn.Name.Token)).ToList();

            if (coalescedAtlColumns.Count() <= 0 && availableColumns.Count > 0 && columns != null &&
                columns.Count() > 0 && columns.Last().Name.Token.Contains("..."))
                    coalescedAtlColumns = new List<AtlColumn> { availableColumns.Last() };

            return coalescedAtlColumns;
        }

        private static List<AtlColumn> ExtractStringsAsAtlColumns(IEnumerable<string> columnNames)
        {
            // Creates a new AtlColumn for each name, in order; a null sequence throws.
            return columnNames.Select(columnName => new AtlColumn(columnName)).ToList();
        }

        /// <summary>
        /// Builds one AtlColumn per field name of the item's layout; no layout gives an empty list.
        /// </summary>
        private static List<AtlColumn> GetAtlColumnsFromLayout(ISupportsFieldEditor dataflowItemDataApplyToAll)
        {
            return ExtractStringsAsAtlColumns(CoalesceActionLayout(dataflowItemDataApplyToAll.Layout));
        }

        /// <summary>
        /// True only for a non-empty stored list; RefreshView turns this into the radio-button
        /// choice.
        /// </summary>
        private bool HaveSpecificColumnsBeenSelected()
        {
            var checkedAtlColumnNodes = CurrentlyCheckedAtlColumnNodes;
            return checkedAtlColumnNodes != null && checkedAtlColumnNodes.Count > 0;
        }

        private void SetTextToTooltip()
        {
        }

        /// <summary>
        /// Sets the selection to every name given, without checking the names against the layout
        /// columns.
        /// </summary>
        private void MarkColumnsAsChecked(List<AtlColumn> value)
        {
            SpecificColumnsMultiSelectDropDown.SelectedItems = ExtractStringsFromAtlList(value);
        }

        #endregion
    }
}
