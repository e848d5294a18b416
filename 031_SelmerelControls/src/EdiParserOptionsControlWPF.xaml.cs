/*
 * Edits the options of an EDI parser step in a dataflow: a partner profile file path, a
 * show-error-collection flag, and the transaction options held by the embedded
 * EdiDocumentOptionsWithMessageControl. RefreshView copies the parser's Options into the child
 * controls with Refreshing set, so the change handlers ignore those programmatic updates. User
 * edits write back into the parser or its options, set ValueChanged, and ask the embedded control
 * to reload its version and message lists. CanMoveNext is where accumulated changes are applied by
 * rebuilding the parser's outbound raw meta.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class EdiParserOptionsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Set only while RefreshView pushes model values into the controls; every change handler
        /// returns early while it is true, so loading the view is never recorded as a user edit.
        /// </summary>
        protected bool Refreshing = false;
        /// <summary>
        /// Covers edits made in this control only; the public ValueChanged also reports edits made
        /// in the embedded options control.
        /// </summary>
        private bool _valueChanged = false;

        public EdiParserOptionsControlWPF()
        {
            InitializeComponent();
            SubscribeToEventHandlers();
            InitializeFilePathControl();

            // Handlers are detached on Unload so that the child controls stop calling into this
            // editor once it leaves the tree, and attached again on Load.
            Unloaded += UnsubscribeToEventHandlers;
            Loaded += (sender, e) =>
            {
                // Detaching first keeps handlers from being attached twice when Loaded fires after
                // the constructor has already subscribed them.
                UnsubscribeToEventHandlers(sender, e);
                SubscribeToEventHandlers();
                // UnsubscribeToEventHandlers removes itself from Unloaded, so it has to be
                // attached again for the next unload.
                Unloaded += UnsubscribeToEventHandlers;
            };
        }

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            partnerFilePathTextBoxControl.FilePathChanged -= PartnerFilePathTextBoxControl_FilePathChanged;
            checkBoxShowErrorColl.Click -= CheckBoxShowErrorColl_CheckedChanged;
            // The handler detaches itself, so it runs once per load; the Loaded lambda
            // re-registers it.
            Unloaded -= UnsubscribeToEventHandlers;
        }

        private void SubscribeToEventHandlers()
        {
            partnerFilePathTextBoxControl.FilePathChanged += PartnerFilePathTextBoxControl_FilePathChanged;
            checkBoxShowErrorColl.Click += CheckBoxShowErrorColl_CheckedChanged;
        }

        private void InitializeFilePathControl()
        {
            partnerFilePathTextBoxControl.AllowFileEdit = true;
            partnerFilePathTextBoxControl.AllowSkinning = true;
            partnerFilePathTextBoxControl.ApplyControlFormatting = false;
            partnerFilePathTextBoxControl.Description = "Partner Profile";
            partnerFilePathTextBoxControl.FileContextProvider = null;
            partnerFilePathTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
            partnerFilePathTextBoxControl.FileContext = null;
            partnerFilePathTextBoxControl.FilePathLabelText = "File Path:";
            partnerFilePathTextBoxControl.FileTypes = new[] { Core.FileType.Edi };
            partnerFilePathTextBoxControl.FileUsage = Core.FileUsage.Read;
            partnerFilePathTextBoxControl.IsDirectory = false;
            partnerFilePathTextBoxControl.Name = "partnerFilePathTextBoxControl";
            partnerFilePathTextBoxControl.TabIndex = 16;
        }

        private void CheckBoxShowErrorColl_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (Refreshing) return;
            // IsChecked is a nullable bool, so comparing with true maps an indeterminate (null)
            // state to false.
            EdiParser.ShowErrorCollection = checkBoxShowErrorColl.IsChecked == true;
            ValueChanged = true;
        }

        public bool ValueChanged { get => _valueChanged || EdiDocumentOptionsWithMessageControl.ValueChanged;  set => _valueChanged = value; }

        protected DataflowItemDataEdiParserBuilderBase EdiParser => (DataflowItemDataEdiParserBuilderBase)Action;

        public bool CanMoveNext
        {
            get
            {
                // Rebuilding happens only when this control or the embedded options control
                // reported an edit; the getter itself always allows moving on.
                if (ValueChanged)
                {
                    ((DataflowItemDataEdiParser)EdiParser).RebuildOutboundRawMeta();
                }

                return true;
            }
        }

        protected EdiTransactionOptions EdiTransactionOptions
        {
            get => EdiDocumentOptionsWithMessageControl.EdiTransactionOptions;
            set => EdiDocumentOptionsWithMessageControl.EdiTransactionOptions = value;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            Refreshing = true;

            var parserOptions = EdiParser.Options;
            // The parser options get the designer's document context only when they have none yet;
            // an existing context is kept.
            if (parserOptions.FileContext == null)
            {
                parserOptions.FileContext = DesignerContext?.DocumentContext;
            }

            // Hands the parser's options object to the embedded control, so its edits and the
            // edits below go into the same instance.
            EdiTransactionOptions = EdiParser.Options;

            partnerFilePathTextBoxControl.FilePath = EdiTransactionOptions.PartnerFilePath;

            checkBoxShowErrorColl.IsChecked = EdiParser.ShowErrorCollection;

            Refreshing = false;
        }

        private void PartnerFilePathTextBoxControl_FilePathChanged(object sender, EventArgs e)
        {
            try
            {
                if (Refreshing) return;

                EdiTransactionOptions.PartnerFilePath = new SharedResourceFilePath(partnerFilePathTextBoxControl.FilePath);
                // Partner, version and message were chosen from the previous profile and are
                // cleared so no stale selection survives a profile change.
                EdiTransactionOptions.Partner = null;
                EdiTransactionOptions.MessageVersion = null;
                EdiTransactionOptions.Message = null;

                ValueChanged = true;

                // The lists are refilled only after the selections above have been cleared.
                EdiDocumentOptionsWithMessageControl.FillVersions();
                EdiDocumentOptionsWithMessageControl.FillMessageOptions();
            }

            catch (CPException ex)
            {
                // The exception text is used as a format string with the current dialect filling
                // its first placeholder.
                InfoBoxWPF.Show(string.Format(ex.Message, EdiTransactionOptions.Dialect));
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxEdiDocumentSetting.Header = Localizable.Controls.WizardPageEdiParser_groupBoxEdiDocumentSetting_Text;
            checkBoxShowErrorColl.Content = Localizable.Controls.EdiParserOptionsControl_checkBoxShowErrorColl_Text;
        }
    }
}
