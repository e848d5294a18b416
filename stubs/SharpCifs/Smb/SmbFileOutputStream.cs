// Stand-in for SharpCifs.Smb.SmbFileOutputStream, written from the product's calls
// (new SmbFileOutputStream(url, append) and SmbFile.GetOutputStream(), written as a Stream).
// Writes the local file an SmbFile stands for; the file is created when missing.
using System.IO;

namespace SharpCifs.Smb
{
    /// <summary>Writes an SmbFile, from its start (replacing the content) or appending to it.</summary>
    public class SmbFileOutputStream : FileStream
    {
        public SmbFileOutputStream(SmbFile file, bool append)
            : base(SmbFile.ResolveLocalPath(file.GetPath()), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None)
        {
        }

        public SmbFileOutputStream(string url, bool append)
            : base(SmbFile.ResolveLocalPath(url), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None)
        {
        }
    }
}
