/*
 * Edits an EDI file destination item through two file pickers and a few option controls.
 * PageFileControl holds the output file that is written, and the base editor's FilePath and
 * FileUsage are routed to it. filePathTextBoxAndButtonControl2 holds the partner file that is
 * read. RefreshView loads ItemData into the controls and points EdiDocumentOptions at
 * ItemData.Options, so the partner-path and test-indicator handlers depend on a refresh having run
 * first. Every handler returns early while _Refreshing is set, so filling the controls writes
 * nothing back.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for EdiDestinationOptionsControlWPF.xaml
    /// </summary>
    public partial class EdiDestinationOptionsControlWPF : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// Set while the view is being refreshed
        /// </summary>
        public bool _Refreshing;

        /// <summary>
        /// Backing field; the setter also passes the context on to PageFileControl so both share
        /// it.
        /// </summary>
        private DesignerContext _DesignerContext;

        /// <summary>
        /// Reads and writes go straight to PageFileControl, so this path is always the output file.
        /// </summary>
        public override FilePath FilePath
        {
            get => PageFileControl.FilePath;
            set => PageFileControl.FilePath = value;
        }

        public override FileUsage FileUsage => PageFileControl.FileUsage;

        public override DesignerContext DesignerContext
        {
            get => _DesignerContext;
            set
            {
                _DesignerContext = value;
                PageFileControl.DesignerContext = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EdiDestinationOptionsControlWPF" /> class.
        /// </summary>
        public EdiDestinationOptionsControlWPF()
        {
            InitializeComponent();
            SetFilePathTextBoxProperties();
            SetPageFileControlProperties();
            SubscribeToEventHanlders();
            Unloaded += UnsubscribeToEventHanlders;
            // Unsubscribing before subscribing keeps one handler per event when Loaded fires again
            // after an unload.
            Loaded += (s, e) => { UnsubscribeToEventHanlders(s, e); SubscribeToEventHanlders(); };
        }

        /// <summary>
        /// In this class only a partner file path change sets this flag.
        /// </summary>
        public virtual bool ValueChanged { get; set; }

        /// <summary>
        /// Get the Item Data
        /// </summary>
        public DataflowItemDataEdiFileDestination ItemData => (DataflowItemDataEdiFileDestination)Action;

        /// <summary>
        /// Gets or sets the EDI document options.
        /// </summary>
        /// <value> The EDI document options.</value>
        public EdiDocumentOptions EdiDocumentOptions { get; set; }


        private void SubscribeToEventHanlders()
        {
            filePathTextBoxAndButtonControl2.FilePathChanged += filePathTextBoxAndButtonControl2_FilePathChanged;
            textBoxTestIndicator.TextChanged += textBoxTestIndicator_TextChanged;

            checkBoxContainsMultipleTransaction.Click += checkBoxContainsMultipleTransaction_CheckedChanged;
            checkBoxOmitBOM.Click += checkBoxOmitBOM_CheckedChanged;
        }


        /// <summary>
        /// Sets up the partner picker for a single file (not a directory) opened for reading,
        /// listing Edi before All.
        /// </summary>
        private void SetFilePathTextBoxProperties()
        {
            filePathTextBoxAndButtonControl2.AllowFileEdit = true;
            filePathTextBoxAndButtonControl2.AllowSkinning = true;
            filePathTextBoxAndButtonControl2.ApplyControlFormatting = false;
            filePathTextBoxAndButtonControl2.Description = "File Location";
            filePathTextBoxAndButtonControl2.FileContextProvider = null;
            filePathTextBoxAndButtonControl2.DirectoryDefaultTag = "GeneralDirectory";
            filePathTextBoxAndButtonControl2.FileContext = null;
            filePathTextBoxAndButtonControl2.FilePathLabelText = "File Path:";
            filePathTextBoxAndButtonControl2.IsDirectory = false;
            filePathTextBoxAndButtonControl2.FileTypes = new FileType[2] { FileType.Edi, FileType.All };
            filePathTextBoxAndButtonControl2.FileUsage = FileUsage.Read;
        }

        /// <summary>
        /// The output picker writes, lists EDI_OUT first and gives it priority.
        /// </summary>
        private void SetPageFileControlProperties()
        {
            PageFileControl.FileTypes = new FileType[2] { FileType.EDI_OUT, FileType.All };
            PageFileControl.PriorityFileType = FileType.EDI_OUT;
            PageFileControl.FileUsage = FileUsage.Write;
        }

        protected virtual void filePathTextBoxAndButtonControl2_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The chosen path is wrapped as a SharedResourceFilePath and the stored Partner object
            // is set to null alongside it.
            EdiDocumentOptions.PartnerFilePath = new SharedResourceFilePath(filePathTextBoxAndButtonControl2.FilePath);
            EdiDocumentOptions.Partner = null;

            ValueChanged = true;
        }

        private void textBoxTestIndicator_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            EdiDocumentOptions.TestIndicator = textBoxTestIndicator.Text;
        }

        private void checkBoxContainsMultipleTransaction_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // This flag lives on ItemData itself rather than on its options.
            ItemData.HasMultipleTransactionTypes = checkBoxContainsMultipleTransaction.IsChecked.Value;
        }

        private void checkBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Written through ItemData.Options, the same object RefreshView hands to
            // EdiDocumentOptions.
            ItemData.Options.OmitBOM = checkBoxOmitBOM.IsChecked.Value;
        }

        private void UnsubscribeToEventHanlders(object sender, EventArgs e)
        {
            filePathTextBoxAndButtonControl2.FilePathChanged -= filePathTextBoxAndButtonControl2_FilePathChanged;
            textBoxTestIndicator.TextChanged -= textBoxTestIndicator_TextChanged;

            checkBoxContainsMultipleTransaction.Click -= checkBoxContainsMultipleTransaction_CheckedChanged;
            checkBoxOmitBOM.Click -= checkBoxOmitBOM_CheckedChanged;
        }

        protected override void RefreshView()
        {
            // The finally block clears _Refreshing even if loading throws; otherwise every later
            // user edit would be ignored.
            try
            {
                _Refreshing = true;

                // Copies the control's usage, Write from the constructor, into the item before its
                // path is loaded.
                ItemData.FileUsage = PageFileControl.FileUsage;
                PageFileControl.SetControlFilePath(ItemData.EdiFilePath);

                // From here on the partner-path and test-indicator handlers write through
                // EdiDocumentOptions.
                EdiDocumentOptions = ItemData.Options;

                filePathTextBoxAndButtonControl2.FilePath = EdiDocumentOptions.PartnerFilePath;
                // A null test indicator leaves the box's previous text unchanged.
                if (EdiDocumentOptions.TestIndicator != null)
                {
                    textBoxTestIndicator.Text = EdiDocumentOptions.TestIndicator;
                }

                checkBoxContainsMultipleTransaction.IsChecked = ItemData.HasMultipleTransactionTypes;
                checkBoxOmitBOM.IsChecked = EdiDocumentOptions.OmitBOM;
            }
            finally
            {
                _Refreshing = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // These labels reuse the source options control's resource strings.
            label2.Content = Localizable.Controls.EdiSourceOptionsControl_label2_Text;
            label1.Content = Localizable.Controls.EdiSourceOptionsControl_label1_Text;
            // Clears the "File Location" description set in the constructor.
            filePathTextBoxAndButtonControl2.Description = string.Empty;
            groupBoxEdiDocumentSetting.Header = Localizable.Controls.WizardPageEdiDocumentDestination_groupBoxEdiDocumentSetting_Text;
            labelTestIndicator.Content = Localizable.Controls.EdiDestinationOptionsControl_labelTestIndicator_Text;
            checkBoxContainsMultipleTransaction.Content = Localizable.Controls.EdiDestinationOptionsControl_checkBoxContainsMultipleTransaction_Text;
        }
    }
}
