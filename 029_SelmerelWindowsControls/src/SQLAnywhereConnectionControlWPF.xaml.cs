/*
 * Hosts the SQL Anywhere connection editor: user id and password boxes, an action combo box and
 * five child panels, all editing one shared DatabaseInfo. The combo's selected index is stored as
 * DbInfo's SqlAnywhereAction. Handle passes that same DatabaseInfo to the matching child panel and
 * shows that panel, so the visible panel and both dialog buttons read and write one object.
 * Assigning DbInfo refreshes the boxes and the combo and, once loaded, reselects the panel. Event
 * handlers are attached on Loaded and removed on Unloaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;
using Selmerel.Localization;
using System;
using System.Windows;

namespace Selmerel.WindowsControls
{
    public partial class SQLAnywhereConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        private const string _LOADING = "Loading databases...";
        protected bool _ChangingProgrammatically = false;
        /// <summary>
        /// Set only inside RefreshView, so the user id and password handlers skip the changes it
        /// makes to the boxes.
        /// </summary>
        private bool _Refreshing = false;
        /// <summary>
        /// Starts non-null with the SQL Anywhere provider, so typing works before any DbInfo is
        /// assigned; unlike the child panels, this property has no lazy fallback.
        /// </summary>
        private DatabaseInfo _DbInfo = new DatabaseInfo { DataProvider = DataProviderType.SapSqlAnywhere };

        public bool ShowAdditionalInfo { get; set; } = true;

        public SQLAnywhereConnectionControlWPF()
        {
            InitializeComponent();
            ProviderType = DataProviderType.SapSqlAnywhere;
            enumComboBox1.EnumType = typeof(SqlAnywhereActionEnums);
            // Initial state shows only the first panel; on Loaded this is recomputed from the
            // combo's selection.
            sqlAnywhereConnectRunningdbThisComp1.Visibility = Visibility.Visible;
            sqlAnywhereConnectRunningdbAnotherComp1.Visibility = Visibility.Collapsed;
            sqlAnywhereConnectRunningdbCloud1.Visibility = Visibility.Collapsed;
            sqlAnywhereStartConnectdbThisComp1.Visibility = Visibility.Collapsed;
            sqlAnywhereStartConnectdbAnotherComp1.Visibility = Visibility.Collapsed;

            Loaded += SQLAnywhereConnectionControlWPF_Loaded;
            Unloaded += SQLAnywhereConnectionControlWPF_Unloaded;
        }

        private void SQLAnywhereConnectionControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            // Mirrors the Loaded subscriptions; since each Loaded adds them again, removing them
            // here keeps a control that is unloaded and reloaded at one subscription per event.
            buttonAddConnInfo.Click -= buttonAddConnInfo_Click;
            buttonTestConn.Click -= buttonTestConn_Click;
            textBoxUserid.TextChanged -= TextBoxUserid_TextChanged;
            textBoxPassword.PasswordChanged -= TextBoxPassword_TextChanged;
            enumComboBox1.SelectionChanged -= enumComboBox1_SelectedIndexChanged;
        }

        private void SQLAnywhereConnectionControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            buttonAddConnInfo.Click += buttonAddConnInfo_Click;
            buttonTestConn.Click += buttonTestConn_Click;
            textBoxUserid.TextChanged += TextBoxUserid_TextChanged;
            textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
            enumComboBox1.SelectionChanged += enumComboBox1_SelectedIndexChanged;

            // Panels are reset and the selected action's panel is shown once the control is
            // loaded; RefreshView only does this itself when IsLoaded is already true.
            HideControls();
            Handle();
        }

        private void TextBoxUserid_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.User = textBoxUserid.Text;
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            DbInfo.Password = textBoxPassword.Password;
        }

        private void RefreshView()
        {
            _Refreshing = true;

            textBoxUserid.Text = DbInfo?.User;
            textBoxPassword.Password = DbInfo?.Password;
            // A null DbInfo clears the two boxes and leaves the combo and panels as they were.
            if (DbInfo != null)
            {
                // The enum value is used directly as the combo index, so the enum's order must
                // match the item order; for example, an action of value 1 selects item 1, which
                // Handle maps to the running-on-another-computer panel.
                enumComboBox1.SelectedIndex = (int)DbInfo.SqlAnywhereAction;
                if (IsLoaded)
                {
                    HideControls();
                    Handle();
                }
            }
            _Refreshing = false;
        }

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }

        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        public IProvidesFileContext FileContextProvider { get; set; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;


        private void HideControls()
        {
            sqlAnywhereConnectRunningdbThisComp1.Visibility = Visibility.Collapsed;
            sqlAnywhereConnectRunningdbAnotherComp1.Visibility = Visibility.Collapsed;
            sqlAnywhereConnectRunningdbCloud1.Visibility = Visibility.Collapsed;
            sqlAnywhereStartConnectdbThisComp1.Visibility = Visibility.Collapsed;
            sqlAnywhereStartConnectdbAnotherComp1.Visibility = Visibility.Collapsed;
        }   

        private void enumComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler has no _Refreshing check, so a SelectionChanged raised by RefreshView's
            // SelectedIndex assignment also lands here and writes the same action back.
            DbInfo.SqlAnywhereAction = (SqlAnywhereActionEnums)enumComboBox1.SelectedIndex;
            HideControls();
            Handle();
        }

        /// <summary>
        /// Callers run HideControls first; each case then hands the shared DbInfo to one panel,
        /// whose setter fills its boxes, and makes that panel visible. Any index outside 0 to 4,
        /// such as -1 with nothing selected, leaves every panel collapsed.
        /// </summary>
        private void Handle()
        {
            switch (enumComboBox1.SelectedIndex)
            {
                case 0: //Running database instance on this computer
                    sqlAnywhereConnectRunningdbThisComp1.DbInfo = DbInfo;
                    sqlAnywhereConnectRunningdbThisComp1.Visibility = Visibility.Visible;
                    ChangeButtonPosition(340, 216);
                    break;
                case 1: //Running database instance on another computer
                    sqlAnywhereConnectRunningdbAnotherComp1.DbInfo = DbInfo;
                    sqlAnywhereConnectRunningdbAnotherComp1.Visibility = Visibility.Visible;
                    ChangeButtonPosition(340, 192 + 56);
                    break;
                case 2: //Cloud 
                    sqlAnywhereConnectRunningdbCloud1.DbInfo = DbInfo;
                    sqlAnywhereConnectRunningdbCloud1.Visibility = Visibility.Visible;
                    ChangeButtonPosition(340, 216);
                    break;
                case 3: //Start connect to an additional database on this computer
                    sqlAnywhereStartConnectdbThisComp1.DbInfo = DbInfo;
                    sqlAnywhereStartConnectdbThisComp1.Visibility = Visibility.Visible;
                    ChangeButtonPosition(340, 385 - 72);
                    break;
                case 4: //Start connect to an additional database on another computer
                    sqlAnywhereStartConnectdbAnotherComp1.DbInfo = DbInfo;
                    sqlAnywhereStartConnectdbAnotherComp1.Visibility = Visibility.Visible;
                    ChangeButtonPosition(340, 392 - 72);
                    break;
                default:
                    HideControls();
                    break;
            }
        }

        private void ChangeButtonPosition(int x, int y)
        {
        }

        private void buttonTestConn_Click(object sender, EventArgs e)
        {
            // The tester dialog gets the same DbInfo, including edits made in the visible panel,
            // and AskForDatabaseName decides whether it checks for a database; ShowDialog blocks
            // until the dialog closes.
            var source = new DataSourceTesterFormWPF
            {
                CheckForDatabase = AskForDatabaseName,
                DatabaseInfo = DbInfo
            };

            source.ShowDialog();
        }

        private void buttonAddConnInfo_Click(object sender, EventArgs e)
        {
            // Additional connection settings are edited on the same DbInfo instance, in a modal
            // dialog centered on its owner.
            var source = new FormAdditionalInfoWPF
            {
                CurrentInstance = DbInfo,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            source.ShowDialog();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelUserId.Content = Localizable.Controls.UserId;
            labelPassword.Content = Localizable.Controls.Password;
            labelAction.Content = Localizable.Controls.FileSystemActionControl_label1_Text;
        }
    }
}
