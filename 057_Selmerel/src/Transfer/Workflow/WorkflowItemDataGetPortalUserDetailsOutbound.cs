/*
 * Carries the result of a portal-user lookup: profile, lockout, organization, role and status
 * values. Unlike the submission outbound type, it does not derive from WorkflowOutboundBase.
 */
using System;

namespace Selmerel.Transfer.Workflow;

public class WorkflowItemDataGetPortalUserDetailsOutbound
{
    public WorkflowItemDataGetPortalUserDetailsOutbound()
    {
    }

    /// <summary>
    /// Copies the values from the details object. UserName is taken from RequestedUserName rather
    /// than from a property named UserName.
    /// </summary>
    public WorkflowItemDataGetPortalUserDetailsOutbound(
        WorkflowItemDataGetPortalUserDetails details)
    {
        UserName = details.RequestedUserName;
        FirstName = details.FirstName;
        LastName = details.LastName;
        Email = details.Email;
        PhoneNumber = details.PhoneNumber;
        LockoutEndDateUtc = details.LockoutEndDateUtc;
        LockoutEnabled = details.LockoutEnabled;
        AccessFailedCount = details.AccessFailedCount;
        OrganizationID = details.OrganizationID;
        RoleID = details.RoleID;
        OrganizationName = details.OrganizationName;
        DomainName = details.DomainName;
        RoleName = details.RoleName;
        StatusID = details.StatusID;
        StatusDescription = details.StatusDescription;
    }

    /// <summary>
    /// With the parameterless constructor, these strings start as null.
    /// </summary>
    public string UserName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public DateTime? LockoutEndDateUtc { get; set; }
    public bool LockoutEnabled { get; set; }
    public int AccessFailedCount { get; set; }
    public long? OrganizationID { get; set; }
    public long RoleID { get; set; }
    public string OrganizationName { get; set; }
    public string DomainName { get; set; }
    public string RoleName { get; set; }
    public string StatusID { get; set; }
    public string StatusDescription { get; set; }
}
