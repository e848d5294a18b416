/*
 * Reads RecordObjects one after another from a serialized binary file. Open creates the stream and
 * the BinaryReader. Each ReadNextRecord takes a record object from the context's cache, fills it
 * from the current stream position, and stamps it with Meta and a percent-complete figure. It
 * returns null at end of stream. Stream and ReadFromFile are exposed to subclasses so they can
 * seek before reading a record.
 */
using System;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

internal class BinaryRecordReader : BaseReader
{
    private readonly bool _DeleteFileWhenDone;
    private readonly string _FilePath;

    protected Stream Stream { get; private set; }
    protected BinaryReader BinaryReader { get; private set; }


    public BinaryRecordReader(string filePath, BaseLayout layout, bool deleteFileWhenDone, IFlowRuntimeContext context)
    {
        _FilePath = filePath;
        Meta = layout.Meta;
        _DeleteFileWhenDone = deleteFileWhenDone;
        CanProvidePercentComplete = true;
        Context = context;
    }

    /// <summary>
    /// Takes the record meta directly instead of from a layout; otherwise it sets up the same state
    /// as the first constructor.
    /// </summary>
    public BinaryRecordReader(string sortedFilePath, IMetaObject meta, bool deleteFileWhenDone, IFlowRuntimeContext context)
    {
        _FilePath = sortedFilePath;
        Meta = meta;
        CanProvidePercentComplete = true;
        _DeleteFileWhenDone = deleteFileWhenDone;
        Context = context;
    }

    public override int PercentComplete { get; set; }

    public IMetaObject Meta { get; }

    public bool UseMemoryMappedFile { get; set; }

    #region IRecordReader Members

    public override void Open()
    {
        try
        {
            Stream = CreateReadStream(_FilePath, Context?.DocumentContext);

            BinaryReader = new BinaryReader(Stream, ArraySerializer.DefaultEncoding);

            _IsOpen = true;
        }
	    catch(IOException e)
	    {
		    var message = string.Format(Messages.ErrorOpeningSerializedDataFile_P0.Text + 
		                  Messages.FilePathColon.Text + _FilePath, e.Message);
			
		    // The failure is traced before it is thrown as a ReaderException carrying the file
		    // path.
		    TraceWriter.WriteActionTrace(TraceEvent.ExternalDataHandling, Name, new ErrorInfo(e) {Message = message});
		    throw new ReaderException(message, e);
	    }

    }

    protected override void OnClose()
    {
        try
        {
            BinaryReader?.Close();

            Stream?.Close();

            if(_DeleteFileWhenDone)
            {
                // Deletion comes after the reader and stream are closed, so the file is no longer
                // held open.
                FilePath.DeleteFileIfExists(_FilePath);
            }
        }
        catch(Exception e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();

        try
        {
            Close();
        }
        catch(Exception)
        {
        }

    }

    protected override RecordObject ReadNextRecord()
    {
        if(Stream.Position < Stream.Length)
        {
            var record = ReadFromFile();
            record.Meta = Meta;
            // Progress is the byte position as a share of file length: at position 2500 of 10000
            // bytes it is 25. The product is computed as a long before conversion.
            PercentComplete = Convert.ToInt32(Stream.Position * 100 / Stream.Length);
            record.PercentComplete = PercentComplete;
            return record;
        }
        return null;
    }

    #endregion

    protected RecordObject ReadFromFile()
    {
        try
        {
            var recordObject = Context.GetFromCacheOrCreate(Meta);

            // Reads one record starting at the current stream position, which leaves the stream at
            // the next record for the following call.
            recordObject.Read(BinaryReader);

            return recordObject;
        }
        catch(Exception e)
        {
            throw new TransferException(e.Message, e);
        }
    }
}
