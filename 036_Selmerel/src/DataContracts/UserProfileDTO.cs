/*
 * Struct gathering a user's id, email, user name, personal names, organization name and id,
 * subdomain and account type. OrganizationId is nullable, so a profile may lack an organization.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public struct UserProfileDTO
{
    public long UserId { get; set; }
    public string OrganizationName { get; set; }
    public string SubDomain { get; set; }
    public string Email { get; set; }
    public string UserName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public Guid? OrganizationId { get; set; }

    public UserAccountType AccountType { get; set; }
}
