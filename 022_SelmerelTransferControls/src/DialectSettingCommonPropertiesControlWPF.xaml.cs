/*
 * Edits the version and encoding shared by all dialect settings, working on CurrentInstance read
 * as a DialectSetting. RefreshView loads the version list for the settings' dialect name, then
 * copies the stored version and encoding into the two combo boxes. The two change handlers write
 * the user's edits back to the settings object. While RefreshView loads values, _refresh is true,
 * so the change events those loads raise are ignored and not written back.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for DialectSettingsCommonControlWpf.xaml
    /// </summary>
    public partial class DialectSettingsCommonControlWpf : BaseControl_WPF
    {
        /// <summary>
        /// True only while RefreshView is pushing values into the controls, so the handlers do not
        /// echo those values back into the settings.
        /// </summary>
        private bool _refresh;

        public DialectSettingsCommonControlWpf()
        {
            InitializeComponent();
        }

        private DialectSetting Settings => CurrentInstance as DialectSetting;

        private void ComboBoxEncoding1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also returns when CurrentInstance is not a DialectSetting, because the cast then
            // gives null.
            if (_refresh || Settings == null)
            {
                return;
            }

            // The names are compared ignoring case, so a name that differs only in case leaves the
            // stored encoding untouched.
            if (string.Compare(Settings.Encoding, ComboBoxEncoding.SelectedEncodingName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                Settings.Encoding = ComboBoxEncoding.SelectedEncodingName;
            }
        }

        private void ComboBoxVersion_TextChanged(object sender, EventArgs e)
        {
            if (_refresh || Settings == null)
            {
                return;
            }

            Settings.Version = ComboBoxVersion.Text;
        }

        protected override void RefreshView()
        {
            _refresh = true;
            FillVersionCombo();
            ComboBoxVersion.Text = Settings.Version;
            ComboBoxEncoding.SelectedEncodingName = Settings.Encoding;
            _refresh = false;
        }

        private void FillVersionCombo()
        {
            var dialect = Settings.DialectName;
            System.Collections.Generic.List<string> versions = null;
            try
            {
                // If the lookup throws, versions stays null and the combo ends up with no items;
                // the error message goes to the IDE output window instead of propagating.
                versions = EdiPersister.GetDialectInfo(dialect).Versions;
            }
            catch (Exception e)
            {
                IdeManager.Instance.OutputWindow.Add(Localizable.Strings.TPPEditor, e.Message, TraceSeverity.Error);
            }
            // Setting the source to null first makes the combo rebind even when the same list
            // instance comes back again.
            ComboBoxVersion.ItemsSource = null;
            ComboBoxVersion.ItemsSource = versions;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Label1.Content = Localizable.Controls.EdimaintenanceControl_labelVersion_Text;
            Label2.Content = Localizable.Controls.FileReaderOptionsEditor_labelEncoding_Text;
        }
    }
}
