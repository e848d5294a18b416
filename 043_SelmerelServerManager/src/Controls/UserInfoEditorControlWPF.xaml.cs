/*
 * Edits an existing user's name fields, password and active state, and saves them to the server
 * when the Save button is clicked. Assigning CurrentUser fills the fields, and
 * SetControlProperties decides whether the password section is shown. On save, VerifyInfo checks
 * the input. UpdateUser then sends the profile update, an optional password change and the lockout
 * state, in that order. After that it reloads the user and refreshes the server browser window.
 * OnUserSaved is invoked only after all of that succeeds.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selmerel.ServerManager.Controls
{
    /// <summary>
    /// Interaction logic for UserInfoEditorControlWPF.xaml
    /// </summary>
    public partial class UserInfoEditorControlWPF : BaseUserControlWPF
    {
        #region "Construction"
        public UserInfoEditorControlWPF()
        {
            InitializeComponent();
            // The Save handler is attached on Loaded and detached on Unloaded, so it is only wired
            // while the control is in the visual tree, and a reload after an unload does not
            // attach it twice.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
           buttonSave.Click += buttonSave_Click;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            buttonSave.Click -= buttonSave_Click;
        }

        #endregion

        #region "Private members"
        private User _User;
        #endregion

        #region "Public members"
        public string GroupBoxName
        {
            get { return GroupBox.Header.ToString(); }
            set { GroupBox.Header = value; }
        }
        /// <summary>
        /// Assigning null stores null but skips RefreshView, so the fields keep showing the
        /// previous user's values.
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return _User;
            }
            set
            {
                _User = value;
                if (_User != null)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Stored inversely in the checkbox's IsEnabled: true disables the Account Active checkbox
        /// so its state cannot be changed from this control.
        /// </summary>
        public bool DisallowUserDeactivation
        {
            get => !checkBoxAccountActive.IsEnabled;
            set => checkBoxAccountActive.IsEnabled = !value;
        }

        public delegate void RegistrationComplete();
        /// <summary>
        /// Invoked by the Save handler only when verification passes and UpdateUser returns true.
        /// </summary>
        public RegistrationComplete OnUserSaved;
        #endregion

        #region "Initialization and settings"

        /// <summary>
        /// Requires CurrentUser to be set. It always hides the password section and clears both
        /// password boxes first, so leftover input from a previous user is never kept.
        /// </summary>
        public void SetControlProperties()
        {
            PasswordGroupBox.Visibility = Visibility.Collapsed;
            txtNewPassword.Password = string.Empty;
            txtConfirmPassword.Password = string.Empty;

            // The section is shown again when the edited user matches the signed-in name by user
            // name or by email address, or when the signed-in user is an admin.
            if (CurrentUser.UserName == JaldaLinContext.Client.UserContext.Name
                || CurrentUser.EmailAddress == JaldaLinContext.Client.UserContext.Name
                || JaldaLinContext.Client.UserContext.IsAdminUser
            )
            {
                PasswordGroupBox.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region "Private methods"

        #region "Information Verification"

        /// <summary>
        /// This method is verifying the information inputted in the controls
        /// </summary>
        /// <returns>
        /// returns true if any validation error has been found. else false
        /// </returns>
        private bool VerifyInfo()
        {
            UserInfoVerifiersWPF verifier = new UserInfoVerifiersWPF();

            var firstNameError =
                verifier.VerifyNameFieldWithoutSpecialCharacters(textBoxFirstName, true);
            FirstNameErrorProvider.SetToolTipErrorText(firstNameError);

            var middleNameError =
                verifier.VerifyNameFieldWithoutSpecialCharacters(textBoxMiddleName, false);
            MiddleNameErrorProvider.SetToolTipErrorText(middleNameError);

            var lastNameError =
                verifier.VerifyNameFieldWithoutSpecialCharacters(textBoxLastName, false);
            LastNameErrorProvider.SetToolTipErrorText(lastNameError);

            string confirmPasswordError = string.Empty;
            string passwordError = string.Empty;

            // When both password boxes are empty, the password checks are skipped and their errors
            // stay empty, so the save goes ahead without a password change.
            if (ArePasswordFieldsChanged())
            {
                passwordError = verifier.VerifyPasswordField(txtNewPassword, update: true);
                NewPasswordErrorProvider.SetToolTipErrorText(passwordError);

                confirmPasswordError = verifier.VerifyConfirmPasswordField(txtNewPassword, txtConfirmPassword, update: true);
                ConfirmPasswordErrorProvider.SetToolTipErrorText(confirmPasswordError);
            }

            return (
                       !string.IsNullOrEmpty(firstNameError)
                       || !string.IsNullOrEmpty(middleNameError)
                       || !string.IsNullOrEmpty(lastNameError)
                       || !string.IsNullOrEmpty(passwordError)
                       || !string.IsNullOrEmpty(confirmPasswordError));
        }

        private bool ArePasswordFieldsChanged()
        {
            // Counts a field as changed even if it holds only spaces; UpdateUser rejects that case
            // separately.
            return !string.IsNullOrEmpty(txtNewPassword.Password) ||
                   !string.IsNullOrEmpty(txtConfirmPassword.Password);
        }

        #endregion

        #endregion

        #region "Event handlers"
        private async void buttonSave_Click(object sender, EventArgs e)
        {

            // Server comes from the base control; without it nothing is verified or saved.
            if (Server == null)
            {
                return;
            }
            try
            {
                if (!VerifyInfo())
                {
                    Cursor = Cursors.Wait;
                    // UpdateUser catches its own errors and returns false, so the catch below
                    // mainly handles failures outside its try, such as the null-user exception.
                    var result = await UpdateUser();
                    Cursor = Cursors.Arrow;

                    if (!result) return;

                   OnUserSaved?.Invoke();
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                InfoBoxWPF.ShowError(ex);
            }
        }
        #endregion

        #region "User I/O"
        /// <summary>
        /// This method is refreshing the view
        /// </summary>
        protected override void RefreshView()
        {
            if (_User == null)
            {
                return;
            }
            textBoxFirstName.Text = _User.FirstName;
            textBoxMiddleName.Text = _User.MiddleName;
            textBoxLastName.Text = _User.LastName;
            checkBoxAccountActive.IsChecked = !_User.IsLockedOut;
        }

        private async Task<bool> UpdateUser()
        {
            var landlordServer = JaldaLinContext.MultiTenantServer;
            // CurrentPassword is captured here, before CurrentUser.Password is overwritten, so the
            // password change request carries the stored password.
            var changePassword = new ChangePasswordModel { CurrentPassword = CurrentUser?.Password };

            // Thrown outside the try below, so it reaches the Save handler's catch rather than
            // returning false.
            if (_User == null)
                throw new Exception(Localizable.Messages.UserIsNull.Text);

            try
            {
               
                    // The names are copied into CurrentUser before the password checks, so a
                    // password error leaves these edits on the in-memory object unsaved.
                    CurrentUser.FirstName = textBoxFirstName.Text;
                    CurrentUser.MiddleName = textBoxMiddleName.Text;
                    CurrentUser.LastName = textBoxLastName.Text;
                    
                    // Editing a different user than the signed-in one sends the update with
                    // IsLockedOut true; SetLockout then writes the checkbox's state.
                    if (JaldaLinContext.UserContext.ToUserInfo().UserName != CurrentUser.UserName)
                    {
                        CurrentUser.IsLockedOut = true;
                    }

                    CurrentUser.Password = txtConfirmPassword.Password;

                    // If either box has real content, both must match exactly; for example "abc"
                    // and "abd" throws.
                    if (!string.IsNullOrWhiteSpace(txtConfirmPassword.Password) || !string.IsNullOrWhiteSpace(txtNewPassword.Password))
                    {
                        if (txtNewPassword.Password != txtConfirmPassword.Password)
                        {
                            throw new Exception(Localizable.Messages.PasswordsNotMatched.Text);
                        }
                    }
                    // Rejects a box that is non-empty but whitespace only, such as "   ", for
                    // either field.
                    if ((string.IsNullOrWhiteSpace(txtConfirmPassword.Password) && !string.IsNullOrEmpty(txtConfirmPassword.Password)) ||
                        (string.IsNullOrWhiteSpace(txtNewPassword.Password) && !string.IsNullOrEmpty(txtNewPassword.Password)))
                    {
                        throw new Exception(Localizable.Messages.PasswordFieldsNotValid.Text);
                    }

                    await landlordServer?.UpdateOnPremUserAsync(CurrentUser, JaldaLinContext.Client.TenantName);

                    // The password is changed only after the profile update has been sent, and
                    // only when the new-password box has non-whitespace text.
                    if (!string.IsNullOrWhiteSpace(txtNewPassword.Password))
                    {
                        changePassword.Password = txtNewPassword.Password;
                        changePassword.ConfirmPassword = txtConfirmPassword.Password;
                        await landlordServer?.ChangeOnPremUserPasswordAsync(changePassword, JaldaLinContext.Client.TenantName, CurrentUser.UserName);
                    }
                    
                    // UpdateCurrentUser must run before SetLockout. Reloading the user calls
                    // RefreshView, which resets the checkbox from the stored lockout.
                    // UpdateCurrentUser restores the user's choice so SetLockout reads it.
                    UpdateCurrentUser();
                    await SetLockout();
                    
                // The browser refresh happens only when a window named "ServerBrowser" exists and
                // its inner control is a ServerBrowserControlWPF.
                var serverBrowserControlWPF = IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser") as ServerBrowserControlWPF;
                if (serverBrowserControlWPF != null) await serverBrowserControlWPF.RefreshAsync(false);
                
                return true;

                }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);

                return false;
            }
    }

       #region Credentials management

        private void UpdateCurrentUser()
        {
            var accountActiveValue = checkBoxAccountActive.IsChecked;
            // If Server is null, CurrentUser becomes null and the view is not refreshed.
            CurrentUser = Server?.LoadUser(CurrentUser.Id);
            
            // Keeps the typed new password on the reloaded object; it is empty when no new
            // password was entered.
            if (CurrentUser != null) CurrentUser.Password = txtNewPassword.Password;
            checkBoxAccountActive.IsChecked = accountActiveValue;
        }

        #endregion

        #region Lockout management

        private async Task SetLockout()
        {
            var landlordServer = JaldaLinContext.MultiTenantServer;
            // An indeterminate checkbox (null) is treated as inactive.
            var isActive = checkBoxAccountActive.IsChecked ?? false;
            try
            {
                if (!JaldaLinContext.IsCloudDeployment)
                {
                    // The deep copy carries the lockout flags, so CurrentUser keeps its reloaded
                    // values while the server receives IsLockedOut and IsActive from the checkbox.
                    var userCopy = ObjectCopier.DeepCopy(CurrentUser);
                    userCopy.IsLockedOut = !isActive;
                    userCopy.IsActive = isActive;

                    await landlordServer?.UpdateOnPremUserAsync(userCopy, JaldaLinContext.Client.TenantName);
                }
                else
                {
                    if (isActive)
                    {
                        Server?.ActivateUser(CurrentUser);
                    }
                    else
                    {
                        Server?.DeactivateUser(CurrentUser);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown here and not rethrown, so UpdateUser still returns true and
                // OnUserSaved still fires.
                InfoBoxWPF.ShowError(ex);
            }
        }
        #endregion
       #endregion
    }
}
