/*
 * Edits a run-on-submission schedule: the URL, user name and password boxes write straight into
 * the schedule object, and the organization combo box is filled from a submission service once
 * those credentials authenticate. RefreshView pushes the schedule into the controls with
 * _IsRefreshing set, so the change handlers ignore those updates. Organizations load synchronously
 * on refresh, and lazily when the empty drop-down opens. A failed login clears _TryAuthentication,
 * which stops further lazy loads until one of the three credential fields is edited.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Scheduler;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for RunOnSubmissionScheduleControlWPF.xaml
    /// </summary>
    public partial class RunOnSubmissionScheduleControlWPF : IScheduleControl
    {
        private RunOnSubmissionSchedule _Schedule = new RunOnSubmissionSchedule();

        /// <summary>
        /// True only while RefreshView copies the schedule into the controls; every change handler
        /// returns early while it is set, so those assignments are not written back.
        /// </summary>
        private bool _IsRefreshing;
        /// <summary>
        /// Cleared after a failed Connect and set again by any credential edit; the drop-down only
        /// attempts a load while it is true.
        /// </summary>
        private bool _TryAuthentication = true;

        public RunOnSubmissionScheduleControlWPF()
        {
            InitializeComponent();

            // Handlers are attached on Loaded and detached on Unloaded, so each load adds them
            // once and a control that is re-hosted does not collect duplicate subscriptions.
            Loaded += RunOnSubmissionScheduleControlWPF_Loaded;
            Unloaded += RunOnSubmissionScheduleControlWPF_Unloaded;
        }
        
        private void RunOnSubmissionScheduleControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxOrganization.DropDownOpened += ComboBoxOrganization_DropDown;
            textBoxApiUrl.TextChanged += TextBoxApiUrl_TextChanged;
            textBoxApiUserName.TextChanged += TextBoxApiUserName_TextChanged;
            textBoxApiPassword.PasswordChanged += TextBoxApiPassword_TextChanged;
            comboBoxOrganization.SelectionChanged += ComboBoxOrganization_SelectedIndexChanged;
        }

        private void RunOnSubmissionScheduleControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            comboBoxOrganization.DropDownOpened -= ComboBoxOrganization_DropDown;
            textBoxApiUrl.TextChanged -= TextBoxApiUrl_TextChanged;
            textBoxApiUserName.TextChanged -= TextBoxApiUserName_TextChanged;
            textBoxApiPassword.PasswordChanged -= TextBoxApiPassword_TextChanged;
            comboBoxOrganization.SelectionChanged -= ComboBoxOrganization_SelectedIndexChanged;
        }

        public Schedule Schedule
        {
            get => _Schedule;
            set
            {
                // The cast requires a RunOnSubmissionSchedule; any other Schedule subtype throws
                // InvalidCastException here, before the view is refreshed.
                _Schedule = (RunOnSubmissionSchedule) value;
                RefreshView();
            }
        }

        protected override void RefreshView()
        {
            _IsRefreshing = true;
            // Gives the stored URL a trailing slash, e.g. "abc" becomes "abc/", the same rule
            // LoadOrganizations applies; this changes the schedule itself, not just the text box.
            if (_Schedule != null && !string.IsNullOrEmpty(_Schedule.Url) && !_Schedule.Url.EndsWith("/"))
            {
                _Schedule.Url += "/";
            }
            
            textBoxApiUrl.Text = _Schedule.Url;
            textBoxApiUserName.Text = _Schedule.UserName;
            textBoxApiPassword.Password = _Schedule.Password;
            // Runs the load synchronously so the combo box has its items and SelectedValuePath
            // before the saved OrganizationID is applied on the next line; an ID of 0 then selects
            // the placeholder entry.
            AsyncHelpers.RunSyn(LoadOrganizations);

            comboBoxOrganization.SelectedValue = _Schedule.OrganizationID;

            _IsRefreshing = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelOrganization.Content = Localizable.Controls.labelOrganization;
            groupBoxFilter.Header = Localizable.Controls.Filters;
            labelApiUrl.Content = Localizable.Controls.labelUrl;
            labelApiUserName.Content = Localizable.Controls.UserName;
            labelApiPassword.Content = Localizable.Controls.Password;
            groupBoxApiInformation.Header = Localizable.Controls.ApiInformation;
        }

        private void ComboBoxOrganization_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing) return;
            
            // Choosing the placeholder entry stores an ID of 0.
            _Schedule.OrganizationID = ((OrganizationJSONObject)comboBoxOrganization.SelectedItem).Id;
        }

        private void TextBoxApiPassword_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.Password = textBoxApiPassword.Password;
            // Any credential edit re-enables the lazy load that a failed login switched off.
            _TryAuthentication = true;
        }

        private void TextBoxApiUserName_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.UserName = textBoxApiUserName.Text;
            _TryAuthentication = true;
        }

        private void TextBoxApiUrl_TextChanged(object sender, EventArgs e)
        {
            if (_IsRefreshing)
                return;

            _Schedule.Url = textBoxApiUrl.Text;
            _TryAuthentication = true;
        }

        private async void ComboBoxOrganization_DropDown(object sender, EventArgs e)
        {
            if (_IsRefreshing)
                return;

            // Loads only when the list has never been filled and the last attempt did not fail
            // authentication, so reopening the drop-down does not query the service again.
            if (comboBoxOrganization.Items.Count == 0 && _TryAuthentication)
            {
                await LoadOrganizations();
            }
        }

        private async Task LoadOrganizations()
        {
            // Reads WPF controls, so a call from another thread re-runs itself on the dispatcher
            // thread and awaits that inner call.
            if(!Dispatcher.CheckAccess())
            {
                await Dispatcher.InvokeAsync(LoadOrganizations);
                return;
            }
            
            // Values come from the text boxes, not the schedule, and are trimmed; if any of the
            // three is empty, loading is skipped silently and the combo box keeps its current
            // items.
            var url= textBoxApiUrl.Text.Trim();
            var userName = textBoxApiUserName.Text.Trim();
            var password = textBoxApiPassword.Password.Trim();

            try
            {

                if (!string.IsNullOrEmpty(url)
                    && !string.IsNullOrEmpty(userName)
                    && !string.IsNullOrEmpty(password))
                {
                    if(!string.IsNullOrEmpty(url) && !url.EndsWith("/"))
                    {
                        url += "/";
                    }
                    
                    var submissionServiceClient = new SubmissionServiceClient(url);

                    // Check if authentication is success.
                    if (!submissionServiceClient.Connect(userName, password))
                    {
                        InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.InvalidApiUrlOrUserNamePassword.Text);
                        
                        // Stops the drop-down from retrying the same rejected credentials until a
                        // field changes.
                        _TryAuthentication = false;
                        return;
                    }

                    var organizationList = await submissionServiceClient.ReadOrganizationListAsync();
                    
                    // Index 0 becomes a placeholder with Id 0, so a schedule whose OrganizationID
                    // is 0 maps to a visible entry.
                    organizationList.data.Insert(0, new OrganizationJSONObject
                    {
                        Id = 0,
                        Name = "Please Select..."
                    });

                    comboBoxOrganization.ItemsSource = organizationList.data;
                    // With SelectedValuePath set to Id, SelectedValue is read and written as the
                    // organization Id, which RefreshView depends on.
                    comboBoxOrganization.SelectedValuePath = "Id";
                    comboBoxOrganization.DisplayMemberPath = "Name";

                }
            }
            catch (Exception exc)
            {
                // Any exception from connecting or reading the list is shown to the user and not
                // rethrown.
                InfoBoxWPF.ShowError(exc);
            }
        }

       
    }
}
