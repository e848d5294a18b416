/*
 * Struct pairing one user with the name of a tenant.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public struct TenantUserDTO
{
    public User User { get; set; }
    public string TenantName { get; set; }
}
