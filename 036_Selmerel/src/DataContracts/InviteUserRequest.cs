/*
 * Request payload with an invitee email, role names and organization id.
 */
using System;

namespace Selmerel.DataContracts;

public class InviteUserRequest
{
    public string Email { get; set; }
    public string[] Roles { get; set; }
    public Guid OrganizationId { get; set; }
}
