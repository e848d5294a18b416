/*
 * Captures HTTP traffic as events in two families: incoming requests handled by controllers and
 * outgoing REST calls. A controller request is reduced to an HttpRequestMinimalObject snapshot.
 * The begin event's snapshot, client, user and route data are carried into the end event through
 * the copy constructor, so both events share one snapshot object. Outgoing calls take their
 * resource name from the last URI segment, and their end event reads status and body from the
 * HttpResponseMessage. Each class appends its own labelled values after its base's items in
 * GetEventDataItems, and both end types derive Elapsed from Started and Ended.
 */
using System.Linq;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Microsoft.AspNetCore.Http;

namespace Selmerel.Events.ApiEvents;

public abstract class ControllerRequestEvent : ApiResourceEvent
{
    /// <summary>
    /// Filled only by an initializer or by copying from another event; the HttpRequest constructor
    /// sets the snapshot's ClientIp and Username, not these.
    /// </summary>
    public string? ClientIp { get; init; }

    public string? Username { get; init; }

    public HttpRequestMinimalObject Request { get; init; } = null!;


    /// <summary>
    /// The error flag makes any call from source code fail to compile, but reflection can still
    /// construct the event, and then Request stays null despite the null! initializer.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", true)]
    public ControllerRequestEvent() { }

    /// <summary>
    /// The resource name is the text after the last slash of the path: "/api/users/42" gives "42",
    /// while "/api/users/" gives an empty string. A null Path.Value throws on Split.
    /// </summary>
    protected ControllerRequestEvent(HttpRequest request) : base(request.Path.Value!.Split('/').Last(), request.Method)
    {
        Request = new HttpRequestMinimalObject(request);
        // The namespace qualifier selects the EventSource type rather than the property of the
        // same name that is being assigned.
        EventSource = Events.EventSource.Server;
    }

    protected ControllerRequestEvent(ControllerRequestEvent baseEvent) : base(
        baseEvent.Request.Path!.Value!.Split('/').Last(),
        baseEvent.HttpMethod)
    {
        // The snapshot is a class, so the new event shares the same object with baseEvent, and
        // setting RequestBody on one shows in the other.
        Request = baseEvent.Request;
        ClientIp = baseEvent.ClientIp;
        Username = baseEvent.Username;
        RouteParameters = baseEvent.RouteParameters;
    }

    /// <summary>
    /// Labels are built with nameof, so renaming a property changes its label. Snapshot values come
    /// out as "Request.Method", "Request.Host" and so on, after the base class items.
    /// </summary>
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(ClientIp, nameof(ClientIp)),
            Item(Username, nameof(Username)),
            Item(Request.Method, $"{nameof(Request)}.{nameof(Request.Method)}"),
            Item(Request.Path, $"{nameof(Request)}.{nameof(Request.Path)}"),
            Item(Request.QueryString, $"{nameof(Request)}.{nameof(Request.QueryString)}"),
            Item(Request.Protocol, $"{nameof(Request)}.{nameof(Request.Protocol)}"),
            Item(Request.Scheme, $"{nameof(Request)}.{nameof(Request.Scheme)}"),
            Item(Request.Host, $"{nameof(Request)}.{nameof(Request.Host)}"),
            Item(Request.ContentType, $"{nameof(Request)}.{nameof(Request.ContentType)}"),
            Item(Request.ContentLength, $"{nameof(Request)}.{nameof(Request.ContentLength)}"),
            Item(Request.ClientIp, $"{nameof(Request)}.{nameof(Request.ClientIp)}"),
            Item(Request.Username, $"{nameof(Request)}.{nameof(Request.Username)}"),
            Item(Request.Headers, $"{nameof(Request)}.{nameof(Request.Headers)}"),
        ]);
    }
}

public class ControllerRequestBeginEvent : ControllerRequestEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public ControllerRequestBeginEvent() { }

    public ControllerRequestBeginEvent(ControllerRequestBeginEvent baseEvent) : base(baseEvent)
    { }

    public ControllerRequestBeginEvent(HttpRequest request) : base(request)
    { }
}

public class ControllerRequestEndEvent : ControllerRequestEvent, ITimedEvent
{
    public int? ResponseCode { get; set; }
    public Exception? Exception { get; set; }

    public string? ResponseBody { get; set; }

    public DateTime? Started { get; init; }

    public DateTime? Ended { get; set; }

    /// <summary>
    /// Lifted subtraction gives null when either stamp is null. For example, Started 10:00:00 and
    /// Ended 10:00:02.5 give 00:00:02.5. Unlike the database and file events, a missing stamp
    /// yields null rather than zero.
    /// </summary>
    public TimeSpan? Elapsed => Ended - Started;

    public string? ControllerName { get; set; }

