/*
 * Manages users for the Azure authentication provider. LoadUsers rebuilds an in-memory dictionary
 * of the server's users keyed by email address, and TryGetUser reads from it. RegisterUser builds
 * a locked user from an email address, sends it to the multitenant server for on-premises
 * deployments or to Server for cloud ones, then reloads the dictionary. IsBadRequest and the error
 * getters report whether the Azure settings are usable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class AzureAuthenticationRequestHandler : UserAuthenticationRequestHandlerBase
{
    private ITransferServerMultitenantProxy MultiTenantServer => JaldaLinContext.MultiTenantServer;

    public AzureAuthenticationRequestHandler()
    {
        UserAuthenticationProvider = UserAuthenticationProvider.AzureAuthentication;
    }

    public override async Task<IEnumerable<string>> GetAllUsersInActiveDirectoryAsync()
    {
        // Runs the blocking server call on a thread-pool thread; ConfigureAwait(false) keeps this
        // method's continuation off the caller's context.
        return await Task.Run(() => Server.GetAllUsersInActiveDirectory(UserAuthenticationProvider)).ConfigureAwait(false);
    }

    public override void LoadUsers()
    {
        try
        {
            // The dictionary is replaced before the fetch, so a null list or a failure leaves it
            // empty rather than stale.
            Users = new Dictionary<string, User>();
            var userList = Server.GetAllUsers();

            if (userList == null)
            {
                return;
            }

            AddUsers(userList);

        }
        catch (Exception ex)
        {
            ToastNotification.ShowError(ex);
        }
    }

    private void AddUsers(User[] userList)
    {
        foreach (User user in userList)
        {
            // Keys use the default case-sensitive comparer, so addresses differing only in case
            // are separate entries. For an exact duplicate address, the first user is kept.
            if (!Users.ContainsKey(user.EmailAddress))
            {
                Users.Add(user.EmailAddress, user);
            }
        }
    }

    public override User TryGetUser(string userEmailId)
    {
        // Returns null for unknown addresses; the match is exact and case-sensitive.
        return Users.TryGetValue(userEmailId, out var user) ? user : null;
    }

    protected override User CreateUser(string email)
    {
        var username = GetUsernameFromEmail(email);

        // New accounts start active but locked out. First name and user name both come from the
        // email address, and NormalizedEmailAddress is upper-cased with the current culture.
        return new User()
        {
            FirstName = username,
            EmailAddress = email,
            NormalizedEmailAddress = email.ToUpper(),
            UserName = username,
            UserAuthenticationProvider = UserAuthenticationProvider.AzureAuthentication,
            OrganizationId = JaldaLinContext.UserContext.Organization.Id,
            IsActive = true,
            MiddleName = string.Empty,
            LastName = string.Empty,
            IsLockedOut = true
        };
    }

    private RegisterModel CreateUserModel(string email)
    {
        var username = GetUsernameFromEmail(email);

        // Used only on the cloud path. OrganizationId is null when there is no user context.
        return new RegisterModel()
        {
            Email = email,
            UserName = username,
            FirstName = username,
            MiddleName = string.Empty,
            LastName = string.Empty,
            UserAuthenticationProvider = UserAuthenticationProvider.AzureAuthentication,
            OrganizationId = JaldaLinContext.UserContext?.Organization.Id
        };
    }

    public string GetUsernameFromEmail(string email)
    {
        // Returns the text before the first '@', e.g. "abc@def" gives "abc". Without an '@', the
        // whole string is returned.
        var atSymbolIndex = email.IndexOf('@');
        return atSymbolIndex == -1 ? email : email.Substring(0, atSymbolIndex);
    }

    public override async Task RegisterUser(string email)
    {
        try
        {
            // An address already loaded (exact, case-sensitive match) causes no server call.
            if (Users.ContainsKey(email))
            {
                return;
            }

            var newUser = CreateUser(email);

            if (!JaldaLinContext.IsCloudDeployment)
            {
                await MultiTenantServer.RegisterOnPremUserAsync(newUser, JaldaLinContext.Client.TenantName);
            }
            else
            {
                Server.RegisterUser(CreateUserModel(email));
            }

            // Reloading makes Users include the newly registered account.
            LoadUsers();
        }
        catch (Exception exception)
        {
            ToastNotification.ShowError(exception);
        }
    }

    public override bool IsBadRequest()
    {
        var azureInfo = Server?.ClusterSettings?.OAuth2Authentication?.OAuth2AuthenticatorInfo;

        // True when the Azure info is missing or lacks a client id, a redirect URL or an account
        // type.
        return azureInfo == null
               || string.IsNullOrWhiteSpace(azureInfo.ClientId)
               || string.IsNullOrWhiteSpace(azureInfo.RedirectUrl)
               || azureInfo.AccountType == null;
    }

    public override string GetSettingsUnConfiguredError()
    {
        return Messages.AzureCredentialsUnConfigured.Text; 
    }

    public override string GetServerUnreachableError()
    {
        return Messages.AzureServerUnreachable.Text; 
    }
}
