/*
 * Defines the shared shape of the user authenticators, plus a factory that builds the Windows or
 * Azure one from the provider value; any other value throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

public abstract class UserAuthenticationBase
{
    protected readonly IServerComponentHost Host;

    public abstract bool IsAuthentic();

    protected abstract void Initiate();

    public abstract IEnumerable<string> GetAllUsersInDomain();

    public virtual UserAuthenticationProvider AuthenticationProvider { get; set; }

    /// <summary>
    /// Read from the host on each access, so subclasses see the host's current cluster settings
    /// rather than a copy taken at construction.
    /// </summary>
    protected ClusterSettings _clusterSettings => Host.ClusterSettings;

    protected UserAuthenticationBase(IServerComponentHost host)
    {
        Host = host;
    }

    public static UserAuthenticationBase GetAuthenticator(UserAuthenticationProvider provider, IServerComponentHost host)
    {
        UserAuthenticationBase authenticator;
        switch (provider)
        {
            case UserAuthenticationProvider.WindowsAuthentication:
                authenticator = new WindowsUserAuthentication(host);
                break;
            case UserAuthenticationProvider.AzureAuthentication:
                authenticator = new AzureUserAuthentication(host);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(provider));
        }

        return authenticator;
    }
}
