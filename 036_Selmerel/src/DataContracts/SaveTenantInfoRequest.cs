/*
 * Bundles a tenant, a list of users, an email, a platform and one user, with a flag for also
 * adding a Git repository and storage.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class SaveTenantInfoRequest
{
    public TenantInfoDTO Tenant { get; set; }
    /// <summary>
    /// Starts as an empty list, not null.
    /// </summary>
    public List<User> UsersList { get; set; } = new();
    public string Email { get; set; }
    public Platform Platform { get; set; }
    public User User { get; set; }
    public bool AddNewGitRepositoryAndStorage { get; set; }
}
