/*
 * Models accesses to named resources. ResourceEvent holds the resource name and fixes the type to
 * Resource. FileResourceEvent narrows it to File and adds path, access mode, file mode and timing,
 * while ApiResourceEvent narrows it to Api and adds the HTTP method and route parameters. Each
 * copy constructor carries its own level's fields on top of the base copy, and each
 * GetEventDataItems appends its fields to the base items.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Events;

/// <summary>
/// Base type for events which record access to a resource.
/// </summary>
public abstract class ResourceEvent : IntegrationEvent
{
    public string ResourceName { get; init; } = null!;
    public override EventType EventType => EventType.Resource;

    [Obsolete("Only for reflection. Do not use.", true)]
    public ResourceEvent()
    {
    }

    protected ResourceEvent(string resourceName)
    {
        ResourceName = resourceName;
    }

    protected ResourceEvent(ResourceEvent baseEvent) : base(baseEvent)
    {
        ResourceName = baseEvent.ResourceName;
    }
}

/// <summary>
/// Base type for file access events.
/// </summary>
public abstract class FileResourceEvent : ResourceEvent, ITimedEvent
{
    public string FilePath { get; init; } = null!;
    public override EventType EventType => EventType.File;
    public FileAccess AccessMode { get; init; }
    public FileMode FileMode { get; init; }
    public DateTime? Started { get; init; }
    public DateTime? Ended { get; set; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public FileResourceEvent()
    {
    }

    /// <summary>
    /// The resource name is the text after the last backslash, so "C:\data\report.csv" gives
    /// "report.csv", while a path using only forward slashes stays whole. With no modes given,
    /// access defaults to Read and the file mode to Open.
    /// </summary>
    protected FileResourceEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null) : base(filePath.Split('\\').Last())
    {
        FilePath = filePath;
        AccessMode = accessMode ?? FileAccess.Read;
        FileMode = fileMode ?? FileMode.Open;
    }

    protected FileResourceEvent(FileResourceEvent baseEvent) : base(baseEvent)
    {
        FilePath = baseEvent.FilePath;
        AccessMode = baseEvent.AccessMode;
        FileMode = baseEvent.FileMode;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        // Access and file modes are listed by their enum names, such as "Read" and "Open".
        return base.GetEventDataItems().Concat([
            Item(FilePath),
            Item(AccessMode.ToString()),
            Item(FileMode.ToString())
        ]);
    }
}

/// <summary>
/// Base type for API access events.
/// </summary>
public abstract class ApiResourceEvent : ResourceEvent
{
    public override EventType EventType => EventType.Api;
    public HttpMethodTypes HttpMethod { get; init; }
    public Dictionary<string, string> RouteParameters { get; init; } = new();

    [Obsolete("Only for reflection. Do not use.", true)]
    public ApiResourceEvent()
    {
    }

    protected ApiResourceEvent(string resourceName, HttpMethodTypes method) : base(resourceName)
    {
        HttpMethod = method;
    }

    protected ApiResourceEvent(string resourceName, string method) : base(resourceName)
    {
        // Matching is exact and case-sensitive, so "get" or "HEAD" maps to All.
        HttpMethod = method switch
        {
            "GET" => HttpMethodTypes.Get,
            "POST" => HttpMethodTypes.Post,
            "PUT" => HttpMethodTypes.Put,
            "DELETE" => HttpMethodTypes.Delete,
            "PATCH" => HttpMethodTypes.Patch,
            _ => HttpMethodTypes.All
        };
    }

    public static Dictionary<string, string> ConvertHeaders(System.Net.Http.Headers.HttpHeaders headers)
    {
        // Each header becomes one entry whose values are joined with ", ", so two Accept values
        // give "text/html, application/json".
        return headers.ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(
            [
                Item(HttpMethod.ToString()),
                Item(RouteParameters)
            ]
        );
    }
}
