/*
 * Events for file operations, in before/after pairs around opening, writing and reading, plus
 * close, download and upload events. Types that implement IEventExecuting are raised before the
 * operation, and the others after it. After events report a size and an Elapsed span computed from
 * Started and Ended. Each type appends its own values to the base items in GetEventDataItems.
 */
namespace Selmerel.Events.FileEvents;

public class FileOpeningEvent : FileResourceEvent, IEventExecuting
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public FileOpeningEvent() { }

    /// <summary>
    /// The access mode and file mode are optional and passed on unchanged, so either may be null in
    /// the base event.
    /// </summary>
    public FileOpeningEvent(string filePath, FileAccess? accessModeMode = null, FileMode? fileMode = null)
        : base(filePath, accessModeMode, fileMode)
    { }
}

public class FileOpenedEvent : FileResourceEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public FileOpenedEvent() { }
    public FileOpenedEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    { }
}

public class FileBeforeWriteEvent : FileResourceEvent, IEventExecuting
{
    /// <summary>
    /// Nullable and set only through an initializer, so its item may have no value.
    /// </summary>
    public long? BytesToWrite { get; init; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public FileBeforeWriteEvent() { }

    public FileBeforeWriteEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    { }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(BytesToWrite, nameof(BytesToWrite)),
        ]);
    }
}

public class FileAfterWriteEvent : FileResourceEvent
{
    public long BytesWritten { get; init; }
    /// <summary>
    /// Zero rather than null when either stamp is missing. With both set, for example Started
    /// 09:00:00 and Ended 09:00:01.2, it is 1.2 seconds.
    /// </summary>
    public TimeSpan Elapsed => Ended.HasValue && Started.HasValue ? Ended.Value - Started.Value : TimeSpan.Zero;
    [Obsolete("Only for reflection. Do not use.", true)]
    public FileAfterWriteEvent() { }

    public FileAfterWriteEvent(string filePath, long bytesWritten, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    {
        BytesWritten = bytesWritten;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(BytesWritten, nameof(BytesWritten)),
            Item(Elapsed, nameof(Elapsed)),
        ]);
    }
}

public class FileBeforeReadEvent : FileResourceEvent, IEventExecuting
{
    public long? BytesToRead { get; init; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public FileBeforeReadEvent() { }
    public FileBeforeReadEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null) : base(filePath, accessMode, fileMode) { }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(BytesToRead, nameof(BytesToRead)),
        ]);
    }
}

public class FileAfterReadEvent : FileResourceEvent
{
    public TimeSpan Elapsed => Ended.HasValue && Started.HasValue ? Ended.Value - Started.Value : TimeSpan.Zero;
    /// <summary>
    /// Settable after construction, unlike BytesWritten on the write event.
    /// </summary>
    public long BytesRead { get; set; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public FileAfterReadEvent() { }
    public FileAfterReadEvent(string filePath, long bytesRead, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    {
        BytesRead = bytesRead;
    }

    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(BytesRead, nameof(BytesRead)),
            Item(Elapsed, nameof(Elapsed)),
        ]);
    }
}

/// <summary>
/// A completed read of downloaded content that also records the source's last-modified time and a
/// temporary file path; TempFilePath is not among its event data items.
/// </summary>
public class DownloadEvent
    : FileAfterReadEvent
{
    /// <summary>
    /// Unlike most types here, it has no parameterless constructor for reflection, so it can only
    /// be built with a path and a byte count.
    /// </summary>
    public DownloadEvent(string filePath, long bytesRead, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, bytesRead, accessMode, fileMode)
    { }

    public DateTimeOffset LastModified { get; set; }
    public string? TempFilePath { get; set; }
    /// <summary>
    /// The getter returns a constant, so this event always reports Information, whatever its base
    /// would give.
    /// </summary>
    public sealed override EventVerbosity Verbosity => EventVerbosity.Information;
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(LastModified, nameof(LastModified)),
        ]);
    }
}

/// <summary>
/// An upload is modelled as a pending read, so it inherits IEventExecuting and BytesToRead from the
/// before-read event.
/// </summary>
public class UploadEvent : FileBeforeReadEvent
{
    public UploadEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    { }
    /// <summary>
    /// Fixed at Information, like the download event.
    /// </summary>
    public sealed override EventVerbosity Verbosity => EventVerbosity.Information;
}

public class StreamClosedEvent : FileResourceEvent
{
    public string? PostCloseActionName { get; set; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public StreamClosedEvent() { }
    public StreamClosedEvent(string filePath, FileAccess? accessMode = null, FileMode? fileMode = null)
        : base(filePath, accessMode, fileMode)
    { }
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(PostCloseActionName, nameof(PostCloseActionName)),
        ]);
    }
}
