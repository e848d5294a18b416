/*
 * Struct pairing a list of users with a tenant name.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public struct OrganizationUserDTO
{
    public List<User> Users { get; set; }
    public string TenantName { get; set; }
}
