using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Reads the sorted index keys of a file in the order they were written; each key carries the
/// writer index and record offset of its record.
/// </summary>
internal class IndexKeyReaderFile : ProcessorBase
{
    private readonly bool DeleteFileWhenDone;
    private readonly string FilePath;
    private readonly Stream Stream;
    private readonly BinaryReader Reader;

    public IndexKeyReaderFile(string filePath, bool deleteFileWhenDone, IFlowRuntimeContext context)
    {
        FilePath = filePath;
        DeleteFileWhenDone = deleteFileWhenDone;
        Context = context;

        try
        {
            Stream = CreateReadStream(FilePath, Context?.DocumentContext);
            Reader = new BinaryReader(Stream, ArraySerializer.DefaultEncoding);
        }
        catch (Exception e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    /// <summary>
    /// Returns null at the end of the file.
    /// </summary>
    public ObjectKey ReadNext()
    {
        try
        {
            if (Stream.Position >= Stream.Length) return null;

            return new ObjectKey(Reader);
        }
        catch (Exception e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    protected override void OnClose()
    {
        Reader?.Close();
        Stream?.Close();

        if (DeleteFileWhenDone)
        {
            Selmerel.Core.FilePath.DeleteFileIfExists(FilePath);
        }
    }
}
