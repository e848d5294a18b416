/*
 * Base class for copies where one side is a cloud connection and the other is a caller's stream.
 * The isUpload flag decides which side the stream fills. On upload it is the Reader, and data read
 * through the base class goes to WriteToCloud. On download it is the Writer, and ReadFromCloud
 * supplies the data that the base class writes.
 */
namespace Selmerel.Core.Files;

internal abstract class FSCopyCloud : FSCopy
{
    protected readonly IFSConnection Connection;
    protected readonly bool IsUpload;
    protected readonly string Path;

    protected FSCopyCloud(IFSConnection connection, string path, Stream stream, bool isUpload = false)
    {
        IsUpload = isUpload;
        Connection = connection;
        Path = path;

        if (isUpload)
            Reader = stream;
        else
            Writer = stream;
    }

    protected override Stream GetDestinationStream()
    {
        return null;
    }

    protected override Stream GetSourceStream()
    {
        return null;
    }

    internal override long ReadData(Bucket bucket)
    {
        if (!IsUpload)
            return ReadFromCloud(bucket);

        return base.ReadData(bucket);
    }

    internal override long WriteData(Bucket bucket)
    {
        if (!IsUpload)
            return base.WriteData(bucket);

        return WriteToCloud(bucket);
    }

    protected abstract long WriteToCloud(Bucket bucket);
    protected abstract long ReadFromCloud(Bucket bucket);
}
