/*
 * The lifecycle states of an invitation request.
 */
namespace Selmerel.DataContracts;

public enum InvitationRequestStatus
{
    Accepted,
    Expired,
    Active,
    Cancelled,
    Rejected
}
