/*
 * Immutable value that pairs a numeric id with a tenant subdomain and is compared by value.
 */
namespace Selmerel.Transfer;

public record JobId(long Id, string TenantSubdomain);
