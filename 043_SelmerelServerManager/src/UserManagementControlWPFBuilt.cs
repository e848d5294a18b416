/*
 * A WPF control that manages the users of one role's API product. Setting CurrentRole builds an
 * output-channel name and resets that channel, and all later logging goes to it. CurrentUser is
 * set from outside. Toggle, save and delete wrap it in ClientUserManager, and RefreshItem then
 * reloads the list for the role. Import reads spreadsheet rows on a worker thread, adds the role
 * to users already on the server and registers the rest, logging each outcome. Invitations build
 * an EmailModel and send it through Server on a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using static Selmerel.Core.RoleResourceContants;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for UserManagementControlWPF.xaml
    /// </summary>
    public partial class UserManagementControlWPF : BaseControl_WPF
    {

        /// <summary>
        /// The channel name is the role's ToString() followed by this suffix. With a null role, the
        /// name is only this suffix.
        /// </summary>
        private readonly string UserManagement = "-UserManagement";

        /// <summary>
        /// Guards RefreshItem against re-entry while a reload is still running.
        /// </summary>
        private bool IsRefreshing;

        private string _APIProductName;

        private Role _CurrentRole;

        public Role CurrentRole
        {
            get
            {
                return _CurrentRole;
            }
            set
            {
                _CurrentRole = value;
                _APIProductName = CurrentRole?.ToString() + UserManagement;
                // Each role change makes the channel active and clears it, so lines logged for the
                // previous role are removed.
                InitializeOutputWindow();
            }
        }
        public User CurrentUser;
        private IOutputWindow OutputWindow
        {
            get { return IdeManager.Instance.OutputWindow; }
        }

        public UserManagementControlWPF()
        {
            InitializeComponent();
            BuildToolbar();
        }

        private void InitializeOutputWindow()
        {
            OutputWindow.MakeActive(_APIProductName);
            OutputWindow.Clear(_APIProductName);
            OutputWindow.ChangeOutputType(_APIProductName);
        }
        #region Public Functions for UserListControl

        /// <summary>
        /// The prompt and the email model run on the calling thread, and only the send is awaited.
        /// The list is refreshed whether or not the send succeeded.
        /// </summary>
        public async void InviteUserThroughEmail()
        {
            var promptResult = InfoBoxWPF.ShowYesNo((string.Format(Messages.InviteUserThroughEmail.Text, CurrentUser.Name)));
            if (promptResult == MessageBoxResult.Yes)
            {
                var emailModel = MakeEmailModel(CurrentUser);

                if (await SendEmail(emailModel))
                {
                    InfoBoxWPF.ShowMessage(Messages.EmailSentSuccessfully.Text);
                }
                RefreshItem();
            }
        }

        private async Task<bool> SendEmail(EmailModel emailModel)
        {
            try
            {
                // Task.Run moves the blocking server call off the UI thread. Awaiting it lets an
                // exception from that call reach the catch below, which shows it and returns
                // false.
                return await Task.Run(() =>
                {
                  return Server.InviteUserThroughEmail(emailModel);
                });
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message);
                return false;
            }}

        /// <summary>
        /// includeLink is set only for new invitations. The notice in MakeEmailModelForExistingUser
        /// leaves it unset.
        /// </summary>
        private EmailModel MakeEmailModel(User user)
        {
            return new EmailModel()
            {
                to = user.EmailAddress,
                body = Messages.InvitationToUseDeveloperPortal_P0.Text,
                subject = Messages.DeveloperPortalInvitationSubject.Text,
                includeLink = true

            };
        }

        internal static EmailModel MakeEmailModelForExistingUser(User user)
        {
            return new EmailModel()
            {
                to = user.EmailAddress,
                body = string.Format(Messages.APIProductUpdateEmail_UserNameP0.Text, user.UserName),
                subject = Messages.DeveloperPortalInvitationSubject.Text
            };
        }

        private void BuildToolbar()
        {
            ClientGridToolBarBuilder toolBarBuilder = new(this);
            toolBarBuilder.BuildTopToolbar(selmerelToolbarTop);
            toolBarBuilder.BuildMidToolbar(selmerelToolbarMid);
        }


        public void ToggleActivation()
        {
            if (CurrentUser == null)
            {
                return;
            }
            // The product for the current role is flipped and then sent as the only entry.
            // ClientUserManager.SaveUser merges that entry into the stored list by role name, so
            // the user's products for other roles are not lost.
            var selectedAPIProductForRole = CurrentUser.GetAPIProduct(CurrentRole.Name);

            selectedAPIProductForRole.IsActivated = !selectedAPIProductForRole.IsActivated;

            CurrentUser.SetAPIProducts(new List<APIProduct>()
            {
                selectedAPIProductForRole,
            });

            if (new ClientUserManager(CurrentUser, CurrentRole).SaveUser())
            {
                addUserControl1.CurrentUser = CurrentUser;
                RefreshItem();
            }

            // The selection is cleared whether or not the save succeeded, so a second toggle needs
            // the user to be selected again.
            CurrentUser = null;
        }


        public void AddExistingUsers()
        {
            var formAddExistingUsersWpf = OpenForm();

            // Only an accepted dialog triggers work. The list is reloaded before any notice emails
            // go out.
            if (formAddExistingUsersWpf.DialogResult == true)
            {
                RefreshItem();
                SendEmails(formAddExistingUsersWpf.getUpdatedUsers());
            }
        }

        private FormAddExistingUsersWPF OpenForm()
        {
            var formAddExistingUsersWpf = new FormAddExistingUsersWPF(userListControl1.Users, CurrentRole)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            formAddExistingUsersWpf.ShowDialog();
            return formAddExistingUsersWpf;
        }

        private void SendEmails(User[] users)
        {
            try
            {
                // Each user gets its own async lambda. SendEmail reports its own failures and
                // returns false, so a log line is written only for each user whose notice was
                // sent.
                users.ForEach(async user =>
                {
                    EmailModel emailModel = MakeEmailModelForExistingUser(user);

                    if (await SendEmail(emailModel))
                    {
                        OutputWindow.Add(_APIProductName, string.Format(Messages.ExistingUserhasbeenAddedToAPIProduct.Text, user.UserName), TraceSeverity.Verbose);
                    }
                });
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message);
            }
        }
        #endregion

        #region Public Functions For AddUserControl

        public void DeleteCurrentUser()
        {
            try
            {
                if (CurrentUser == null)
                {
                    return;
                }

                // This removes the stored product for the current role. The selection is then
                // cleared on both this control and the add-user control before reloading.
                new ClientUserManager(CurrentUser, CurrentRole).DeleteClientUser();
                CurrentUser = null;
                addUserControl1.CurrentUser = null;
                RefreshItem();
                CurrentUser = null;

            }
            catch (Exception exceptionToSend)
            {
                InfoBoxWPF.ShowError(exceptionToSend);
            }
        }

        public void SaveCurrentUser()
        {
            UserValidator userValidator = new UserValidator(CurrentUser);
            // Validation runs only when a user is selected, and an invalid user stops the save.
            // The list is reloaded after the save attempt whether it failed or not.
            if (CurrentUser != null && !userValidator.ValidateUser())
            {
                return;
            }
            try
            {
                SaveUser();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }

            RefreshItem();
        }

        public void SaveUser()
        {
            // SingleOrDefault throws if the user holds two products with this role name; a null
            // result leaves the product deactivated.
            var roleFromDatabase = CurrentUser.GetAPIProducts().SingleOrDefault(cApp => cApp.Rolename == CurrentRole.Name);
            // The user's list is replaced by one entry for the current role that keeps the
            // activation flag already stored. ClientUserManager then merges this entry into the
            // stored list by role name.
            CurrentUser.SetAPIProducts(new List<APIProduct>()
            {
                new APIProduct()
                {
                    Rolename = CurrentRole.Name,
                    IsActivated = roleFromDatabase?.IsActivated ?? false
                }
            });
            // The success flag is ignored here. Failures surface as exceptions to SaveCurrentUser.
            new ClientUserManager(CurrentUser, CurrentRole).SaveUser();
        }


        #endregion

        #region Import

        public async Task Import(string[] filePath)
        {
            try
            {
                var importStatus = await Task.Run(() =>
                {
                    // Only the first of the given paths is imported.
                    return ImportUsersInBulk(filePath[0]);
                });

                RefreshItem();

                if (importStatus)
                {
                    InfoBoxWPF.ShowMessage(Messages.UserHasBeenImportedToAPIProduct.Text);
                }
            }
            catch (Exception e)
            {
                OutputWindow.Add(_APIProductName, e.Message,
                    TraceSeverity.Verbose);
            }
        }

        /// <summary>
        /// Loads all server users once, then handles each spreadsheet row in turn. A row that
        /// matches an existing user adds the role to that user, and any other row is registered
        /// with a list holding only the activated role product. The result is false only when the
        /// file could not be read. Problems with single rows are logged, not returned.
        /// </summary>
        public bool ImportUsersInBulk(string filePath)
        {
            var users = ReadUsersFromExcel(filePath);

            if(users == null)
            {
                return false;
            }
            var apiProduct = new APIProduct()
            {
                Rolename = CurrentRole.Name,
                IsActivated = true,
            };

            var apiProductList = new List<APIProduct>()
            {
                apiProduct
            };

            var usersInDatabase = Server.LoadUsers(new UserQueryFilter());

            foreach (var user in users)
            {
                // Email and user name must both match. A row with a known email but a different
                // user name is treated as a new user.
                var foundUser = FindUserInDatabase(usersInDatabase, user.Email, user.UserName);

                if (foundUser != null)
                {
                    // The same APIProduct instance is handed to every matched user.
                    UpdateUser(foundUser, apiProduct);
                }
                else
                {
                    RegisterNewUser(user, apiProductList);
                }
            }

            return true;
        }

        private User FindUserInDatabase(IEnumerable<User> usersInDatabase, string email, string username)
        {
            // SingleOrDefault throws if two stored users share both email and user name. That ends
            // the whole import, and Import logs the exception.
            return usersInDatabase.SingleOrDefault(c =>
                    c.EmailAddress == email && c.UserName == username);
        }

        private void UpdateUser(User user, APIProduct apiProduct)
        {
            var serverUsersApiProducts = user.GetAPIProducts();

            // A user who already holds a product for this role is left unchanged, and the row is
            // only logged.
            if (!serverUsersApiProducts.Any(item => item.Rolename == CurrentRole.Name))
            {
                serverUsersApiProducts.Add(apiProduct);
                user.SetAPIProducts(serverUsersApiProducts);
                Server.UpdateClientUser(user);
                OutputWindow.Add(_APIProductName, string.Format(Messages.UserUpdatedWithAPIProduct_P0.Text, user.UserName), TraceSeverity.Verbose);
            }
            else
            {
                OutputWindow.Add(_APIProductName, string.Format(Messages.UserIsAlreadyPresent_P0.Text,user.UserName),
                    TraceSeverity.Verbose);
            }
        }
        private void RegisterNewUser(RegisterClientModel user, List<APIProduct> apiProductList)
        {
            try
            {
                // The product list travels in the registration model as a serialized XML string.
                user.APIProducts = XmlConverter.ClassObjectToXml(apiProductList, typeof(List<APIProduct>), null);
                // Rows missing a required field or having an invalid email are skipped with a log
                // line. An exception for one row is logged, and the loop moves on to the next row.
                if(VerifyEmailOrUserNameOrFirstName(user.Email, user.UserName, user.FirstName))
                {
                    Server.RegisterClientUser(user);
                    OutputWindow.Add(_APIProductName, string.Format(Messages.NewClientUser_p0.Text, user.UserName), TraceSeverity.Verbose);
                }
            }
            catch (Exception e)
            {
                OutputWindow.Add(_APIProductName, e.Message,
                    TraceSeverity.Verbose);
            }
        }

        private bool VerifyEmailOrUserNameOrFirstName(string email, string username, string firstName)
        {
            if (string.IsNullOrWhiteSpace(email) || String.IsNullOrWhiteSpace(username) || String.IsNullOrWhiteSpace(firstName))
            {
                var message = MakeMessage(email, username, firstName);
                OutputWindow.Add(_APIProductName, string.Format(Messages.RequiredFieldsAreMissingForUser_P0.Text, message), TraceSeverity.Verbose);
                return false;

            }
            else if(!StringExtensionMethods.IsValidEmail(email))
            {
                OutputWindow.Add(_APIProductName, Messages.ImportUserWithCorrectEmailFormat.Text, TraceSeverity.Verbose);
                return false;
            }
            return true;

        }

        private string MakeMessage(string Email, string UserName, string FirstName)
        {
            List<string> stringArrayList = new List<string>();
            if (string.IsNullOrWhiteSpace(Email))
            {
                stringArrayList.Add("Email");
            }
            if (string.IsNullOrWhiteSpace(UserName))
            {
                stringArrayList.Add("UserName");
            }
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                stringArrayList.Add("FirstName");
            }
            // For example, a missing email and first name give "Email,FirstName".
            return string.Join(',', stringArrayList);
        }

        private IEnumerable<RegisterClientModel> ReadUsersFromExcel(string filePath)
        {
            try
            {
                UserReaderExcel userReaderExcel = new UserReaderExcel(filePath);
                return userReaderExcel.ReadFromExcel();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                // Null makes ImportUsersInBulk return false, so Import shows no success message.
                return null;
            }


        }

        #endregion

        public void RefreshItem()
        {
            // A call made while a reload is running returns at once. The finally block resets the
            // flag even when loading throws.
            if (IsRefreshing) return;
            try
            {
                this.IsRefreshing = true;
                this.userListControl1.LoadUsers(this.CurrentRole.Name);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                this.IsRefreshing = false;
            }

        }

    }
}
