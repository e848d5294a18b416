/*
 * Edits a ReportOptions object for the file being read, showing only the PDF, CSV or Excel panels
 * that fit the file's extension. Assigning Options stores the object and calls RefreshView, which
 * copies its values into the controls while _modifiedByRefresh is set. The change handlers,
 * attached in OnLoaded and removed in OnUnloaded, skip those echoed events and otherwise write
 * each control's value straight back into the same ReportOptions instance. ShowOptions is called
 * separately with a file path and fills the OCR resolution or worksheet combo as needed.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selmerel.BaseControls
{
    public partial class ReadingOptionsWpf : BaseUserControlWPF
    {
        private ReportOptions _options;
        /// <summary>
        /// True while RefreshView pushes option values into the controls, so the handlers don't
        /// write those same values back.
        /// </summary>
        private bool _modifiedByRefresh;

        public ReportOptions Options
        {
            get => _options;
            set
            {
                // The reference is stored as given, so later edits in the controls change the
                // caller's ReportOptions object itself.
                _options = value;
                RefreshView();
            }
        }

        public ReadingOptionsWpf()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }
        /// <summary>
        /// Handlers are attached only while the control is loaded, so control changes before Loaded
        /// or after Unloaded leave Options untouched.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            textBoxPassword.PasswordChanged += TextBoxPasswordOnTextChanged;
            PageLimitTextBox.TextChanged += PageLimitTextBoxOnTextChanged;
            comboBoxWorksheet.SelectionChanged += ComboBoxWorksheetOnSelectedIndexChanged;
            numericUpDownAddSpaceBetweenColumns.ValueChanged += NumericUpDownAddSpaceBetweenColumnsOnValueChanged;
            comboBoxFieldDelimiter.SelectionChanged += ComboBoxFieldDelimiterOnSelectedIndexChanged;
            comboBoxRecordDelimiter.SelectionChanged += ComboBoxRecordDelimiterOnSelectedIndexChanged;
            checkboxUseOCR.Click += CheckboxUseOCROnCheckedChanged;
            ComboBoxResolution.SelectionChanged += ComboBoxResolutionOnSelectedIndexChanged;
            Unloaded += OnUnloaded;
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxPassword.PasswordChanged -= TextBoxPasswordOnTextChanged;
            PageLimitTextBox.TextChanged -= PageLimitTextBoxOnTextChanged;
            comboBoxWorksheet.SelectionChanged -= ComboBoxWorksheetOnSelectedIndexChanged;
            numericUpDownAddSpaceBetweenColumns.ValueChanged -= NumericUpDownAddSpaceBetweenColumnsOnValueChanged;
            comboBoxFieldDelimiter.SelectionChanged -= ComboBoxFieldDelimiterOnSelectedIndexChanged;
            comboBoxRecordDelimiter.SelectionChanged -= ComboBoxRecordDelimiterOnSelectedIndexChanged;
            checkboxUseOCR.Click -= CheckboxUseOCROnCheckedChanged;
            ComboBoxResolution.SelectionChanged -= ComboBoxResolutionOnSelectedIndexChanged;

        }

        /// <summary>
        /// Any exception thrown while copying values is shown as an error message and not rethrown.
        /// </summary>
        protected override void RefreshView()
        {
            try
            {
                _modifiedByRefresh = true;

                textBoxPassword.Password = Options.PdfOptions.OwnerPassword.Value;
                PageLimitTextBox.Text = Options.PdfOptions.PagesFilter;
                checkboxUseOCR.IsChecked = Options.PdfOptions.NeedsOCR;
                // OCRResolution is 1-based and the combo index 0-based: resolution 1 selects index
                // 0 (Low), resolution 3 selects index 2 (High).
                ComboBoxResolution.SelectedIndex = Options.PdfOptions.OCRResolution - 1;
                comboBoxWorksheet.SelectedItem = Options.ExcelWorksheet;
                comboBoxFieldDelimiter.Delimiter = Options.FieldDelimiter;
                comboBoxRecordDelimiter.Delimiter = Options.RecordDelimiter;
                numericUpDownAddSpaceBetweenColumns.Value = Options.AddSpaceBetweenExcelColumns;

                _modifiedByRefresh = false;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception.Message);
            }
        }

        public void ShowOptions(string filePath)
        {
            // The extension is lower-cased first, so a file named "Report.PDF" takes the ".pdf"
            // branch.
            var extension = Core.FilePath.GetExtension(filePath).ToLower();
            switch (extension)
            {
                case ".pdf":
                    collapsibleGroupBoxReadingOptions.Visibility =
                    collapsibleGroupBoxOCROptions.Visibility =
                        panelPdfOptions.Visibility = Visibility.Visible;
                    panelExcelOptions.Visibility = 
                        panelCsvOptions.Visibility = Visibility.Collapsed;
                    FillOcrResolutionCombo();
                    break;
                case ".csv":
                    collapsibleGroupBoxReadingOptions.Visibility =  panelCsvOptions.Visibility = Visibility.Visible;
                    collapsibleGroupBoxOCROptions.Visibility = 
                        panelExcelOptions.Visibility =
                        panelPdfOptions.Visibility = Visibility.Collapsed;    
                    break;
                case ".xls":
                case ".xlsx":
                    collapsibleGroupBoxReadingOptions.Visibility = panelExcelOptions.Visibility = Visibility.Visible;
                    collapsibleGroupBoxOCROptions.Visibility = 
                        panelCsvOptions.Visibility =
                        panelPdfOptions.Visibility = Visibility.Collapsed;                    
                    FillWorkSheetCombo(filePath);
                    break;
                // Any other extension collapses the reading and OCR group boxes and the CSV panel;
                // the Excel and PDF panels keep whatever visibility they had.
                default:
                    collapsibleGroupBoxReadingOptions.Visibility = 
                        panelCsvOptions.Visibility = 
                        collapsibleGroupBoxOCROptions.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Rebuilt on every PDF selection; the three entries map to OCRResolution 1 to 3 through
        /// the index offset, and the default index 2 corresponds to 3.
        /// </summary>
        private void FillOcrResolutionCombo()
        {
            ComboBoxResolution.Items.Clear();
            ComboBoxResolution.Items.Add("Low");
            ComboBoxResolution.Items.Add("Medium");
            ComboBoxResolution.Items.Add("High");
            ComboBoxResolution.SelectedIndex = 2;
            infoIconResolution.SetToolTipText("Low:          1018 x 1446 x 24 \n" +
                                              "Medium:   1527 x 2169 x 24 \n" +
                                              "High:         2035 x 2891 x 24");
        }

        private void FillWorkSheetCombo(string filePath)
        {
            try
            {
                // A context built around a new, empty DataflowDocument is created only so the path
                // can be resolved and the workbook's sheets listed.
                var context = new DesignerContext
                {
                    DocumentContext = new Transfer.Dataflow.FlowDocumentContext(
                        new Transfer.Dataflow.DataflowDocument(),
                        Localizable.Strings.FlowDocument591,
                        null,
                        null)
                };
                var worksheetNames = ExcelLayout.EnumerateSheets(
                    context.ResolveParameters(filePath),
                    context.DocumentContext);
                // A blank entry at index 0 stands for no chosen worksheet and is selected when
                // Options is null or its ExcelWorksheet is empty; sheets [Data, Sums] become ["",
                // Data, Sums].
                worksheetNames.Insert(0, string.Empty);
                comboBoxWorksheet.ItemsSource = worksheetNames;
                comboBoxWorksheet.SelectedItem =
                    string.IsNullOrEmpty(Options?.ExcelWorksheet) ? worksheetNames.First() : Options.ExcelWorksheet;
            }
            catch (TransferException e)
            {
                // Only TransferException is caught and shown as a plain message; any other
                // exception propagates to the ShowOptions caller.
                InfoBoxWPF.Show(e.Message);
            }
        }

        private void TextBoxPasswordOnTextChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
                return;

            Options.PdfOptions.OwnerPassword.Value = textBoxPassword.Password;
        }

        private void PageLimitTextBoxOnTextChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
                return;

            Options.PdfOptions.PagesFilter = PageLimitTextBox.Text;
        }

        private void ComboBoxWorksheetOnSelectedIndexChanged(object sender, EventArgs e)
        {
            if(_modifiedByRefresh)
                return;

            // Selecting the blank first entry stores an empty string; with no selection null is
            // stored.
            Options.ExcelWorksheet = comboBoxWorksheet.SelectedItem?.ToString();
        }

        private void NumericUpDownAddSpaceBetweenColumnsOnValueChanged(object sender, System.EventArgs e)
        {
            if(_modifiedByRefresh)
                return;

            Options.AddSpaceBetweenExcelColumns = (int)numericUpDownAddSpaceBetweenColumns.Value;
        }

        private void ComboBoxFieldDelimiterOnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, the two delimiter handlers also return when Options is
            // null.
            if (_modifiedByRefresh || Options is null)
                return;

            Options.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
        }

        private void ComboBoxRecordDelimiterOnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh || Options is null)
                return;

            Options.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
        }

        private void CheckboxUseOCROnCheckedChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
                return;

            // An indeterminate checkbox state (null) is stored as false.
            Options.PdfOptions.NeedsOCR = checkboxUseOCR.IsChecked.GetValueOrDefault();
        }

        private void ComboBoxResolutionOnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
                return;

            // Index 0 to 2 is stored as resolution 1 to 3; a cleared selection, index -1, stores
            // 0.
            Options.PdfOptions.OCRResolution = ComboBoxResolution.SelectedIndex + 1;
        }

        protected override void LocalizeStrings()
        {
            PageLimitTextBox.Placeholder = Localizable.Controls.ReportOptionsEditor_PageLimitTextBox_PlaceholderText;
        }
    }
}
