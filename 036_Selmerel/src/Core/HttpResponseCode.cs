/*
 * Names HTTP status codes by their numeric values, so casting a member to int gives the standard
 * code, such as 404 for ResourceNotFound.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum HttpResponseCode
    {
            AOk = 200,
            Created = 201,
            Accepted = 202,
            BadRequest = 400,
            Unauthorized = 401,
            Forbidden = 403, //SECURITY_POLICY_ERROR
            ResourceNotFound = 404,
            MethodNotAllowed = 405,
            GeneralServerError = 500,
            BadGateway = 502,
    }
