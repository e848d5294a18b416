/*
 * Connects the delimited-file destination options, hosted in the delimitedDestinationOptions
 * control, to the writer options of the dataflow action's DelimitedLayout. RefreshView copies the
 * model into the controls while _ChangingProgrammatically is set, so the change handlers ignore
 * the events this raises. Afterwards each handler writes a user edit back, mostly through wrapper
 * properties that cast Layout to DelimitedLayout. Handlers are attached in the constructor,
 * detached on Unloaded and attached again on Loaded. SaveDefaults and SetFilterExpression are
 * public hooks that push settings to DefaultManager and the filter expression back to the action.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for PageFileDelimitedDestination.xaml
	/// </summary>
	public partial class PageFileDelimitedDestination
	{
		/// <summary>
		/// Builds the page, switches on the destination-only options and subscribes every option
		/// control to its handler. These subscriptions must match the lists in the Unloaded and
		/// Loaded handlers.
		/// </summary>
		public PageFileDelimitedDestination()
		{
			InitializeComponent();

			// The options control is shared, so the force-quote box and the second options panel
			// are made visible here. The file picker is set to Write, which is also what the
			// FileUsage property reports.
			this.delimitedDestinationOptions.checkBoxForceQuote.Visibility = Visibility.Visible;
			this.delimitedDestinationOptions.delimitedOptions2.Visibility = Visibility.Visible;
			this.delimitedDestinationOptions.pageFileControl.FileUsage = FileUsage.Write;

			// Each handler compares the control's value with the model or simply overwrites it, so
			// it can be called repeatedly with the same value.
			this.delimitedDestinationOptions.comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.SelectionChanged += comboBoxQuoteChar_SelectedIndexChanged;
			// WPF raises Checked and Unchecked as separate events, so each check box routes both
			// to one handler that reads IsChecked.
			this.delimitedDestinationOptions.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.textBoxNullText.TextChanged += textBoxNullText_TextChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Checked += checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Unchecked += checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Checked += checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Unchecked += checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Checked += checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Unchecked += checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Checked += checkBoxOmitBOM_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Unchecked += checkBoxOmitBOM_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxMultipleFiles.Checked += checkBoxMultipleFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxMultipleFiles.Unchecked += checkBoxMultipleFiles_CheckedChanged;

			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Checked += CheckboxWriteToUniqueFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Unchecked += CheckboxWriteToUniqueFiles_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxWriteInSequence.Checked += checkBoxWriteInSequence_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxWriteInSequence.Unchecked += checkBoxWriteInSequence_CheckedChanged;


			// since the events are raised when focus is lost,
			// clicking Finish directly after making a change can mean that the event is never raised
			this.delimitedDestinationOptions.comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;

			// Runtime errors from the filter expression builder are not shown on this page.
			this.userControlExpressionBuilder.ShowRuntimeError = false;

			// Loaded runs after construction and again each time the page is shown. Because of
			// that, the Loaded handler first detaches everything before attaching it again.
			Unloaded += PageFileDelimitedDestination_Unloaded;
			Loaded += PageFileDelimitedDestination_Loaded;
		}

		/// <summary>
		/// Detaches exactly the handlers attached in the constructor and on load, keeping the
		/// lists in step; adding a handler there means removing it here too.
		/// </summary>
		private void PageFileDelimitedDestination_Unloaded(object sender, RoutedEventArgs e)
		{
			// *Unregister event handlers* to avoid memory leaks
			this.delimitedDestinationOptions.comboBoxFieldDelimiter.SelectionChanged -= comboBoxFieldDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.SelectionChanged -= comboBoxRecordDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxEncoding.SelectionChanged -= comboBoxEncoding_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.SelectionChanged -= comboBoxQuoteChar_SelectedIndexChanged;
			this.delimitedDestinationOptions.checkBoxHeaderRow.Checked -= checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHeaderRow.Unchecked -= checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.textBoxNullText.TextChanged -= textBoxNullText_TextChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Checked -= checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Unchecked -= checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Checked -= checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Unchecked -= checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Checked -= checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Unchecked -= checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Checked -= checkBoxOmitBOM_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Unchecked -= checkBoxOmitBOM_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxMultipleFiles.Checked -= checkBoxMultipleFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxMultipleFiles.Unchecked -= checkBoxMultipleFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Checked -= CheckboxWriteToUniqueFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Unchecked -= CheckboxWriteToUniqueFiles_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxWriteInSequence.Checked -= checkBoxWriteInSequence_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxWriteInSequence.Unchecked -= checkBoxWriteInSequence_CheckedChanged;


			// since the events are raised when focus is lost,
			// clicking Finish directly after making a change can mean that the event is never raised
			this.delimitedDestinationOptions.comboBoxFieldDelimiter.TextChanged -= comboBoxFieldDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.TextChanged -= comboBoxRecordDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.TextChanged -= comboBoxQuoteChar_TextChanged;
		}

		/// <summary>
		/// Attaches the handlers again when the page is shown after being unloaded. Detaching first
		/// keeps a single subscription on the first load after construction.
		/// </summary>
		private void PageFileDelimitedDestination_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing a delegate that was never subscribed does nothing, so this call works
			// whether the constructor or an earlier Loaded did the last subscription.
			PageFileDelimitedDestination_Unloaded(sender, e);

			this.delimitedDestinationOptions.comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.SelectionChanged += comboBoxQuoteChar_SelectedIndexChanged;
			this.delimitedDestinationOptions.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
			this.delimitedDestinationOptions.textBoxNullText.TextChanged += textBoxNullText_TextChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Checked += checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxForceQuote.Unchecked += checkBoxForceQuote_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Checked += checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxAppend.Unchecked += checkBoxAppend_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Checked += checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Unchecked += checkBoxHierarchical_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Checked += checkBoxOmitBOM_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Unchecked += checkBoxOmitBOM_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxMultipleFiles.Checked += checkBoxMultipleFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxMultipleFiles.Unchecked += checkBoxMultipleFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Checked += CheckboxWriteToUniqueFiles_CheckedChanged;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Unchecked += CheckboxWriteToUniqueFiles_CheckedChanged;

			this.delimitedDestinationOptions.checkBoxWriteInSequence.Checked += checkBoxWriteInSequence_CheckedChanged;
			this.delimitedDestinationOptions.checkBoxWriteInSequence.Unchecked += checkBoxWriteInSequence_CheckedChanged;

			this.delimitedDestinationOptions.comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_TextChanged;
			this.delimitedDestinationOptions.comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;
		}

		/// <summary>
		/// Typed view of the page's Action. The cast throws if Action is some other type; when
		/// Action is null the result is null, which SetFilterExpression checks for.
		/// </summary>
		private DataflowItemDataDestinationDelimited DelimitedData
		{
			get { return (DataflowItemDataDestinationDelimited)Action; }
		}


		/// <summary>
		/// Reads and writes the resolved output path stored in the layout's writer options.
		/// RefreshView fills in a default path when it is empty.
		/// </summary>
		public override FilePath FilePath
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.FilePathResolved;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.FilePathResolved = value;
			}
		}

		/// <summary>
		/// Comes from the file picker, which the constructor sets to FileUsage.Write.
		/// </summary>
		public override FileUsage FileUsage => this.delimitedDestinationOptions.pageFileControl.FileUsage;

		/// <summary>
		/// This and the following properties are thin pass-throughs to
		/// DelimitedLayout.WriterOptions. Nothing is cached, so the page and the action always show
		/// the same values.
		/// </summary>
		public string RecordDelimiter
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.RecordDelimiter;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.RecordDelimiter = value;
			}
		}

		public string FieldDelimiter
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.FieldDelimiter;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.FieldDelimiter = value;
			}
		}

		public char QuoteChar
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.QuoteChar;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.QuoteChar = value;
			}
		}

		public string Encoding
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.Encoding;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.Encoding = value;
			}
		}

		public bool FirstRowContainsHeaders
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.FirstRowContainsHeaders;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.FirstRowContainsHeaders = value;
			}
		}

		public string NullValueString
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).WriterOptions.NullText;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).WriterOptions.NullText = value;
			}
		}

		/// <summary>
		/// Copies the field delimiter chosen in the combo into the model, but only when it differs
		/// from the current value.
		/// </summary>
		private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			// The comparison ignores case, so changing only the letter case is not written. For
			// example, going from "x" to "X" leaves FieldDelimiter as "x".
			if (string.Compare(FieldDelimiter, delimitedDestinationOptions.comboBoxFieldDelimiter.Delimiter, true) != 0)
			{
				FieldDelimiter = delimitedDestinationOptions.comboBoxFieldDelimiter.Delimiter;
			}
		}

		/// <summary>
		/// Same check as the selection handler, but driven by typed text. Both handlers may run for
		/// one edit; the second finds the values equal and writes nothing.
		/// </summary>
		private void comboBoxFieldDelimiter_TextChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if (string.Compare(FieldDelimiter, delimitedDestinationOptions.comboBoxFieldDelimiter.Delimiter, true) != 0)
			{
				FieldDelimiter = delimitedDestinationOptions.comboBoxFieldDelimiter.Delimiter;
			}
		}

		/// <summary>
		/// Record delimiter counterpart of the field delimiter handlers, using the same
		/// case-insensitive comparison.
		/// </summary>
		private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			// Writes only when the delimiter differs other than by case.
			if (string.Compare(RecordDelimiter, delimitedDestinationOptions.comboBoxRecordDelimiter.Delimiter, true) != 0)
			{
				RecordDelimiter = delimitedDestinationOptions.comboBoxRecordDelimiter.Delimiter;
			}
		}

		private void comboBoxRecordDelimiter_TextChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if (string.Compare(RecordDelimiter, delimitedDestinationOptions.comboBoxRecordDelimiter.Delimiter, true) != 0)
			{
				RecordDelimiter = delimitedDestinationOptions.comboBoxRecordDelimiter.Delimiter;
			}
		}

		/// <summary>
		/// Takes the quote character decoded by the combo and stores it when it differs from the
		/// model.
		/// </summary>
		private void comboBoxQuoteChar_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if (this.QuoteChar != delimitedDestinationOptions.comboBoxQuoteChar.SelectedQuoteChar)
			{
				this.QuoteChar = delimitedDestinationOptions.comboBoxQuoteChar.SelectedQuoteChar;
			}
		}

		/// <summary>
		/// Parses typed quote text into a single character. Blank or whitespace-only text gives
		/// '\0'. Text with one character is taken as is, so "'" becomes the apostrophe. Longer text
		/// is refused.
		/// </summary>
		private void comboBoxQuoteChar_TextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(delimitedDestinationOptions.comboBoxQuoteChar.Text))
			{
				// Whitespace counts as empty here, so typing a single space also clears the quote
				// character to '\0'.
				QuoteChar = '\0';
			}
			else if (delimitedDestinationOptions.comboBoxQuoteChar.Text.Length > 1)
			{
				// With text like "ab", the user sees a message and the box is reset to the current
				// QuoteChar, so the model stays unchanged.
				InfoBoxWPF.Show(Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);
				delimitedDestinationOptions.comboBoxQuoteChar.Text = new string(this.QuoteChar, 1);
			}
			else
			{
				QuoteChar = delimitedDestinationOptions.comboBoxQuoteChar.Text[0];
			}
		}

		/// <summary>
		/// Stores whether the output starts with a header row.
		/// </summary>
		private void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			// IsChecked is a nullable bool, so the comparison is lifted. The model is written only
			// when the box and the model disagree.
			if (FirstRowContainsHeaders != delimitedDestinationOptions.checkBoxHeaderRow.IsChecked)
			{
				FirstRowContainsHeaders = delimitedDestinationOptions.checkBoxHeaderRow.IsChecked.Value;
			}
		}

		/// <summary>
		/// The null text is copied on every edit with no comparison. An empty box therefore stores
		/// an empty string.
		/// </summary>
		private void textBoxNullText_TextChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			NullValueString = delimitedDestinationOptions.textBoxNullText.Text;
		}

		/// <summary>
		/// Stores the selected encoding by name.
		/// </summary>
		private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			// Names are compared ignoring case, so switching between "utf-8" and "UTF-8" writes
			// nothing.
			if (String.Compare(Encoding, delimitedDestinationOptions.comboBoxEncoding.SelectedEncodingName, true) != 0)
			{
				Encoding = delimitedDestinationOptions.comboBoxEncoding.SelectedEncodingName;
			}
		}

		/// <summary>
		/// Unique files and multiple files exclude each other.
		/// </summary>
		private void CheckboxWriteToUniqueFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if(delimitedDestinationOptions.checkboxWriteToUniqueFiles.IsChecked.Value)
			{
				// If multiple files was checked, clearing it raises its Unchecked handler. The
				// guard is off at this point, so that handler also writes WriteToMultipleFiles =
				// false.
				delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked = false;
			}

			DelimitedData.WriteToUniqueFiles = delimitedDestinationOptions.checkboxWriteToUniqueFiles.IsChecked.Value;
		}

		/// <summary>
		/// Pushes the action's state into every option control. The guard flag is raised first so
		/// the handlers skip the change events this causes, and it is lowered only at the very end.
		/// </summary>
		protected override void RefreshView()
		{
			this.delimitedDestinationOptions._ChangingProgrammatically = true;

			base.RefreshView();

			// The picker and the options control need the current action before any path or option
			// is shown.
			this.delimitedDestinationOptions.pageFileControl.Action = Action;
			this.delimitedDestinationOptions.Action = Action;

			this.delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked=DelimitedData.WriteToMultipleFiles;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.IsChecked = DelimitedData.WriteToUniqueFiles;

			// Writing to unique files is offered only when the picker reports that it can do so.
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Visibility = delimitedDestinationOptions.pageFileControl.CanWriteToUniqueFiles()
				? Visibility.Visible
				: Visibility.Collapsed;

			// Only in export mode is the filter expression editor used, and the multiple-files
			// option is hidden there. Outside export mode the whole filter group box is collapsed,
			// and SetFilterExpression then does nothing.
			if (DelimitedData.ExportMode)
			{
				this.delimitedDestinationOptions.checkBoxMultipleFiles.Visibility = Visibility.Collapsed;
				// The designer context is fetched once and cached through the DesignerContext
				// setter, which also hands it to the options control.
				userControlExpressionBuilder.Interpreter = DelimitedData.CreateInterpreter(this.DesignerContext ?? (this.DesignerContext = GetDesignerContext()));
				userControlExpressionBuilder.Expression = DelimitedData.FilterExpression;
			}
			else
			{
				this.collapsibleGroupBox.Visibility = Visibility.Collapsed;
			}

			var layout = (DelimitedLayout)DelimitedData.Layout;


			// A missing path is replaced with the picker's default destination file name before
			// the path is shown. As a result, the picker never starts with an empty path.
			if (string.IsNullOrEmpty(layout.WriterOptions.FilePathResolved.UncPath))
			{
				layout.WriterOptions.FilePathResolved.SetPath(this.delimitedDestinationOptions.pageFileControl.GetDefaultDestinationFileName(), true);
			}

			delimitedDestinationOptions.pageFileControl.SetControlFilePath(layout.WriterOptions.FilePathResolved);

			this.delimitedDestinationOptions.comboBoxRecordDelimiter.Delimiter = layout.WriterOptions.RecordDelimiter;
			// Only the record delimiter combo offers a no-delimiter choice.
			this.delimitedDestinationOptions.comboBoxRecordDelimiter.HasNoDelimiterOption = true;
			this.delimitedDestinationOptions.comboBoxFieldDelimiter.Delimiter = layout.WriterOptions.FieldDelimiter;
			this.delimitedDestinationOptions.comboBoxEncoding.SelectedEncodingName = layout.WriterOptions.Encoding;
			this.delimitedDestinationOptions.comboBoxQuoteChar.SelectedQuoteChar = layout.WriterOptions.QuoteChar;
			this.delimitedDestinationOptions.checkBoxForceQuote.IsChecked = layout.WriterOptions.AlwaysWriteQuoteChar;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.IsChecked = layout.IsHierarchicalFile;
			this.delimitedDestinationOptions.checkBoxHeaderRow.IsChecked = layout.WriterOptions.FirstRowContainsHeaders;
			this.delimitedDestinationOptions.checkBoxWriteInSequence.IsChecked = layout.WriterOptions.MaintainOriginalSequenceForWriting;
			this.delimitedDestinationOptions.checkBoxAppend.IsChecked = layout.WriterOptions.Append;
			this.delimitedDestinationOptions.checkBoxOmitBOM.IsChecked = layout.WriterOptions.OmitBOM;
			// The last control is filled before the guard is cleared; any later edit is written
			// back to the model.
			this.delimitedDestinationOptions.textBoxNullText.Text = layout.WriterOptions.NullText;

			this.delimitedDestinationOptions._ChangingProgrammatically = false;
		}

		/// <summary>
		/// Stores the current field delimiter, record delimiter, encoding and quote character as
		/// defaults for later destinations. The field delimiter is read from FieldDelimiterString,
		/// not from the FieldDelimiter property used elsewhere on this page.
		/// </summary>
		public void SaveDefaults()
		{
			var writerOptions = ((DelimitedLayout)DelimitedData.Layout).WriterOptions;

			DefaultManager.FieldDelimiterDestination = writerOptions.FieldDelimiterString;
			DefaultManager.RecordDelimiterDestination = writerOptions.RecordDelimiter;
			DefaultManager.EncodingDestination = writerOptions.Encoding;
			DefaultManager.QuoteCharDestination = writerOptions.QuoteChar;
		}

		/// <summary>
		/// Copies the edited filter back to the action. The visibility test limits this to export
		/// mode, because RefreshView collapses the group box otherwise.
		/// </summary>
		public void SetFilterExpression()
		{
			if (collapsibleGroupBox.Visibility == Visibility.Visible && DelimitedData != null)
			{
				DelimitedData.FilterExpression = userControlExpressionBuilder.Expression;
			}
		}

		/// <summary>
		/// Controls whether records are written in their original order.
		/// </summary>
		private void checkBoxWriteInSequence_CheckedChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			// The pattern match writes the flag only when the writer options are
			// FileWriterOptions; otherwise the box has no effect.
			if (((DelimitedLayout)DelimitedData.Layout).WriterOptions is FileWriterOptions writerOptions)
			{
				writerOptions.MaintainOriginalSequenceForWriting = delimitedDestinationOptions.checkBoxWriteInSequence.IsChecked.Value;
			}
		}

		/// <summary>
		/// Append and multiple files exclude each other: checking append clears multiple files.
		/// Append and unique files can both stay checked.
		/// </summary>
		private void checkBoxAppend_CheckedChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if (this.delimitedDestinationOptions.checkBoxAppend.IsChecked.Value)
			{
				delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked = false;
			}

			// Like the write-in-sequence flag, Append is stored only on FileWriterOptions.
			if (((DelimitedLayout)DelimitedData.Layout).WriterOptions is FileWriterOptions writerOptions)
			{
				writerOptions.Append = delimitedDestinationOptions.checkBoxAppend.IsChecked.Value;
			}
		}

		/// <summary>
		/// Makes the writer quote every field, not only those that need it.
		/// </summary>
		private void checkBoxForceQuote_CheckedChanged(object sender, EventArgs e)
		{
			if (this.delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			((DelimitedLayout)DelimitedData.Layout).WriterOptions.AlwaysWriteQuoteChar = this.delimitedDestinationOptions.checkBoxForceQuote.IsChecked.Value;
		}

		/// <summary>
		/// The hierarchical flag belongs to the layout itself, not to its writer options.
		/// </summary>
		private void checkBoxHierarchical_CheckedChanged(object sender, EventArgs e)
		{
			if (this.delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			((DelimitedLayout)this.DelimitedData.Layout).IsHierarchicalFile = this.delimitedDestinationOptions.checkBoxHierarchicalLayout.IsChecked.Value;
		}

		/// <summary>
		/// Controls whether the byte order mark is left out of the output file.
		/// </summary>
		private void checkBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
		{
			if (this.delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			((DelimitedLayout)this.DelimitedData.Layout).WriterOptions.OmitBOM = this.delimitedDestinationOptions.checkBoxOmitBOM.IsChecked.Value;
		}

		/// <summary>
		/// Base strings are set first, then the option captions. The multiple-files and
		/// unique-files captions reuse the Excel destination texts.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			this.delimitedDestinationOptions.checkBoxWriteInSequence.Content = Localizable.Controls.WizardPageFileDelimitedDestination_checkBoxWriteInSequence_Text;
			this.delimitedDestinationOptions.checkBoxAppend.Content = Localizable.Controls.WizardPageFileDelimitedDestination_checkBoxAppend_Text;
			this.delimitedDestinationOptions.checkBoxForceQuote.Content = Localizable.Controls.WizardPageFileDelimitedDestination_checkBoxForceQuote_Text;
			this.delimitedDestinationOptions.checkBoxHierarchicalLayout.Content = Localizable.Controls.WizardPageFileDelimitedDestination_checkBoxHierarchicalLayout_Text;
			this.delimitedDestinationOptions.checkBoxOmitBOM.Content = Localizable.Controls.WizardPageFileDelimitedDestination_checkBoxOmitBOM_Text;
			this.delimitedDestinationOptions.checkBoxMultipleFiles.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxMultipleFiles;
			this.delimitedDestinationOptions.checkboxWriteToUniqueFiles.Content = Localizable.Controls.WizardPageFileExcelDestination_checkBoxUNIQUEFiles;
		}

		/// <summary>
		/// Checking multiple files clears both unique files and append; each cleared box runs its
		/// own handler, which updates the model. Unchecking changes nothing else and only writes
		/// false.
		/// </summary>
		private void checkBoxMultipleFiles_CheckedChanged(object sender, EventArgs e)
		{
			if (delimitedDestinationOptions._ChangingProgrammatically)
			{
				return;
			}

			if(delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked.Value)
			{
				delimitedDestinationOptions.checkboxWriteToUniqueFiles.IsChecked = false;
			}

			if (this.delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked.Value)
			{
				this.delimitedDestinationOptions.checkBoxAppend.IsChecked = false;
			}

			DelimitedData.WriteToMultipleFiles = delimitedDestinationOptions.checkBoxMultipleFiles.IsChecked.Value;
		}
		/// <summary>
		/// Setting the context here also passes it to the options control, so both use the same
		/// designer context.
		/// </summary>
		public override DesignerContext DesignerContext
		{
			get => base.DesignerContext;
			set
			{
				base.DesignerContext = value;
				delimitedDestinationOptions.DesignerContext = value;
			}
		}
	}
}
