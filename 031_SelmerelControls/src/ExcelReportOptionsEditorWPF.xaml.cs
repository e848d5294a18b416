/*
 * Edits the general options of an Excel report destination and hosts a sub-editor for the chosen
 * report type. Each control handler writes its value into the ExcelReport or its Style, and
 * RefreshView copies those values back into the controls while _ModifiedByRefresh is set, so the
 * handlers ignore the events the refresh raises. When the report type changes, the item is told to
 * change its report and the whole view is refreshed. That refresh shows or hides options by type
 * and, for a type other than Summary, puts a fresh crosstab or time-series editor in the panel
 * that shares the same item.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    public partial class ExcelReportOptionsEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        public ExcelReportOptionsEditorWPF()
        {
            InitializeComponent();
            AttachEventHandlers();            
        }

        /// <summary>
        /// Re-read on every access, so after ChangeReportType the handlers and RefreshView see
        /// whatever report the item holds at that moment.
        /// </summary>
        private DataflowItemDataDestinationExcelReport _itemData => (DataflowItemDataDestinationExcelReport)Action;
        private ExcelReport _excelReport => _itemData.Report;

        private void AttachEventHandlers()
        {
            enumComboBoxReportType.SelectionChanged += EnumComboBoxReportType_SelectedIndexChanged;
            txtTitle.TextChanged += TxtTitle_TextChanged;
            chkCaseSensitive.Click += ChkCaseSensitive_CheckedChanged;
            textBoxSubtotalText.TextChanged += textBoxSubtotalText_TextChanged;
            textBoxGrandTotalText.TextChanged += textBoxGrandTotalText_TextChanged;
            textBoxRowTotalText.TextChanged += textBoxRowTotalText_TextChanged;
            chkShowNegativesInRed.Click += ChkShowNegativesInRed_CheckedChanged;
            chkWriteGrandTotal.Click += ChkWriteGrandTotal_CheckedChanged;
            checkBoxBlankLineBeforeGrandTotal.Click += CheckBoxBlankLineBeforeGrandTotal_CheckedChanged;
            checkBoxWriteHeadersAfterSubtotals.Click += CheckBoxWriteHeadersAfterSubtotals_CheckedChanged;
            checkBoxBlankLineBeforeSubtotal.Click += CheckBoxBlankLineBeforeSubtotal_CheckedChanged;
            checkBoxBlankLineAfterSubtotal.Click += CheckBoxBlankLineAfterSubtotal_CheckedChanged;
            // The handler sets ShowDataLines directly from this checkbox, so checked means data
            // lines are shown.
            checkBoxShowDataLines.Click += CheckBoxOmitDataLines_CheckedChanged;
            checkBoxAddRowTotal.Click += checkBoxAddRowTotal_CheckedChanged;
        }

        private void EnumComboBoxReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Only a real change goes on: picking Summary again while the item is already Summary
            // does nothing, so the sub-editor is not rebuilt.
            if (_itemData.ReportType != (ExcelReportType)enumComboBoxReportType.CurrentEnumValue)
            {
                _itemData.ReportType = (ExcelReportType)enumComboBoxReportType.CurrentEnumValue;
                // ChangeReportType runs only after ReportType holds the new value.
                _itemData.ChangeReportType();

                // The refresh reloads every control from the report now on the item and swaps the
                // type-specific sub-editor.
                RefreshView();
            }
        }

        private void TxtTitle_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Text handlers fire on every edit and each time store the box's whole current text.
            _excelReport.Title = txtTitle.Text;
        }

        private void ChkCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.IsCaseSensitive = chkCaseSensitive.IsChecked.Value;
        }

        private void textBoxGrandTotalText_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.GrandTotalText = textBoxGrandTotalText.Text;
        }
        
        private void textBoxRowTotalText_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.RowTotalText = textBoxRowTotalText.Text;
        }

        private void textBoxSubtotalText_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.SubtotalText = textBoxSubtotalText.Text;
        }

        private void ChkShowNegativesInRed_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Checkbox handlers write into the report's Style object, not into the report itself.
            _excelReport.Style.ShowNegativesInRed = chkShowNegativesInRed.IsChecked.Value;
        }

        private void ChkWriteGrandTotal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.WriteGrandTotal = chkWriteGrandTotal.IsChecked.Value;
        }

        private void CheckBoxOmitDataLines_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.ShowDataLines = checkBoxShowDataLines.IsChecked.Value;
        }

        private void checkBoxAddRowTotal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.AddRowTotal = checkBoxAddRowTotal.IsChecked.Value;
        }

        private void CheckBoxBlankLineAfterSubtotal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.BlankLineAfterSubtotal = checkBoxBlankLineAfterSubtotal.IsChecked.Value;
        }

        private void CheckBoxBlankLineBeforeSubtotal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.BlankLineBeforeSubtotal = checkBoxBlankLineBeforeSubtotal.IsChecked.Value;
        }

        private void CheckBoxBlankLineBeforeGrandTotal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.BlankLineBeforeGrandTotal = checkBoxBlankLineBeforeGrandTotal.IsChecked.Value;
        }

        private void CheckBoxWriteHeadersAfterSubtotals_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            _excelReport.Style.WriteHeadersAfterSubtotals = checkBoxWriteHeadersAfterSubtotals.IsChecked.Value;
        }

        protected override void RefreshView()
        {
            // With no report there is nothing to show, so the controls keep their old values and
            // the flag stays untouched.
            if (_excelReport == null)
            {
                return;
            }

            _ModifiedByRefresh = true;

            // EnumType is set before CurrentEnumValue so the combo already holds the enum's values
            // when one is selected.
            enumComboBoxReportType.EnumType = typeof(ExcelReportType);

            enumComboBoxReportType.CurrentEnumValue = _itemData.ReportType;

            txtTitle.Text = _excelReport.Title;
            chkCaseSensitive.IsChecked = _excelReport.IsCaseSensitive;
            textBoxSubtotalText.Text = _excelReport.SubtotalText;
            textBoxGrandTotalText.Text = _excelReport.GrandTotalText;
            textBoxRowTotalText.Text = _excelReport.RowTotalText;

            // This runs while the flag is still true, between the text fields and the Style
            // checkboxes.
            PopulateEditorForSpecificreports();

            chkShowNegativesInRed.IsChecked = _excelReport.Style.ShowNegativesInRed;
            chkWriteGrandTotal.IsChecked = _excelReport.Style.WriteGrandTotal;
            checkBoxBlankLineBeforeSubtotal.IsChecked = _excelReport.Style.BlankLineBeforeSubtotal;
            checkBoxBlankLineAfterSubtotal.IsChecked = _excelReport.Style.BlankLineAfterSubtotal;
            checkBoxBlankLineBeforeGrandTotal.IsChecked = _excelReport.Style.BlankLineBeforeGrandTotal;
            checkBoxWriteHeadersAfterSubtotals.IsChecked = _excelReport.Style.WriteHeadersAfterSubtotals;
            checkBoxShowDataLines.IsChecked = _excelReport.Style.ShowDataLines;
            checkBoxAddRowTotal.IsChecked = _excelReport.Style.AddRowTotal;
            _ModifiedByRefresh = false;
        }

        private void PopulateEditorForSpecificreports()
        {
            // Example: Summary makes the data-lines and blank-line-before-subtotal checkboxes
            // visible and collapses the specific panel and the row-total controls, and CrossTab
            // does the reverse and loads a crosstab editor.
            var isSummaryReport = _itemData.ReportType == ExcelReportType.Summary;

            checkBoxShowDataLines.Visibility = checkBoxBlankLineBeforeSubtotal.Visibility = isSummaryReport
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;

            panelReportSpecificOptions.Visibility = !isSummaryReport
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;

            ShowHideAddTotalTextUI(isSummaryReport);

            // For a summary report the panel is only collapsed, and its existing children are not
            // cleared.
            if (isSummaryReport)
            {
                return;
            }

            BaseDataFlowItemEditorControlWPF editor = null;

            if (_itemData.ReportType == ExcelReportType.CrossTab)
            {
                editor = new CrosstabOptionsEditorWPF();
            }
            else
            {
                // Any type other than Summary and CrossTab gets the time-series editor.
                editor = new TimeSeriesOptionsEditorWPF();
            }

            // The sub-editor gets the same item, so its edits land on the same report. The panel
            // is then cleared first so it only ever holds one sub-editor.
            editor.Action = _itemData;
            panelReportSpecificOptions.Children.Clear();
            panelReportSpecificOptions.Children.Add(editor);
        }

        /// <summary>
        /// The row-total text box, its label and the add-row-total checkbox share one visibility
        /// and appear only for reports that are not Summary.
        /// </summary>
        private void ShowHideAddTotalTextUI(bool isSummaryReport)
        {
            textBoxRowTotalText.Visibility = 
            labelRowTotalText.Visibility = 
                checkBoxAddRowTotal.Visibility = !isSummaryReport 
                ? System.Windows.Visibility.Visible 
                : System.Windows.Visibility.Collapsed;
        }
    }
}
