/*
 * Edits a COBOL data-source dataflow item by binding file pickers, an encoding choice, a record
 * delimiter and parsing checkboxes to the reader options of CobolLayout. RefreshView copies the
 * options into the controls while _Refreshing is set, so the change events this raises are
 * ignored. The handlers then write user edits back into the options. Changing the copybook path or
 * the line-number option rebuilds the layout's meta through CreateMetaObject. SetControlState
 * enables the filter editor only once the layout has source meta.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for PageFileCobolSourceWPF.xaml
/// </summary>
    public partial class PageFileCobolSourceWPF : BaseDataFlowItemFileEditorControlWPF
    {
        public PageFileCobolSourceWPF()
        {
            InitializeComponent();

            // Only the constructor subscribes this handler; the Unloaded and Loaded handlers leave
            // it alone, so it stays attached for the page's lifetime.
            pageFileControl.FilePathChanged += fileTextBoxWithButtonControl_FilePathChanged;

            // The copybook picker starts with no context provider and only the Cobol type. The
            // DesignerContext setter and RefreshView supply the provider later, and RefreshView
            // widens the types to COBOLData and Cobol.
            fileTextBoxWithButtonCopybook.FileContextProvider = null;
            fileTextBoxWithButtonCopybook.FileContext = null;
            fileTextBoxWithButtonCopybook.FileTypes = [FileType.Cobol];
            fileTextBoxWithButtonCopybook.FileUsage = FileUsage.Read;
            fileTextBoxWithButtonCopybook.FilePathChanged += fileTextBoxWithButtonCopybook_FilePathChanged;

            comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            checkBoxIgnoreLineNumbmersAtStart.Checked += checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            checkBoxIgnoreLineNumbmersAtStart.Unchecked += checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_TextChanged;
            checkBoxCOMPNibble.Checked += checkBoxCOMPNibble_CheckedChanged;
            checkBoxCOMPNibble.Unchecked += checkBoxCOMPNibble_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Checked += CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Unchecked += CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;

            pageFileControl.PriorityFileType = FileType.COBOLData;
            pageFileControl.FileTypes = [FileType.COBOLData, FileType.Cobol];

            groupBoxFilterExpression.SizeChanged += GroupBoxFilterExpression_SizeChanged;
            Unloaded += PageFileCobolSourceWPF_Unloaded;
            Loaded += PageFileCobolSourceWPF_Loaded;
        }

        /// <summary>
        /// Detaches every handler that Loaded re-adds, including this one. Each show of the page
        /// then ends up with exactly one subscription per event.
        /// </summary>
        private void PageFileCobolSourceWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            fileTextBoxWithButtonCopybook.FilePathChanged -= fileTextBoxWithButtonCopybook_FilePathChanged;
            comboBoxEncoding.SelectionChanged -= comboBoxEncoding_SelectedIndexChanged;
            checkBoxIgnoreLineNumbmersAtStart.Checked -= checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            checkBoxIgnoreLineNumbmersAtStart.Unchecked -= checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            comboBoxRecordDelimiter.SelectionChanged -= comboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.TextChanged -= comboBoxRecordDelimiter_TextChanged;
            checkBoxCOMPNibble.Checked -= checkBoxCOMPNibble_CheckedChanged;
            checkBoxCOMPNibble.Unchecked -= checkBoxCOMPNibble_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Checked -= CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Unchecked -= CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;
            groupBoxFilterExpression.SizeChanged -= GroupBoxFilterExpression_SizeChanged;
            Unloaded -= PageFileCobolSourceWPF_Unloaded;
        }

        /// <summary>
        /// Attaches the handlers again when the page is shown after being unloaded. Detaching first
        /// keeps a single subscription on the first load after construction.
        /// </summary>
        private void PageFileCobolSourceWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing a delegate that is not subscribed does nothing in C#, so this call is
            // harmless on first load. Because Unloaded also removes itself, it is subscribed again
            // at the end of this method.
            PageFileCobolSourceWPF_Unloaded(sender, e);
            fileTextBoxWithButtonCopybook.FilePathChanged += fileTextBoxWithButtonCopybook_FilePathChanged;
            comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;
            checkBoxIgnoreLineNumbmersAtStart.Checked += checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            checkBoxIgnoreLineNumbmersAtStart.Unchecked += checkBoxIgnoreLineNumbmersAtStart_CheckedChanged;
            comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_TextChanged;
            checkBoxCOMPNibble.Checked += checkBoxCOMPNibble_CheckedChanged;
            checkBoxCOMPNibble.Unchecked += checkBoxCOMPNibble_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Checked += CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;
            checkBoxIsZoneDecimalSignExplicit.Unchecked += CheckBoxIsZoneDecimalSignExplicit_CheckedChanged;
            groupBoxFilterExpression.SizeChanged += GroupBoxFilterExpression_SizeChanged;
            Unloaded += PageFileCobolSourceWPF_Unloaded;
        }

        private void GroupBoxFilterExpression_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The rule editor keeps a fixed height of 140 and follows the group box width minus
            // 72. For example, a box 500 wide gives a width of 428.
            expressionEditorSourceFilter.expressionEditorSourceFilter.SetRuleEditorHeightandWidth(140, groupBoxFilterExpression.ActualWidth - 72);
        }

        private const string XmlElementImage = "XmlElement";
        /// <summary>
        /// The cast gives null when Action is null, which RefreshView checks. Any Action of another
        /// type throws InvalidCastException.
        /// </summary>
        private DataflowItemDataSourceCobol ItemData => (DataflowItemDataSourceCobol)Action;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                // Passes the context on to the data-file picker and to the copybook picker, so
                // both resolve paths against the same designer context.
                base.DesignerContext = value;
                pageFileControl.DesignerContext = value;
                fileTextBoxWithButtonCopybook.FileContextProvider = value;
            }
        }

        public override FilePath FilePath
        {
            // This reads CobolLayout directly, so it needs a layout to be assigned first.
            get => CobolLayout.ReaderOptions.SourceFilePathResolved;
            set => CobolLayout.ReaderOptions.SourceFilePathResolved = value;
        }

        public override FileUsage FileUsage
        {
            get => fileTextBoxWithButtonCopybook.FileUsage;
        }

        public string Encoding
        {
            get => Options.Encoding;
            set => Options.Encoding = value;
        }

        public CobolLayout CobolLayout { get; set; }

        /// <summary>
        /// This is null until CobolLayout is set. Encoding and RefreshView read through it without
        /// a check.
        /// </summary>
        public CobolReaderOptions Options => CobolLayout?.ReaderOptions;
        /// <summary>
        /// Set to true by the zone-decimal sign handler, which, unlike the line-number handler,
        /// does not call CreateMetaObject itself.
        /// </summary>
        public bool _RebuildMetaPending;
        /// <summary>
        /// True while the page itself is writing control values. Every handler returns early during
        /// that time, so loading values never writes back into the options or triggers rebuilds.
        /// </summary>
        private bool _Refreshing;

        private void checkBoxCOMPNibble_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // IsChecked is a nullable bool. Reading Value assumes the box is never left in the
            // indeterminate state.
            CobolLayout.ReaderOptions.CompIsNibbles = checkBoxCOMPNibble.IsChecked.Value;
        }

        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The encoding is written only when the names differ ignoring case. For example,
            // "utf-8" against "UTF-8" leaves the option as it is.
            if (string.Compare(Encoding, comboBoxEncoding.SelectedEncodingName, ignoreCase:true) != 0)
            {
                Encoding = comboBoxEncoding.SelectedEncodingName;
            }
        }

        private void checkBoxIgnoreLineNumbmersAtStart_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            CobolLayout.ReaderOptions.IgnoreLineNumbersAtStart = checkBoxIgnoreLineNumbmersAtStart.IsChecked.Value;

            // If the rebuild fails, or no copybook is set yet, the box and the option are both
            // reset to unchecked. For example, with an empty copybook path, checking the box makes
            // it snap back. Clearing a checked box raises Unchecked, which runs this handler again
            // with the option false before the next line reassigns it.
            if (!CreateMetaObject())
            {
                checkBoxIgnoreLineNumbmersAtStart.IsChecked = false;
                CobolLayout.ReaderOptions.IgnoreLineNumbersAtStart = checkBoxIgnoreLineNumbmersAtStart.IsChecked.Value;
            }
        }

        private void CheckBoxIsZoneDecimalSignExplicit_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            CobolLayout.ReaderOptions.IsZoneDecimalSignExplicit = checkBoxIsZoneDecimalSignExplicit.IsChecked.Value;
            // Only the option and the pending flag change here; the meta is not rebuilt.
            _RebuildMetaPending = true;
        }

        private void fileTextBoxWithButtonCopybook_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The flag blocks the handlers of controls touched during the rebuild. The result of
            // CreateMetaObject is ignored because failures are already reported in an error box.
            // SetControlState then enables or disables the filter depending on whether meta now
            // exists.
            _Refreshing = true;
            CobolLayout.ReaderOptions.CopybookFilePathResolved = fileTextBoxWithButtonCopybook.FilePath;
            CreateMetaObject();
            SetControlState();
            _Refreshing = false;
        }

        private void fileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Only the source path is stored; the meta is rebuilt from the copybook, not from this
            // file.
            CobolLayout.ReaderOptions.SourceFilePathResolved = pageFileControl.FilePath;
        }

        private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // A choice from the list and typed text, in the next handler, both end up in
            // Delimiter. Both write the option only when it differs ignoring case.
            if (string.Compare(CobolLayout.ReaderOptions.RecordDelimiter, comboBoxRecordDelimiter.Delimiter, ignoreCase:true) != 0)
            {
                CobolLayout.ReaderOptions.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            }
        }

        private void comboBoxRecordDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            if (string.Compare(CobolLayout.ReaderOptions.RecordDelimiter, comboBoxRecordDelimiter.Delimiter, ignoreCase: true) != 0)
            {
                CobolLayout.ReaderOptions.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            }
        }

        /// <summary>
        /// Returns false without any message when the copybook UNC path is blank. It shows an error
        /// box and returns false on a TransferException, and returns true after a successful build.
        /// Other exception types propagate to the caller. A null DesignerContext passes a null
        /// document context.
        /// </summary>
        public bool CreateMetaObject()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(CobolLayout.ReaderOptions.CopybookFilePathResolved.UncPath))
                {
                    return false;
                }
                CobolLayout.BuildMetaObject(DesignerContext?.DocumentContext);
                return true;
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        protected override void RefreshView()
        {
            // Setting the flag first keeps the control assignments below from writing back into
            // the options. If ItemData is null, the previously assigned CobolLayout is kept. The
            // lines that follow dereference CobolLayout and Options without checks, so a layout
            // must be present.
            _Refreshing = true;
            base.RefreshView();
            var itemData = ItemData;
            if (itemData != null)
            {
                CobolLayout = itemData.Layout as CobolLayout;
            }

            pageFileControl.Action = Action;
            pageFileControl.SetControlFilePath(FilePath);

            fileTextBoxWithButtonCopybook.FilePath = Options.CopybookFilePathResolved;
            fileTextBoxWithButtonCopybook.FileTypes = [FileType.COBOLData, FileType.Cobol];
            fileTextBoxWithButtonCopybook.FileContextProvider = DesignerContext;

            comboBoxEncoding.SelectedEncodingName = Encoding;
            comboBoxRecordDelimiter.Delimiter = CobolLayout.ReaderOptions.RecordDelimiter;

            checkBoxCOMPNibble.IsChecked = CobolLayout.ReaderOptions.CompIsNibbles;

            // The build runs here only when both the source path and the copybook path are
            // non-empty. CreateMetaObject then checks the copybook's UNC path again.
            if (!string.IsNullOrEmpty(Options.SourceFilePathResolved.Path) &&
                !string.IsNullOrEmpty(Options.CopybookFilePathResolved.Path))
            {
                CreateMetaObject();
            }

            // These boxes are set after the build, and their Checked and Unchecked events are
            // ignored because _Refreshing is still true.
            checkBoxIgnoreLineNumbmersAtStart.IsChecked = CobolLayout.ReaderOptions.IgnoreLineNumbersAtStart;
            checkBoxIsZoneDecimalSignExplicit.IsChecked = CobolLayout.ReaderOptions.IsZoneDecimalSignExplicit;

            expressionEditorSourceFilter.BaseLayout = CobolLayout;

            SetControlState();
            _Refreshing = false;
        }

        private void SetControlState()
        {
            // The filter editor stays disabled until a successful CreateMetaObject has produced
            // SourceMeta on the layout.
            expressionEditorSourceFilter.IsEnabled = CobolLayout?.SourceMeta != null;
            if (CobolLayout != null)
            {
                expressionEditorSourceFilter.BaseLayout = CobolLayout;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The data-file picker's description is set through a method rather than a property.
            pageFileControl.SetFileControlDescription(Localizable.Controls.WizardPageFileCobolSource_fileTextBoxWithButtonControl_Description);
            groupBoxFilterExpression.Header = Localizable.Controls.WizardPageFileCobolSource_groupBoxFilterExpression_Text;
            groupBox1.Header = Localizable.Controls.WizardPageFileCobolSource_groupBox1_Text;
            checkBoxIgnoreLineNumbmersAtStart.Content = Localizable.Controls.WizardPageFileCobolSource_checkBoxIgnoreLineNumbmersAtStart_Text;
            fileTextBoxWithButtonCopybook.DirectoryDefaultTag = Localizable.Controls.WizardPageFileCobolSource_fileTextBoxWithButtonCopybook_DirectoryDefaultTag;
            fileTextBoxWithButtonCopybook.FilePathLabelText = Localizable.Controls.WizardPageFileCobolSource_fileTextBoxWithButtonCopybook_FilePathLabelText;
            label3.Content = Localizable.Controls.WizardPageFileCobolSource_label3_Text;
            checkBoxCOMPNibble.Content = Localizable.Controls.WizardPageFileCobolSource_checkBoxCOMPNibble_Text;
            checkBoxIsZoneDecimalSignExplicit.Content = Localizable.Controls.WizardPageFileCobolSource_checkBoxIsZoneDecimalSignExplicit_Text;
            labelRecordDelimiter.Content = Localizable.Controls.WizardPageFileCobolSource_labelRecordDelimiter_Text;
        }
    }
