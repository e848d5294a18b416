/*
 * Carries the outcome of RCARequestsActionHandler in one of two shapes. On error, it holds a
 * message and HTTP status in ErrorState with no ids. On success, it holds the ids to update, the
 * revoke flag and an optional expiration date, with ErrorState null.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.Net;

namespace Selmerel.Transfer.Server;

public class RCARequestsActionHandlerResponse
{
    public List<long> RequestsToBeUpdated { get; set; }
    public Tuple<string, HttpStatusCode> ErrorState { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsAccessRevoked { get; set; }

    /// <summary>
    /// Error shape: IsAccessRevoked keeps its default of false and ExpirationDate stays null.
    /// </summary>
    public RCARequestsActionHandlerResponse(string errorResponse, HttpStatusCode httpStatus)
    {
        ErrorState = Tuple.Create(errorResponse, httpStatus);
        RequestsToBeUpdated = null;
    }

    public RCARequestsActionHandlerResponse(List<long> requestsToBeUpdated, bool isAccessRevoked)
    {
        RequestsToBeUpdated = requestsToBeUpdated;
        ErrorState = null;
        IsAccessRevoked = isAccessRevoked;
        ExpirationDate = null;
    }

    /// <summary>
    /// Used only when a single approval carries an expiration date that is not in the past.
    /// </summary>
    public RCARequestsActionHandlerResponse(List<long> requestsToBeUpdated, bool isAccessRevoked, DateTime expirationDate)
    {
        RequestsToBeUpdated = requestsToBeUpdated;
        ErrorState = null;
        IsAccessRevoked = isAccessRevoked;
        ExpirationDate = expirationDate;
    }
}
