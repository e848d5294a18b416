// Stand-in for SharpCifs.Smb.SmbException, written from the product's calls (what SmbFile operations throw).
using System;
using System.IO;

namespace SharpCifs.Smb
{
    /// <summary>An SMB operation failed: the share is unreachable, or the file operation was refused.</summary>
    public class SmbException : IOException
    {
        public SmbException(string message) : base(message)
        {
        }

        public SmbException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
