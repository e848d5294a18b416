// Stand-in for SharpCifs.Smb.SmbFileInputStream, written from the product's calls (SmbFile.GetInputStream(),
// read as a Stream). Reads the local file an SmbFile stands for.
using System.IO;

namespace SharpCifs.Smb
{
    /// <summary>Reads the content of an SmbFile.</summary>
    public class SmbFileInputStream : FileStream
    {
        public SmbFileInputStream(SmbFile file)
            : base(Open(file.GetPath()), FileMode.Open, FileAccess.Read, FileShare.Read)
        {
        }

        public SmbFileInputStream(string url)
            : base(Open(url), FileMode.Open, FileAccess.Read, FileShare.Read)
        {
        }

        private static string Open(string url)
        {
            var path = SmbFile.ResolveLocalPath(url);
            if (!File.Exists(path))
                throw new SmbException($"The file {url} does not exist.");
            return path;
        }
    }
}
