/*
 * Edits the reader settings of a delimited-file data source in a WPF page, writing each change
 * from the options controls straight into the ReaderOptions of the current Action's
 * DelimitedLayout. RefreshView copies the model into the controls, and the change handlers copy
 * control edits back into the model through the pass-through properties. RefreshView raises two
 * flags, _Refreshing and the options control's _ChangingProgrammatically, so that filling the
 * controls does not echo back into the model; most handlers check one of the two, and two handlers
 * check neither. Handlers are attached in the constructor, removed on Unloaded and attached again
 * on Loaded. HasValidDelimiterOptions, NeedToRebuildLayout, SaveDefaults and Clean are called from
 * outside the page.
 */
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Text;
using System.Windows;
using static Selmerel.Localization.Localizable;
using Encoding = System.Text.Encoding;

namespace Selmerel.Controls
{
	public partial class PageFileDelimitedSource : Selmerel.BaseControls.BaseDataFlowItemFileEditorControlWPF
	{
		/// <summary>
		/// True only while RefreshView runs; the partition, memory-mapped, hierarchical and
		/// all-fields-as-string handlers check this flag, while the other handlers check
		/// _ChangingProgrammatically, and RefreshView sets both together.
		/// </summary>
		private bool _Refreshing;

		public PageFileDelimitedSource()
		{
            InitializeComponent();
            // Raised so that the visibility and usage settings below cannot reach the model
            // through any handler on the options control; it is lowered again at the end of the
            // constructor.
            delimitedSourceOptions._ChangingProgrammatically = true;
            delimitedSourceOptions.delimitedOptions1.Visibility = System.Windows.Visibility.Visible;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Visibility = System.Windows.Visibility.Visible;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Visibility = System.Windows.Visibility.Visible;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Visibility = System.Windows.Visibility.Visible;
            // FileUsage reads this value back, so the page reports Read for as long as nothing
            // else changes the page file control.
            delimitedSourceOptions.pageFileControl.FileUsage = Selmerel.Core.FileUsage.Read;
            // The same handler set is added here, removed in the Unloaded handler and added again
            // in the Loaded handler; a handler added here but missing from those two lists would
            // not be attached again after the page is reloaded.
            delimitedSourceOptions.comboBoxFieldDelimiter.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxFieldDelimiter_SelectedIndexChanged);
            delimitedSourceOptions.comboBoxRecordDelimiter.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxRecordDelimiter_SelectedIndexChanged);
            delimitedSourceOptions.comboBoxEncoding.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxEncoding_SelectedIndexChanged);
            delimitedSourceOptions.comboBoxQuoteChar.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxQuoteChar_SelectedIndexChanged);
            delimitedSourceOptions.textBoxNullText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.textBoxNullText_TextChanged);
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Checked += new System.Windows.RoutedEventHandler(this.checkBoxAllowRecordDelimiterInField_CheckedChanged);
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxAllowRecordDelimiterInField_CheckedChanged);
            delimitedSourceOptions.numericUpDownPartitionCount.ValueChanged += new System.EventHandler(this.numericUpDownPartitionCount_ValueChanged);
            delimitedSourceOptions.checkBoxPartition.Checked += new System.Windows.RoutedEventHandler(this.checkBoxPartition_CheckedChanged);
            delimitedSourceOptions.checkBoxPartition.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxPartition_CheckedChanged);
            delimitedSourceOptions.checkBoxHeaderRow.Checked += new System.Windows.RoutedEventHandler(this.checkBoxHeaderRow_CheckedChanged);
            delimitedSourceOptions.checkBoxHeaderRow.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxHeaderRow_CheckedChanged);
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Checked += new System.Windows.RoutedEventHandler(this.checkBoxIsHierarchicalFile_CheckedChanged);
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxIsHierarchicalFile_CheckedChanged);
            delimitedSourceOptions.checkBoxMemoryMappedFile.Checked += new System.Windows.RoutedEventHandler(this.checkBoxMemoryMappedFile_CheckedChanged);
            delimitedSourceOptions.checkBoxMemoryMappedFile.Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxMemoryMappedFile_CheckedChanged);
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked += new System.Windows.RoutedEventHandler(this.CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged);
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked += new System.Windows.RoutedEventHandler(this.CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged);
            // TextChanged covers delimiters typed by hand, which SelectionChanged does not report,
            // and both routes write to the same model property.
            delimitedSourceOptions.comboBoxFieldDelimiter.TextChanged +=comboBoxFieldDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxRecordDelimiter.TextChanged +=comboBoxRecordDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxQuoteChar.TextChanged +=comboBoxQuoteChar_TextChanged;
            // Turns on the header, raw-text-filter and skip-record sections of the advanced
            // options, which this page uses for delimited input.
            advancedFileOptions.ShowHeaderOtions = true;
            advancedFileOptions.ShowRawTextFilter = true;
            advancedFileOptions.ShowSkipRecords = true;
            // Handlers are detached on Unloaded and attached again on Loaded, so edits keep
            // reaching the model when the page is unloaded and loaded again.
            Unloaded += PageFileDelimitedSource_Unloaded;
            Loaded += PageFileDelimitedSource_Loaded;
            delimitedSourceOptions._ChangingProgrammatically = false;
        }

        /// <summary>
        /// Removes every handler added in the constructor; removing a handler that is not attached
        /// does nothing in C#, so this is harmless if it runs twice.
        /// </summary>
        private void PageFileDelimitedSource_Unloaded(object sender, RoutedEventArgs e)
        {
            delimitedSourceOptions.comboBoxFieldDelimiter.SelectionChanged -= comboBoxFieldDelimiter_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxRecordDelimiter.SelectionChanged -= comboBoxRecordDelimiter_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxEncoding.SelectionChanged -= comboBoxEncoding_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxQuoteChar.SelectionChanged -= comboBoxQuoteChar_SelectedIndexChanged;
            delimitedSourceOptions.textBoxNullText.TextChanged -= textBoxNullText_TextChanged;
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Checked -= checkBoxAllowRecordDelimiterInField_CheckedChanged;
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Unchecked -= checkBoxAllowRecordDelimiterInField_CheckedChanged;
            delimitedSourceOptions.numericUpDownPartitionCount.ValueChanged -= numericUpDownPartitionCount_ValueChanged;
            delimitedSourceOptions.checkBoxPartition.Checked -= checkBoxPartition_CheckedChanged;
            delimitedSourceOptions.checkBoxPartition.Unchecked -= checkBoxPartition_CheckedChanged;
            delimitedSourceOptions.checkBoxHeaderRow.Checked -= checkBoxHeaderRow_CheckedChanged;
            delimitedSourceOptions.checkBoxHeaderRow.Unchecked -= checkBoxHeaderRow_CheckedChanged;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Checked -= checkBoxIsHierarchicalFile_CheckedChanged;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Unchecked -= checkBoxIsHierarchicalFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Checked -= checkBoxMemoryMappedFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Unchecked -= checkBoxMemoryMappedFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked -= CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked -= CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            delimitedSourceOptions.comboBoxFieldDelimiter.TextChanged -= comboBoxFieldDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxRecordDelimiter.TextChanged -= comboBoxRecordDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxQuoteChar.TextChanged -= comboBoxQuoteChar_TextChanged;

        }

        /// <summary>
        /// Handlers are removed first and then added, so however many times Loaded fires, and even
        /// after the constructor has attached them, each handler stays attached exactly once
        /// instead of running twice per edit.
        /// </summary>
        private void PageFileDelimitedSource_Loaded(object sender, RoutedEventArgs e)
        {
            PageFileDelimitedSource_Unloaded(sender, e);
            delimitedSourceOptions.comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            delimitedSourceOptions.comboBoxQuoteChar.SelectionChanged += comboBoxQuoteChar_SelectedIndexChanged;
            delimitedSourceOptions.textBoxNullText.TextChanged += textBoxNullText_TextChanged;
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Checked += checkBoxAllowRecordDelimiterInField_CheckedChanged;
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.Unchecked += checkBoxAllowRecordDelimiterInField_CheckedChanged;
            delimitedSourceOptions.numericUpDownPartitionCount.ValueChanged += numericUpDownPartitionCount_ValueChanged;
            delimitedSourceOptions.checkBoxPartition.Checked += checkBoxPartition_CheckedChanged;
            delimitedSourceOptions.checkBoxPartition.Unchecked += checkBoxPartition_CheckedChanged;
            delimitedSourceOptions.checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            delimitedSourceOptions.checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Checked += checkBoxIsHierarchicalFile_CheckedChanged;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Unchecked += checkBoxIsHierarchicalFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Checked += checkBoxMemoryMappedFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Unchecked += checkBoxMemoryMappedFile_CheckedChanged;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Checked += CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Unchecked += CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged;
            delimitedSourceOptions.comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_TextChanged;
            delimitedSourceOptions.comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;
        }

        /// <summary>
        /// Every property and handler reaches the model through this cast, so Action must be a
        /// DataflowItemDataSourceDelimited, or an InvalidCastException is thrown on first use.
        /// </summary>
        DataflowItemDataSourceDelimited DelimitedData => (DataflowItemDataSourceDelimited)Action;

		public bool EnableOkButton
		{
			get
			{
                if (Action is DataflowItemDataSourceDelimited)
                    return false;
				return true;
			}
		}

		/// <summary>
		/// Comes from the embedded page file control, set to Read in the constructor, and not from
		/// the model.
		/// </summary>
		public override Selmerel.Core.FileUsage FileUsage
		{
			get
			{
				return delimitedSourceOptions.pageFileControl.FileUsage;
			}
		}

		/// <summary>
		/// Like the reader properties below it, this reads and writes the layout's ReaderOptions
		/// directly with no local copy, so a set changes the model at once and a get always returns
		/// the current model value.
		/// </summary>
		public string RecordDelimiter
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.RecordDelimiter;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.RecordDelimiter = value;
			}
		}

		public string FieldDelimiter
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FieldDelimiter;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FieldDelimiter = value;
			}
		}

		public char QuoteChar
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.QuoteChar;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.QuoteChar = value;
			}
		}

		public string Encoding
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.Encoding;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.Encoding = value;
			}
		}

		public bool FirstRowContainsHeaders
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FirstRowContainsHeaders;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FirstRowContainsHeaders = value;
			}
		}

		public bool AllowRecordDelimiterInFieldText
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.AllowRecordDelimiterInsideField;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.AllowRecordDelimiterInsideField = value;
			}
		}

		public string NullValueString
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.NullValueString;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.NullValueString = value;
			}
		}

		/// <summary>
		/// Maps to FilePathResolved on the reader options; RefreshView passes this value to the
		/// page file control.
		/// </summary>
		public override Selmerel.Core.FilePath FilePath
		{
			get
			{
				return ((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FilePathResolved;
			}
			set
			{
				((DelimitedLayout)DelimitedData.Layout).ReaderOptions.FilePathResolved = value;
			}
		}

        /// <summary>
        /// Writes only when the control's delimiter differs from the model ignoring case, so a
        /// model value of "TAB" and a control value of "tab" count as equal and the model keeps its
        /// spelling.
        /// </summary>
        private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            if (String.Compare(FieldDelimiter, delimitedSourceOptions.comboBoxFieldDelimiter.Delimiter, true) != 0)
                FieldDelimiter = delimitedSourceOptions.comboBoxFieldDelimiter.Delimiter;
        }

        /// <summary>
        /// Does the same comparison and write as the selection handler, for text the user types
        /// into the combo box.
        /// </summary>
        private void comboBoxFieldDelimiter_TextChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            if (string.Compare(FieldDelimiter, delimitedSourceOptions.comboBoxFieldDelimiter.Delimiter, true) != 0)
                FieldDelimiter = delimitedSourceOptions.comboBoxFieldDelimiter.Delimiter;
        }

        private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            if (String.Compare(RecordDelimiter, delimitedSourceOptions.comboBoxRecordDelimiter.Delimiter, true) != 0)
                RecordDelimiter = delimitedSourceOptions.comboBoxRecordDelimiter.Delimiter;
        }

        private void comboBoxRecordDelimiter_TextChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            if (String.Compare(RecordDelimiter, delimitedSourceOptions.comboBoxRecordDelimiter.Delimiter, true) != 0)
                RecordDelimiter = delimitedSourceOptions.comboBoxRecordDelimiter.Delimiter;
        }

        /// <summary>
        /// Compares characters exactly, unlike the string delimiters, and writes only on a
        /// difference.
        /// </summary>
        private void comboBoxQuoteChar_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            if (QuoteChar != delimitedSourceOptions.comboBoxQuoteChar.SelectedQuoteChar)
                QuoteChar = delimitedSourceOptions.comboBoxQuoteChar.SelectedQuoteChar;
        }

        /// <summary>
        /// Has no _ChangingProgrammatically or _Refreshing check, so it also runs while RefreshView
        /// sets the quote combo box and writes whatever text is shown at that moment.
        /// </summary>
        private void comboBoxQuoteChar_TextChanged(object sender, System.EventArgs e)
        {
            // Empty or whitespace-only text means no quote character, stored as char.MinValue
            // ('\0').
            if (String.IsNullOrWhiteSpace(delimitedSourceOptions.comboBoxQuoteChar.Text))
            {
                QuoteChar = char.MinValue;
                return;
            }

            // A qualifier longer than one character is rejected: the user sees a message and the
            // box is reset to the one character still in the model, so "ab" puts back the prior
            // value, for example '"'.
            if (delimitedSourceOptions.comboBoxQuoteChar.Text.Length > 1)
            {
                Selmerel.WindowsControls.InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);
                delimitedSourceOptions.comboBoxQuoteChar.Text = new string(QuoteChar, 1);
                return;
            }

            // The first and only character of the text becomes the quote character; a '\0' typed
            // into the box is stored as '\0'.
            QuoteChar = char.MinValue == delimitedSourceOptions.comboBoxQuoteChar.Text[0] ? '\0' : delimitedSourceOptions.comboBoxQuoteChar.Text[0];
        }

        /// <summary>
        /// Copies the text as it is, so empty text stores an empty null-value string.
        /// </summary>
        private void textBoxNullText_TextChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            NullValueString = delimitedSourceOptions.textBoxNullText.Text;
        }

        private void checkBoxAllowRecordDelimiterInField_CheckedChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            // IsChecked.Value assumes the check box has a definite state.
            AllowRecordDelimiterInFieldText = (delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.IsChecked.Value);
        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (delimitedSourceOptions._ChangingProgrammatically)
                return;
            // Compares encoding names ignoring case, so "UTF-8" and "utf-8" do not overwrite the
            // model.
            if (String.Compare(Encoding, delimitedSourceOptions.comboBoxEncoding.SelectedEncodingName, true) != 0)
                Encoding = delimitedSourceOptions.comboBoxEncoding.SelectedEncodingName;
        }

        /// <summary>
        /// Has no refresh guard; when RefreshView sets the check box to the model value, the
        /// comparison finds them equal and skips the write, but the header options are still
        /// refreshed.
        /// </summary>
        private void checkBoxHeaderRow_CheckedChanged(object sender, System.EventArgs e)
        {
            if ((FirstRowContainsHeaders != delimitedSourceOptions.checkBoxHeaderRow.IsChecked))
                FirstRowContainsHeaders = delimitedSourceOptions.checkBoxHeaderRow.IsChecked.Value;
            // The advanced options re-read the header settings, which depend on whether the first
            // row holds headers.
            if (advancedFileOptions.FileLayout != null)
                advancedFileOptions.RefreshHeaderOptions();

        }

        /// <summary>
        /// Delegates to the advanced file options and has no other effect on this page.
        /// </summary>
        public void Clean()
        {
            advancedFileOptions.Clean();
        }


        /// <summary>
        /// Hierarchical files never report a rebuild; for flat files the answer comes from the page
        /// file control, so true needs both a flat layout and a positive answer there.
        /// </summary>
        public bool NeedToRebuildLayout()
        {
            if (!DelimitedData.Layout.IsHierarchicalFile && delimitedSourceOptions.pageFileControl.NeedToRebuildLayout())
                return true;
            return false;
        }


        /// <summary>
        /// Copies field delimiter, record delimiter, encoding and quote character from the current
        /// model into DefaultManager; the field delimiter is taken from FieldDelimiterString, not
        /// from FieldDelimiter as elsewhere in this page.
        /// </summary>
        public void SaveDefaults()
        {
            DelimitedReaderOptions defaultSettings = ((DelimitedLayout)DelimitedData.Layout).ReaderOptions;
            DefaultManager.FieldDelimiterSource = defaultSettings.FieldDelimiterString;
            DefaultManager.RecordDelimiterSource = defaultSettings.RecordDelimiter;
            DefaultManager.EncodingSource = defaultSettings.Encoding;
            DefaultManager.QuoteCharSource = defaultSettings.QuoteChar;
        }

        /// <summary>
        /// Both guard flags go up before any control is touched so the handlers fired by the
        /// assignments below do not write back to the model.
        /// </summary>
        protected override void RefreshView()
        {
            _Refreshing = delimitedSourceOptions._ChangingProgrammatically = true;
            // The sub-controls get the current Action before any values are pushed, so their own
            // logic reads the same item as this page.
            delimitedSourceOptions.pageFileControl.Action = Action;
            delimitedSourceOptions.Action = Action;

            DelimitedLayout flatFileLayout = (DelimitedLayout)DelimitedData.Layout;
            delimitedSourceOptions.pageFileControl.SetControlFilePath(FilePath);
            delimitedSourceOptions.comboBoxFieldDelimiter.Delimiter = flatFileLayout.ReaderOptions.FieldDelimiter;
            delimitedSourceOptions.comboBoxRecordDelimiter.Delimiter = flatFileLayout.ReaderOptions.RecordDelimiter;
            delimitedSourceOptions.comboBoxQuoteChar.SelectedQuoteChar = flatFileLayout.ReaderOptions.QuoteChar;
            delimitedSourceOptions.comboBoxEncoding.SelectedEncodingName = flatFileLayout.ReaderOptions.Encoding;
            // Setting this fires the unguarded header handler, which finds the model already equal
            // and so only refreshes header options.
            delimitedSourceOptions.checkBoxHeaderRow.IsChecked = flatFileLayout.ReaderOptions.FirstRowContainsHeaders;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.IsChecked = flatFileLayout.IsHierarchicalFile;
            delimitedSourceOptions.checkBoxPartition.IsChecked = flatFileLayout.ReaderOptions.PartitionFile;
            delimitedSourceOptions.numericUpDownPartitionCount.Value = flatFileLayout.ReaderOptions.PartitionCount;
            delimitedSourceOptions.checkBoxMemoryMappedFile.IsChecked = flatFileLayout.ReaderOptions.UseMemoryMappedFile;
            // Handing the layout to the advanced options lets them show header, filter and skip
            // settings from the same object this page edits.
            advancedFileOptions.FileLayout = flatFileLayout;
            delimitedSourceOptions.textBoxNullText.Text = flatFileLayout.ReaderOptions.NullValueString;
            delimitedSourceOptions.checkBoxAllowRecordDelimiterInField.IsChecked = flatFileLayout.ReaderOptions.AllowRecordDelimiterInsideField;
            // This setting belongs to the data source item, not to the reader options, so Action
            // is cast to DataflowItemDataSourceFile.
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.IsChecked = ((DataflowItemDataSourceFile)Action).MakeAllFieldsAsStringInBuildLayout;
            // Header-row choice is disabled for hierarchical files; the hierarchical handler keeps
            // the same rule when the user toggles it.
            delimitedSourceOptions.checkBoxHeaderRow.IsEnabled = !flatFileLayout.IsHierarchicalFile;
            this.dynamicLayoutControl1.Item = (ISupportsDynamicLayout)Action;
            // Base refresh runs while the flags are still raised, so control changes it causes are
            // also kept out of the model.
            base.RefreshView();
            _Refreshing = delimitedSourceOptions._ChangingProgrammatically = false;
        }

		private void checkBoxMemoryMappedFile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing)
				return;
			((DelimitedLayout)DelimitedData.Layout).ReaderOptions.UseMemoryMappedFile = (delimitedSourceOptions.checkBoxMemoryMappedFile.IsChecked.Value);
		}

		/// <summary>
		/// Besides setting the flag, this passes the layout to the advanced options again and
		/// disables the header check box when the file is hierarchical, the same rule RefreshView
		/// applies.
		/// </summary>
		private void checkBoxIsHierarchicalFile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing)
				return;
			DelimitedLayout layout = (DelimitedLayout)DelimitedData.Layout;
			layout.IsHierarchicalFile = (delimitedSourceOptions.checkBoxIsHierarchicalFile.IsChecked.Value);
			advancedFileOptions.FileLayout = DelimitedData.Layout as FileLayout;
			delimitedSourceOptions.checkBoxHeaderRow.IsEnabled = !layout.IsHierarchicalFile;
		}

		private void CheckBoxMakeAllFieldsAsStringInBuildLayout_CheckedChanged(object sender, System.EventArgs e)
        {
			if(_Refreshing)
				return;
			((DataflowItemDataSourceFile)Action).MakeAllFieldsAsStringInBuildLayout = delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.IsChecked.Value;
        }

        /// <summary>
        /// Base strings are set first, then this page overrides the captions of the options
        /// controls it uses.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            delimitedSourceOptions.checkBoxHeaderRow.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileDelimitedSource_checkBoxHeaderRow_Text;
            delimitedSourceOptions.checkBoxPartition.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileDelimitedSource_checkBoxPartition_Text;
            delimitedSourceOptions.checkBoxIsHierarchicalFile.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileDelimitedSource_checkBoxIsHierarchicalFile_Text;
            delimitedSourceOptions.checkBoxMemoryMappedFile.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileDelimitedSource_checkBoxMemoryMappedFile_Text;
            delimitedSourceOptions.label6b.Content = Selmerel.Localization.Localizable.Controls.WizardPageFileDelimitedSource_label6_Text;
            delimitedSourceOptions.checkBoxMakeAllFieldsAsStringInBuildLayout.Content = Selmerel.Localization.Localizable.Controls.MakeAllFieldsAsStringInBuildLayout;
        }

        private void checkBoxPartition_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing)
				return;
			((DelimitedLayout)DelimitedData.Layout).ReaderOptions.PartitionFile = (delimitedSourceOptions.checkBoxPartition.IsChecked.Value);
		}

        /// <summary>
        /// The nullable Value is unwrapped and cast to int, which drops any fractional part, so 3.7
        /// would be stored as 3.
        /// </summary>
        private void numericUpDownPartitionCount_ValueChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing)
				return;
			((DelimitedLayout)DelimitedData.Layout).ReaderOptions.PartitionCount = (int)delimitedSourceOptions.numericUpDownPartitionCount.Value.Value;
		}

		/// <summary>
		/// The setter also hands the context to the options control, so both use the same designer
		/// context.
		/// </summary>
		public override Selmerel.Transfer.DesignerContext DesignerContext
		{
			get
			{
				return base.DesignerContext;
			}
			set
			{
				base.DesignerContext = value;
				delimitedSourceOptions.DesignerContext = value;
			}
		}

		/// <summary>
		/// Checks the control text, not the model, after trimming, so a delimiter of only spaces
		/// fails; the field delimiter is checked first, so only its message is returned when both
		/// are blank, and success returns an empty message.
		/// </summary>
		public (bool, string) HasValidDelimiterOptions
		{
			get
			{
				if (string.IsNullOrEmpty(delimitedSourceOptions.comboBoxFieldDelimiter.Text.Trim()))
					return (false, Messages.PleaseSpecifyFieldDelimiter.Text);
				if (string.IsNullOrEmpty(delimitedSourceOptions.comboBoxRecordDelimiter.Text.Trim()))
					return (false, Messages.PleaseSpecifyRecordDelimiter.Text);

				return (true, "");
			}
		}
	}
}
