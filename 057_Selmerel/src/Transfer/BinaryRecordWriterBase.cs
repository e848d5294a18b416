/*
 * Base for writers that put records of type T into one binary file. Open must run before any
 * write: it creates the file and the BinaryWriter that DoWrite hands to the WriteToFile override
 * under _Locker. Close, through OnClose, releases the writer and the stream. OnTerminate does the
 * same but drops any error.
 */
using System.IO;
using System.Runtime.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal abstract class BinaryRecordWriterBase<T> : BaseWriter where T : class, IDataObject
{
    private Stream _FileStream;
    protected BinaryWriter Writer { get; private set; }
    public string FilePath { get; }
    /// <summary>
    /// Position and Length both read the open stream, so they need Open to have run first.
    /// </summary>
    public long Position => _FileStream.Position;

    protected abstract void WriteToFile(T record, BinaryWriter writer);

    protected BinaryRecordWriterBase(BaseLayout layout, string filePath) : base(layout, layout.WriterOptions)
    {
        FilePath = filePath;
    }

    protected BinaryRecordWriterBase(string filePath) : base(null, null)
    {
        FilePath = filePath;
    }

    public long Length => Writer.BaseStream.Length;

    protected void DoWrite(T record)
    {
        lock (_Locker)
        {
            try
            {
                WriteToFile(record, Writer);
            }
            catch (SerializationException ex)
            {
                // Serialization failures surface as a TransferException with a localized message;
                // other exceptions propagate unchanged.
                throw new TransferException
                    (string.Format(Localizable.Messages.ErrorWritingRecordObjectsToBinaryStream_P0.Text, ex.Message), ex);
            }
        }
    }

    public override void Open()
    {
        try
        {
            // FileMode.Create replaces an existing file, FileShare.None keeps others from opening
            // it during writing, and the buffer is 1 MiB (1024 * 1024 bytes).
            _FileStream = CPFileStream.Create(FilePath, FileMode.Create, FileAccess.Write, FileShare.None,
                1024 * 1024);
            Writer = new BinaryWriter(_FileStream, ArraySerializer.DefaultEncoding);
            _IsOpen = true;
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    protected override void OnClose()
    {
        try
        {
            // The stream is cleared after closing, so this null check makes a second close a
            // no-op.
            if (_FileStream != null)
            {
                Writer?.Close();
                _FileStream.Close();

                _FileStream = null;
                _IsOpen = false;
            }
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    public void DeleteFile()
    {
        try
        {
            // Any error while checking for the file or deleting it is ignored.
            if (FilePath.FileExists())
                FilePath.DeleteFile();
        }
        catch (Exception)
        {
        }
    }

    protected override void OnTerminate()
    {
        try
        {
            Close();
        }
        catch (Exception)
        {
        }
    }
}
