/*
 * Edits an EDI file source item through three children that share the item's
 * EdiTransactionOptions: a file picker (PageFileControl), the EDI settings control and the
 * parse-fully control. A new file path clears SourceFileInfoSet and checks that the file exists.
 * The control then raises the settings control's dialect events itself, so source info is read and
 * the version and message lists are refilled. Dialect, version, partner file and partner-profile
 * changes each reset some dependent state and refill the lists. RefreshView pushes the options and
 * designer context into the children and sets the picker's path last.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Edi;
using System;
using System.IO;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    public partial class EdiSourceOptionsControlWPF : BaseDataFlowItemFileEditorControlWPF
    {
        /// <summary>
        /// The path lives only in the picker; this property reads and writes it there and keeps no
        /// copy.
        /// </summary>
        public override FilePath FilePath
        {
            get { return PageFileControl.FilePath; }
            set { PageFileControl.FilePath = value; }
        }

        public override FileUsage FileUsage => PageFileControl.FileUsage;

        /// <summary>
        /// A direct cast, so an Action of any other type throws InvalidCastException on first use.
        /// </summary>
        DataflowItemDataEdiFileSource ItemData => (DataflowItemDataEdiFileSource)Action;

        EdiTransactionOptions Options => ItemData.Options;

        public override Transfer.DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            // The context is forwarded to the picker so both controls work against the same
            // designer context.
            set
            {
                base.DesignerContext = value;
                PageFileControl.DesignerContext = value;
            }
        }

        /// <summary>
        /// Only EDI and TXT files are offered. Handlers are attached here and detached on Unload,
        /// so a control that is unloaded stops reacting to its child controls, and attached again
        /// on Load.
        /// </summary>
        public EdiSourceOptionsControlWPF()
        {
            InitializeComponent();

            SubscribeToEdiSettingControlEventHandlers();
            PageFileControl.fileTextBoxWithButtonControl.FileTypes = new[] { FileType.Edi, FileType.Txt };

            PageFileControl.FilePathChanged += PostProcessFilePathSet;

            Unloaded += UnsubscribeToEventHanlders;
            Loaded += (s, e) =>
            {
                // Detaching first means the Load after the constructor's own subscription, or a
                // repeated Load, does not attach each handler a second time.
                UnsubscribeToEventHanlders(s, e);
                SubscribeToEdiSettingControlEventHandlers();
                PageFileControl.FilePathChanged += PostProcessFilePathSet;
            };
        }

        private void UnsubscribeToEventHanlders(object sender, System.Windows.RoutedEventArgs e)
        {
            ediSettingControl.filePathTextBoxAndButtonControl2.FilePathChanged -= PartnerFilePathChanged;
            ediSettingControl.checkBoxUsePartnerProfile.Click -= CheckBoxUsePartnerProfileOnCheckedChanged;
            ediSettingControl.DialectChanged -= EdiSettingControlOnDialectChanged;
            ediSettingControl.DialectValidatedFromSourceFile -= EdiSettingControlOnDialectValidatedFromSourceFile;
            ediSettingControl.comboBoxDialect.SelectionChanged -= ComboBoxDialectOnSelectedIndexChanged;
            ediSettingControl.comboBoxVersion.SelectionChanged -= ComboBoxVersion_SelectedIndexChanged;

            PageFileControl.FilePathChanged -= PostProcessFilePathSet;
        }

        private void SubscribeToEdiSettingControlEventHandlers()
        {
            ediSettingControl.filePathTextBoxAndButtonControl2.FilePathChanged += PartnerFilePathChanged;
            ediSettingControl.checkBoxUsePartnerProfile.Click += CheckBoxUsePartnerProfileOnCheckedChanged;
            ediSettingControl.DialectChanged += EdiSettingControlOnDialectChanged;
            ediSettingControl.DialectValidatedFromSourceFile += EdiSettingControlOnDialectValidatedFromSourceFile;
            ediSettingControl.comboBoxDialect.SelectionChanged += ComboBoxDialectOnSelectedIndexChanged;
            ediSettingControl.comboBoxVersion.SelectionChanged += ComboBoxVersion_SelectedIndexChanged;
        }

        private void CheckBoxUsePartnerProfileOnCheckedChanged(object sender, EventArgs e)
        {
            FillMessages();
        }

        /// <summary>
        /// Warns only when the source file exists, no partner profile is used and reading source
        /// info did not set SourceFileInfoSet; the version and message choices are then cleared.
        /// </summary>
        private void EdiSettingControlOnDialectValidatedFromSourceFile(object sender, EventArgs e)
        {
            if (!ItemData.EdiFilePath.FileExists())
                return;

            if (Options.UsePartnerProfile || Options.SourceFileInfoSet)
                return;

            InfoBoxWPF.ShowValidation(Localizable.Messages.PleasePickAValidDialectForSourceFile.Text);

            ResetVersionAndMessage();
        }

        private void ResetVersionAndMessage()
        {
            // Index -1 leaves both combo boxes with no selection.
            ediSourceParseFullyControl.comboBoxMessage.SelectedIndex = -1;
            ediSettingControl.comboBoxVersion.SelectedIndex = -1;
        }

        private void PostProcessFilePathSet(object sender, EventArgs e)
        {
            // Clearing the flag lets the next dialect change read the source file again.
            Options.SourceFileInfoSet = false;

            // While the partner path box has focus and the EDI file is missing, the method returns
            // before VerifySourceFile, so no not-found message is shown.
            if (ediSettingControl.filePathTextBoxAndButtonControl2.isFilePathTextBoxFocused && !ItemData.EdiFilePath.FileExists())
                return;

            VerifySourceFile();

            if (!ItemData.EdiFilePath.FileExists() || Options.UsePartnerProfile)
                return;

            // The dialect-changed step, which may read source info and set SourceFileInfoSet,
            // comes before the validation step, which tests that flag; reversed, the warning could
            // appear before the file was read.
            ediSettingControl.OnDialectChanged(EventArgs.Empty);
            ediSettingControl.OnDialectValidatedFromSourceFile(EventArgs.Empty);
        }

        /// <summary>
        /// For a missing file, clears the selections and reports the full path. Cloud paths are
        /// shown as typed, and local ones are expanded by Path.GetFullPath, so a relative "in.edi"
        /// is shown resolved against the current directory. An empty path gives no message.
        /// </summary>
        private void VerifySourceFile()
        {
            if (ItemData.EdiFilePath.FileExists())
                return;

            ResetVersionAndMessage();

            var pathString = PageFileControl.FilePath.UncPath;

            if (string.IsNullOrEmpty(pathString))
                return;

            var filePath = CloudPath.IsCloudPath(pathString)
                ? pathString
                : Path.GetFullPath(pathString);

            InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.CouldNotFindTheFileP0.Text, filePath));
        }

        private void EdiSettingControlOnDialectChanged(object sender, EventArgs e)
        {
            // Source info is read at most once per path; the flag stops a repeat read.
            if (!ItemData.EdiFilePath.FileExists() || Options.SourceFileInfoSet)
                return;

            ((DataflowItemDataEdiFileSource)Action).ReadEdiSourceInfo();
            // The lists are refilled only when the read set the flag.
            if (Options.SourceFileInfoSet)
                FillVersionsAndMessages();
        }

        private void FillVersionsAndMessages()
        {
            try
            {
                FillVersions();
                FillMessages();
            }
            catch (CPException e)
            {
                // Only CPException is caught and shown; any other exception propagates to the
                // caller.
                InfoBoxWPF.Show(e.Message);
            }
        }

        private void FillMessages()
        {
            // Messages matter only with full parsing on, and the child has no Options until
            // RefreshView assigns them.
            if (ediSettingControl.Options.IsParseFully) 
            {
                if(ediSourceParseFullyControl.Options != null)
                    ediSourceParseFullyControl.FillMessageOptions();
            }
        }

        private void ComboBoxDialectOnSelectedIndexChanged(object sender, EventArgs e)
        {
            var cmb = sender as EnumComboBoxWPF;

            // Assumes the sender is an EnumComboBoxWPF; the dialect provider is cleared together
            // with the change of dialect.
            Options.EdiDialectType = (Selmerel.Edi.EdiDialects)cmb.CurrentEnumValue;
            Options.DialectProvider = null;

            FillVersionsAndMessages();
        }

        private void ComboBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The partner is cleared before the messages for the new version are listed.
            Options.Partner = null;
            FillMessages();
        }

        private void PartnerFilePathChanged(object sender, EventArgs e)
        {
            Options.SourceFileInfoSet = false;
            FillMessages();
        }

        private void FillVersions()
        {
            ediSettingControl.FillVersions();
        }

        protected override void RefreshView()
        {
            // The parse-fully child gets DesignerContext before Options because its Options setter
            // fills a missing FileContext from DesignerContext.DocumentContext.
            ediSettingControl.Options = Options;
            ediSettingControl.DesignerContext = DesignerContext;
            ediSourceParseFullyControl.DesignerContext = DesignerContext;
            ediSourceParseFullyControl.Options = Options;

            ItemData.FileUsage = PageFileControl.FileUsage;
            // The picker path is set after the children have their options, so path handlers see
            // current settings.
            PageFileControl.SetControlFilePath(ItemData.EdiFilePath);
        }
    }
}
