/*
 * A dialog that lets the user pick one of three registration modes in a combo box and shows the
 * matching panel. Picking the first mode shows restUserRegisterControl1 directly. Any other mode
 * gets a request handler from UserAuthenticationHandlerFactory, checks server availability and
 * cluster configuration, shows a loading panel while data is fetched, and then reveals the
 * authentication panel or writes the error into the loading label.
 * _currentRegisterModeComboBoxIndex remembers the last mode that was shown, and failures return
 * the selection to it. When either panel reports a save, the window closes and invokes the
 * matching public delegate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls.Windows_Authentication
{
    public partial class FormRestUserRegisterWPF : Selmerel.BaseControls.BaseWindowWpf
    {
        /// <summary>
        /// Invoked after a save in the first mode, with this window as sender and the panel's
        /// CurrentUser.
        /// </summary>
        public delegate void UserRegistrationComplete(object sender, User user);

        /// <summary>
        /// Invoked after the authentication panel saves, passing on the user list it reported.
        /// </summary>
        public delegate void UserRegistrationCompleteAuthentication(System.Collections.Generic.IEnumerable<User> usersList);

        /// <summary>
        /// Plain delegate fields assigned by the caller; both are invoked only after the window has
        /// closed.
        /// </summary>
        public UserRegistrationComplete OnUserRegistration;
        public UserRegistrationCompleteAuthentication OnUserRegistrationCompleteAuthentication;
        public override bool ShowMaximizeButton => false;
        public override bool ShowMinimiseButton => false;
        public override bool ShowRestoreButton => false;
        /// <summary>
        /// These display strings are both the combo items and the values compared against the
        /// selected item, so their text decides which branch runs.
        /// </summary>
        private readonly string _windowsAuthenticationUserRegistration = Strings.WindowsAuthenticationUserRegistration;
        private readonly string _lorlaviaUserRegistration = Strings.LorlaviaUserRegistration;
        private readonly string _azureAuthenticationUserRegistration = Strings.AzureAuthenticationUserRegistration;
        /// <summary>
        /// Index of the last mode that was displayed. It starts at 0, the first combo item, and
        /// IsRestAuthenticationControlInitialized treats 0 as the authentication panel not being in
        /// use.
        /// </summary>
        private int _currentRegisterModeComboBoxIndex;
        /// <summary>
        /// Removed from item text to build the handler name compared with GetCurrentHandler, so "A
        /// B" becomes "AB".
        /// </summary>
        private const string StringSpace = " ";

        public FormRestUserRegisterWPF()
        {
            this.InitializeComponent();
            AddItemsInRegisterModeComboBox();
            AssignEvents();
            // Items are added and handlers attached before this call, so index 0 exists and
            // setting it also raises SelectionChanged.
            SelectDefaultValueFromRegisterModeComboBox();
            Icon = IconManager.GetIcon(Images.RegisterUser);

            Owner = Application.Current.MainWindow;
        }

        private void AddItemsInRegisterModeComboBox()
        {
            try
            {
                // Clearing first keeps the list at exactly three entries; the add order fixes the
                // indexes at 0, 1 and 2.
                registerModeComboBox.Items.Clear();
                registerModeComboBox.Items.Add(_lorlaviaUserRegistration);
                registerModeComboBox.Items.Add(_windowsAuthenticationUserRegistration);
                registerModeComboBox.Items.Add(_azureAuthenticationUserRegistration);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void AssignEvents()
        {
            this.registerModeComboBox.SelectionChanged += RegisterModeComboBox_SelectionChangeCommitted;
            restUserRegisterControl1.OnUserSaved += LorlaviaUserRegistrationComplete;
            restAuthenticationUserRegisterControl.OnUserSaved += RestAuthenticationUserRegistrationComplete;
            
            // Unloaded detaches the three handlers attached above.
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.registerModeComboBox.SelectionChanged -= RegisterModeComboBox_SelectionChangeCommitted;
            restUserRegisterControl1.OnUserSaved -= LorlaviaUserRegistrationComplete;
            restAuthenticationUserRegisterControl.OnUserSaved -= RestAuthenticationUserRegistrationComplete;
        }

        /// <summary>
        /// Restores the remembered mode and rebuilds the panel. It is async void, so the
        /// constructor and the error path do not wait for it, and its exceptions surface only as
        /// toasts.
        /// </summary>
        private async void SelectDefaultValueFromRegisterModeComboBox()
        {
            try
            {
                registerModeComboBox.SelectedIndex = _currentRegisterModeComboBoxIndex;
                await ChangeRegistrationControl();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        /// <summary>
        /// Any selection change, including one made from code, rebuilds the visible panel.
        /// </summary>
        private async void RegisterModeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            await ChangeRegistrationControl();
        }

        private async Task ChangeRegistrationControl()
        {
            try
            {
                // A null SelectedItem throws here and is shown as a toast by the catch below.
                string selectedItemString = registerModeComboBox.SelectedItem.ToString();
                string handler = selectedItemString?.Replace(StringSpace, string.Empty);

                // Returns early when the authentication panel already serves this mode, which
                // avoids resolving the handler and fetching data again.
                if (IsRestAuthenticationControlInitialized(handler))
                {
                    return;
                }

                // The first mode needs no server calls and only switches visibility.
                if (selectedItemString.Equals(_lorlaviaUserRegistration))
                {
                    AddRestUserControlAndSetCurrentRegisterModeComboBoxIndex();
                    return;
                }

                // Every other item goes through the availability checks and the asynchronous
                // fetch.
                await AddRestAuthenticationControl();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void AddRestUserControlAndSetCurrentRegisterModeComboBoxIndex()
        {
            AddRestUserRegisterControl();
            _currentRegisterModeComboBoxIndex = registerModeComboBox.SelectedIndex;
        }

        private bool IsRestAuthenticationControlInitialized(string handler)
        {
            // True only when the panel exists, the remembered mode is not index 0, and the panel's
            // current handler equals the spaceless item text.
            return restAuthenticationUserRegisterControl != null && _currentRegisterModeComboBoxIndex != 0 && restAuthenticationUserRegisterControl?.GetCurrentHandler() == handler;
        }

        private void AddRestUserRegisterControl()
        {
            try
            {
                loadingPanel.Visibility = Visibility.Collapsed;
                restAuthenticationUserRegisterControl.Visibility = Visibility.Collapsed;
                restUserRegisterControl1.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private async Task AddRestAuthenticationControl()
        {
            try
            {
                // A null result means resolving or installing the handler threw and a toast was
                // already shown.
                var initializedControl = InitializeRestAuthenticationUserRegisterControl();

                if (initializedControl == null)
                {
                    return;
                }

                // Checked before any fetch. An unavailable server takes precedence over missing
                // cluster settings when choosing the message.
                if (restAuthenticationUserRegisterControl.IsServerUnAvailable() || restAuthenticationUserRegisterControl.IsClusterSettingsNotConfigured())
                {
                    var errorMessage = restAuthenticationUserRegisterControl.IsServerUnAvailable()
                        ? restAuthenticationUserRegisterControl.GetServerUnAvailableError()
                        : restAuthenticationUserRegisterControl.GetUnConfiguredError();

                    // Shows the message, then either opens cluster settings or returns the
                    // selection to the last displayed mode.
                    ShowErrorMessageAndSelectDefaultRegisterMode(errorMessage);
                    return;
                }

                await InitializeAndDisplayRestAuthenticationControl();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        /// <summary>
        /// Passes the raw item text, spaces included, to the factory and installs the handler on
        /// the existing panel, which is then returned. Null is returned when either step throws.
        /// </summary>
        private RestAuthenticationUserRegisterControlWPF InitializeRestAuthenticationUserRegisterControl()
        {
            try
            {
                var handler = UserAuthenticationHandlerFactory.GetUserAuthenticationRequestHandler(registerModeComboBox?.SelectedItem?.ToString());
                restAuthenticationUserRegisterControl.InitializeHandler(handler);
                return restAuthenticationUserRegisterControl;
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
                return null;
            }
        }

        private async Task InitializeAndDisplayRestAuthenticationControl()
        {
            try
            {
                if (restAuthenticationUserRegisterControl == null)
                {
                    restAuthenticationUserRegisterControl = InitializeRestAuthenticationUserRegisterControl();
                }

                // A panel already flagged as a bad request is not shown, and the selection falls
                // back instead.
                if (restAuthenticationUserRegisterControl.IsBadRequest)
                {
                    ShowErrorMessageAndSelectDefaultRegisterMode(restAuthenticationUserRegisterControl.GetServerUnreachableError());
                    return;
                }

                string registerModeString = registerModeComboBox.SelectedItem.ToString()?.Replace(StringSpace, string.Empty);
                await UpdateAndDisplayRestAuthenticationControl(registerModeString, restAuthenticationUserRegisterControl);
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }

        private async Task UpdateAndDisplayRestAuthenticationControl(string authenticationMode, RestAuthenticationUserRegisterControlWPF control)
        {
            try
            {
                // Records the mode as current before any await, so a later failure in the fetch
                // still leaves this index remembered.
                UpdateRegisterControlIfHandlerChanged(authenticationMode, control);
                await DisplayRestAuthenticationControl();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void UpdateRegisterControlIfHandlerChanged(
            string authenticationMode,
            RestAuthenticationUserRegisterControlWPF control)
        {
            try
            {
                // The index is stored even when the handler is unchanged.
                _currentRegisterModeComboBoxIndex = registerModeComboBox.SelectedIndex;

                if (restAuthenticationUserRegisterControl.GetCurrentHandler() == authenticationMode)
                {
                    return;
                }

                // Copies Handler from the given panel onto the field only when its handler name
                // differs from the selected mode.
                restAuthenticationUserRegisterControl.Handler = control.Handler;
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private async Task DisplayRestAuthenticationControl()
        {
            try
            {
                // The loading panel is shown before the awaited fetch so the first-mode panel is
                // hidden while data loads.
                AddLoadingPanel();
                await DisplayRestAuthenticationUserControl();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void ShowErrorMessageAndSelectDefaultRegisterMode(string message)
        {
            // A message containing the unconfigured prompt gets a yes/no box. Answering Yes closes
            // this window and skips the fallback selection, while answering No or showing a plain
            // error box falls through to reselect the remembered mode.
            if (message.Contains(Messages.UserRegistrationUnConfiguredPrompt.Text))
            {
                var messageBoxResult = InfoBoxWPF.ShowYesNo(message);
                if (IsClusterSettingsOpen(messageBoxResult))
                {
                    return;
                }
            }
            else
            {
                InfoBoxWPF.ShowError(message);
            }
          
            SelectDefaultValueFromRegisterModeComboBox();
        }

        private bool IsClusterSettingsOpen(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult != MessageBoxResult.Yes)
            {
                return false;
            }
            
            // Closes this dialog before opening the cluster settings document.
            this.Close();
            OpenClusterSettings();
            return true;

        }

        /// <summary>
        /// Fire-and-forget: the caller returns true without waiting for the settings document to
        /// open.
        /// </summary>
        private async void OpenClusterSettings()
        {
            await ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowClusterSettingsWpf), Server.ClusterInfo);
        }

        private void AddLoadingPanel()
        {
            try
            {
                loadingLabel.Text = Messages.WindowAuthFetchingUserData.Text;
                loadingPanel.Visibility = Visibility.Visible;
                restUserRegisterControl1.Visibility = Visibility.Collapsed;
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private async Task DisplayRestAuthenticationUserControl()
        {
            try
            {
                // A panel already flagged as a bad request keeps the loading panel visible and
                // triggers no new fetch.
                if (restAuthenticationUserRegisterControl.IsBadRequest)
                {
                    return;
                }

                // Data fetched on an earlier visit is reused, so switching back to a mode does not
                // fetch again.
                if (restAuthenticationUserRegisterControl.IsDataFetched())
                {
                    UpdateUiAfterLoading();
                    return;
                }

                await restAuthenticationUserRegisterControl.InitializeRestAuthenticationUserRegisterAsync();
                // The result is checked only after the fetch completes, because the availability
                // and bad-request flags are read from the panel.
                VerifyForBadRequest();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void VerifyForBadRequest()
        {
            try
            {
                // On failure, the loading panel stays visible and its label shows the error
                // instead of the data panel.
                if (IsServerUnavailableOrBadRequest())
                {
                    UpdateLoadingLabelTextOnUiThread();
                    return;
                }

                UpdateUiAfterLoading();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void UpdateLoadingLabelTextOnUiThread()
        {
            // Runs the update through the Dispatcher when the caller is not on the window's
            // thread, and directly otherwise.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(UpdateLoadingLabelText);
                return;
            }

            UpdateLoadingLabelText();
        }

        private void UpdateLoadingLabelText()
        {
            // An unavailable server takes precedence; any other failure shows the
            // unreachable-server message.
            loadingLabel.Text = restAuthenticationUserRegisterControl.IsServerUnAvailable() ? restAuthenticationUserRegisterControl.GetServerUnAvailableError() : restAuthenticationUserRegisterControl.GetServerUnreachableError();
        }

        private bool IsServerUnavailableOrBadRequest()
        {
            return restAuthenticationUserRegisterControl.IsServerUnAvailable() || restAuthenticationUserRegisterControl.IsBadRequest;
        }

        private void UpdateUiAfterLoading()
        {
            try
            {
                loadingPanel.Visibility = Visibility.Collapsed;
                restUserRegisterControl1.Visibility = Visibility.Collapsed;
                restAuthenticationUserRegisterControl.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        /// <summary>
        /// Closes first, so subscribers run after the window is gone.
        /// </summary>
        private void LorlaviaUserRegistrationComplete()
        {
            try
            {
                this.Close();
                OnUserRegistration?.Invoke(this, restUserRegisterControl1.CurrentUser);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        private void RestAuthenticationUserRegistrationComplete(System.Collections.Generic.IEnumerable<User> usersList)
        {
            try
            {
                this.Close();
                OnUserRegistrationCompleteAuthentication?.Invoke(usersList);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

        /// <summary>
        /// Queries the current server for users matching the saved user's first name, normalized
        /// email and last name. It returns the last match, and returns null when nothing was saved,
        /// nothing matched, or the query threw.
        /// </summary>
        public User GetSavedUserFromServer()
        {
            try
            {
                if (restUserRegisterControl1.SavedUser == null)
                {
                    return null;
                }

                var result = JaldaLinContext.Client.Servers.Current.LoadUsers(new UserQueryFilter()
                {
                    FirstName = restUserRegisterControl1.SavedUser?.FirstName,
                    NormalizedEmailAddress = restUserRegisterControl1.SavedUser?.NormalizedEmailAddress,
                    LastName = restUserRegisterControl1.SavedUser?.LastName
                });
                
                return result?.LastOrDefault();
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
                return null;
            }
        }

        /// <summary>
        /// Returns the panel's SavedUser without contacting the server. The result may be null if
        /// nothing was saved.
        /// </summary>
        public User GetNewUserFromForm()
        {
            return restUserRegisterControl1.SavedUser;
        }
    }
}
