/*
 * Edits a RunOnSubmissionSchedule through API address and credential boxes plus an organization
 * drop-down. Setting Schedule fills the controls via RefreshView, and the change handlers then
 * write each edit straight back into that same schedule object. The organization list is fetched
 * from a SubmissionServiceClient using the typed credentials, either during a refresh or when the
 * empty drop-down is opened. One flag silences the handlers while the view is being filled.
 * Another stops repeated login attempts after a failure until a credential changes.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Scheduler;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public partial class RunOnSubmissionScheduleControl : BaseUserControl, IScheduleControl
    {
        #region Fields

        /// <summary>
        /// True while RefreshView writes into the controls, so the change handlers do not echo
        /// those writes back into the schedule or re-enable login attempts.
        /// </summary>
        private bool _IsRefreshing;
        private RunOnSubmissionSchedule _Schedule = new RunOnSubmissionSchedule();
        /// <summary>
        /// Cleared after a failed login and set again by any credential edit; while false, opening
        /// the empty drop-down does not contact the service.
        /// </summary>
        private bool _TryAuthentication = true;

        #endregion

        #region Constructors

        public RunOnSubmissionScheduleControl()
        {
            InitializeComponent();

            comboBoxOrganization.DropDown += ComboBoxOrganization_DropDown;
            textBoxApiUrl.TextChanged += TextBoxApiUrl_TextChanged;
            textBoxApiUserName.TextChanged += TextBoxApiUserName_TextChanged;
            textBoxApiPassword.TextChanged += TextBoxApiPassword_TextChanged;
            comboBoxOrganization.SelectedIndexChanged += ComboBoxOrganization_SelectedIndexChanged;
        }
        #endregion

        #region Methods

        private void RefreshView()
        {
            _IsRefreshing = true;

            if (_Schedule != null && !string.IsNullOrEmpty(_Schedule.Url) && !_Schedule.Url.EndsWith("/"))
            {
                _Schedule.Url = $"{_Schedule.Url}/";
            }

            textBoxApiUrl.Text = _Schedule.Url;
            textBoxApiUserName.Text = _Schedule.UserName;
            textBoxApiPassword.Text = _Schedule.Password;
            // Loading comes before choosing the value, since SelectedValue can only match an Id in
            // the freshly bound list.
            LoadOrganizations();
            comboBoxOrganization.SelectedValue = _Schedule.OrganizationID;



            _IsRefreshing = false;
        }

        private void ComboBoxOrganization_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;

            // Choosing the inserted placeholder stores Id 0.
            _Schedule.OrganizationID = ((OrganizationJSONObject)comboBoxOrganization.SelectedItem).Id;
        }

        private void TextBoxApiPassword_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.Password = textBoxApiPassword.Text;

            _TryAuthentication = true;
        }

        private void TextBoxApiUserName_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.UserName = textBoxApiUserName.Text;

            _TryAuthentication = true;
        }

        private void TextBoxApiUrl_TextChanged(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.Url = textBoxApiUrl.Text;

            _TryAuthentication = true;
        }

        private void ComboBoxOrganization_DropDown(object sender, System.EventArgs e)
        {
            if (_IsRefreshing)
                return;

            // Only an empty list triggers a fetch, so once organizations are bound, later
            // credential edits do not reload them here.
            if (comboBoxOrganization.Items.Count == 0 && _TryAuthentication)
            {
                LoadOrganizations();
            }
        }

        private void LoadOrganizations()
        {
            var apiUrl = textBoxApiUrl.Text.Trim();
            var apiUserName = textBoxApiUserName.Text.Trim();
            var apiPassword = textBoxApiPassword.Text.Trim();
            try
            {
                // If any trimmed field is blank, nothing is fetched and the drop-down keeps its
                // current contents.
                if (!string.IsNullOrEmpty(apiUrl) && !string.IsNullOrEmpty(apiUserName) && !string.IsNullOrEmpty(apiPassword))
                {
                    if (!string.IsNullOrEmpty(apiUrl) && !apiUrl.EndsWith("/"))
                    {
                        apiUrl = $"{apiUrl}/";
                    }

                    var client = new SubmissionServiceClient(apiUrl);

                    // A rejected login shows a message and blocks retries from the drop-down until
                    // a credential is edited.
                    if (!client.Connect(apiUserName, apiPassword))
                    {
                        InfoBox.ShowError(Localizable.Messages.InvalidApiUrlOrUserNamePassword.Text);
                        _TryAuthentication = false;
                        return;
                    }

                    // Waits synchronously on the asynchronous read, so the control is held up
                    // until the list arrives.
                    var organizationList = client.ReadOrganizationListAsync().Result;

                    // A placeholder with Id 0 goes first so the list starts with no real
                    // organization chosen.
                    organizationList.data.Insert(0, new OrganizationJSONObject { Id = 0, Name = "Please Select..." });
                    comboBoxOrganization.DataSource = organizationList.data;
                    comboBoxOrganization.ValueMember = "Id";
                    comboBoxOrganization.DisplayMember = "Name";
                }
            }
            catch (Exception ex)
            {
                // Failures from connecting, reading or binding are shown in a message box instead
                // of being thrown to the caller.
                InfoBox.ShowError(ex);
            }
        }
        #endregion

        #region IScheduleControl Implementation

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // Any other Schedule subtype fails this cast with InvalidCastException.
                _Schedule = (RunOnSubmissionSchedule)value;
                RefreshView();
            }
        }
        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelOrganization.Text = Localizable.Controls.labelOrganization;
            groupBoxFilter.Text = Localizable.Controls.Filters;
            labelApiUrl.Text = Localizable.Controls.labelUrl;
            labelApiUserName.Text = Localizable.Controls.UserName;
            labelApiPassword.Text = Localizable.Controls.Password;
            groupBoxApiInformation.Text = Localizable.Controls.ApiInformation;
        }
    }
}
