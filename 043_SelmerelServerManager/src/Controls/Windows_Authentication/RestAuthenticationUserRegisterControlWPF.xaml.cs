/*
 * Lets a user pick email addresses from a directory lookup and register them through a
 * UserAuthenticationRequestHandlerBase. InitializeHandler must run before
 * InitializeRestAuthenticationUserRegisterAsync, which loads the handler's users, fetches
 * directory emails, keeps well-formed ones that have no user yet, and fills the combo box.
 * _unRegisteredUserEmail maps each candidate email to whether it is in the grid. Picking an email
 * adds it to the collection bound to the grid and sets its flag; removing a row clears the flag
 * through CollectionChanged. Register sends each grid email to the handler, then raises
 * OnUserSaved with the users the handler can resolve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.ServerManager.Controls.Windows_Authentication
{
    /// <summary>
    /// Interaction logic for RestAuthenticationUserRegisterControlWPF.xaml
    /// </summary>
    
    public partial class RestAuthenticationUserRegisterControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// True while the grid is shown instead of the empty label, so SetUserPanel is not
        /// repeated.
        /// </summary>
        private bool _userPanelSet;
        public RegistrationCompleted OnUserSaved;
        /// <summary>
        /// True when the grid holds at least one row; it drives registerButton.IsEnabled.
        /// </summary>
        private bool _isEntryAdded = false;
        /// <summary>
        /// Key is a candidate email; value is true while that email is in the grid. Only AddUser
        /// adds directory emails, after validating them.
        /// </summary>
        private readonly Dictionary<string, bool> _unRegisteredUserEmail = new Dictionary<string, bool>();
        /// <summary>
        /// Created in InitializeGrid from the constructor, so it exists before OnLoaded subscribes
        /// to its changes.
        /// </summary>
        private ObservableCollection<StringWrapper> _observableUserIds;
        public UserAuthenticationRequestHandlerBase Handler { get; set; }

        /// <summary>
        /// Copied from Handler.IsBadRequest, and also set true when the directory fetch returns
        /// null or throws; while true the fetch is skipped.
        /// </summary>
        public bool IsBadRequest { get; private set; }

        /// <summary>
        /// Becomes true once any email from the directory list is processed, even if none was kept.
        /// </summary>
        private bool IsDataLoaded { get; set; }

        public RestAuthenticationUserRegisterControlWPF()
        {
            InitializeComponent();
            InitializeGrid();
            // Handlers are attached on Loaded and detached on Unloaded, so a control loaded more
            // than once does not receive each event twice.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Starts with the empty label shown and registration disabled.
            SetInitialDataOfPanel();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            comboBox.PreviewKeyDown += ComboBox_PreviewKeyDown;
            comboBox.KeyDown += ComboBox_KeyDown;
            comboBox.DropDownClosed += ComboBox_DropDownClosed;
            comboBox.SelectionChanged += ComboBoxOnSelectionChanged;
            registerButton.Click += RegisterBtn_Click;
            _observableUserIds.CollectionChanged += ObservableUserIdsOnCollectionChanged;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            comboBox.PreviewKeyDown -= ComboBox_PreviewKeyDown;
            comboBox.KeyDown -= ComboBox_KeyDown;
            comboBox.DropDownClosed -= ComboBox_DropDownClosed;
            comboBox.SelectionChanged -= ComboBoxOnSelectionChanged;
            registerButton.Click -= RegisterBtn_Click;
            _observableUserIds.CollectionChanged -= ObservableUserIdsOnCollectionChanged;
        }
        private void VerifyPrerequisites()
        {
            // Handler must already be set; this runs from InitializeHandler right after
            // assignment.
            IsBadRequest = Handler.IsBadRequest();
        }
        
        public void InitializeHandler(UserAuthenticationRequestHandlerBase userAuthenticationRequestHandler)
        {
            Handler = userAuthenticationRequestHandler;
            VerifyPrerequisites();
        }

        private void SetInitialDataOfPanel()
        {
            emptyLabel.Content = Strings.RestUserAuthenticationEmptyDataGridViewLabelText;
            userListDataGridView.Visibility = Visibility.Collapsed;
            emptyLabel.Visibility = Visibility.Visible;
            registerButton.IsEnabled = false;
            _userPanelSet = false;
        }

        private void SetUserPanel()
        {
            userListDataGridView.Visibility = Visibility.Visible;
            emptyLabel.Visibility = Visibility.Collapsed;
            _userPanelSet = true;
        }

        private void InitializeGrid()
        {
            var userEmail = Strings.WindowsAuthenticationUserEmailIdColumn;

            userListDataGridView.AddTextColumn(userEmail, nameof(StringWrapper.Value), true);
            // A star width of 1 makes the single email column fill the grid.
            userListDataGridView.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            _observableUserIds = new ObservableCollection<StringWrapper>();

            userListDataGridView.ItemsSource = _observableUserIds;
        }

        private void UpdateGridItemSource(string userEmail)
        {
            _observableUserIds.Add(new StringWrapper(userEmail));
        }

        private void AddSelectedUserEmailToDataGridView()
        {
            try
            {
                // SelectedItem is one of the strings added in AddEmailsInCollection; with no
                // selection it is null and nothing happens.
                string selectedUserEmail = comboBox?.SelectedItem?.ToString();
                
                if (!string.IsNullOrWhiteSpace(selectedUserEmail))
                {
                    AddUserEmailInDataGridView(selectedUserEmail);
                    // The flag is set after the add, because AddUserEmailInDataGridView only
                    // accepts emails whose flag is still false.
                    UpdateUnregisteredUserEmailStatus(selectedUserEmail, true);
                    // Setting SelectedIndex to -1 raises SelectionChanged, which returns early for
                    // -1; a later Enter or drop-down close then finds no selection.
                    ClearComboBoxSelection();
                }
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void ClearComboBoxSelection()
        {
            comboBox.SelectedIndex = -1;
            comboBox.Refresh();
        }

        private void AddUserEmailInDataGridView(string userEmail)
        {
            // Emails that are not candidates, or are already in the grid, are ignored, so the same
            // email cannot appear twice.
            if (!_unRegisteredUserEmail.ContainsKey(userEmail) || _unRegisteredUserEmail[userEmail])
            {
                return;
            }
            // Once Loaded has subscribed, this Add raises CollectionChanged, which also runs
            // SetEntryAddedStatus before the explicit call below.
            UpdateGridItemSource(userEmail);
            userListDataGridView.Refresh();
            SetEntryAddedStatus();
        }

        private void SetEntryAddedStatus()
        {
            // Removing the last row gives Count 0, which disables registration and brings back the
            // empty label.
            _isEntryAdded = _observableUserIds.Count > 0;
            registerButton.IsEnabled = _isEntryAdded;

            if (_isEntryAdded && !_userPanelSet)
            {
                SetUserPanel();
            }
            else if (!_isEntryAdded)
            {
                SetInitialDataOfPanel();
            }
        }

        private void ObservableUserIdsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals clear flags, so a removed email can be picked again; every action
            // refreshes the panel state.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var oldItems = e.OldItems;

                if (oldItems != null)
                {
                    foreach (var oldItem in oldItems)
                    {
                        if (oldItem is StringWrapper stringWrapper)
                        {
                            var userEmail = stringWrapper.Value;
                            UpdateUnregisteredUserEmailStatus(userEmail, false);
                        }
                    }
                }
            }

            SetEntryAddedStatus();
        }

        private void ComboBoxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 follows ClearComboBoxSelection; returning avoids calling ToString on a null
            // SelectedItem.
            if (comboBox.SelectedIndex == -1)
            {
                return;
            }

            try
            {
                // The grid is shown as soon as a non-blank email is selected, before it is added.
                if (string.IsNullOrWhiteSpace(comboBox.SelectedItem.ToString()) && IsDataGridEmpty())
                {
                    SetInitialDataOfPanel();
                }
                else if (!_userPanelSet)
                {
                    SetUserPanel();
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private bool IsDataGridEmpty()
        {
            return userListDataGridView.Items.Count == 0;
        }

        private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs keyEventArgs)
        {
            try
            {
                switch (keyEventArgs.Key)
                {
                    // An unmodified letter key opens the drop-down; letters typed with Shift, Ctrl
                    // or Alt do not.
                    case >= System.Windows.Input.Key.A and <= System.Windows.Input.Key.Z
                        when System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.None:
                        comboBox.IsDropDownOpen = true;
                        break;
                }

                // Only Enter goes on to add the current selection.
                if (keyEventArgs.Key != System.Windows.Input.Key.Enter)
                {
                    return;
                }

                AddSelectedUserEmailToDataGridView();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private void ComboBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Handled in the preview phase so the selection is cleared before the combo box
            // handles Escape itself.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                ClearComboBoxSelection();
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                // Closing the drop-down adds whatever is selected; the selection is cleared
                // afterward, so a later Enter adds nothing more.
                AddSelectedUserEmailToDataGridView();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }


        private async void RegisterBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // RegisterUsers catches its own exceptions, so OnUserSaved is still raised after a
                // failed registration.
                await RegisterUsers();
                OnUserSaved?.Invoke(GetAllSelectedUsers());
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        public async Task RegisterUsers()
        {
            try
            {
                // Registrations are awaited one at a time in grid order; an exception ends the
                // loop, leaves the remaining emails unregistered, and is shown as a toast.
                foreach (var observableUserId in _observableUserIds)
                {
                    var email = observableUserId.Value;
                    await Handler.RegisterUser(email);
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private IEnumerable<User> GetAllSelectedUsers()
        {
            // The query is lazy: TryGetUser runs whenever the result is enumerated, and only
            // emails flagged as in the grid are included.
            return _unRegisteredUserEmail
                .Where(kvp => kvp.Value)
                .Select(kvp => kvp.Key)
                .Select(Handler.TryGetUser)
                .Where(user => user != null);
        }

        public async Task InitializeRestAuthenticationUserRegisterAsync()
        {
            // Users are loaded first so TryGetUser can drop already registered emails; the combo
            // box is filled last from the dictionary.
            LoadUsers();
            await InitializeUserEmailListAsync();
            AddDataItemsInComboBox();
        }

        private void LoadUsers()
        {
            Handler.LoadUsers();
        }

        private async Task InitializeUserEmailListAsync()
        {
            try
            {
                // A non-empty dictionary means the emails were already fetched, so a repeated call
                // does not query the directory again.
                if (IsBadRequest || _unRegisteredUserEmail.Any())
                {
                    return;
                }
                
                var usersEmailList = await Handler.GetAllUsersInActiveDirectoryAsync();

                if (usersEmailList == null)
                {
                    // A null list is treated like a bad request and leaves the dictionary empty.
                    IsBadRequest = true;
                    return;
                }

                AddUnRegisteredUserEmail(usersEmailList);
            }
            catch (Exception ex)
            {
                HandleInitializationError(ex);
            }
        }

        private void HandleInitializationError(Exception ex)
        {
            ToastNotification.ShowError(ex);
            IsBadRequest = true;
        }

        private void AddUnRegisteredUserEmail(IEnumerable<string> usersEmailList)
        {
            foreach (var email in usersEmailList)
            {
                var userObject = Handler.TryGetUser(email);

                AddUser(userObject, email);
                // Set inside the loop, so it stays false when the list is empty.
                IsDataLoaded = true;
            }
        }

        private void AddUser(User userObject, string email)
        {
            if (!IsUserValid(userObject, email))
            {
                return;
            }

            _unRegisteredUserEmail.Add(email, false);
        }

        private bool IsUserValid(User user, string email)
        {
            // An email is kept only when the handler has no user for it, it is not already a key,
            // and it matches the pattern.
            return user == null && !_unRegisteredUserEmail.ContainsKey(email) && IsEmailFormatValid(email);
        }

        private bool IsEmailFormatValid(string email)
        {
            const string pattern = @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$";
            var regex = new Regex(pattern);
            var match = regex.Match(email);

            return match.Success;
        }

        private void AddDataItemsInComboBox()
        {
            try
            {
                AddEmailsInCollection();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private void AddEmailsInCollection()
        {
            // Clearing first keeps repeated calls from duplicating items; only emails not in the
            // grid and not blank are listed.
            comboBox.Items.Clear();
            foreach (var kvp in _unRegisteredUserEmail)
            {
                if (!kvp.Value && !string.IsNullOrWhiteSpace(kvp.Key))
                {
                    var userName = kvp.Key;
                    comboBox.Items.Add(userName);
                }
            }
        }

        private void UpdateUnregisteredUserEmailStatus(string email, bool status)
        {
            // Indexer assignment overwrites an existing flag or adds the key when it is missing.
            _unRegisteredUserEmail[email] = status;
        }

        public bool IsDataFetched()
        {
            return IsDataLoaded;
        }

        public bool IsServerUnAvailable()
        {
            // "is { }" is a non-null check; a null Current or ServerInfo makes both comparisons
            // false.
            var isServerNotConnected = JaldaLinContext.Client.Servers is { } &&
                                       JaldaLinContext.Client.Servers.Current?.ServerInfo?.Status == ServerMonitoringStatus.Disconnected;

            var isServerUnAvailable = JaldaLinContext.Client.Servers is { } &&
                                      JaldaLinContext.Client.Servers.Current?.ServerInfo?.Status ==
                                      ServerMonitoringStatus.NotReachable;

            return isServerNotConnected || isServerUnAvailable;
        }

        public string GetServerUnAvailableError()
        {
            // The server address from GetServerUri is placed into the localized message.
            return string.Format(Strings.ServerNotAvailableMessage, GetServerUri());
        }

        public string GetServerUri()
        {
            // For AzureAuthentication the address comes from the cluster settings instead of the current
            // server URI.
            if (Handler.UserAuthenticationProvider == UserAuthenticationProvider.AzureAuthentication)
            {
               return JaldaLinContext.Client.Servers?.Current?.ClusterSettings.WindowsAuthAddress;
            }

            return JaldaLinContext.Client.Servers?.CurrentServerUri;
        }

        public string GetUnConfiguredError()
        {
            return Handler.GetSettingsUnConfiguredError();
        }

        public bool IsClusterSettingsNotConfigured()
        {
            // Queries the handler afresh and, unlike VerifyPrerequisites, leaves IsBadRequest
            // unchanged.
            return Handler.IsBadRequest();
        }

        public string GetServerUnreachableError()
        {
            return Handler.GetServerUnreachableError();
        }

        public string GetCurrentHandler()
        {
            // Returns an empty string when no handler has been set.
            return Handler != null ?
                Handler.UserAuthenticationProvider.ToString() : string.Empty;
        }

        public delegate void RegistrationCompleted(IEnumerable<User> usersList);
    }
}
