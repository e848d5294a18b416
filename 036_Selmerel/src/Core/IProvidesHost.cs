/*
 * Resolves the current server host or a host by subdomain, and reports the current user, the
 * current tenant and a host's subdomain.
 */
namespace Selmerel.Core;

public interface IProvidesHost
{
    IServerComponentHost GetCurrentServer();

    IServerComponentHost GetHost(string subdomain);

    string GetCurrentUsername();

    string GetCurrentTenantName();

    string GetSubdomain(string host);
}
