/*
 * Edits the source EDI settings held in an EdiTransactionOptions instance: either a trade partner
 * profile file, or an explicit dialect and message version. RefreshView loads the options into the
 * controls with _Refreshing set, so the change handlers skip those updates. User edits write
 * straight into Options and, for profile and dialect changes, raise DialectChanged and
 * DialectValidatedFromSourceFile for listeners outside this control. The use-partner-profile check
 * box decides which of the two input panels is visible. The version list is filled only when
 * FillVersions is called, not by RefreshView.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class EdiSourceDocumentSettingsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public event EventHandler DialectChanged;

        public event EventHandler DialectValidatedFromSourceFile;

        /// <summary>
        /// Raised after the profile check box or the dialect combo changes, so listeners can
        /// revalidate against the current source settings.
        /// </summary>
        public void OnDialectValidatedFromSourceFile(EventArgs e)
        {
            DialectValidatedFromSourceFile?.Invoke(this, e);
        }

        public void OnDialectChanged(EventArgs e)
        {
            DialectChanged?.Invoke(this, e);
        }

        protected bool _Refreshing = false;
        private DesignerContext _DesignerContext;
        private const string DisplayName = "DisplayName";

        public DesignerContext DesignerContext
        {
            get { return _DesignerContext; }
            set { _DesignerContext = value; }
        }

        public EdiSourceDocumentSettingsControlWPF()
        {
            InitializeComponent();
            SetFilePathTextBoxProperties();
            SubscribeToEventHanlders();

			// Unlike Loaded, this registration is made once; UnsubscribeToEventHandlers does not
			// remove itself, so it stays attached across loads.
			Unloaded += UnsubscribeToEventHandlers;
			// Detaching before subscribing keeps each handler attached at most once when Loaded
			// follows the constructor's own subscription.
			Loaded += (s, e) => { UnsubscribeToEventHandlers(s, e); SubscribeToEventHanlders(); };
		}

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
			filePathTextBoxAndButtonControl2.FilePathChanged -= filePathTextBoxAndButtonControl2_FilePathChanged;
			checkBoxUsePartnerProfile.Click -= CheckBoxUsePartnerProfile_CheckedChanged;
			comboBoxDialect.SelectionChanged -= ComboBoxDialect_SelectedIndexChanged;
			comboBoxVersion.SelectionChanged -= ComboBoxVersion_SelectedIndexChanged;
		}

		private void SetFilePathTextBoxProperties()
        {
            filePathTextBoxAndButtonControl2.FileTypes = new[] { FileType.Edi, FileType.Json };
            filePathTextBoxAndButtonControl2.FileUsage = FileUsage.Read;
        }

        private void SubscribeToEventHanlders()
        {
            filePathTextBoxAndButtonControl2.FilePathChanged += filePathTextBoxAndButtonControl2_FilePathChanged;
            checkBoxUsePartnerProfile.Click += CheckBoxUsePartnerProfile_CheckedChanged;
            comboBoxDialect.SelectionChanged += ComboBoxDialect_SelectedIndexChanged;
            comboBoxVersion.SelectionChanged += ComboBoxVersion_SelectedIndexChanged;
        }

        public bool ValueChanged { get; set; }

        public EdiTransactionOptions Options
        {
            get { return (EdiTransactionOptions)CurrentInstance; }
            set { CurrentInstance = value; }
        }

        protected void filePathTextBoxAndButtonControl2_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // While the path text box has focus, a path that does not name an existing file is
            // ignored and nothing is stored.
            if (filePathTextBoxAndButtonControl2.isFilePathTextBoxFocused && !filePathTextBoxAndButtonControl2.FilePath.FileExists(false))
            {
                return;
            }

            // Validation only shows a message; the path is stored below whether or not it passed.
            VerifyPartnerFilePath();

            Options.PartnerFilePath = new SharedResourceFilePath(filePathTextBoxAndButtonControl2.FilePath);
            // The partner selected earlier belongs to the old profile, so it is cleared.
            Options.Partner = null;
            ValueChanged = true;
        }

        public void IsFileTPP(string filePath) 
        {
	        // Only the file type is checked; for example a JSON file, which the picker accepts,
	        // produces the "could not open" message here.
	        if (filePath.GetFileType() != FileType.Edi)
			{
				InfoBoxWPF.ShowValidation(String.Format(Localizable.Messages.CouldNotOpenP0P1.Text, Path.GetFullPath(filePath), "Trade Partner Profile"));
			}
        }

        private void VerifyPartnerFilePath()
        {
	        // An empty path is left without any message.
	        if (string.IsNullOrEmpty(filePathTextBoxAndButtonControl2.FilePath.ToString()))
		        return;

	        if (filePathTextBoxAndButtonControl2.FilePath.FileExists(false))
			{
				IsFileTPP(filePathTextBoxAndButtonControl2.FilePath.ToString());
				return;
			}

	        InfoBoxWPF.ShowValidation(String.Format(Localizable.Messages.CouldNotFindTheFileP0.Text, Path.GetFullPath(filePathTextBoxAndButtonControl2.FilePath.ToString())));
        }

        private void ToggleSourceInfoControlsVisibility()
        {
            bool value = checkBoxUsePartnerProfile.IsChecked.Value;
            panelUsePartnerProfile.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            panelDialectAndVersion.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Unchecking clears the profile path; in both cases the previously chosen partner is
        /// dropped.
        /// </summary>
        private void CheckBoxUsePartnerProfile_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.Partner = null;
            if (!checkBoxUsePartnerProfile.IsChecked.Value)
            {
                filePathTextBoxAndButtonControl2.FilePath = null;
            }
            Options.UsePartnerProfile = checkBoxUsePartnerProfile.IsChecked.Value;

            // DialectChanged is raised only when switching to explicit dialect input, while
            // DialectValidatedFromSourceFile is raised on every change.
            if (!Options.UsePartnerProfile)
            {
                OnDialectChanged(e);
            }

            ToggleSourceInfoControlsVisibility();

            OnDialectValidatedFromSourceFile(e);
        }

        private void ComboBoxDialect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // A new dialect invalidates anything read from a source file and the dialect provider,
            // so both are reset before listeners are notified.
            Options.SourceFileInfoSet = false;
            Options.EdiDialectType = (EdiDialects)comboBoxDialect.CurrentEnumValue;
            Options.DialectProvider = null;
            OnDialectChanged(e);
            OnDialectValidatedFromSourceFile(e);
        }

        private void ComboBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // With no selected item the stored version becomes null.
            Options.MessageVersion = comboBoxVersion.SelectedItem?.ToString();
        }

        public void FillVersions()
        {
            // The earlier flag is restored rather than cleared, so FillVersions can run inside a
            // refresh without ending it early.
            bool previousState = _Refreshing;
            _Refreshing = true;
            // The old list is detached first; with _Refreshing set, the selection changes this
            // causes are not written to Options.
            comboBoxVersion.ItemsSource = null;
            var versions = EdiPersister.GetDialectInfo(Options.EdiDialectType.ToString()).Versions;
            comboBoxVersion.ItemsSource = versions;
            SetCurrentVersion();
            _Refreshing = previousState;
        }

        private void SetCurrentVersion()
        {
            try
            {
                // IndexOf returns -1 when the stored version is not in the new list, which leaves
                // nothing selected.
                comboBoxVersion.SelectedIndex = comboBoxVersion.Items.IndexOf(Options.MessageVersion);
            }
            catch
            {
                comboBoxVersion.SelectedIndex = -1;
            }
        }

        protected override void RefreshView()
        {
            try
            {
                _Refreshing = true;
                filePathTextBoxAndButtonControl2.FilePath = Options.PartnerFilePath;

                // The enum type must be set before CurrentEnumValue so the combo can hold the
                // dialect value.
                comboBoxDialect.EnumType = typeof(EdiDialects);

                checkBoxUsePartnerProfile.IsChecked = Options.UsePartnerProfile;
                comboBoxDialect.CurrentEnumValue = Options.EdiDialectType;
                ToggleSourceInfoControlsVisibility();
            }

            finally
            {
                // Cleared in finally so a failure while loading does not leave every change
                // handler disabled.
                _Refreshing = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label2.Content = Localizable.Controls.EdiSourceOptionsControl_label2_Text;
        }
    }
}
