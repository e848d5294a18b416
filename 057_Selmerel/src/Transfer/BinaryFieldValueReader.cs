/*
 * Reads rows of field values back from a serialized binary file, returning one object array of
 * FieldCount values per ReadNext. The stream is opened in OnInitialize, so ReadNext needs
 * initialization first. Closing releases the reader and the stream and, when requested, deletes
 * the file.
 */
using System;
using System.IO;
using FileStream = System.IO.FileStream;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

internal class BinaryFieldValueReader : ProcessorBase
{
    private readonly bool DeleteWhenDone;

    private readonly int FieldCount;

    private readonly string FilePath;

    private BinaryReader BinaryReader;
    private Stream Stream;

    public BinaryFieldValueReader(string filePath, int fieldCount, IFlowRuntimeContext context, bool deleteWhenDone)
    {
        FilePath = filePath;
        FieldCount = fieldCount;
        DeleteWhenDone = deleteWhenDone;
    }

    public object[] ReadNext()
    {
        // Reaching the end of the stream returns null, which marks the end of the rows.
        if (Stream.Position >= Stream.Length)
        {
            return null;
        }
        return ArraySerializer.Deserialize(BinaryReader, FieldCount);
    }

    protected override void OnInitialize()
    {
        try
        {
            Stream = CreateReadStream(FilePath, Context?.DocumentContext);
            BinaryReader = new BinaryReader(Stream, ArraySerializer.DefaultEncoding);
        }
	    catch(IOException e)
	    {
		    throw new ReaderException(string.Format(Messages.ErrorOpeningSerializedDataFile_P0.Text, e.Message), e);
	    }
    }

    protected override void OnClose()
    {
        try
        {
	        BinaryReader?.Close();
	        Stream?.Close();

	        // The file is deleted only after both the reader and the stream are closed.
	        if(DeleteWhenDone && FilePath.FileExists())
	        {
                FilePath.DeleteFile();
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
            // Errors from closing during termination are ignored so that termination itself
            // doesn't fail.
            Close();
        }
        catch(Exception)
        {
        }
    }

    protected override void Dispose(bool disposing)
    {
	    if(disposing)
        {
		    Close();
        }
        base.Dispose(disposing);
    }
}
