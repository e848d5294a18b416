/*
 * Edits the email source and filters of an email-drop schedule. Editing happens through a
 * connection combo box and three filter text boxes, each writing straight into the schedule held
 * in _Schedule. Assigning Schedule replaces that object and calls RefreshView, which copies its
 * values back into the controls. The Refreshing flag is raised around that copy so the change
 * handlers, which fire when the controls are set in code, do not write the values back into the
 * schedule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls.ScheduleUI
{
    /// <summary>
    /// Interaction logic for RunOnEmailDropScheduleControlWPF.xaml
    /// </summary>
    public partial class RunOnEmailDropScheduleControlWPF : BaseUserControlWPF, IScheduleControl
    {
        /// <summary>
        /// True only while RefreshView runs; every change handler returns early while it is set.
        /// </summary>
        private bool Refreshing = false;
        private RunOnEmailDropSchedule _Schedule { get; set; }

        public RunOnEmailDropScheduleControlWPF()
        {
            InitializeComponent();
            comboBoxEmailConnection.FillEmailConnectionsList();
            comboBoxEmailConnection.OnRefreshLabelUrl += ComboBoxEmailConnection_OnRefreshLabelUrl;
            comboBoxEmailConnection.OnEmailSelectedConnectionChanged += ComboBoxEmailConnection_OnEmailSelectedConnectionChanged;
            textBoxFromFilter.TextChanged +=TextBoxFromFilter_TextChanged;
            textBoxSubjectFilter.TextChanged +=TextBoxSubjectFilter_TextChanged;
            textBoxBodyFilter.TextChanged +=TextBoxBodyFilter_TextChanged;
        }

        private void TextBoxBodyFilter_TextChanged(object sender, EventArgs e)
        {
            if (Refreshing) return;
               _Schedule.EmailFilters.Body = textBoxBodyFilter.Text;
        }

        private void TextBoxSubjectFilter_TextChanged(object sender, EventArgs e)
        {
            if (Refreshing) return;
            _Schedule.EmailFilters.SubjectFilter = textBoxSubjectFilter.Text;
        }

        private void TextBoxFromFilter_TextChanged(object sender, EventArgs e)
        {
            if (Refreshing) return;
            _Schedule.EmailFilters.FromFilter = textBoxFromFilter.Text;
        }

        /// <summary>
        /// Looks up the newly selected name among the current user's email connections and stores
        /// the matching info on the schedule. If several share the name, the last match wins; if
        /// none match, the previous connection stays.
        /// </summary>
        private void ComboBoxEmailConnection_OnEmailSelectedConnectionChanged(string emailConnectionName)
        {
            if (Refreshing) return;
            foreach (var info in Server.GetEmailConnections(JaldaLinContext.Client.UserContext.ToUserInfo().UserName))
            {
                if ((emailConnectionName == info.sharedConnectionName))
                {
                    _Schedule.EmailConnectInfo = info;
                }
            }
        }

        private void ComboBoxEmailConnection_OnRefreshLabelUrl()
        {
            RefreshUrlLabel();
        }

        private void RefreshUrlLabel()
        {
            // The null-conditional leaves the label empty when the schedule has no email
            // connection yet.
            labelEmailConnection.Content = ((WebConnectInfo)_Schedule.EmailConnectInfo)?.Detail;
        }
        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            {
                // The cast throws for any schedule that is not a RunOnEmailDropSchedule, and
                // RenameDroppedFile is forced off before the controls are refreshed.
                var s = (RunOnEmailDropSchedule)value;
                s.RenameDroppedFile = false;
                _Schedule = s;
                RefreshView();
            }
        }

        private void RefreshFilters()
        {
            textBoxFromFilter.Text = _Schedule.EmailFilters.FromFilter;
            textBoxBodyFilter.Text = _Schedule.EmailFilters.Body;
            textBoxSubjectFilter.Text = _Schedule.EmailFilters.SubjectFilter;
        }

        protected override void RefreshView()
        {
            Refreshing = true;
            // The shared connection name must be stored on the combo box before
            // SetSharedConnectionValue applies it.
            comboBoxEmailConnection.EmailSharedConnection = _Schedule.EmailConnectInfo?.sharedConnectionName;
            comboBoxEmailConnection.SetSharedConnectionValue();
            RefreshUrlLabel();
            RefreshFilters();
            Refreshing = false;
        }
    }
}
