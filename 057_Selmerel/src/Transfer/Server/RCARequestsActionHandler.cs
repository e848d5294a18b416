/*
 * Decides which catalog artifact requests may change state, and returns either their ids or an
 * error message with an HTTP status. GenerateResponse first checks that the loaded requests match
 * the ids in the update body. It then dispatches on the target status: DENIED goes to the deny
 * path, APPROVED to the approve path, and any other status to cancel. Each path checks the
 * caller's tab, then walks the requests, and the first request failing the owner or initiator
 * check or the status check ends the whole call with an error. Ids that pass accumulate in
 * _requestsToBeUpdated, which the paths share.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Meant for one GenerateResponse call per instance: the deny and cancel paths append to the list
/// made in the constructor, while the approve paths replace it.
/// </summary>
public class RCARequestsActionHandler
{
    private readonly RCARequestsStatus _Status;
    private readonly RCARequestsUpdateBody _UpdateBody;
    private readonly List<ResourceCatalogArtifactRequests> _Resources;
    /// <summary>
    /// Not readonly because ApproveRequests and HandleSingleRequestModification replace it with a
    /// fresh list before filling it.
    /// </summary>
    private List<long> _requestsToBeUpdated;
    /// <summary>
    /// Tab names are compared with ==, so matching is exact and case-sensitive.
    /// </summary>
    private const string _ReceivedTab = "Received";
    private const string _SendTab = "Send";

    public RCARequestsActionHandler(RCARequestsStatus status, RCARequestsUpdateBody updateBody,
         List<ResourceCatalogArtifactRequests> requests)
    {
        _Status = status;
        _UpdateBody = updateBody;
        _Resources = requests;
        _requestsToBeUpdated = new List<long>(_Resources.Count);
    }

    /// <summary>
    /// Returns an empty string when the request is valid, otherwise a localized message. The count
    /// check runs first, so a count mismatch wins even when no requests were loaded. With zero
    /// requests and zero ids, the second check reports that nothing can be updated.
    /// </summary>
    private string ValidateItemsFromIdsInResponseBody()
    {
        if (_Resources.Count != _UpdateBody.IdsToApprove.Length)
        {
            return Selmerel.Localization.Localizable.Messages.WrongOrInvalidInformation.Text;
        }

        if (_Resources.Count == 0)
        {
            return Selmerel.Localization.Localizable.Messages.CantUpdateRequestThatDoesntExist.Text;
        }

        return string.Empty;
    }

    /// <summary>
    /// Owner names compare ignoring case. The owner check gates deny and approve, while cancel
    /// checks the initiator id instead.
    /// </summary>
    private bool IsOwnerNameVerified(ResourceCatalogArtifactRequests currentRequests)
    {
        return currentRequests.RequestedArtifactOwnerName.Equals(_UpdateBody.CurrentUserName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Status is stored as text, so it is matched against the enum's ToString name exactly.
    /// </summary>
    private bool CanAccessBeRevoked(string status)
    {
        return status == RCARequestsStatus.APPROVED.ToString();
    }

    private bool CanAccessBeDeniedOrCancelled(string status)
    {
        return status == RCARequestsStatus.PENDING.ToString();
    }

    private bool IsRequestsInitiatorVerified(ResourceCatalogArtifactRequests currentRequests)
    {
        return currentRequests.RequestInitiatorId == _UpdateBody.CurrentUserId;
    }

    /// <summary>
    /// Revoke path: every request must belong to the current user and be APPROVED. Success sets
    /// IsAccessRevoked to true.
    /// </summary>
    private RCARequestsActionHandlerResponse DenyRequestsWithAccessRevoke()
    {
        foreach(var currentRequests in _Resources)
        {
            if (IsOwnerNameVerified(currentRequests) && CanAccessBeRevoked(currentRequests.Status))
            {
                _requestsToBeUpdated.Add(currentRequests.Id);
                continue;
            }

            return new RCARequestsActionHandlerResponse(
                Selmerel.Localization.Localizable.Messages.RequestCanOnlyBeRevokedFromApprovedRequests.Text,
                HttpStatusCode.Unauthorized);
        }

        return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, true);
    }

    /// <summary>
    /// Pending-deny path: every request must be owned and PENDING, and IsAccessRevoked stays false.
    /// </summary>
    private RCARequestsActionHandlerResponse DenyRequestsWithDenyingPendingRequests()
    {
        foreach(var request in _Resources)
        {
            if (IsOwnerNameVerified(request) && CanAccessBeDeniedOrCancelled(request.Status))
            {
                _requestsToBeUpdated.Add(request.Id);
                continue;
            }

            return new RCARequestsActionHandlerResponse(
                Selmerel.Localization.Localizable.Messages.DenyRequestCanOnlyBeAppliedOnReceivedTab.Text,
                HttpStatusCode.Unauthorized);
        }

        return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, false);
    }

    /// <summary>
    /// The first request's status picks the path for the whole batch. For example, statuses
    /// [APPROVED, PENDING] take the revoke path and fail on the second request. Indexing [0] relies
    /// on the validation in GenerateResponse having rejected an empty list.
    /// </summary>
    private RCARequestsActionHandlerResponse DenyRequests()
    {
        var hasApprovedStatus = _Resources[0].Status == RCARequestsStatus.APPROVED.ToString();

        if (_UpdateBody.Tab != _ReceivedTab)
        {
            return new RCARequestsActionHandlerResponse(
                Selmerel.Localization.Localizable.Messages.DenyRequestsCanOnlyBeAppliedOnApprovedOrPendingRequests.Text,
                HttpStatusCode.Unauthorized);
        }

        if (!hasApprovedStatus)
        {
            return DenyRequestsWithDenyingPendingRequests();
        }

        return DenyRequestsWithAccessRevoke();
    }

    /// <summary>
    /// Approving is only allowed from the Received tab. A single request goes through a path that
    /// can carry an expiration date, while a batch never carries one.
    /// </summary>
    private RCARequestsActionHandlerResponse ApproveRequests()
    {
        if (_UpdateBody.Tab != _ReceivedTab)
        {
            return new RCARequestsActionHandlerResponse(
                Localizable.Messages.ApproveRequestCanOnlyBeAppliedOnReceivedTab.Text,
                HttpStatusCode.Unauthorized);
        }

        if (_Resources.Count == 1)
        {
            return HandleSingleRequestModification();
        }

        // Resets the list so ids collected before this call are not sent again.
        _requestsToBeUpdated = new List<long>(_Resources.Count);

        foreach (var currentRequests in _Resources)
        {
            if (IsOwnerNameVerified(currentRequests))
            {
                if (currentRequests.Status == RCARequestsStatus.PENDING.ToString())
                {
                    _requestsToBeUpdated.Add(currentRequests.Id);
                    continue;
                }
            }

            // Reached when a request is either not owned by the user or not PENDING. Both cases
            // return the same BadRequest message.
            return new RCARequestsActionHandlerResponse(Localizable.Messages.ApproveRequestCanOnlyBeAppliedOnPendingRequests.Text,
                HttpStatusCode.BadRequest);
        }

        return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, false);
    }

    /// <summary>
    /// Accepts the single request only if it is owned and PENDING. An expiration date earlier than
    /// today's local date is dropped from the response. A date equal to today is still passed on.
    /// </summary>
    private RCARequestsActionHandlerResponse HandleSingleRequestModification()
    {
        _requestsToBeUpdated = new List<long>(1);
        var currentRequests = _Resources.First();

        if (IsOwnerNameVerified(currentRequests) && currentRequests.Status == RCARequestsStatus.PENDING.ToString())
        {
            _requestsToBeUpdated.Add(currentRequests.Id);
        }
        else
        {
            return new RCARequestsActionHandlerResponse(Selmerel.Localization.Localizable.Messages.WrongOrInvalidInformation.Text, HttpStatusCode.BadRequest);
        }

        var expirationDate = _UpdateBody.ExpirationDate;

        if (expirationDate < DateTime.Now.Date)
        {
            return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, false);
        }

        return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, false, expirationDate);
    }

    /// <summary>
    /// Cancelling is only allowed from the Send tab. Each request must have been started by the
    /// current user id and still be PENDING, otherwise the call fails with BadRequest.
    /// </summary>
    private RCARequestsActionHandlerResponse CancelRequests()
    {
        if (_UpdateBody.Tab != _SendTab)
        {
            return new RCARequestsActionHandlerResponse(Selmerel.Localization.Localizable.Messages.RequestCanOnlyBeCancelledOnSendTab.Text,
                HttpStatusCode.Unauthorized);
        }

        foreach (var currentRequests in _Resources)
        {
            if (IsRequestsInitiatorVerified(currentRequests) && CanAccessBeDeniedOrCancelled(currentRequests.Status))
            {
                _requestsToBeUpdated.Add(currentRequests.Id);
            }
            else
            {
                return new RCARequestsActionHandlerResponse(Selmerel.Localization.Localizable.Messages.WrongOrInvalidInformation.Text, HttpStatusCode.BadRequest);
            }
        }

        return new RCARequestsActionHandlerResponse(_requestsToBeUpdated, false);
    }


    /// <summary>
    /// Count validation runs before any path, so the paths can assume a non-empty list.
    /// </summary>
    public RCARequestsActionHandlerResponse GenerateResponse()
    {
        string validityMessage = ValidateItemsFromIdsInResponseBody();

        if (validityMessage != string.Empty)
        {
            return new RCARequestsActionHandlerResponse(validityMessage, HttpStatusCode.BadRequest);
        }

        if (_Status == RCARequestsStatus.DENIED)
        {
            return DenyRequests();
        }
        else if (_Status == RCARequestsStatus.APPROVED)
        {
            return ApproveRequests();
        }
        else
        {
            return CancelRequests();
        }
    }
}
