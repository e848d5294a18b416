/*
 * Hosts a form that either registers a new user or edits an existing one, sending the user record
 * through the multitenant server's RegisterOnPremUserAsync in both cases. Setting CurrentUser to a
 * non-null user switches the control into edit mode, fills the name fields and hides the
 * credential fields. Otherwise the control stays in registration mode. The register button, or
 * Enter in the confirm-password box, runs buttonRegister_Click. That handler validates the fields
 * through VerifyInfo before registering, or calls UpdateUser when editing. Field handlers are
 * attached on Loaded and detached on Unloaded, and typing in a field clears or resets its error
 * tooltip.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls
{
    public partial class RestUserRegisterControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// The user being edited: it is non-null only after CurrentUser is given a user, and
        /// RefreshView and UpdateUser read it.
        /// </summary>
        private Selmerel.Core.User _user;
        /// <summary>
        /// Becomes true the first time CurrentUser receives a non-null user and is never set back
        /// to false, so every later click takes the update path.
        /// </summary>
        private bool _editMode;

        private ITransferServerMultitenantProxy MultiTenantServer
        {
            get => JaldaLinContext.MultiTenantServer;
        }

        public RestUserRegisterControlWPF()
        {
            InitializeComponent();
            // Subscribing on Loaded pairs each attach with the detach in OnUnloaded, so a control
            // that is loaded, unloaded and loaded again ends up with one subscription per handler.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            textBoxFirstName.TextChanged += textBoxFirstName_TextChanged;
            textBoxMiddleName.TextChanged += textBoxMiddleName_TextChanged;
            textBoxLastName.TextChanged += textBoxLastName_TextChanged;
            textBoxUserName.TextChanged += textBoxUserName_TextChanged;
            textBoxEmail.TextChanged += textBoxEmail_TextChanged;
            textBoxPassword.PasswordChanged += textBoxPassword_TextChanged;
            textBoxConfirmPassword.PasswordChanged += textBoxConfirmPassword_TextChanged;
            textBoxConfirmPassword.KeyDown += textBoxConfirmPassword_KeyDown;
            buttonRegister.Click += buttonRegister_Click;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxFirstName.TextChanged -= textBoxFirstName_TextChanged;
            textBoxMiddleName.TextChanged -= textBoxMiddleName_TextChanged;
            textBoxLastName.TextChanged -= textBoxLastName_TextChanged;
            textBoxUserName.TextChanged -= textBoxUserName_TextChanged;
            textBoxEmail.TextChanged -= textBoxEmail_TextChanged;
            textBoxPassword.PasswordChanged -= textBoxPassword_TextChanged;
            textBoxConfirmPassword.PasswordChanged -= textBoxConfirmPassword_TextChanged;
            textBoxConfirmPassword.KeyDown -= textBoxConfirmPassword_KeyDown;
            buttonRegister.Click -= buttonRegister_Click;
        }

        public string GroupBoxName
        {
            get => groupBox1.Header.ToString();
            set => groupBox1.Header = value;
        }

        public Selmerel.Core.User CurrentUser
        {
            get => _user;
            // Assigning null only clears _user and leaves an earlier edit mode on, and in that
            // state UpdateUser throws. A non-null user relabels the button and fills the fields.
            set
            {
                _user = value;
                if (_user is null)
                    return;
                _editMode = true;
                buttonRegister.Content = Strings.Save1;
                RefreshView();
            }
        }

        public delegate void RegistrationComplete();

        /// <summary>
        /// Invoked only after a successful new registration; the edit path in buttonRegister_Click
        /// does not raise it.
        /// </summary>
        public RegistrationComplete OnUserSaved;

        /// <summary>
        /// Set by PerformRegistration to a copy of the registered user whose Name is the
        /// upper-cased user name, so user name "jdoe" gives Name "JDOE".
        /// </summary>
        public Selmerel.Core.User SavedUser;

        /// <summary>
        /// As an async void handler it has no task to carry failures, so exceptions from the
        /// awaited calls are caught and shown here.
        /// </summary>
        private async void buttonRegister_Click(object sender, EventArgs e)
        {
            if (Server is null)
                return;
            try
            {
                Cursor = Cursors.Wait;
                if (_editMode)
                {
                    // The bool result is discarded because UpdateUser shows its own errors; no
                    // field validation runs on this path.
                    _ = await UpdateUser();
                }
                else
                {
                    // VerifyInfo returns true when some field has an error, so registration stops
                    // and the error tooltips stay visible.
                    if (VerifyInfo())
                        return;
                    var result = await PerformRegistration();
                    Cursor = Cursors.Arrow;
                    if (OnUserSaved is not null && result)
                        OnUserSaved();
                }
            }
            catch (Exception ex)
            {
                // A message containing "Bad Request" is parsed into a list of field messages and
                // shown as validation; any other failure is shown as a plain error.
                if (ex.Message.Contains("Bad Request"))
                {
                    var list = APIErrorMessageParser.GetParsedErrorList(ex.Message);
                    InfoBoxWPF.ShowValidation(list);
                }
                else
                    InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                // Runs on every exit, including the early return after failed validation, so the
                // wait cursor never sticks.
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Verifies valid entry in all input controls and displays error appropriately in the error provider.
        /// </summary>
        private bool VerifyInfo()
        {
            var verifiers = new UserInfoVerifiersWPF();

            var err1 = verifiers.VerifyNameField(textBoxFirstName);
            FirstNameErrorProvider.SetToolTipErrorText(err1);

            // Middle and last name pass false, while first name uses the verifier's default for
            // that argument.
            var err2 = verifiers.VerifyNameField(textBoxMiddleName, false);
            MiddleNameErrorProvider.SetToolTipErrorText(err2);

            var err3 = verifiers.VerifyNameField(textBoxLastName, false);
            LastNameErrorProvider.SetToolTipErrorText(err3);

            var err4 = verifiers.VerifyUsernameField(textBoxUserName, true);
            UserNameErrorProvider.SetToolTipErrorText(err4);

            var err5 = verifiers.VerifyEmailField(textBoxEmail);
            EmailErrorProvider.SetToolTipErrorText(err5);

            var err6 = verifiers.VerifyPasswordField(textBoxPassword, false);
            PasswordErrorProvider.SetToolTipErrorText(err6);

            var err7 = verifiers.VerifyConfirmPasswordField(textBoxPassword, textBoxConfirmPassword, false);
            ConfirmPasswordErrorProvider.SetToolTipErrorText(err7);

            // Every verifier has already run, so all tooltips update together even when the first
            // field fails; the result is true when at least one message is non-empty.
            return !(string.IsNullOrEmpty(err1) &&
                     string.IsNullOrEmpty(err2) &&
                     string.IsNullOrEmpty(err3) &&
                     string.IsNullOrEmpty(err6) &&
                     string.IsNullOrEmpty(err4) &&
                     string.IsNullOrEmpty(err5) &&
                     string.IsNullOrEmpty(err7));
        }

        /// <summary>
        /// Builds a new user from the form, tied to the current organization and the Lorlavia
        /// provider. Returns false without a server call when Server or MultiTenantServer is null.
        /// Exceptions are caught here and returned as false, so they do not reach the click
        /// handler's catch.
        /// </summary>
        private async Task<bool> PerformRegistration()
        {
            try
            {
                var user = new Core.User
                {
                    FirstName = textBoxFirstName.Text,
                    MiddleName = textBoxMiddleName.Text,
                    LastName = textBoxLastName.Text,
                    EmailAddress = textBoxEmail.Text,
                    UserName = textBoxUserName.Text,
                    Password = textBoxPassword.Password,
                    UserAuthenticationProvider = Core.UserAuthenticationProvider.Lorlavia,
                    OrganizationId = JaldaLinContext.UserContext.Organization.Id,
                    IsActive = true,
                    IsLockedOut = true

                };

                if (Server is not null && MultiTenantServer is not null)
                {
                    // Calls through the context directly; this is the same value the
                    // MultiTenantServer property returns.
                    await JaldaLinContext.MultiTenantServer.RegisterOnPremUserAsync(user, JaldaLinContext.Client.TenantName);
                    SavedUser = new Core.User(user);
                }
                else
                    return false;

                // This overwrites the copy made just above; it is reached only after the server
                // call has been made.
                SavedUser = new Core.User(user) { Name = user.UserName.ToUpper() };
                return true;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Does nothing outside edit mode, so a registration form keeps what was typed. In edit
        /// mode the fields are filled from _user, and ModifyControls hides the username, email and
        /// password rows. This matches UpdateUser, which copies back only the three name fields.
        /// </summary>
        protected override void RefreshView()
        {
            if (_user is null || !_editMode)
                return;
            textBoxFirstName.Text = _user.FirstName;
            textBoxMiddleName.Text = _user.MiddleName;
            textBoxLastName.Text = _user.LastName;
            textBoxEmail.Text = _user.EmailAddress;
            textBoxUserName.Text = _user.UserName;
            textBoxPassword.Password = _user.PasswordHash;
            textBoxConfirmPassword.Password = _user.PasswordHash;
            ModifyControls();
        }

        private void ModifyControls()
        {
            if (!_editMode)
                return;
            textBoxConfirmPassword.Visibility = Visibility.Collapsed;
            textBoxPassword.Visibility = Visibility.Collapsed;
            textBoxUserName.Visibility = Visibility.Collapsed;
            textBoxEmail.Visibility = Visibility.Collapsed;
            labelConfirmPassword.Visibility = Visibility.Collapsed;
            labelPassword.Visibility = Visibility.Collapsed;
            labelEmail.Visibility = Visibility.Collapsed;
            labelUsername.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A null _user throws outside the try, so that exception reaches the caller's catch.
        /// Server errors are shown here and returned as false. The name fields are written into
        /// CurrentUser before the call, so they stay changed even when the call fails.
        /// </summary>
        public async Task<bool> UpdateUser()
        {
            if (_user is null)
                throw new Exception(Messages.UserIsNull.Text);
            try
            {
                CurrentUser.FirstName = textBoxFirstName.Text;
                CurrentUser.MiddleName = textBoxMiddleName.Text;
                CurrentUser.LastName = textBoxLastName.Text;
                await MultiTenantServer.RegisterOnPremUserAsync(CurrentUser, JaldaLinContext.Client.TenantName);
                return true;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
                return false;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Enter in this box acts like a button click; passing null sender and args works because
        /// the click handler reads neither.
        /// </summary>
        private void textBoxConfirmPassword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
                buttonRegister_Click(null, null);
        }

        private void textBoxFirstName_TextChanged(object sender, EventArgs e)
        {
            // Only non-blank text clears the error; emptying the field does not bring the error
            // back until VerifyInfo runs again.
            if (!string.IsNullOrWhiteSpace(textBoxFirstName.Text))
                FirstNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxUserName_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(textBoxUserName.Text))
                UserNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxEmail_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(textBoxEmail.Text))
                EmailErrorProvider.SetToolTipErrorText(string.Empty);
            // The final tooltip depends only on this check: a valid address clears it, and any
            // other text shows the invalid-email message while typing.
            if (textBoxEmail.Text.IsValidEmail())
                EmailErrorProvider.SetToolTipErrorText(string.Empty);
            else
                EmailErrorProvider.SetToolTipErrorText(Messages.EmailInvalid.Text);
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(textBoxPassword.Password))
                PasswordErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxConfirmPassword_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(textBoxConfirmPassword.Password))
                ConfirmPasswordErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxMiddleName_TextChanged(object sender, EventArgs e)
        {
            // Middle and last name errors clear on any change, even to blank text.
            MiddleNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxLastName_TextChanged(object sender, EventArgs e)
        {
            LastNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        #endregion
    }
}