    public string? ActionName { get; set; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public ControllerRequestEndEvent() { }

    public ControllerRequestEndEvent(HttpRequest request) : base(request)
    { }

    /// <summary>
    /// Carries over the begin event's snapshot, client, user and route parameters. Started and
    /// Ended stay null here, so Elapsed is null until both are assigned.
    /// </summary>
    public ControllerRequestEndEvent(ControllerRequestBeginEvent beginEvent) : base(
        beginEvent)
    { }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        // The exception contributes only its Message, under the literal label
        // "Exception?.Message". Elapsed is emitted through TimeSpan.ToString, for example
        // "00:00:02.5000000".
        return base.GetEventDataItems().Concat([
            Item(ResponseCode, nameof(ResponseCode)),
            Item(Exception?.Message, $"{nameof(Exception)}?.{nameof(Exception.Message)}"),
            Item(Elapsed?.ToString(), $"{nameof(Elapsed)}?.{nameof(ToString)}()"),
            Item(ControllerName, nameof(ControllerName)),
            Item(ActionName, nameof(ActionName)),
        ]);
    }
}

/// <summary>
/// Copies the request values at construction, and the event keeps this object instead of the
/// HttpRequest. RouteParameters and RequestBody are not filled by the constructor and stay null
/// until assigned.
/// </summary>
public class HttpRequestMinimalObject
{
    public string Method { get; init; }
    public PathString Path { get; init; }
    public QueryString? QueryString { get; init; }
    public string? Protocol { get; init; }
    public string? Scheme { get; init; }
    public HostString? Host { get; init; }
    public string? ContentType { get; init; }
    public long? ContentLength { get; init; }
    public string? ClientIp { get; init; }
    public string? Username { get; init; }

    public Dictionary<string, string?>? Headers { get; init; }

    public Dictionary<string, string?>? RouteParameters { get; init; }

    public string? RequestBody { get; set; }

    public HttpRequestMinimalObject(HttpRequest request)
    {
        Method = request.Method;
        Path = request.Path;
        QueryString = request.QueryString;
        Protocol = request.Protocol;
        Scheme = request.Scheme;
        Host = request.Host;
        ContentType = request.ContentType;
        ContentLength = request.ContentLength;
        // Null when there is no HttpContext or no remote address; Username below is likewise null
        // for an identity without a name.
        ClientIp = request.HttpContext?.Connection.RemoteIpAddress?.ToString();
        Username = request.HttpContext?.User.Identity?.Name;
        Headers = ConvertHeaders(request.Headers);
    }

    /// <summary>
    /// Returns an empty dictionary for null input. Each header's values are flattened with
    /// StringValues.ToString, so two Accept values "text/html" and "application/json" become
    /// "text/html,application/json". The result uses the default case-sensitive comparer.
    /// </summary>
    public static Dictionary<string, string?> ConvertHeaders(IHeaderDictionary? requestHeaders)
    {
        var result = new Dictionary<string, string?>();

        if (requestHeaders == null)
            return result;

        foreach (var (key, value) in requestHeaders)
        {
            result.Add(key, value.ToString());
        }

        return result;
    }
}

public abstract class RestApiCallEvent : ApiResourceEvent
{
    public Uri Uri { get; init; } = null!;

    [Obsolete("Only for reflection. Do not use.", true)]
    public RestApiCallEvent() { }

    protected RestApiCallEvent(Uri uri, HttpMethodTypes method) : base(uri.Segments.Last(), method)
    {
        Uri = uri;
    }

    /// <summary>
    /// Takes the method as text, as the end event does with values such as "GET".
    /// </summary>
    protected RestApiCallEvent(Uri uri, string method) : base(uri.Segments.Last(), method)
    {
        Uri = uri;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(Uri, nameof(Uri)),
        ]);
    }
}

public class RestApiCallBeginEvent : RestApiCallEvent
{
    public string? RequestBody { get; init; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public RestApiCallBeginEvent() { }

    public RestApiCallBeginEvent(Uri uri, HttpMethodTypes method, string? requestBody) : base(uri, method)
    {
        RequestBody = requestBody;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(RequestBody, nameof(RequestBody)),
        ]);
    }
}

public class RestApiCallEndEvent : RestApiCallEvent, ITimedEvent
{
    /// <summary>
    /// Not nullable, so it is 0 on an event made through the reflection constructor, and it is
    /// always emitted as text.
    /// </summary>
    public int ResponseCode { get; set; }

    public string? ResponseBody { get; set; }

    public DateTime? Started { get; init; }

    public DateTime? Ended { get; set; }

    public TimeSpan? Elapsed => Ended - Started;

    [Obsolete("Only for reflection. Do not use.", true)]
    public RestApiCallEndEvent() { }

    /// <summary>
    /// RequestMessage and its RequestUri must both be set; if either is null, the constructor
    /// throws before its body runs.
    /// </summary>
    public RestApiCallEndEvent(HttpResponseMessage response) : base(response.RequestMessage!.RequestUri!,
        response.RequestMessage.Method.Method)
    {
        // Stores the status as its numeric code, so NotFound becomes 404.
        ResponseCode = (int)response.StatusCode;
        // Waits on the read task, so the whole response body is in memory before the constructor
        // returns.
        ResponseBody = response.Content.ReadAsStringAsync().Result;
        RouteParameters = ConvertHeaders(response.Headers);
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(ResponseCode.ToString(), $"{nameof(ResponseCode)}.{nameof(ToString)}()"),
            Item(ResponseBody, nameof(ResponseBody)),
            Item(Elapsed?.ToString(), $"{nameof(Elapsed)}?.{nameof(ToString)}()"),
        ]);
    }
}
