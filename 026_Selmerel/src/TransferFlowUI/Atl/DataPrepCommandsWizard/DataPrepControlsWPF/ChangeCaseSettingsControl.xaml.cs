/*
 * Edits the change-case step of a data-prep dataflow item. A combo box picks the AlphaCase value
 * that is written into the item data. A nested ColumnSelectionControlWPF shows the item layout's
 * columns for the user to pick from. RefreshView hands the item data to the nested control and
 * loads the combo box while _ModifiedByRefresh is set, so handlers fired by those assignments
 * return early. The radio-button handlers added here run alongside the nested control's own
 * handlers. They move the column selection between the dropdown and CurrentlyCheckedAtlColumnNodes
 * and rewrite the tooltip that lists the checked column names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class ChangeCaseSettingsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        #region ControlAttributions

        #endregion

        #region Initialization

        public ChangeCaseSettingsControlWPF()
            : base()
        {
            // InitializeComponent must run first, since CustomInitialization reaches the named
            // child controls that it creates.
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetToolTipTexts();
            SetEventsToControls();
        }

        #endregion

        #region View

        protected override void RefreshView()
        {
            base.RefreshView();
            // Set before the assignments below so that the SelectionChanged handler does not write
            // the combo box value back into the item data while it is being loaded.
            _ModifiedByRefresh = true;

            // Passes the item data to the nested control, which reloads its column list from the
            // item's layout and refreshes its own view.
            ColumnSelectionControl.SetAllAtlColumns(DataflowItemDataApplyToAll);
            CaseTypeEnumComboBox.EnumType = typeof(AlphaCase);
            CaseTypeEnumComboBox.CurrentEnumValue = DataflowItemDataApplyToAll.ModifyAlphaCase;
            // The None entry is removed by its string form after the combo box is filled, so it
            // cannot be chosen.
            CaseTypeEnumComboBox.Items.Remove(AlphaCase.None.ToString());

            _ModifiedByRefresh = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when Action is not a DataflowItemDataApplyToAll.
        /// </summary>
        private DataflowItemDataApplyToAll DataflowItemDataApplyToAll => Action as DataflowItemDataApplyToAll;

        private readonly ToolTip _ToolTip = new ToolTip();

        /// <summary>
        /// Setting a non-null list also rewrites the tooltip and makes the dropdown selection equal
        /// to the list's names. A null assignment is ignored, so the stored list stays non-null.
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

        private List<AtlColumn> _CurrentlyCheckedAtlColumnNodes = new List<AtlColumn>();

        #endregion

        #region Helpers

        /// <summary>
        /// Joins the names with ", " in list order, so columns A and B give "A, B". An empty list
        /// falls back to the localized change-case tooltip text. The same ToolTip instance is
        /// reused and reassigned to the dropdown each time.
        /// </summary>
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

            _ToolTip.Content = tooltipText;

            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.ToolTip = _ToolTip;
        }

        private static List<string> ExtractStringsFromAtlList(List<AtlColumn> atlColumnList)
        {
            return atlColumnList.Select(atlColumn => atlColumn.Name.Token).ToList();
        }

        private List<AtlColumn> GetCurrentlyCheckedAtlColumnNodes()
        {
            return ExtractStringsAsAtlColumns(ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems);
        }

        private void MarkColumnsAsChecked(List<AtlColumn> value)
        {
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems = ExtractStringsFromAtlList(value);
        }

        #region View Initialization

        /// <summary>
        /// Returns the layout's field names, or an empty list when there is no layout.
        /// </summary>
        private static List<string> MakeSettingFieldCollection(Transfer.ILayout layout)
        {
            var layoutFields = CoalesceActionLayout(layout);
            return layoutFields;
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
        /// Keeps the input columns whose name matches a field of the item layout, in input order;
        /// input A, Z against fields A, B gives A. A null input becomes one column with an empty
        /// name, which survives only if the layout has a field of that name. With no layout the
        /// result is empty.
        /// </summary>
        private IEnumerable<AtlColumn> CoalesceAtlColumns(IEnumerable<AtlColumn> columns)
        {
            IEnumerable<AtlColumn> coalescedAtlColumns = columns ?? new List<AtlColumn> { new AtlColumn(string.Empty) };
            var availableColumns = DataflowItemDataApplyToAll.Layout != null
                ? DataflowItemDataApplyToAll.Layout.Fields.GetNames()
                : new List<string>();

            return coalescedAtlColumns.Where(coalescedColumn => availableColumns.Any(availableColumn => availableColumn == coalescedColumn.Name.Token)).ToList();
        }

        private static List<AtlColumn> ExtractStringsAsAtlColumns(IEnumerable<string> columnNames)
        {
            return columnNames.Select(columnName => new AtlColumn(columnName)).ToList();
        }

        /// <summary>
        /// True only for a non-empty stored list.
        /// </summary>
        private bool HaveSpecificColumnsBeenSelected()
        {
            var checkedAtlColumnNodes = CurrentlyCheckedAtlColumnNodes;
            return checkedAtlColumnNodes != null && checkedAtlColumnNodes.Count > 0;
        }

        #endregion

        public List<AtlColumn> GetAllCurrentlyCheckedColumns()
        {
            return ExtractStringsAsAtlColumns(ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems);
        }

        private void SetToolTipTexts()
        {
            _ToolTip.Content = Strings.ChangeCaseToolTipText;
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.ToolTip = _ToolTip;
        }

        #region Events

        /// <summary>
        /// These Checked handlers are added to the nested control's radio buttons, which also carry
        /// that control's own handlers, so both sets run when a button is checked.
        /// </summary>
        private void SetEventsToControls()
        {
            CaseTypeEnumComboBox.SelectionChanged += CaseTypeEnumComboBox_SelectedIndexChanged;
            ColumnSelectionControl.ApplyToSpecificColumnRadioButton.Checked += ApplyToSpecificColumnRadioButton_OnCheckedChanged;
            ColumnSelectionControl.ApplyToEntireDatasetRadioButton.Checked += ApplyToEntireDatasetRadioButton_OnCheckedChanged;
        }

        private void SpecificColumnsMultiSelectDropDown_ClosedUp(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentlyCheckedAtlColumnNodes = ExtractStringsAsAtlColumns(ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.ItemsSource);
        }

        private void ApplyToEntireDatasetRadioButton_OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Returns only when IsChecked is explicitly false; a null state goes on as if the
            // button were checked.
            if (ColumnSelectionControl.ApplyToEntireDatasetRadioButton.IsChecked != null &&
                !(bool)ColumnSelectionControl.ApplyToEntireDatasetRadioButton.IsChecked) return;
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.IsEnabled = false;
            // The current dropdown selection is stored before the dropdown is cleared, so
            // switching back to specific columns can restore it.
            CurrentlyCheckedAtlColumnNodes = ExtractStringsAsAtlColumns(ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems);
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems = new List<string>();
        }

        private void ApplyToSpecificColumnRadioButton_OnCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (ColumnSelectionControl.ApplyToSpecificColumnRadioButton.IsChecked != null &&
                (bool)!ColumnSelectionControl.ApplyToSpecificColumnRadioButton.IsChecked) return;
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.IsEnabled = true;
            // Restores the stored columns that still exist in the layout, then rebuilds the stored
            // list from what the dropdown actually selected.
            ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems = ExtractAtlColumnNamesAsStrings(CurrentlyCheckedAtlColumnNodes);
            CurrentlyCheckedAtlColumnNodes = ExtractStringsAsAtlColumns(ColumnSelectionControl.SpecificColumnsMultiSelectDropDown.SelectedItems);
            // The tooltip text is taken from the dropdown selection after the restore.
            SetTextToTooltip(GetCurrentlyCheckedAtlColumnNodes());
        }

        private void CaseTypeEnumComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The only place in this control that writes the case choice into the item data.
            DataflowItemDataApplyToAll.ModifyAlphaCase = (AlphaCase)CaseTypeEnumComboBox.CurrentEnumValue;
        }

        #endregion

        #endregion
    }
}
