/*
 * Base for readers that pull records from a file path or from a stream handed in by the caller.
 * With a path, the reader owns the stream: Open creates it, wraps it in a 65535-byte buffer and
 * rejects an empty file, and OnClose closes it. A handed-in stream is used as is and left open.
 * Records flow from ReadNextRecord through ReadSerial to the subclass's ReadRecord, then through
 * the ProcessRecord hook. Closing can also delete the processed file when the file reader options
 * ask for it.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal abstract class FileReaderBase : BaseReader
{
    protected FileReaderBase(BaseLayout layout, string filePath, IFlowRuntimeContext context)
    {
        Layout = layout;
        // Parameters in the path are resolved through the context; with no context, or a null
        // result, the raw path is kept.
        FilePath = context?.ResolveParameters(filePath) ?? filePath;
        _OwnsStream = true;
        Context = context;
        Options = layout.ReaderOptions;
    }

    protected FileReaderBase(BaseLayout layout, Stream stream, ReaderOptions options)
    {
        Layout = layout;
        _OwnsStream = false;
        Options = options;
        Stream = stream;
    }

    public override int PercentComplete
    {
        get
        {
            if (Stream == null || _StreamLength <= 0)
            {
                return 0;
            }

            // Progress uses long arithmetic on the buffered stream's position, so 32768 bytes read
            // of 65536 gives 50.
            return (int)((Stream.Position * 100) / _StreamLength);
        }
    }

    public bool IsParallelReader { get; set; }

    public Stream Stream { get; private set; }
    public string FilePath { get; protected set; }
    private readonly bool _OwnsStream;
    private long _StreamLength;

    public override void Open()
    {
        try
        {
            if (_OwnsStream)
            {
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    throw new ReaderException(Localizable.Messages.FilePathMustBeProvided.Text);
                }
                
                Stream = CreateReadStream(FilePath, Context?.DocumentContext);
                // The length is taken from the unbuffered stream; PercentComplete divides by it
                // and Open uses it for the empty-file check.
                _StreamLength = Stream.Length;
                Stream = new BufferedStream(Stream, 65535);
                TraceWriter.WriteActionTrace(TraceEvent.FrameworkReaderOpen, Name, FilePath);
            }
        }
        catch (Exception ex)
        {
            // Every failure while opening, including the missing-path error above, is rethrown as
            // one ReaderException naming the file.
            throw new ReaderException(string.Format(Localizable.Messages.ErrorOpeningFileP0_P12.Text, FilePath, ex.Message), ex);
        }

        _IsOpen = true;

        // A borrowed stream never sets the length, so this check applies only to owned streams.
        if (_OwnsStream && _StreamLength == 0)
        {
            // The stream is closed before throwing so an empty file is not left open.
            Stream?.Close();
            throw new ReaderException(string.Format(Localizable.Messages.FileP0DoesNotContainAnyData.Text, FilePath));
        }
    }

    public RecordObject ReadFromFile()
    {
        return ReadRecord();
    }

    protected abstract RecordObject ReadRecord();

    protected RecordObject ReadParallel()
    {
        return null;
    }

    protected override RecordObject ReadNextRecord()
    {
        return IsParallelReader ? ReadParallel() : ReadSerial();
    }

    internal RecordObject ReadSerial()
    {
        if (!_IsOpen)
        {
            throw new ReaderException(Localizable.Messages.AttemptToReadFromUnopenedReader_ReaderMustBeOpenedFirst.Text);
        }

        var result = ReadFromFile();

        // A null from the subclass marks end of data and skips ProcessRecord.
        if (result == null)
        {
            return null;
        }

        ProcessRecord(result);

        return result;
    }

    protected virtual void ProcessRecord(RecordObject record) { }
    internal virtual void ParseRecord(RecordObject record) { }

    protected override void OnTerminate()
    {
        base.OnTerminate();

        try
        {
            // Exceptions from Close are swallowed so termination always completes.
            Close();
        }
        catch (Exception)
        {
            // do nothing
        }
    }

    private void DeleteTemporaryFile()
    {
        // Only file layouts carry FileReaderOptions with the delete flag; readers on other layouts
        // never delete anything.
        if (Layout is not FileLayout)
        {
            return;
        }

        var deleteFileOption = ((FileReaderOptions)Options).DeleteFileWhenDone;

        if (!deleteFileOption)
        {
            return;
        }

        var currentProcessedFilePath = ((FileReaderOptions)Options).FilePathResolved.UncPath;

        try
        {
            if (Selmerel.Core.FilePath.FileExists(currentProcessedFilePath))
            {
                Selmerel.Core.FilePath.DeleteFile(currentProcessedFilePath);
            }
        }
        catch (Exception ex)
        {
            throw new ReaderException(string.Format(Localizable.Messages.ErrorDeletingTemporaryFile_P0_P1.Text, currentProcessedFilePath, ex.Message));
        }
    }

    protected override void OnClose()
    {
        _IsOpen = false;

        // A handed-in stream is not closed here; its owner keeps it.
        if (_OwnsStream && Stream != null)
        {
            TraceWriter.WriteActionTrace(TraceEvent.FrameworkReaderClose, Name, FilePath);
            Stream.Close();
            Stream = null;
        }

        // Deletion runs after the owned stream is closed, so the file is no longer held open by
        // this reader.
        DeleteTemporaryFile();
    }
}
