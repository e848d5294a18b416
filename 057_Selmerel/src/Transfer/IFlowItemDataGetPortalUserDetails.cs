/*
 * Extends the portal connection settings with fields describing a portal user: identity and
 * contact details, lockout and failed-access state, organization, role and status, all settable.
 */
using System;

namespace Selmerel.Transfer;

public interface IFlowItemDataGetPortalUserDetails : IFlowItemDataPortalConnection
{
    #region Properties

    string    UserId               { get; set; }
    string    RequestedUserName    { get; set; }
    string    FirstName            { get; set; }
    string    LastName             { get; set; }
    string    Email                { get; set; }
    string    PhoneNumber          { get; set; }
    /// <summary>
    /// Nullable, so an absent lockout end time has no value rather than a placeholder date.
    /// </summary>
    DateTime? LockoutEndDateUtc    { get; set; }
    bool      LockoutEnabled       { get; set; }
    int       AccessFailedCount    { get; set; }
    /// <summary>
    /// OrganizationID is nullable while RoleID below is a plain long, so readers of these values
    /// must handle a missing organization but not a missing role.
    /// </summary>
    long?     OrganizationID       { get; set; }
    long      RoleID               { get; set; }
    string    OrganizationName     { get; set; }
    string    DomainName           { get; set; }
    string    RoleName             { get; set; }
    string    StatusID             { get; set; }
    string    StatusDescription    { get; set; }

    #endregion
}
