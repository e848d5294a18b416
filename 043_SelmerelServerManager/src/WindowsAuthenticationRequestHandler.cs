/*
 * Manages Windows-authentication users for the current server. Users, a dictionary keyed by email
 * address, is filled by LoadUsers and serves every later lookup. RegisterUser sends a new user
 * through the multitenant proxy on premises or through Server.RegisterUser in the cloud, then
 * reloads the dictionary; activate, deactivate, delete and role changes resolve the user from that
 * cache first. Most public operations catch exceptions and show them with InfoBoxWPF instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Newtonsoft.Json.Linq;

namespace Selmerel.ServerManager
{
    public class WindowsAuthenticationRequestHandler : UserAuthenticationRequestHandlerBase
    {
        /// <summary>
        /// Read from the shared context on each access rather than stored.
        /// </summary>
        private ITransferServerMultitenantProxy MultiTenantServer => JaldaLinContext.MultiTenantServer;
        public WindowsAuthenticationRequestHandler()
        {
            UserAuthenticationProvider = UserAuthenticationProvider.WindowsAuthentication;
        }
        public IEnumerable<string> GetServerRoles()
        {
            // Queries the server on each call and returns only the role names.
            var roles=Server.LoadRoles();
            List<string>rolesList=new List<string>();
            foreach (var role in roles)
            {
                rolesList.Add(role.Name);
            }
            return  rolesList ;
        }

        public override async Task RegisterUser(string email)
        {
            try
            {
                // Checked against the cached dictionary, so an email that is already loaded
                // returns silently without contacting the server.
                if (Users.ContainsKey(email))
                {
                    return;
                }

                var user = CreateUser(email);

                // On premises a full User is registered together with the tenant name; in the
                // cloud the lighter RegisterModel is sent.
                if (!JaldaLinContext.IsCloudDeployment)
                {
                    await MultiTenantServer.RegisterOnPremUserAsync(user, JaldaLinContext.Client.TenantName);
                }
                else
                {
                    Server.RegisterUser(CreateUserModel(email));
                }
                // Reloads from the server so the new user appears in Users.
                LoadUsers();
            }
            catch (Exception ex)
            {
                // The raw message goes through ParseErrorMessage, so a validation reply is shown
                // as its email error text.
                var message = ParseErrorMessage(ex.Message);
                InfoBoxWPF.ShowError(ex, message);
            }
        }

        private string ParseErrorMessage(string error)
        {
            // When the message contains "Bad Request", that text is removed and the rest is parsed
            // as JSON. For example, "Bad Request{"errors":{"Email":["E"]}}" leaves a JSON object
            // whose first errors.Email entry, E, is returned.
            if (error.Contains("Bad Request"))
            {
                error = error.Replace("Bad Request", string.Empty);

                var jObject = JObject.Parse(error);
                var errorMessage=jObject["errors"]["Email"].First;
                error = errorMessage.ToString();

            }
            // Messages without that marker are returned unchanged.
            return error;
        }

        protected override User CreateUser(string email)
        {
            var userName = GetUsernameFromEmail(email);

            // The name fields come from the text before '@', and the normalized address is the
            // upper-cased email. The user is created with IsActive and IsLockedOut both set.
            var user = new User()
            {
                FirstName = userName,
                EmailAddress = email,
                NormalizedEmailAddress = email.ToUpper(),
                UserName = userName,
                UserAuthenticationProvider = Core.UserAuthenticationProvider.WindowsAuthentication,
                OrganizationId = JaldaLinContext.UserContext.Organization.Id,
                IsActive = true,
                MiddleName = string.Empty,
                LastName = string.Empty,
                IsLockedOut = true
            };
            return user;
        }

        private RegisterModel CreateUserModel(string email)
        {
            var userName = GetUsernameFromEmail(email);

            // Unlike CreateUser, OrganizationId is read with a null-conditional on UserContext, so
            // a missing context sends null.
            var userModel = new RegisterModel()
            {
                Email = email,
                UserName = userName,
                FirstName = userName,
                MiddleName = string.Empty,
                LastName = string.Empty,
                UserAuthenticationProvider = UserAuthenticationProvider.WindowsAuthentication,
                OrganizationId = JaldaLinContext.UserContext?.Organization.Id,
            };
            return userModel;
        }

        public string GetUsernameFromEmail(string email)
        {
            // For example, "abc@def" gives "abc", text without '@' comes back whole, and "@def"
            // gives an empty string.
            var atIndex = email.IndexOf('@');

            if (atIndex == -1)
            {
                return email;
            }

            return email.Substring(0, atIndex);
        }

        public override void LoadUsers()
        {
            try
            {
                // The dictionary is replaced before the fetch, so a null list or a failed call
                // leaves Users empty rather than holding the previous users.
                Users = new Dictionary<string, User>();
                var userList = Server.GetAllUsers();
                if (userList is null)
                {
                    return;
                }

                AddUsers(userList);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void AddUsers(User[] userList)
        {
            foreach (var user in userList)
            {
                // Keys use the dictionary's default case-sensitive string comparison, and a
                // repeated address keeps the first user.
                if (!Users.ContainsKey(user.EmailAddress))
                {
                    Users.Add(user.EmailAddress, user);
                }
            }
        }

        public override User TryGetUser(string userEmailId)
        {
            // Returns null for an unknown email instead of throwing.
            if (Users.ContainsKey(userEmailId))
            {
                return Users[userEmailId];
            }

            return null;
        }

        private long GetUserId(string userEmailId)
        {
            // The indexer throws KeyNotFoundException for an unknown email; in DeleteUser that
            // exception is caught and shown.
            var user = Users[userEmailId];
            return user.Id;
        }

        public void ActivateUser(string userEmailId)
        {
            try
            {
                var user = GetUserFromEmail(userEmailId);
                // Unknown emails are skipped with no message.
                if (user != null)
                {
                    Server.ActivateUser(user);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private User GetUserFromEmail(string userEmailId)
        {
            if (Users.ContainsKey(userEmailId))
            {
                return Users[userEmailId];
            }

            return null;
        }

        public void DeactivateUser(string userEmailId)
        {
            try
            {
                var user = GetUserFromEmail(userEmailId);
                Server.DeactivateUser(user);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void DeleteUser(string userEmailId)
        {
            try
            {
                // Deletes through the client's current server object, using the ID taken from the
                // cached user.
                var server = JaldaLinContext.Client.Servers.Current;
                var userId = GetUserId(userEmailId);
                server.DeleteUser(userId);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public void SetUserRoles(User user, string roles)
        {
            try
            {
                // Roles arrive as one comma-separated string, and each entry is trimmed.
                var rolesToSet = roles.Split(',').Select(role => role.Trim()).ToArray();

                // Only the first entry is tested, case-insensitively through ToLower. For example,
                // "Not selected, Admin" becomes the entries "" and "Admin".
                if (rolesToSet[0].ToLower().Contains("not selected"))
                {
                    rolesToSet[0] = string.Empty;
                }

                foreach (var role in rolesToSet)
                {
                    // Any non-empty name missing from the server's roles ends the method without
                    // saving and without a message. GetServerRoles reloads the roles from the
                    // server for each entry checked.
                    if (!GetServerRoles().Contains(role) && role != "")
                    {
                        return;
                    }
                }

                user.SetRoles(rolesToSet);
                Server.SaveUser(user);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        public IEnumerable<string> GetAllUsersInActiveDirectory(UserAuthenticationProvider provider)
        {
            try
            {
                // Runs the query on a pool thread and blocks until it ends. A failure surfaces
                // from Wait as an AggregateException, is shown, and null is returned.
                var task = Task.Run(() => Server.GetAllUsersInActiveDirectory(provider));
                task.Wait();
                return task.Result;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }
        public override async Task<IEnumerable<string>> GetAllUsersInActiveDirectoryAsync()
        {
            // Uses the handler's own provider and catches nothing, so failures reach the awaiting
            // caller.
            return await Task.Run(() => Server.GetAllUsersInActiveDirectory(UserAuthenticationProvider)).ConfigureAwait(false);
        }

        public override bool IsBadRequest()
        {
            // Also true when Server or its ClusterSettings is null.
            return string.IsNullOrWhiteSpace(Server?.ClusterSettings?.WindowsAuthAddress);
        }

        public override string GetSettingsUnConfiguredError()
        {
            return Localizable.Messages.WindowsAuthAddressUnConfigured.Text;
        }

        public override string GetServerUnreachableError()
        {
            // A missing server list or current server gives a null address, which string.Format
            // inserts as empty text.
            var windowsAuthAddress = JaldaLinContext.Client.Servers?.Current?.ClusterSettings.WindowsAuthAddress;
            return string.Format(Localizable.Messages.WindowsAuthAddressIncorrectConfigured.Text, windowsAuthAddress);
        }
    }
}
