/*
 * Window that either registers a new on-premises user through the multi-tenant server or, once
 * CurrentUser is set, edits that user's names. Field handlers are attached on Loaded and removed
 * on Unloaded. For a new user, the Register button validates the five text boxes through the error
 * providers and builds a User from them. After the remote call it stores a copy in SavedUser and
 * closes, and callers then read SavedUser or look it up with GetSavedUserFromServer. In edit mode
 * the username and email fields are hidden and the same button saves the name changes through
 * UpdateUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;

namespace Selmerel.WindowsControls
{
    public partial class RestCloudUserRegisterControlWPF : BaseWindowWpf
    {
        public delegate void RegistrationComplete();
        public delegate void UserRegistrationCompleteAuthentication(IEnumerable<User> usersList);
        /// <summary>
        /// Public delegate field rather than an event, so outside code can also invoke it or
        /// overwrite it with =, which would drop the window's own close handler.
        /// </summary>
        public UserRegistrationCompleteAuthentication OnUserRegistrationCompleteAuthentication;

        private User _user = null;
        /// <summary>
        /// Becomes true the first time a non-null CurrentUser is assigned, and nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool _editMode = false;

        /// <summary>
        /// Holds a copy of the submitted model, with Name set to the upper-cased username, once a
        /// registration call returns.
        /// </summary>
        public User SavedUser;

        /// <summary>
        /// Read from the shared context on every access, so a change there takes effect on the next
        /// registration or update.
        /// </summary>
        private ITransferServerMultitenantProxy MultiTenantServer => JaldaLinContext.MultiTenantServer;

        public RestCloudUserRegisterControlWPF()
        {
            InitializeComponent();

            base.Loaded += OnLoaded;
            base.Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each subscription here is undone in OnUnloaded, so a Loaded/Unloaded cycle leaves no
            // handlers attached.
            textBoxFirstName.TextChanged += textBoxFirstName_TextChanged;
            textBoxMiddleName.TextChanged += textBoxMiddleName_TextChanged;
            textBoxLastName.TextChanged += textBoxLastName_TextChanged;
            textBoxUserName.TextChanged += textBoxUserName_TextChanged;
            textBoxEmail.TextChanged += textBoxEmail_TextChanged;
            buttonRegister.Click += buttonRegister_Click;

            this.OnUserRegistrationCompleteAuthentication += RestAuthenticationUserRegistrationComplete;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxFirstName.TextChanged -= textBoxFirstName_TextChanged;
            textBoxMiddleName.TextChanged -= textBoxMiddleName_TextChanged;
            textBoxLastName.TextChanged -= textBoxLastName_TextChanged;
            textBoxUserName.TextChanged -= textBoxUserName_TextChanged;
            textBoxEmail.TextChanged -= textBoxEmail_TextChanged;
            buttonRegister.Click -= buttonRegister_Click;

            this.OnUserRegistrationCompleteAuthentication -= RestAuthenticationUserRegistrationComplete;
        }

        /// <summary>
        /// This handler only closes the window; the delegate call that runs it also reaches the
        /// other subscribers, so it is not invoked again here. An exception only becomes a toast.
        /// </summary>
        private void RestAuthenticationUserRegistrationComplete(IEnumerable<User> usersList)
        {
            try
            {
                this.Close();
            }
            catch (Exception exc)
            {
                ToastNotification.ShowError(exc);
            }
        }

        public string GroupBoxName
        {
            get => groupBox1.Header.ToString();
            set => groupBox1.Header = value;
        }

        public User CurrentUser
        {
            get => _user;
            // A non-null user switches to edit mode: the button gets the save caption, and
            // RefreshView fills the boxes and hides username and email. Assigning null stores null
            // but leaves the mode and the field contents as they were.
            set
            {
                _user = value;
                if (_user == null) return;
                _editMode = true;

                buttonRegister.Content = Strings.Save1;

                RefreshView();
            }
        }

        /// <summary>
        /// Returns at once when Server is null. In edit mode it calls UpdateUser and returns
        /// without closing, whatever UpdateUser returns. Otherwise failed validation leaves the
        /// window open with the field errors shown.
        /// </summary>
        private async void buttonRegister_Click(object sender, EventArgs e)
        {
            if (Server == null)
                return;

            try
            {
                this.Cursor = Cursors.Wait;

                if (_editMode)
                {
                    UpdateUser();
                    return;
                }

                // VerifyInfo returns true when any field has an error, so true here means stop.
                if (VerifyInfo()) return;
                await PerformRegistration();
                this.Cursor = Cursors.Arrow;
                this.Close();
            }
            catch (Exception ex)
            {
                // Messages containing "Bad Request" are parsed into a list of field errors and
                // shown as a validation box; all others go to the generic error box.
                if (ex.Message.Contains("Bad Request"))
                {
                    InfoBoxWPF.ShowValidation(APIErrorMessageParser.GetParsedErrorList(ex.Message));
                }
                else
                {
                    InfoBoxWPF.ShowError(ex);
                }

            }
            finally
            {
                // Restores the cursor on every exit, including the early returns for edit mode and
                // failed validation.
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Checks all five fields even after a failure so every error provider is updated in one
        /// pass, and returns true if any error text is non-empty. Middle and last name pass false
        /// as the second argument.
        /// </summary>
        private bool VerifyInfo()
        {
            var verfier = new UserInfoVerifiersWPF();
            var error1 = verfier.VerifyNameField(textBoxFirstName);
            FirstNameErrorProvider.SetToolTipErrorText(error1);

            var error2 = verfier.VerifyNameField(textBoxMiddleName, false);
            MiddleNameErrorProvider.SetToolTipErrorText(error2);

            var error3 = verfier.VerifyNameField(textBoxLastName, false);
            LastNameErrorProvider.SetToolTipErrorText(error3);

            var error4 = verfier.VerifyUsernameField(textBoxUserName);
            UserNameErrorProvider.SetToolTipErrorText(error4);

            var error5 = verfier.VerifyEmailField(textBoxEmail);
            EmailErrorProvider.SetToolTipErrorText(error5);

            return !string.IsNullOrEmpty(error1) || !string.IsNullOrEmpty(error2) ||
                   !string.IsNullOrEmpty(error3) || !string.IsNullOrEmpty(error4) ||
                   !string.IsNullOrEmpty(error5);
        }

        private async Task PerformRegistration()
        {
            var model = new User()
            {
                FirstName = textBoxFirstName.Text,
                MiddleName = textBoxMiddleName.Text,
                LastName = textBoxLastName.Text,
                EmailAddress = textBoxEmail.Text,
                NormalizedEmailAddress = textBoxEmail.Text.ToUpper(),
                UserName = textBoxUserName.Text,
                UserAuthenticationProvider = UserAuthenticationProvider.JWT,
                Platform = global::Platform.Web,
                OrganizationId= JaldaLinContext.UserContext.Organization.Id,
                IsActive= true,
                IsLockedOut = true

            };

            // When either server is null nothing is sent and SavedUser keeps its previous value,
            // yet the click handler still closes the window.
            if (Server != null && MultiTenantServer != null)
            {
                await MultiTenantServer.RegisterOnPremUserAsync(model,JaldaLinContext.Client.TenantName);
                // Reached only after the awaited call returns; an exception from it skips this and
                // goes to the click handler's catch.
                SavedUser = new User(model)
                {
                    Name = model.UserName.ToUpper()
                };
            }
        }

        protected void RefreshView()
        {
            // Outside edit mode or without a user this does nothing, so a new-registration form
            // keeps whatever was typed.
            if (_user == null || !_editMode) return;

            textBoxFirstName.Text = _user.FirstName;
            textBoxMiddleName.Text = _user.MiddleName;
            textBoxLastName.Text = _user.LastName;
            textBoxEmail.Text = _user.EmailAddress;
            textBoxUserName.Text = _user.UserName;

            ModifyControls();
        }

        private void ModifyControls()
        {
            // Username and email cannot be changed in edit mode: their boxes and labels are
            // collapsed, and UpdateUser copies only the three name fields.
            if (!_editMode) return;

            textBoxUserName.Visibility = Visibility.Collapsed;
            textBoxEmail.Visibility = Visibility.Collapsed;
            labelEmail.Visibility = Visibility.Collapsed;
            labelUsername.Visibility = Visibility.Collapsed;
        }

        public bool UpdateUser()
        {
            // Thrown outside the try block, so it reaches the caller; from the Register button it
            // ends in that handler's error box.
            if (CurrentUser == null) throw new Exception(Messages.UserIsNull.Text);

            try
            {
                CurrentUser.FirstName = textBoxFirstName.Text;
                CurrentUser.MiddleName = textBoxMiddleName.Text;
                CurrentUser.LastName = textBoxLastName.Text;

                // The local save is skipped when Server is null; the multi-tenant update below
                // still runs if that proxy exists.
                Server?.SaveUser(CurrentUser);
                // The remote update is waited on, so this method returns true only after it
                // finishes. Failures in that update reach the catch below.
                var multiTenantServer = MultiTenantServer;
                if (multiTenantServer != null)
                {
                    // Proxy, user and tenant name are read into locals before the lambda, so the
                    // wait uses the values current at this point.
                    var user = CurrentUser;
                    var tenantName = JaldaLinContext.Client.TenantName;
                    AsyncHelpers.RunAndWait(() => multiTenantServer.UpdateOnPremUserAsync(user, tenantName));
                }

                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Only clears the error once the box has non-whitespace text; it does not re-validate.
        /// </summary>
        private void textBoxFirstName_TextChanged(object sender, EventArgs e)
        {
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
            // The IsValidEmail check below always decides the final state: for "abc" this line
            // clears the error and the next branch sets the invalid-email message again.
            if (!string.IsNullOrWhiteSpace(textBoxEmail.Text))
                EmailErrorProvider.SetToolTipErrorText(string.Empty);

            if (textBoxEmail.Text.IsValidEmail())
            {
                EmailErrorProvider.SetToolTipErrorText(string.Empty);
            }
            else
            {
                EmailErrorProvider.SetToolTipErrorText(Messages.EmailInvalid.Text);
            }
        }

        private void textBoxMiddleName_TextChanged(object sender, EventArgs e)
        {
            // Unlike the first-name handler, any change clears this error, even to empty text.
            MiddleNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        private void textBoxLastName_TextChanged(object sender, EventArgs e)
        {
            LastNameErrorProvider.SetToolTipErrorText(string.Empty);
        }

        /// <summary>
        /// Returns the last user matching first name, normalized email and last name. Returns null
        /// when nothing was registered, when LoadUsers gives null or no rows, or when the query
        /// throws, which also shows a toast.
        /// </summary>
        public User GetSavedUserFromServer()
        {
            try
            {
                if (SavedUser is null)
                    return null;
                var user = JaldaLinContext.Client.Servers.Current.LoadUsers(new UserQueryFilter()
                {
                    FirstName = SavedUser?.FirstName,
                    NormalizedEmailAddress = SavedUser?.NormalizedEmailAddress,
                    LastName = SavedUser?.LastName
                })?.LastOrDefault();

                return user;
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }

            return null;
        }

        public User GetNewUserFromForm()
        {
            // Returns the locally built copy without contacting the server; it stays null until a
            // registration call has returned.
            return SavedUser;
        }
    }
}
