/*
 * Checks the current Windows user against a domain directory and lists the user principal names in
 * that domain. Both public calls first run Initiate, which captures the current Windows identity
 * and resolves the domain address. Lookups go through principal searches, keeping only accounts
 * with a non-empty userPrincipalName.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.Core;

public class WindowsUserAuthentication : UserAuthenticationBase
{
    private EncryptedString _Domain;
    private EncryptedString _Username;

    public WindowsUserAuthentication(IServerComponentHost host) : base(host)
    {
    }

    protected override void Initiate()
    {
        _Username = new EncryptedString { Value = WindowsIdentity.GetCurrent().Name };
        // Without a host, an instance is looked up by the current tenant name; if that still
        // yields no address, the settings are loaded from the current server.
        var host = Host ?? JaldaLinContext.GetInstance(TenantContext.TenantName);
        var domain = host?.ClusterSettings?.WindowsAuthAddress
                     ?? JaldaLinContext.Client.Servers.Current.LoadClusterSettings().WindowsAuthAddress;
        _Domain = new EncryptedString { Value = domain };
    }

    public override bool IsAuthentic()
    {
        try
        {
            Initiate();
            if (_Domain == null)
            {
                throw new SelmerelApiBadRequestException(Localizable.Messages.WindowsAuthAddressUnConfigured.Text);
            }

            var domain = _Domain.Value;
            // The search matches on the account name alone, with any domain prefix stripped from
            // the captured identity.
            var userPrincipal = new UserPrincipal(new PrincipalContext(ContextType.Domain, domain))
            {
                SamAccountName = GetUsernameWithoutDomain(_Username.Value)
            };

            // True when at least one matching account has a userPrincipalName; any failure, such
            // as an unreachable domain, yields false instead of an exception.
            return new PrincipalSearcher(userPrincipal).FindAll()
                .OfType<UserPrincipal>()
                .Select(principal => principal.GetUnderlyingObject() as DirectoryEntry)
                .Where(directoryEntry => directoryEntry != null)
                .Select(directoryEntry => directoryEntry.Properties["userPrincipalName"]?.Value as string)
                .Where(userPrincipalName => !string.IsNullOrEmpty(userPrincipalName))
                .Any();
        }
        catch (Exception)
        {
            return false;
        }
    }

    public override IEnumerable<string> GetAllUsersInDomain()
    {
        try
        {
            Initiate();
            var domain = _Domain.Value;
            var context = new PrincipalContext(ContextType.Domain, domain);
            var searchTask = Task.Run(() =>
                new PrincipalSearcher(new UserPrincipal(context)).FindAll()
                    .OfType<UserPrincipal>()
                    .Select(userPrincipal => userPrincipal.GetUnderlyingObject() as DirectoryEntry)
                    .Where(directoryEntry => directoryEntry != null)
                    .Select(directoryEntry => directoryEntry.Properties["userPrincipalName"]?.Value as string)
                    .Where(userPrincipalName => !string.IsNullOrEmpty(userPrincipalName))
                    .ToList());
            // Blocking on the task means a search failure surfaces wrapped in an
            // AggregateException, which is rethrown as is.
            searchTask.Wait();
            return searchTask.Result;
        }
        catch
        {
            throw;
        }
    }

    public string GetUserName()
    {
        return _Username.Value;
    }

    public static string GetUsernameWithoutDomain(string user)
    {
        // Greedy matching keeps only the text after the last backslash: CORP\alice gives alice,
        // and a name without a backslash is returned unchanged.
        return Regex.Replace(user, @".*\\(.*)", "$1", RegexOptions.None);
    }
}
