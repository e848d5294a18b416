/*
 * Names HTTP status codes as enum members whose integer values equal the codes, each tagged with a
 * Description attribute in the form "code Name" for display. Several codes have two members with
 * the same value (300, 301, 302, 303 and 307), so turning a number back into a name cannot tell
 * the pair apart. Codes not listed here can still be cast, but they have no member or description.
 */
using System.ComponentModel;

namespace Selmerel.Transfer.Wizards;

public enum HttpStatusCodeDescription
{
    [Description("100 Continue")]
    Continue = 100,
    [Description("101 SwitchingProtocols")]
    SwitchingProtocols = 101,
    [Description("200 OK")]
    OK = 200,
    [Description("201 Created")]
    Created = 201,
    [Description("202 Accepted")]
    Accepted = 202,
    [Description("203 NonAuthoritativeInformation")]
    NonAuthoritativeInformation = 203,
    [Description("204 NoContent")]
    NoContent = 204,
    [Description("205 ResetContent")]
    ResetContent = 205,
    [Description("206 PartialContent")]
    PartialContent = 206,
    [Description("300 MultipleChoices")]
    MultipleChoices = 300,
    /// <summary>
    /// Ambiguous shares 300 with MultipleChoices. Enum values compare as integers, so
    /// (HttpStatusCodeDescription)300 equals both, and ToString or Enum.GetName returns only one of
    /// the two names. A description looked up from that name may therefore read either "300
    /// MultipleChoices" or "300 Ambiguous".
    /// </summary>
    [Description("300 Ambiguous")]
    Ambiguous = 300,
    [Description("301 MovedPermanently")]
    MovedPermanently = 301,
    [Description("301 Moved")]
    Moved = 301,
    [Description("302 Found")]
    Found = 302,
    [Description("302 Redirect")]
    Redirect = 302,
    [Description("303 SeeOther")]
    SeeOther = 303,
    [Description("303 RedirectMethod")]
    RedirectMethod = 303,
    [Description("304 NotModified")]
    NotModified = 304,
    [Description("305 UseProxy")]
    UseProxy = 305,
    [Description("306 Unused")]
    Unused = 306,
    [Description("307 TemporaryRedirect")]
    TemporaryRedirect = 307,
    [Description("307 RedirectKeepVerb")]
    RedirectKeepVerb = 307,
    [Description("400 BadRequest")]
    BadRequest = 400,
    [Description("401 Unauthorized")]
    Unauthorized = 401,
    [Description("402 PaymentRequired")]
    PaymentRequired = 402,
    [Description("403 Forbidden")]
    Forbidden = 403,
    [Description("404 NotFound")]
    NotFound = 404,
    [Description("405 MethodNotAllowed")]
    MethodNotAllowed = 405,
    [Description("406 NotAcceptable")]
    NotAcceptable = 406,
    [Description("407 ProxyAuthenticationRequired")]
    ProxyAuthenticationRequired = 407,
    [Description("408 RequestTimeout")]
    RequestTimeout = 408,
    [Description("409 Conflict")]
    Conflict = 409,
    [Description("410 Gone")]
    Gone = 410,
    [Description("411 LengthRequired")]
    LengthRequired = 411,
    [Description("412 PreconditionFailed")]
    PreconditionFailed = 412,
    [Description("413 RequestEntityTooLarge")]
    RequestEntityTooLarge = 413,
    [Description("414 RequestUriTooLong")]
    RequestUriTooLong = 414,
    [Description("415 UnsupportedMediaType")]
    UnsupportedMediaType = 415,
    [Description("416 RequestedRangeNotSatisfiable")]
    RequestedRangeNotSatisfiable = 416,
    [Description("417 ExpectationFailed")]
    ExpectationFailed = 417,
    /// <summary>
    /// The list jumps from 417 to 426. A cast such as (HttpStatusCodeDescription)429 still compiles
    /// and runs, but Enum.IsDefined reports false and ToString yields "429".
    /// </summary>
    [Description("426 UpgradeRequired")]
    UpgradeRequired = 426,
    [Description("500 InternalServerError")]
    InternalServerError = 500, 
    [Description("501 NotImplemented")]
    NotImplemented = 501, 
    [Description("502 BadGateway")]
    BadGateway = 502,
    [Description("503 ServiceUnavailable")]
    ServiceUnavailable = 503, 
    [Description("504 GatewayTimeout")]
    GatewayTimeout = 504,
    [Description("505 HttpVersionNotSupported")]
    HttpVersionNotSupported = 505
}
