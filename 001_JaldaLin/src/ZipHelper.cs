/*
 * Compresses or decompresses a single file with GZip, not as a zip archive, creating or
 * overwriting the destination file.
 */
using System.IO;
using System.IO.Compression;

namespace JaldaLin
{
    public static class ZipHelper
    {
        public static void CompressFile (string srcPath, string destPath)
        {
            using var fileSrc = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var fileDest = new FileStream(destPath, FileMode.Create, FileAccess.Write); 
            // The using declarations dispose in reverse order, so the gzip stream writes its final
            // data before the file is closed.
            using var zipDest = new GZipStream(fileDest, CompressionMode.Compress);
            fileSrc.CopyTo(zipDest);
        }
        
        public static void ExtractFile (string srcPath, string destPath)
        {
            using var fileSrc = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var fileDest = new FileStream(destPath, FileMode.Create, FileAccess.Write);
            // The source must be gzip data; invalid data makes CopyTo throw, and the exception is
            // left to the caller.
            using var zipSrc = new GZipStream(fileSrc, CompressionMode.Decompress); 
            zipSrc.CopyTo(fileDest);
        }
    }
}
