/*
 * Edits an Excel dataflow destination by binding the embedded pageFileExcel controls to the writer
 * options of the action's ExcelLayout. RefreshView copies model values into the controls while
 * pageFileExcel._ChangingProgrammatically is true, and every change handler returns early on that
 * flag, so the refresh does not write back into the model. The handlers are attached on Loaded and
 * detached on Unloaded, so control edits reach the model only while the page is loaded. The
 * multiple-files and unique-files checkboxes are kept mutually exclusive. SetFilterExpression
 * copies the filter back to the action only when the filter group is visible, which RefreshView
 * arranges in export mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;

namespace Selmerel.Controls
{
	public partial class PageFileExcelDestination : BaseDataFlowItemFileEditorControlWPF
	{
        /// <summary>
        /// Makes the shared Excel file control act as a destination by setting FileUsage to Write
        /// and showing its worksheet, append and multiple-files inputs; the expression builder is
        /// null-checked before it is told to hide runtime errors.
        /// </summary>
        public PageFileExcelDestination()
        {
            InitializeComponent();
            pageFileExcel.textBoxWorksheet.Visibility = Visibility.Visible;
            pageFileExcel.checkBoxAppend.Visibility = Visibility.Visible;
            pageFileExcel.checkBoxMultipleFiles.Visibility = Visibility.Visible;
            pageFileExcel.FileUsage = FileUsage.Write;
            if (userControlExpressionBuilder != null)
            {
                userControlExpressionBuilder.ShowRuntimeError = false;
            }

            // Subscribing on Loaded and unsubscribing on Unloaded keeps the handler lists balanced
            // when the page is loaded more than once.
            Loaded += PageFileExcelDestination_Loaded;
            Unloaded += PageFileExcelDestination_Unloaded;
        }

        /// <summary>
        /// Checked and Unchecked go to one handler per checkbox, and each handler reads IsChecked,
        /// so both directions of a toggle take the same path.
        /// </summary>
        private void PageFileExcelDestination_Loaded(object sender, RoutedEventArgs e)
        {
            pageFileExcel.textBoxWorksheet.TextChanged += textBoxWorksheet_TextChanged;
            pageFileExcel.textBoxAddress.TextChanged += textBoxAddress_TextChanged;
            pageFileExcel.checkBoxAppend.Checked += checkBoxAppend_CheckedChanged;
            pageFileExcel.checkBoxAppend.Unchecked += checkBoxAppend_CheckedChanged;
            pageFileExcel.checkBoxMultipleFiles.Checked += checkBoxMultipleFiles_CheckedChanged;
            pageFileExcel.checkBoxMultipleFiles.Unchecked += checkBoxMultipleFiles_CheckedChanged;
            pageFileExcel.checkboxWriteToUniqueFiles.Checked += CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileExcel.checkboxWriteToUniqueFiles.Unchecked += CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileExcel.checkBoxWriteInSequence.Checked += checkBoxWriteInSequence_CheckedChanged;
            pageFileExcel.checkBoxWriteInSequence.Unchecked += checkBoxWriteInSequence_CheckedChanged;
            pageFileExcel.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            pageFileExcel.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
        }

        private void PageFileExcelDestination_Unloaded(object sender, RoutedEventArgs e)
        {
            pageFileExcel.textBoxWorksheet.TextChanged -= textBoxWorksheet_TextChanged;
            pageFileExcel.textBoxAddress.TextChanged -= textBoxAddress_TextChanged;
            pageFileExcel.checkBoxAppend.Checked -= checkBoxAppend_CheckedChanged;
            pageFileExcel.checkBoxAppend.Unchecked -= checkBoxAppend_CheckedChanged;
            pageFileExcel.checkBoxMultipleFiles.Checked -= checkBoxMultipleFiles_CheckedChanged;
            pageFileExcel.checkBoxMultipleFiles.Unchecked -= checkBoxMultipleFiles_CheckedChanged;
            pageFileExcel.checkboxWriteToUniqueFiles.Checked -= CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileExcel.checkboxWriteToUniqueFiles.Unchecked -= CheckboxWriteToUniqueFiles_CheckedChanged;
            pageFileExcel.checkBoxWriteInSequence.Checked -= checkBoxWriteInSequence_CheckedChanged;
            pageFileExcel.checkBoxWriteInSequence.Unchecked -= checkBoxWriteInSequence_CheckedChanged;
            pageFileExcel.checkBoxHeaderRow.Checked -= checkBoxHeaderRow_CheckedChanged;
            pageFileExcel.checkBoxHeaderRow.Unchecked -= checkBoxHeaderRow_CheckedChanged;
        }

        /// <summary>
        /// Reads and writes the resolved path on the layout's writer options; it throws
        /// InvalidCastException if the layout is not an ExcelLayout.
        /// </summary>
        public override FilePath FilePath
		{
			get
			{
				return ((ExcelLayout)ExcelData.Layout).WriterOptions.FilePathResolved;
			}
			set
			{
                ((ExcelLayout)ExcelData.Layout).WriterOptions.FilePathResolved = value;
            }
        }

        public override FileUsage FileUsage
        {
            // The constructor sets this to Write.
            get => pageFileExcel.FileUsage;
        }

        public bool FirstRowContainsHeaders
        {
            get
            {
                return ((ExcelLayout)ExcelData.Layout).WriterOptions.FirstRowContainsHeaders;
            }
            set
            {
                ((ExcelLayout)ExcelData.Layout).WriterOptions.FirstRowContainsHeaders = value;
            }
        }

        /// <summary>
        /// The cast throws if Action is another type, and yields null if Action is null, which
        /// SetFilterExpression checks for.
        /// </summary>
        private DataflowItemDataDestinationExcel ExcelData => (DataflowItemDataDestinationExcel)Action;

        /// <summary>
        /// Stores the typed start address as is, with no parsing or validation here.
        /// </summary>
        void textBoxAddress_TextChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
            {
                return;
            }
            ((ExcelLayout)ExcelData.Layout).WriterOptions.StartAddress = pageFileExcel.textBoxAddress.Text;
        }

        void textBoxWorksheet_TextChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
            {
                return;
            }
            // The comparison ignores case, so a case-only edit such as "Sheet1" to "SHEET1" leaves
            // Sheet as "Sheet1".
            if (string.Compare(((ExcelLayout)ExcelData.Layout).WriterOptions.Sheet, pageFileExcel.textBoxWorksheet.Text, true) != 0)
            {
                ((ExcelLayout)ExcelData.Layout).WriterOptions.Sheet = pageFileExcel.textBoxWorksheet.Text;
            }
        }

        protected override void RefreshView()
        {
            // Set before any control is assigned below, because each assignment raises
            // TextChanged, Checked or Unchecked, and the handlers must skip those events; it is
            // cleared at the end.
            pageFileExcel._ChangingProgrammatically = true;
            base.RefreshView();
            pageFileExcel.Action = Action;
			var pageFileControl = pageFileExcel.pageFileControl;
			pageFileControl.Action = Action;
            
            var layout = (ExcelLayout)ExcelData.Layout;
           
            // When no UNC path is stored yet, a default destination file name is written into the
            // model before it is shown, so that default becomes part of the action.
            if (string.IsNullOrEmpty(layout.WriterOptions.FilePathResolved.UncPath))
            {
                var path = pageFileExcel.pageFileControl.GetDefaultDestinationFileName();
                layout.WriterOptions.FilePathResolved.SetPath(path, true);
            }
            
			pageFileExcel.pageFileControl.SetControlFilePath(layout.WriterOptions.FilePathResolved);
			pageFileExcel.checkBoxMultipleFiles.IsChecked = ExcelData.WriteToMultipleFiles;
			pageFileExcel.checkboxWriteToUniqueFiles.IsChecked = ExcelData.WriteToUniqueFiles;
			// The unique-files option is collapsed when the file control reports that it cannot
			// write unique files.
			pageFileExcel.checkboxWriteToUniqueFiles.Visibility = pageFileExcel.pageFileControl.CanWriteToUniqueFiles() ? Visibility.Visible : Visibility.Collapsed;

			// In export mode the multiple-files option is hidden, and the expression builder is
			// set up as a boolean filter over the action's data. The ??= assignment goes through
			// the DesignerContext setter, which also passes the context to pageFileExcel.
			if(ExcelData.ExportMode)
			{
				pageFileExcel.checkBoxMultipleFiles.Visibility = Visibility.Collapsed;

				userControlExpressionBuilder.IsBoolean = true;
				userControlExpressionBuilder.Interpreter = ExcelData.CreateInterpreter(DesignerContext ??= GetDesignerContext());
				userControlExpressionBuilder.Expression = ExcelData.FilterExpression;
				collapsibleGroupBox.Visibility = Visibility.Visible;
			}

            pageFileExcel.WorksheetControl = layout.WriterOptions.Sheet;
            // Reads through the FirstRowContainsHeaders property, which reads the layout's writer
            // options.
            pageFileExcel.checkBoxHeaderRow.IsChecked = FirstRowContainsHeaders;
            pageFileExcel.checkBoxWriteInSequence.IsChecked = layout.WriterOptions.MaintainOriginalSequenceForWriting;
            pageFileExcel.checkBoxAppend.IsChecked = layout.WriterOptions.Append;
            pageFileExcel.textBoxAddress.Text = layout.WriterOptions.StartAddress;
            pageFileExcel._ChangingProgrammatically = false;
        }

        /// <summary>
        /// The filter is written back only when the filter group is visible, so outside export mode
        /// the stored FilterExpression stays as it is.
        /// </summary>
        public void SetFilterExpression()
        {
            if (collapsibleGroupBox.Visibility == Visibility.Visible && ExcelData != null)
            {
                ExcelData.FilterExpression = userControlExpressionBuilder.Expression;
            }
        }

        void checkBoxWriteInSequence_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
            {
                return;
            }
            // A change is saved only when the writer options are FileWriterOptions; otherwise the
            // toggle has no effect on the model.
            if (((ExcelLayout)ExcelData.Layout).WriterOptions is FileWriterOptions fileWriterOptions)
            {
                fileWriterOptions.MaintainOriginalSequenceForWriting = pageFileExcel.checkBoxWriteInSequence.IsChecked.GetValueOrDefault(false);
            }
        }

        void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
            {
                return;
            }
            // An indeterminate checkbox state (null) counts as false.
            FirstRowContainsHeaders = pageFileExcel.checkBoxHeaderRow.IsChecked.GetValueOrDefault(false);
        }

        void checkBoxAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (pageFileExcel._ChangingProgrammatically)
            {
                return;
            }
            if (((ExcelLayout)ExcelData.Layout).WriterOptions is FileWriterOptions fileWriterOptions)
            {
                fileWriterOptions.Append = pageFileExcel.checkBoxAppend.IsChecked.GetValueOrDefault(false);
            }
        }

		/// <summary>
		/// The base strings are set first, then the four destination-only checkboxes get their own
		/// text.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			pageFileExcel.checkBoxWriteInSequence.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxWriteInSequence_Text;
			pageFileExcel.checkBoxAppend.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxAppend_Text;
			pageFileExcel.checkBoxMultipleFiles.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxMultipleFiles;
			pageFileExcel.checkboxWriteToUniqueFiles.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxUNIQUEFiles;
		}

		void checkBoxMultipleFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (pageFileExcel._ChangingProgrammatically) return;

			// Checking this box clears the unique-files box. That raises its Unchecked event while
			// the flag is false, so its handler sets WriteToUniqueFiles to false before
			// WriteToMultipleFiles is set to true here. Unchecking this box leaves the
			// unique-files box as it is.
			if (pageFileExcel.checkBoxMultipleFiles.IsChecked.GetValueOrDefault(false))
			{
				pageFileExcel.checkboxWriteToUniqueFiles.IsChecked = false;
			}

			ExcelData.WriteToMultipleFiles = pageFileExcel.checkBoxMultipleFiles.IsChecked.GetValueOrDefault(false);
		}

		void CheckboxWriteToUniqueFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (pageFileExcel._ChangingProgrammatically) return;

			// Mirrors the multiple-files handler: checking this box unchecks multiple files, whose
			// handler then sets WriteToMultipleFiles to false.
			if (pageFileExcel.checkboxWriteToUniqueFiles.IsChecked.GetValueOrDefault(false))
			{
				pageFileExcel.checkBoxMultipleFiles.IsChecked = false;

			}

			ExcelData.WriteToUniqueFiles = pageFileExcel.checkboxWriteToUniqueFiles.IsChecked.GetValueOrDefault(false);
		}


		public override DesignerContext DesignerContext
		{
			get => base.DesignerContext;
			// Passes the context on to pageFileExcel so the inner control and this page use the
			// same designer context.
			set
			{
				base.DesignerContext = value;
				pageFileExcel.DesignerContext = value;
			}
		}
	}
}
