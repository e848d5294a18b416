/*
 * Maps common HTTP status codes to names; AOk is 200.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum HttpErrorCode
{
    AOk = 200,
    ResourceNotFound = 404,
    Forbidden = 403,
    GeneralServerError = 500,
    BadRequest = 400,
    MethodNotAllowed = 405
}
