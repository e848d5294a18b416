/*
 * An access request as returned to callers: the requester, the artifact and its owner, the
 * purpose, the status, and the request, fulfilment, revocation and expiration dates. Only the
 * fulfilment and revocation dates can be null. The requester's user name defaults to empty text
 * rather than null.
 */
using System;

namespace Selmerel.Core;

public class RCARequestsResponse
{
    public long Id { get; set; }
    public long RequestInitiatorId { get; set; }
    public string RequestInitiatorUserName { get; set; } = string.Empty;
    public string RequestedArtifactName { get; set; }
    public string RequestedArtifactOwnerName { get; set; }
    public int RequestedArtifactId { get; set; }
    public string Purpose { get; set; }
    public DateTime RequestDate { get; set; }
    public string Status { get; set; }
    public DateTime? RequestFulfilledDate { get; set; }
    public DateTime? AccessRevokedDate { get; set; }
    public DateTime ExpirationDate { get; set; }
}
