/*
 * Copies between a caller's stream and a local file. An upload writes the stream into a created or
 * truncated file, and a download reads the file into the stream.
 */
namespace Selmerel.Core.Files;

class FSCopyLocal : FSCopy
{
    public FSCopyLocal(IFSConnection connection, string path, Stream stream, bool isUpload = false)
    {
        if (isUpload)
        {
            Reader = stream;
            Writer = CPFileStream.Create(path, FileMode.Create, FileAccess.Write, FileShare.Read);
        }
        else
        {
            Writer = stream;
            Reader = CPFileStream.CreateRead(path);
        }
    }
}
