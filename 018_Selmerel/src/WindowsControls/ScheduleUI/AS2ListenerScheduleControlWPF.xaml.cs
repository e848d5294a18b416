/*
 * Edits an AS2 listener schedule through a partner combo box and a file-filter text box, both of
 * which write straight into the held schedule object. The constructor loads partner names
 * asynchronously from the certificate manager. The Schedule setter pushes a new schedule's partner
 * and filter into the controls. While code fills the controls it raises the shared
 * _ModifiedByRefresh flag, so the change handlers (attached on Loaded, detached on Unloaded) do
 * not write those values back into the schedule. Picking the "<New Partner>" entry opens an import
 * dialog and reloads the list when the dialog is confirmed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.SchedulerUI;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class AS2ListenerScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        /// <summary>
        /// The schedule being edited; it starts as an empty schedule so the handlers have a target
        /// before the Schedule setter runs.
        /// </summary>
        private AS2ListenerSchedule _Schedule = new AS2ListenerSchedule();

        /// <summary>
        /// True while code fills the controls; it stays set across each await, so the handlers
        /// ignore the events raised by those assignments.
        /// </summary>
        private bool _ModifiedByRefresh;

        public AS2ListenerScheduleControlWPF()
        {
            InitializeComponent();

            Loaded += AS2ListenerScheduleControlWPF_Loaded;
            Unloaded += AS2ListenerScheduleControlWPF_Unloaded;

            // In the designer no partner lookup is made, but the Loaded and Unloaded handlers are
            // already attached above.
            if (DesignMode)
            {
                return;
            }
            FillPartnersCombo();
        }

        private void AS2ListenerScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            textBoxFileFilter.TextChanged += TextBoxFileFilter_TextChanged;
            comboBoxPartners.DropDownClosed += comboBoxPartners_SelectedIndexChangedAsync;
        }
        private void AS2ListenerScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            textBoxFileFilter.TextChanged -= TextBoxFileFilter_TextChanged;
            comboBoxPartners.DropDownClosed -= comboBoxPartners_SelectedIndexChangedAsync;
        }

        private CertificateControlManager _certificateControlManager = new CertificateControlManager();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                if (DesignMode)
                {
                    return;
                }

                // The cast throws InvalidCastException for any schedule that is not an
                // AS2ListenerSchedule.
                _Schedule = (AS2ListenerSchedule)value;
                // Not awaited, so the controls change only after the domain lookup completes,
                // which can be after the setter has returned.
                UpdateControlsAsync();
            }
        }

        /// <summary>
        /// Rebuilds the partner list from scratch; it runs on construction and again after a
        /// partner certificate is imported.
        /// </summary>
        private async void FillPartnersCombo()
        {
            try
            {
                _ModifiedByRefresh = true;

                comboBoxPartners.Items.Clear();

                var partners = await _certificateControlManager.GetAS2Partners();
                // With no partners the combo box stays empty and nothing is selected.
                if (partners == null || partners.Length == 0)
                {
                    return;
                }

                PopulateComboBox(partners);
                // Selects the partner stored in the schedule when it is listed, otherwise the first.
                SetSelectedPartner();
                // The schedule stores an AS2 identifier, so it is first turned into its display
                // domain; that domain is selected only if it is in the list, otherwise the first
                // item stays selected.
                if (_Schedule.Partner != null)
                {
                    var domain = await _certificateControlManager.GetSelectedDomainFromAS2(_Schedule.Partner);
                    if (comboBoxPartners.Items.Contains(domain))
                    {
                        comboBoxPartners.SelectedItem = domain;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        private void PopulateComboBox(string[] partners)
        {
            foreach (var partner in partners)
            {
                comboBoxPartners.Items.Add(partner);
            }
        }

        private void SetSelectedPartner()
        {
            comboBoxPartners.SelectedItem = comboBoxPartners.Items.Count > 0 ? comboBoxPartners.Items[0] : null;
        }

        private async void UpdateControlsAsync()
        {
            try
            {
                _ModifiedByRefresh = true;

                // The stored partner is shown as its domain, and the stored filter goes into the
                // text box, all while the refresh flag suppresses write-back.
                var partner = _Schedule.Partner;
                var domain = await _certificateControlManager.GetSelectedDomainFromAS2(partner);

                comboBoxPartners.SelectedItem = domain;
                textBoxFileFilter.Text = _Schedule.Filter;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        #region Event Handlers
        private void TextBoxFileFilter_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _Schedule.Filter = textBoxFileFilter.Text;
        }

        /// <summary>
        /// Wired to DropDownClosed, so it runs each time the list closes, whether or not the
        /// selection changed; an empty or blank selection is ignored.
        /// </summary>
        private async void comboBoxPartners_SelectedIndexChangedAsync(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || IsSelectedItemEmpty())
            {
                return;
            }

            // The "<New Partner>" entry opens the import dialog instead of being stored as a
            // partner.
            if (comboBoxPartners.SelectedItem.ToString() == "<New Partner>")
            {
                OpenImportPartnersCertificateForm();
                return;
            }

            HandleExistingPartnerSelection();
        }

        private bool IsSelectedItemEmpty()
        {
            return comboBoxPartners.SelectedItem == null ||
                   string.IsNullOrWhiteSpace(comboBoxPartners.SelectedItem.ToString());
        }

        private void OpenImportPartnersCertificateForm()
        {
            // ShowDialog returns a nullable bool; only an explicit true reloads the partner list,
            // and a cancel or null leaves it as it was.
            if (new FormImportPartnersCertificateWPF().ShowDialog().GetValueOrDefault())
            {
                FillPartnersCombo();
            }
        }

        private void HandleExistingPartnerSelection()
        {
            try
            {
                // Maps the displayed domain back to the AS2 identifier that the schedule stores;
                // on failure the error is shown and the previous partner is kept.
                var domainID = _certificateControlManager.GetAS2IDFromPartner(comboBoxPartners.SelectedItem.ToString());

                _Schedule.Partner = domainID;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Sets the two label captions from the localized resources after the base class has
        /// localized its own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelPartner.Content = Localizable.Strings.Partner;
            labelFileFilter.Content = Localizable.Strings.FileFilter;
        }
    }
}
