/*
 * Serves access requests for resource catalog artifacts: users request or cancel access to another
 * user's artifact and list sent, received or all requests, while owners change statuses or
 * expiration dates. Each public method works through three persisters built from the same host,
 * for requests, artifacts and users. It wraps either a result or a message with an HTTP status in
 * RCARequestsMainResponse and returns GetResponse() as an IActionResult. Some read paths also
 * write: approved requests past their expiration date are switched to EXPIRED in the database
 * while being listed or queried. Statuses are stored and compared as enum names in strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.DataTransfer;

public class ResourceCatalogArtifactRequestsManager
{
    private readonly RCARequestsPersister _resourceCatalogArtifactRequestsPersister;
    private readonly ResourceCatalogArtifactPersister _resourceCatalogArtifactPersister;
    private readonly UserInfoPersister _userInfoPersister;
    /// <summary>
    /// Message body of the OK result from adding, cancelling, bulk status updates and expiration
    /// changes.
    /// </summary>
    private const string _successResponse = "Success";
    /// <summary>
    /// Parsed once per instance; database dates at or before this moment are reported to clients as
    /// null.
    /// </summary>
    private readonly DateTime _DefaultDateValue = DateTime.Parse("01-01-2021");

    public ResourceCatalogArtifactRequestsManager(IServerComponentHost host)
    {
        _resourceCatalogArtifactRequestsPersister = new RCARequestsPersister(host);
        _resourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
        _userInfoPersister = new UserInfoPersister(host);
    }

    /// <summary>
    /// Default values from DB are not supported well on client side, so these values need to be set to null if they are default values from DB.
    /// </summary>
    private DateTime? CheckForDateDefaultValue(DateTime dateFromDatabase)
    {
        // Strictly greater, so the threshold itself maps to null while one day after it is
        // returned unchanged.
        return dateFromDatabase > _DefaultDateValue ? dateFromDatabase : null;
    }
    

    private void UpdateStatusToExpiration(List<long> idsToUpdate)
    {
        // Bulk persister call; BuildResponseBodyBulk makes it once with every id that lapsed in
        // its batch.
        _resourceCatalogArtifactRequestsPersister.UpdateStatusToExpiration(idsToUpdate);
    }

    /// <summary>
    /// Only an APPROVED request whose expiration date is in 2023 or later and earlier than
    /// currentDate qualifies. Time of day counts: a request expiring at 10:00 is expired at 10:01
    /// the same day, unlike IsExpired, which compares whole dates.
    /// </summary>
    private bool AddToUpdatedToExpired(ResourceCatalogArtifactRequests currentRequest, DateTime currentDate)
    {
        if (currentRequest.Status != RCARequestsStatus.APPROVED.ToString())
            return false;

        // Expiration dates in years before 2023 never count as expired, whatever currentDate is.
        if (currentRequest.ExpirationDate.Year < 2023)
            return false;
        
        if (currentDate > currentRequest.ExpirationDate)
            return true;

        return false;
    }

    /// <summary>
    /// Turns stored requests into response items and writes back the expirations found along the
    /// way. Requests whose artifact no longer exists are dropped and never marked expired. A lapsed
    /// request is already reported as EXPIRED in this response, and all lapsed ids are written in a
    /// single call after the loop.
    /// </summary>
    private List<RCARequestsResponse> BuildResponseBodyBulk(List<ResourceCatalogArtifactRequests> requests)
    {
        var responseList = new List<RCARequestsResponse>(requests.Count);
        var requestsIdsToUpdate = new List<long>(requests.Count);
        // Read once so every request in the batch is judged against the same moment.
        var currentDate = DateTime.Now;
        foreach (var request in requests)
        {
            // One artifact lookup per request; the response shows the artifact's current name, not
            // the name stored on the request.
            var currentArtifact = _resourceCatalogArtifactPersister.GetArtifactById(request.RequestedArtifactId);
            
            if (currentArtifact is not null)
            {
                bool shouldUpdateStatus = AddToUpdatedToExpired(request, currentDate);
                if (shouldUpdateStatus)
                {
                    requestsIdsToUpdate.Add(request.Id);
                }
                
                responseList.Add(new RCARequestsResponse
                {
                    Id = request.Id,
                    RequestInitiatorId = request.RequestInitiatorId,
                    RequestedArtifactOwnerName = request.RequestedArtifactOwnerName,
                    RequestedArtifactId = request.RequestedArtifactId,
                    Status = shouldUpdateStatus ? RCARequestsStatus.EXPIRED.ToString() : request.Status,
                    RequestDate = request.RequestDate,
                    Purpose = request.Purpose,
                    RequestedArtifactName = currentArtifact.Name,
                    RequestFulfilledDate = CheckForDateDefaultValue(request.RequestFulfilledDate),
                    AccessRevokedDate = CheckForDateDefaultValue(request.AccessRevokedDate),
                    ExpirationDate = request.ExpirationDate,
                });
            }
        }
        
        // Skips the database call when nothing lapsed.
        if (requestsIdsToUpdate.Count > 0)
        {
            UpdateStatusToExpiration(requestsIdsToUpdate);
        }
        
        return responseList;
    }
    
    private bool CheckForExistingRequest(List<ResourceCatalogArtifactRequests> resultantArray)
    {
        if (resultantArray.Count < 1)
            return false;
        
        if (resultantArray[0].Status == RCARequestsStatus.CANCELREQUEST.ToString() 
            || resultantArray[0].Status == RCARequestsStatus.DENIED.ToString() 
            || resultantArray[0].Status == RCARequestsStatus.EXPIRED.ToString())
        {
            _resourceCatalogArtifactRequestsPersister.DeleteAnExistingRequest(resultantArray.First());
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Validates the new request body to ensure the artifact and owner are valid.
    /// </summary>
    /// <param name="requestToBeAdded">The request to be added.</param>
    /// <returns>An error message if the request is invalid, otherwise an empty string.</returns>
    private string ValidateNewRequestBody(ResourceCatalogArtifactRequests requestToBeAdded)
    {
        var artifact = _resourceCatalogArtifactPersister.GetArtifactById(requestToBeAdded.RequestedArtifactId);
        if (artifact is null)
        {
            return Localizable.Messages.InvalidInformationCatalogArtifact.Text;
        }
        
        // Case-insensitive comparison for CreatedBy
        if (!artifact.CreatedBy.Equals(requestToBeAdded.RequestedArtifactOwnerName, StringComparison.OrdinalIgnoreCase))
        {
            return Localizable.Messages.InvalidInformationCatalogArtifact.Text;
        }
        
        // The owner name must both match the artifact's creator and resolve to a user. A creator
        // mismatch returns the artifact message, an unknown user the user-name message.
        var requestOwner = _userInfoPersister.GetUserByUserName(requestToBeAdded.RequestedArtifactOwnerName);
        if (requestOwner is null)
        {
            return Localizable.Messages.InvalidUserName.Text;
        }
        
        return string.Empty;
    }
    
    /// <summary>
    /// Builds a PENDING request for the current user from the client body, keeping the client's
    /// RequestDate. A validation failure returns 409 Conflict with the message and saves nothing.
    /// </summary>
    private IActionResult AddNewRequestForCurrentUser(long currentUserId, RCARequestsAddNewRequest newRequest)
    {
        var rcaFromRequest = new ResourceCatalogArtifactRequests
        {
            RequestInitiatorId = currentUserId,
            RequestedArtifactOwnerName = newRequest.ArtifactOwnerName,
            RequestedArtifactId = newRequest.ArtifactId,
            Purpose = newRequest.Purpose,
            RequestDate = newRequest.RequestDate,
            Status = RCARequestsStatus.PENDING.ToString(),
            RequestedArtifactName = newRequest.ArtifactName
        };

        var validateBack = ValidateNewRequestBody(rcaFromRequest);

        if (!string.IsNullOrEmpty(validateBack))
        {
            return new RCARequestsMainResponse(validateBack, System.Net.HttpStatusCode.Conflict).GetResponse();
        }
        
        _resourceCatalogArtifactRequestsPersister.SaveRequest(rcaFromRequest);
        return new RCARequestsMainResponse(_successResponse, System.Net.HttpStatusCode.OK).GetResponse();
    }

    /// <summary>
    /// Cancels the user's newest matching request. The probe carries user, owner name, artifact id
    /// and PENDING status for the persister's match. The client's RequestDate is carried as
    /// RequestFulfilledDate and is the date the cancel writes.
    /// </summary>
    private IActionResult CancelExistingRequest(long currentUserId, RCARequestsAddNewRequest newRequest)
    {
        var checkingRequest = new ResourceCatalogArtifactRequests
        {
            RequestInitiatorId = currentUserId,
            RequestedArtifactOwnerName = newRequest.ArtifactOwnerName,
            RequestedArtifactId = newRequest.ArtifactId,
            RequestFulfilledDate = newRequest.RequestDate,
            Status = RCARequestsStatus.PENDING.ToString()
        };

        // Sorted by descending Id so index 0 is the most recently created match.
        List<ResourceCatalogArtifactRequests> requestArray =
            _resourceCatalogArtifactRequestsPersister.DoesSameRequestExistBefore(checkingRequest).OrderByDescending(x => x.Id)
                .ToList();
        
        if (requestArray.Count < 1)
        {
            // Nothing matched, so nothing is written and 404 is returned.
            return new RCARequestsMainResponse(Localizable.Messages.CantResumeRequestThatDoesntExist.Text, System.Net.HttpStatusCode.NotFound).GetResponse();
        }
        
        var updatedCount = _resourceCatalogArtifactRequestsPersister.CancelExistingRequest(checkingRequest.RequestFulfilledDate, requestArray[0].Id);
        // Exactly one row must change; any other count is reported as 422 Unprocessable Entity.
        if (updatedCount != 1)
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantUpdateRequestPleaseTryAgainLater.Text, System.Net.HttpStatusCode.UnprocessableEntity).GetResponse();
        }

        return new RCARequestsMainResponse(_successResponse, System.Net.HttpStatusCode.OK).GetResponse();
    }
    
    /// <summary>
    /// Loads the stored requests for the ids in the body and lets RCARequestsActionHandler decide,
    /// for the target status, what to update or which error to report.
    /// </summary>
    private RCARequestsActionHandlerResponse UpdateActionHandleResponse(RCARequestsStatus status, RCARequestsUpdateBody requestBody)
    {
        var validIdArray = _resourceCatalogArtifactRequestsPersister.GetItemsByIdsFromRequestBody(requestBody.IdsToApprove).ToList();
        var actionHandler = new RCARequestsActionHandler(status, requestBody, validIdArray);
        return actionHandler.GenerateResponse();
    }

    private IActionResult UpdateRCARequests(RCARequestsUpdateBody requestBody, RCARequestsActionHandlerResponse response, RCARequestsStatus status)
    {
        var updatedCells = _resourceCatalogArtifactRequestsPersister.UpdateResourceCatalogArtificatRequests(requestBody.Date, status, response);
        // Success needs the persister's update count to equal the number of ids sent, e.g. 3 ids
        // with 2 rows updated gives 422.
        if (updatedCells != requestBody.IdsToApprove.Length)
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantUpdateRequestPleaseTryAgainLater.Text, System.Net.HttpStatusCode.UnprocessableEntity)
                .GetResponse();
        }

        return new RCARequestsMainResponse(_successResponse, System.Net.HttpStatusCode.OK).GetResponse();
    }

    /// <summary>
    /// Date-only check: an APPROVED request expiring on 5 March at 09:00 stays valid all of 5 March
    /// and is expired from 6 March. Expiration years before 2023 never expire.
    /// </summary>
    private bool IsExpired(ResourceCatalogArtifactRequests currentRequest)
    {
        if (currentRequest.Status != RCARequestsStatus.APPROVED.ToString())
        {
            return false;
        }

        DateTime date = DateTime.Now;
        var expirationDate = currentRequest.ExpirationDate;
        if (expirationDate.Year < 2023 || date.Date <= expirationDate.Date)
        {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Reports the current user's state for an artifact: NEW when there is no earlier request,
    /// otherwise the newest request's status and purpose.
    /// </summary>
    private IActionResult IdentifyDataFromRequestsId(List<ResourceCatalogArtifactRequests> requestsFromId)
    {
        var status = new RCARequestsGetStatusFromIds();
        // Null and empty lists are treated alike: the user has not requested this artifact yet.
        if (requestsFromId is null || requestsFromId.Count == 0)
        {
            status.Status = RCARequestsActions.NEW.ToString();
            status.Purpose = string.Empty;
        }
        else
        {
            // The newest request by Id decides the reported state.
            requestsFromId = requestsFromId.OrderByDescending(x => x.Id).ToList();
            bool isExpired = IsExpired(requestsFromId[0]);
            if (isExpired)
            {
                // EXPIRED is reported only if exactly one row was updated; otherwise the stored
                // status is returned.
                int result = _resourceCatalogArtifactRequestsPersister.UpdateStatusToExpiration(requestsFromId[0].Id);
                if (result == 1)
                {
                    status.Status = RCARequestsStatus.EXPIRED.ToString();   
                }
                else
                {
                    status.Status = requestsFromId[0].Status;
                }
            }
            else
            {
                status.Status = requestsFromId[0].Status;   
            }

            // Purpose comes from the newest request whatever its status.
            status.Purpose = requestsFromId[0].Purpose;
        }

        return new RCARequestsMainResponse(status).GetResponse();
    }

    /// <summary>
    /// Unlike BuildResponseBodyBulk, a missing artifact does not drop the item; its name becomes an
    /// empty string. Status is reported as stored, with no expiration check.
    /// </summary>
    private RCARequestsResponse BuildResponseBody(ResourceCatalogArtifactRequests currentArtifact, string requestInitiatorUserName, DateTime expirationDate)
    {
        string artifactName = _resourceCatalogArtifactPersister.GetArtifactById(currentArtifact.RequestedArtifactId)?.Name ?? string.Empty;
        return new RCARequestsResponse
        {
            Id = currentArtifact.Id,
            RequestInitiatorId = currentArtifact.RequestInitiatorId,
            RequestInitiatorUserName = requestInitiatorUserName,
            RequestedArtifactOwnerName = currentArtifact.RequestedArtifactOwnerName,
            RequestedArtifactId = currentArtifact.RequestedArtifactId,
            Status = currentArtifact.Status,
            RequestDate = currentArtifact.RequestDate,
            Purpose = currentArtifact.Purpose,
            RequestedArtifactName = artifactName,
            RequestFulfilledDate = CheckForDateDefaultValue(currentArtifact.RequestFulfilledDate),
            AccessRevokedDate = CheckForDateDefaultValue(currentArtifact.AccessRevokedDate),
            ExpirationDate = expirationDate
        };
    }

    /// <summary>
    /// User lookups are cached per initiator id, so a user with several requests is read once.
    /// Requests whose initiator is not found are skipped; such a miss is not cached, so each of
    /// those requests repeats the lookup.
    /// </summary>
    private List<RCARequestsResponse> PopulateUserNameInResponse(List<ResourceCatalogArtifactRequests> requests)
    {
        var responseList = new List<RCARequestsResponse>(requests.Count);
        var initiatorDetails = new Dictionary<long, string>();

        for (int i = 0; i < requests.Count; i++)
        {
            string initiatorUserName;

            if (initiatorDetails.ContainsKey(requests[i].RequestInitiatorId))
            {
                initiatorUserName = initiatorDetails[requests[i].RequestInitiatorId];
            }
            else
            {
                User user = _userInfoPersister.GetUserById(requests[i].RequestInitiatorId);
                if (user is not null)
                {
                    initiatorDetails[requests[i].RequestInitiatorId] = user.UserName;
                    initiatorUserName = user.UserName;
                }
                else
                {
                    continue;
                }
            }

            var responseBody = BuildResponseBody(requests[i], initiatorUserName, requests[i].ExpirationDate);
            responseList.Add(responseBody);
        }

        return responseList;
    }
    
    /// <summary>
    /// Parses the stored status name with Enum.TryParse, which is case-sensitive here and also
    /// accepts numeric text; anything that does not parse yields APPROVED.
    /// </summary>
    private RCARequestsStatus GetStatusFromString(string status)
    {
        if (Enum.TryParse(status, out RCARequestsStatus invalideStatus))
        {
            return invalideStatus;
        }
        else
        {
            return RCARequestsStatus.APPROVED;
        }
    }
    
    /// <summary>
    /// History for one artifact and initiator, newest first, with lapsed approvals reported and
    /// stored as expired.
    /// </summary>
    public IActionResult GetRequestLogs(long artifactId, long requestInitiatorId)
    {
        var requests = _resourceCatalogArtifactRequestsPersister.GetRequestLogs(artifactId, requestInitiatorId);
        requests = requests.OrderByDescending(x => x.Id).ToList();
        return new RCARequestsMainResponse(BuildResponseBodyBulk(requests), string.Empty).GetResponse();
    }
    
    public IActionResult GetAllRequestsForCurrentUser(long currentUserId, string userName)
    {
        // A null name gets 401 Unauthorized before any database access; an empty string is not
        // rejected here.
        if (userName is null)
        {
            return new RCARequestsMainResponse(Localizable.Messages.InvalidUserName.Text, System.Net.HttpStatusCode.Unauthorized).GetResponse();
        }

        var requests =_resourceCatalogArtifactRequestsPersister.GetAllRequests(currentUserId, userName);

        return new RCARequestsMainResponse(BuildResponseBodyBulk(requests), string.Empty).GetResponse();
    }
    
    public IActionResult GetAllSendRequestsForCurrentUser(long currentUserId)
    {
        var requests = _resourceCatalogArtifactRequestsPersister.GetAllSendRequests(currentUserId);

        // Only the newest request per initiator and artifact pair remains, so earlier attempts at
        // the same artifact are hidden.
        requests = RemoveDuplicateRequest(requests);
        return new RCARequestsMainResponse(BuildResponseBodyBulk(requests), string.Empty).GetResponse();
    }
    
    public IActionResult GetAllReceivedRequestsForCurrentUser(string userName)
    {
        if (userName is null)
        {
            return new RCARequestsMainResponse(Localizable.Messages.InvalidUserName.Text, System.Net.HttpStatusCode.Unauthorized).GetResponse();
        }
        var requests =_resourceCatalogArtifactRequestsPersister.GetAllRecievedRequests(userName);

        // Same deduplication as for sent requests; this path adds initiator names and runs no
        // expiration check.
        requests = RemoveDuplicateRequest(requests);
        
        return new RCARequestsMainResponse(PopulateUserNameInResponse(requests), string.Empty).GetResponse();
    }

    /// <summary>
    /// Keeps the first request of each (initiator, artifact) pair after sorting by descending Id,
    /// which is the newest. E.g. ids 7, 4 and 9 for one pair leave only 9, and the output stays in
    /// descending Id order.
    /// </summary>
    private List<ResourceCatalogArtifactRequests> RemoveDuplicateRequest(List<ResourceCatalogArtifactRequests> requests)
    {
        requests = requests.OrderByDescending(x => x.Id).ToList();
        List<ResourceCatalogArtifactRequests> filteredList = new List<ResourceCatalogArtifactRequests>();
        HashSet<(long RequestInitiatorId, int RequestedArtifactId)> seenPairs = new HashSet<(long, int)>();
    
        foreach (var request in requests)
        {
            var pair = (request.RequestInitiatorId, request.RequestedArtifactId);
            
            if (!seenPairs.Contains(pair))
            {
                filteredList.Add(request);
                seenPairs.Add(pair);
            }
        }
    
        return filteredList;
    }


    /// <summary>
    /// Routes the client's action to the create or cancel path.
    /// </summary>
    public IActionResult ManageRequestsForCurrentUser(long currentUserId, RCARequestsAddNewRequest newRequest)
    {
        if (newRequest.Action == RCARequestsActions.NEW)
        {
            return AddNewRequestForCurrentUser(currentUserId, newRequest);
        }
        
        if (newRequest.Action == RCARequestsActions.CANCEL)
        {
            return CancelExistingRequest(currentUserId, newRequest);
        }

        // Any action other than NEW or CANCEL is rejected.
        return new RCARequestsMainResponse(Localizable.Messages.BadRequest.Text, System.Net.HttpStatusCode.BadRequest).GetResponse();
    }

    /// <summary>
    /// Two steps: the action handler validates the ids against stored requests and may return an
    /// error tuple of message and HTTP status, which is sent as is. Rows are written only when no
    /// error is set.
    /// </summary>
    public IActionResult UpdateRCARequestsBasedOnRequestStatus(RCARequestsUpdateBody body, RCARequestsStatus status)
    {
        var actionHandlerResponse = UpdateActionHandleResponse(status, body);
        if (actionHandlerResponse.ErrorState is not null)
        {
            return new RCARequestsMainResponse(actionHandlerResponse.ErrorState.Item1, actionHandlerResponse.ErrorState.Item2).GetResponse();
        }

        return UpdateRCARequests(body, actionHandlerResponse, status);
    }

    /// <summary>
    /// Reports the current user's standing toward an artifact: Unavailable when it does not exist,
    /// OWNER when the user created it (case-insensitive name match), otherwise the state of the
    /// user's own requests.
    /// </summary>
    public IActionResult ExtractStatusAndPurposeFromArtifactId(long currentUserId, string currentUserName, long requestedArtifactId)
    {
        ResourceCatalogArtifact artifact = _resourceCatalogArtifactPersister.GetArtifactById(requestedArtifactId);
        if (artifact is null)
        {
            RCARequestsGetStatusFromIds sendStatus = new RCARequestsGetStatusFromIds
            {
                Status = RCARequestsActions.Unavailable.ToString(),
                Purpose = string.Empty
            };

            return new RCARequestsMainResponse(sendStatus).GetResponse();
        }
        
        if (artifact.CreatedBy.Equals(currentUserName, StringComparison.OrdinalIgnoreCase))
        {
            RCARequestsGetStatusFromIds isOwner = new RCARequestsGetStatusFromIds
            {
                Status = RCARequestsActions.OWNER.ToString(),
                Purpose = string.Empty
            };

            return new RCARequestsMainResponse(isOwner).GetResponse();
        }
        
        var requests = _resourceCatalogArtifactRequestsPersister.GetStatusFromArtifactId(currentUserId, requestedArtifactId);

        return IdentifyDataFromRequestsId(requests);
    }

    /// <summary>
    /// Lets the artifact's creator change a request's expiration date. Checks run in order: the
    /// request exists (400), the artifact exists (else an exception), the caller is the creator
    /// (400), and the status is PENDING or APPROVED (400).
    /// </summary>
    public IActionResult UpdateStatusToExpiration(UpdateExpirationDate requestBody, string requestInitiatorUserName)
    {
        var request = _resourceCatalogArtifactRequestsPersister.GetRequestByID(requestBody.RequestId);
        if (request == null)
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantUpdateRequestThatDoesntExist.Text, System.Net.HttpStatusCode.BadRequest)
                .GetResponse();
        }
        
        ResourceCatalogArtifact artifact = _resourceCatalogArtifactPersister.GetArtifactById(request.RequestedArtifactId) ?? throw new ResourceCatalogArtifactNotFoundException(request.RequestedArtifactId);

        // A stored status that fails to parse becomes APPROVED and so passes the status check
        // below.
        var status = GetStatusFromString(request.Status);

        // Default string equality, ordinal and case-sensitive, unlike the OrdinalIgnoreCase
        // creator checks elsewhere in this class.
        if (!requestInitiatorUserName.Equals(artifact.CreatedBy))
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantModifyRequestThatIsNotOwned.Text, System.Net.HttpStatusCode.BadRequest)
                .GetResponse();
        }

        if (status != RCARequestsStatus.PENDING && status != RCARequestsStatus.APPROVED)
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantModifyExpirationDateDueToStatus.Text, System.Net.HttpStatusCode.BadRequest)
                .GetResponse();
        }
        
        // A date not earlier than now keeps the current status. A past date stores EXPIRED at
        // once, e.g. setting yesterday on an APPROVED request writes EXPIRED with the new date.
        bool isDateInFuture = requestBody.UpdatedExpirationDate >= DateTime.Now;
        RCARequestsStatus newStatus = isDateInFuture ? status : RCARequestsStatus.EXPIRED;
        
        var n = _resourceCatalogArtifactRequestsPersister.ModifyExpirationDate(requestBody, newStatus);
        
        // Exactly one updated row counts as success; anything else is 422.
        if (n != 1)
        {
            return new RCARequestsMainResponse(Localizable.Messages.CantUpdateRequestPleaseTryAgainLater.Text, System.Net.HttpStatusCode.UnprocessableEntity)
                .GetResponse();
        }

        return new RCARequestsMainResponse(_successResponse, System.Net.HttpStatusCode.OK).GetResponse();
    }

    /// <summary>
    /// Direct pass-through to the persister, with no ownership or expiration checks.
    /// </summary>
    public ResourceCatalogArtifactRequests GetRequestById(long id)
    {
        return _resourceCatalogArtifactRequestsPersister.GetRequestByID(id);
    }
}
