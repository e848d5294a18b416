/*
 * Edits the `PartnerInfo` settings and the custom repository path of an `EdiPartner`, which is
 * taken from `CurrentInstance`. `RefreshView` copies the model into the controls while `_refresh`
 * is set. The change handlers check that flag, so these writes done by code are not copied
 * straight back into the model. When the user edits a control, the new value goes straight into
 * the partner. Text and file path handlers are detached on unload and attached again on load. The
 * checkbox handlers stay attached throughout.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    
    public partial class PartnerInfoSettingsControlWpf : BaseControl_WPF
    {
        /// <summary>
        /// Set only for the length of `RefreshView`. While it is true, every change handler returns
        /// without touching the model.
        /// </summary>
        private bool _refresh = false;
        public PartnerInfoSettingsControlWpf()
        {
            InitializeComponent();
            SetControlProperties();
        }

        private void SetControlProperties()
        {
            TextBoxPartnerName.TextChanged += TextBoxPartnerName_TextChanged;
            checkBoxParseDateTime.Checked += CheckBoxParseDateTime_CheckedChanged;
            checkBoxParseDateTime.Unchecked += CheckBoxParseDateTime_CheckedChanged;
            TextBoxDate.TextChanged += TextBoxDate_TextChanged;
            TextBoxTime.TextChanged += TextBoxTime_TextChanged;
            FilePathRepository.FilePathChanged += FilePathRepository_FilePathChanged;

            Unloaded += OnUnloaded;
            Loaded += OnLoaded;

            // Limits the repository picker to a single file type and adjusts the margin of its
            // text box.
            FilePathRepository.FileTypes = new FileType[] { FileType.ACProgram };
            FilePathRepository.FileTextBoxControl.Margin = new System.Windows.Thickness(4, 4, 4, 0);
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detaching first keeps each handler attached only once when the control loads, since
            // the constructor has already attached them and `Loaded` may fire more than once.
            OnUnloaded(sender, e);
            TextBoxPartnerName.TextChanged += TextBoxPartnerName_TextChanged;
            TextBoxDate.TextChanged += TextBoxDate_TextChanged;
            TextBoxTime.TextChanged += TextBoxTime_TextChanged;
            FilePathRepository.FilePathChanged += FilePathRepository_FilePathChanged;
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBoxPartnerName.TextChanged -= TextBoxPartnerName_TextChanged;
            TextBoxDate.TextChanged -= TextBoxDate_TextChanged;
            TextBoxTime.TextChanged -= TextBoxTime_TextChanged;
            FilePathRepository.FilePathChanged -= FilePathRepository_FilePathChanged;
        }

        private void CheckBoxParseDateTime_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;

            // `IsChecked.Value` assumes the checkbox is never in its indeterminate (null) state.
            this.Partner.PartnerInfo.PreserveDateTime = checkBoxParseDateTime.IsChecked.Value;
            ToggleEnableCustomDateAndTimeFormats(checkBoxParseDateTime.IsChecked.Value);
        }

        private void ToggleEnableCustomDateAndTimeFormats(bool @checked)
        {
            TextBox textBoxCustomDateFormat = this.TextBoxDate;
            TextBox textBoxCustomTimeFormat = this.TextBoxTime;
            // When the preserve option is checked, both labels and both custom format boxes are
            // disabled. When it is unchecked, all four are enabled, because the text boxes copy
            // the label's `IsEnabled`.
            this.Label3.IsEnabled = this.Label2.IsEnabled = !@checked;
            textBoxCustomTimeFormat.IsEnabled = textBoxCustomDateFormat.IsEnabled = this.Label3.IsEnabled;
        }

        /// <summary>
        /// Null when `CurrentInstance` is not an `EdiPartner`, so every handler and `RefreshView`
        /// here need a partner to be bound.
        /// </summary>
        EdiPartner  Partner => CurrentInstance as EdiPartner;

        private void FilePathRepository_FilePathChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;

            this.Partner.CustomRepositoryPath = FilePathRepository.FilePath.Path;
        }

        private void TextBoxTime_TextChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;

            Partner.PartnerInfo.CustomTimeFormat = TextBoxTime.Text;
        }

        private void TextBoxDate_TextChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;

            Partner.PartnerInfo.CustomDateFormat = TextBoxDate.Text;
        }

        private void TextBoxPartnerName_TextChanged(object sender, EventArgs e)
        {
            if (_refresh)
                return;

            this.Partner.PartnerInfo.PartnerName = TextBoxPartnerName.Text;
        }

        protected override void RefreshView()
        {
            _refresh = true;

            this.checkBoxParseDateTime.IsChecked = Partner.PartnerInfo.PreserveDateTime;
            this.TextBoxPartnerName.Text = Partner.PartnerInfo.PartnerName;
            this.TextBoxDate.Text = Partner.PartnerInfo.CustomDateFormat;
            this.TextBoxTime.Text = Partner.PartnerInfo.CustomTimeFormat;
            this.FilePathRepository.FilePath = new FilePath(Partner.CustomRepositoryPath, true);
            // The enabled state of the format fields is applied directly here, because the
            // checkbox handlers return early while `_refresh` is true.
            ToggleEnableCustomDateAndTimeFormats(checkBoxParseDateTime.IsChecked.Value);

            _refresh = false;
        }

        protected override void LocalizeStrings()
        {
            // The base strings are set first, then the three labels get their localized text.
            base.LocalizeStrings();

            Label1.Content = Localizable.Controls.EdiPartnerInfoSettingsControl_Label1;

            Label2.Content = Localizable.Controls.EdiPartnerInfoSettingsControl_Label2;

            Label3.Content = Localizable.Controls.EdiPartnerInfoSettingsControl_Label3;

        }
    }
}
